/*
 * Writes the root xsd:schema element. The opening tag carries the namespace declarations and the
 * form defaults, and is followed by one xsd:import for each used namespace flagged for inclusion.
 * The closing call writes only the end tag.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCXmlComponentSchema : SCXmlComponent
	{
		private readonly SCXmlSchemaCollectionCache m_Cache;

		internal bool AttributeDefaultQualified
		{
			get;
			set;
		}

		internal bool ElementDefaultQualified
		{
			get;
			set;
		}

		/// <summary>
		/// The schema component always takes ID 2147483647 (int.MaxValue) instead of one read from
		/// a row.
		/// </summary>
		internal SCXmlComponentSchema(SCXmlSchemaCollectionCache cache) : base(2147483647)
		{
			this.m_Cache = cache;
		}

		internal override void Write(SCWriteInformation writeInformation)
		{
			if (!writeInformation.ChildrenRendered)
			{
				writeInformation.Writer.Write("<xsd:schema");
				foreach (SCXmlSchemaCollectionCache.NSInfo getUsedNamespace in this.m_Cache.GetUsedNamespaces)
				{
					// Include-only namespaces get no declaration on the tag. They can still be
					// imported below, because the import loop checks m_Include instead.
					if (getUsedNamespace.m_IncludeOnly)
					{
						continue;
					}
					writeInformation.Writer.Write(string.Concat(new string[] { " ", getUsedNamespace.m_Prefix, "=\"", getUsedNamespace.m_Namespace, "\"" }));
				}
				if (this.AttributeDefaultQualified)
				{
					writeInformation.Writer.Write(" attributeFormDefault=\"qualified\"");
				}
				if (this.ElementDefaultQualified)
				{
					writeInformation.Writer.Write(" elementFormDefault=\"qualified\"");
				}
				writeInformation.Writer.Write(">");
				foreach (SCXmlSchemaCollectionCache.NSInfo nSInfo in this.m_Cache.GetUsedNamespaces)
				{
					if (!nSInfo.m_Include)
					{
						continue;
					}
					writeInformation.Writer.Write(string.Concat("<xsd:import namespace=\"", nSInfo.m_Namespace, "\" />"));
				}
			}
            else
            {
                writeInformation.Writer.Write("</xsd:schema>");
            }
        }
    }
}
