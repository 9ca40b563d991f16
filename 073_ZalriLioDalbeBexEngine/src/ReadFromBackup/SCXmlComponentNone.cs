/*
 * Renders a wildcard component as xsd:anyAttribute (kind 'V') or xsd:any (kind 'W'). The namespace
 * attribute comes from the shared SCXmlBaseCache, and processContents="skip" is added when the
 * enum code is 'P'. Like the other components, it writes the opening tag on the first call and an
 * end tag on the second only when children exist.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCXmlComponentNone : SCXmlComponent
	{
		private readonly char m_Kind;

		private readonly char m_Enum;

		private readonly SCXmlBaseCache m_Cache;

		internal char Enum
		{
			get
			{
				return this.m_Enum;
			}
		}

		internal SCXmlComponentNone(DatabaseHelperResultSet reader, SCXmlBaseCache cache) : base(reader)
		{
			this.m_Kind = DatabaseHelperResultSet.GetChar(reader, "kind", true, '\0');
			// Falls back to 'P' when no value is read, so such wildcards render with
			// processContents="skip".
			this.m_Enum = DatabaseHelperResultSet.GetChar(reader, "enum", true, 'P');
			this.m_Cache = cache;
			// When status bit 1 is set, this component's schema is registered in the cache, with
			// the flag true only for anyAttribute. Write keys off the same bit to replace the
			// namespace with "##other".
			if ((this.m_Status & 1) == 1)
			{
				this.m_Cache.AddUsedNamespace(this.m_Schema, 1, (this.m_Kind == 'V' ? true : false));
			}
		}

		internal SCXmlComponentNone(SCXmlComponentNone scn) : base((SCXmlComponent)scn)
		{
			this.m_Kind = scn.m_Kind;
			this.m_Enum = scn.m_Enum;
			this.m_Cache = scn.m_Cache;
		}

		internal override SCXmlComponent Clone()
		{
			return new SCXmlComponentNone(this);
		}

		internal override void Write(SCWriteInformation writeInformation)
		{
			if (!writeInformation.ChildrenRendered)
			{
				int placementMask = 0;
				switch (this.m_Kind)
				{
					case 'V':
					{
						writeInformation.Writer.Write("<xsd:anyAttribute");
						placementMask = 0;
						break;
					}
					case 'W':
					{
						writeInformation.Writer.Write("<xsd:any");
						placementMask = 7;
						break;
					}
				}
				// A namespace attribute is written only when the cache holds a dependent namespace
				// for this ComponentId. Whatever string ends up being written passes through
				// RemoveUnsafeChars first.
				string str = this.m_Cache.GetDependentNamespace(base.ComponentId);
				if (str != null)
				{
					if ((this.m_Status & 1) == 1)
					{
						str = "##other";
					}
					writeInformation.Writer.Write(string.Concat(" namespace=\"", SCXmlUtils.RemoveUnsafeChars(str), "\""));
				}
				if (this.Enum == 'P')
				{
					writeInformation.Writer.Write(" processContents=\"skip\"");
				}
				if (this.XmlPlacement != null)
				{
					this.XmlPlacement.Write(writeInformation, placementMask);
				}
				// With no children the tag self-closes, and the closing branch writes nothing.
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
                if (writeInformation.NumberChildren > 0)
                {
                    char m_Kind = this.m_Kind;
                    switch (m_Kind)
                    {
                        case 'V':
                        {
                            writeInformation.Writer.Write("</xsd:anyAttribute>");
                            break;
                        }
                        case 'W':
                        {
                            writeInformation.Writer.Write("</xsd:any>");
                            break;
                        }
                    }
                }
            }
        }
    }
}
