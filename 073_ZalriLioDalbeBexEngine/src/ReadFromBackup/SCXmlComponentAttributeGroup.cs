/*
 * Writes an xsd:attributeGroup element in two phases. Before the children it writes the opening
 * tag, self-closed when NumberChildren is zero or less. After the children it writes the end tag
 * only if there were children. The name is resolved with true unless the group is a reference.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCXmlComponentAttributeGroup : SCXmlComponent
	{
		private readonly SCXmlBaseCache m_Cache;

		internal SCXmlComponentAttributeGroup(DatabaseHelperResultSet reader, SCXmlBaseCache cache) : base(reader)
		{
			this.m_Cache = cache;
		}

		internal SCXmlComponentAttributeGroup(SCXmlComponentAttributeGroup smag) : base((SCXmlComponent)smag)
		{
			this.m_Cache = smag.m_Cache;
		}

		internal override SCXmlComponent Clone()
		{
			return new SCXmlComponentAttributeGroup(this);
		}

		internal override void Write(SCWriteInformation writeInformation)
		{
			if (!writeInformation.ChildrenRendered)
			{
				writeInformation.Writer.Write(string.Concat(new string[] { "<xsd:attributeGroup ", this.GetNameRendering(), "=\"", this.ResolveName((this.ReferenceComponent ? false : true), this.m_Cache), "\"" }));
				if (writeInformation.NumberChildren <= 0)
				{
					writeInformation.Writer.Write(" />");
					return;
				}
				else
				{
					writeInformation.Writer.Write(">");
					return;
				}
			}
			else
			{
				if (writeInformation.NumberChildren > 0)
				{
					writeInformation.Writer.Write("</xsd:attributeGroup>");
				}
				return;
			}
		}
	}
}
