/*
 * Renders an XSD element declaration, writing its attributes before the children and its end tag
 * after them; writeInformation.ChildrenRendered chooses the phase. Status bits select nillable,
 * abstract, block, final and fixed versus default, and most of these are suppressed for reference
 * components. The constructor records the element qualification default and any locally defined
 * name in the shared SCXmlBaseCache, which Write consults later.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCXmlComponentElement : SCXmlComponent
	{
		private readonly SCXmlBaseCache m_Cache;

		private readonly char m_Derivation;

		internal SCXmlComponentType SchemaType
		{
			get;
			set;
		}

		internal SCXmlComponentElement(DatabaseHelperResultSet reader, SCXmlBaseCache cache) : base(reader)
		{
			// The derivation code falls back to '\0' when no value is read. Only 'S' makes Write
			// add a substitutionGroup.
			this.m_Derivation = DatabaseHelperResultSet.GetChar(reader, "derivation", true, '\0');
			this.SchemaType = null;
			this.m_Cache = cache;
			if (base.ComponentId > 65535 && base.ComponentScoping != 0)
			{
				// Status bit 16 becomes the cache-wide element form default. Any later element
				// with an ID above 65535 and non-zero scoping overwrites it.
				this.m_Cache.ElementDefaultQualified = ((this.m_Status & 16) == 16 ? true : false);
			}
			if ((base.ComponentId > 65535 && !string.IsNullOrEmpty(this.m_Name) ? true : false))
			{
				this.m_Cache.AddLocalDefined(this.m_Name);
			}
		}

		internal SCXmlComponentElement(SCXmlComponentElement se) : base((SCXmlComponent)se)
		{
			this.SchemaType = se.SchemaType;
			this.m_Cache = se.m_Cache;
		}

		internal override SCXmlComponent Clone()
		{
			return new SCXmlComponentElement(this);
		}

		internal override void Write(SCWriteInformation writeInformation)
		{
			if (!writeInformation.ChildrenRendered)
			{
				// The type attribute is emitted only when SchemaType has a non-empty name and this
				// component is not a reference. The same condition is passed as true to
				// ResolveName.
				bool name = (this.SchemaType == null || string.IsNullOrEmpty(this.SchemaType.Name) ? false : !this.ReferenceComponent);
				writeInformation.Writer.Write(string.Concat(new string[] { "<xsd:element ", this.GetNameRendering(), "=\"", this.ResolveName(name, this.m_Cache), "\"" }));
				if ((this.SchemaType == null || string.IsNullOrEmpty(this.SchemaType.Name) ? false : !this.ReferenceComponent))
				{

					writeInformation.Writer.Write(string.Concat(" type=\"", this.SchemaType.ResolveName(false, this.m_Cache), "\""));
				}
				if ((this.XmlPlacement != null ? !this.IsRootElement : false))
				{
					this.XmlPlacement.Write(writeInformation, 7);
				}
				// form is written only when this element is qualified and the cache default is
				// not, and never on the root element.
				if ((this.m_Qualified && !this.ReferenceComponent ? !this.m_Cache.ElementDefaultQualified : false) && !this.IsRootElement)
				{
					writeInformation.Writer.Write(" form=\"qualified\"");
				}
				if ((this.m_Status & 8) == 8 && !this.ReferenceComponent)
				{
					writeInformation.Writer.Write(" nillable=\"true\"");
				}
				if ((this.m_Status & 18) == 18 && !this.ReferenceComponent)
				{
					writeInformation.Writer.Write(" abstract=\"true\"");
				}
				switch (this.m_Derivation)
				{
					case 'S':
					{
						writeInformation.Writer.Write(string.Concat(" substitutionGroup=\"", this.Restriction.RestrictionClass(), "\""));
						break;
					}
				}
				if ((this.m_Status & 224) > 0 && !this.ReferenceComponent)
				{
					// Bits 32, 64 and 128 map to extension, restriction and substitution. When all
					// three are set they collapse to "#all"; otherwise the set ones are joined
					// with spaces, e.g. status 160 (32 + 128) gives block="extension
					// substitution".
					if ((this.m_Status & 224) != 224)
					{
						writeInformation.Writer.Write(" block=\"");
						// Records whether an earlier token was written, so that a separating space
						// goes in front of each later token.
						bool m_Status = false;
						if ((this.m_Status & 32) == 32)
						{
							writeInformation.Writer.Write("extension");
							m_Status = true;
						}
						if ((this.m_Status & 64) == 64)
						{
							if (m_Status)
							{
								writeInformation.Writer.Write(" ");
							}
							writeInformation.Writer.Write("restriction");
							m_Status = true;
						}
						if ((this.m_Status & 128) == 128)
						{
							if (m_Status)
							{
								writeInformation.Writer.Write(" ");
							}
							writeInformation.Writer.Write("substitution");
						}
						writeInformation.Writer.Write("\"");
					}
					else
					{
						writeInformation.Writer.Write(" block=\"#all\"");
					}
				}
				// A value stored on the element takes precedence over the XmlPlacement default.
				// Status bit 1 turns either value into fixed instead of default.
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
					if ((this.m_Status & 1) == 1)
					{
						writeInformation.Writer.Write(" fixed=\"" + this.XmlPlacement.DefaultValue + "\"");
					}
					else
					{
						writeInformation.Writer.Write(" default=\"" + this.XmlPlacement.DefaultValue + "\"");
					}
				}
				if ((this.m_Status & 768) > 0 && !this.ReferenceComponent)
				{
					// When both bits 256 and 512 are set the result is "#all"; with only one set,
					// extension or restriction is written.
					if ((this.m_Status & 768) == 768)
					{
						writeInformation.Writer.Write(" final=\"#all\"");
					}
					else if ((this.m_Status & 256) == 256)
					{
						writeInformation.Writer.Write(" final=\"extension\"");
					}
					else if ((this.m_Status & 512) == 512)
					{
						writeInformation.Writer.Write(" final=\"restriction\"");
					}
				}
				// With no children the tag self-closes, and the closing call below writes nothing.
				if (writeInformation.NumberChildren != 0)
				{
					writeInformation.Writer.Write(">");
				}
				else
				{
					writeInformation.Writer.Write(" />");
				}
			}
            else
            {
                if (writeInformation.NumberChildren != 0)
                {
                    writeInformation.Writer.Write("</xsd:element>");
                }
            }
        }
    }
}
