/*
 * Renders one XSD attribute declaration in two Write calls. The first call, with ChildrenRendered
 * false, writes the opening tag and ends it with ">" or " />" depending on NumberChildren. The
 * second call, made after the children, writes the end tag only when there were children.
 * Construction also records schema-wide defaults in the shared SCXmlBaseCache, and Write later
 * reads them back.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCXmlComponentAttribute : SCXmlComponent
	{
		private readonly SCXmlBaseCache m_Cache;

		internal SCXmlComponentAttribute(DatabaseHelperResultSet reader, SCXmlBaseCache cache)
			: base(reader)
		{
			this.m_Cache = cache;
			// For components with an ID above 65535 and non-zero scoping, status bit 2 becomes the
			// cache-wide attribute qualification default. Each such attribute overwrites the value
			// left by the one constructed before it.
			if (base.ComponentId > 65535 && base.ComponentScoping != 0)
			{
				this.m_Cache.AttributeDefaultQualified = ((this.m_Status & 2) == 2 ? true : false);
			}
			if ((base.ComponentId > 65535 && !string.IsNullOrEmpty(this.m_Name) ? true : false))
			{
				this.m_Cache.AddLocalDefined(this.m_Name);
			}
		}

		internal SCXmlComponentAttribute(SCXmlComponentAttribute sma) : base((SCXmlComponent)sma)
		{
			this.m_Cache = sma.m_Cache;
		}

		internal override SCXmlComponent Clone()
		{
			return new SCXmlComponentAttribute(this);
		}

		internal override void Write(SCWriteInformation writeInformation)
		{
			if (!writeInformation.ChildrenRendered)
			{
				string restrictionClass = (this.Restriction == null ? null : this.Restriction.RestrictionClass());
				// A type attribute, and a name resolved with true, are used only for a
				// non-reference attribute that carries a Restriction.
				bool restriction = (this.Restriction == null ? false : !this.ReferenceComponent);
				writeInformation.Writer.Write(string.Concat(new string[] { "<xsd:attribute ", this.GetNameRendering(), "=\"", this.ResolveName(restriction, this.m_Cache), "\"" }));
				if ((restriction ? restrictionClass != null : false)
                    )
				{
					writeInformation.Writer.Write(string.Concat(" type=\"", restrictionClass, "\""));
				}
				if ((this.XmlPlacement != null ? !this.IsRootElement : false))
				{
					this.XmlPlacement.Write(writeInformation, 56);
				}
				// form is written only when this attribute is qualified but the cache default is
				// not, because the schema-level attributeFormDefault already covers the case where
				// the default is qualified.
				if ((!this.m_Qualified ? false : !this.ReferenceComponent) && !this.m_Cache.AttributeDefaultQualified && !this.IsRootElement)
				{
					writeInformation.Writer.Write(" form=\"qualified\"");
				}
				if ((this.m_Defval == null ? false : !this.ReferenceComponent))
				{
					if ((this.m_Status & 1) == 1)
					{
						writeInformation.Writer.Write(" fixed=\"" + this.m_Defval + "\"");
					}
					else
					{
						writeInformation.Writer.Write(" default=\"" + this.m_Defval + "\"");
					}
				}
				else if ((this.XmlPlacement == null ? false : this.XmlPlacement.DefaultValue != null))
				{
					if ((this.m_Status & 1) == 0)
					{
						writeInformation.Writer.Write(" fixed=\"" + this.XmlPlacement.DefaultValue + "\"");
					}
					else
					{
						writeInformation.Writer.Write(" default=\"" + this.XmlPlacement.DefaultValue + "\"");
					}
				}
				// With no children the tag self-closes, and the closing call then writes nothing.
				if (writeInformation.NumberChildren != 0)
				{
					writeInformation.Writer.Write(">");
				}
				else
				{
					writeInformation.Writer.Write(" />");
				}
			}
			else if (writeInformation.NumberChildren > 0)
			{
				writeInformation.Writer.Write("</xsd:attribute>");
			}
		}
	}
}
