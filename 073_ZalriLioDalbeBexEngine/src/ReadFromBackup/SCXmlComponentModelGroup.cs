/*
 * Renders a model group as an XSD compositor (all, choice or sequence), optionally wrapped in a
 * named xsd:group, across an opening call and a closing call chosen by ChildrenRendered. A named
 * reference group is written as a single self-closed xsd:group and nothing more. A named
 * definition opens xsd:group, writes the compositor inside it and closes both in reverse order.
 * DummySequence creates unnamed sequence groups that come from no database row.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCXmlComponentModelGroup : SCXmlComponent
	{
		internal char m_ModelGroupType;

		private readonly SCXmlBaseCache m_Cache;

		/// <summary>
		/// Shared by every instance and starts at -1. DummySequence post-decrements it, so dummies
		/// get -1, -2, -3 and so on, and no ID is reused within the process.
		/// </summary>
		private static int m_id;

		internal char ModelGroupType
		{
			set
			{
				this.m_ModelGroupType = value;
			}
		}

		static SCXmlComponentModelGroup()
		{
			SCXmlComponentModelGroup.m_id = -1;
		}

		internal SCXmlComponentModelGroup(DatabaseHelperResultSet reader, SCXmlBaseCache cache) : base(reader)
		{
			this.m_Cache = cache;
		}

		private SCXmlComponentModelGroup(int componentId, char modelGroupType, SCXmlBaseCache cache) : base(componentId)
		{
			this.m_ModelGroupType = modelGroupType;
			this.m_Cache = cache;
		}

		internal SCXmlComponentModelGroup(SCXmlComponentModelGroup smg) : base((SCXmlComponent)smg)
		{
			this.m_ModelGroupType = smg.m_ModelGroupType;
			this.m_Cache = smg.m_Cache;
		}

		internal static SCXmlComponent DummySequence(SCXmlBaseCache cache)
		{
			// The group type 'S' makes the dummy render as xsd:sequence.
			return new SCXmlComponentModelGroup(SCXmlComponentModelGroup.m_id--, 'S', cache);
		}

		internal override SCXmlComponent Clone()
		{
			return new SCXmlComponentModelGroup(this);
		}

		internal override void Write(SCWriteInformation writeInformation)
		{
			// Despite its name, this is true when the group has a name, which is what selects the
			// xsd:group wrapper.
			bool empty = !string.IsNullOrEmpty(base.Name);
			if (!writeInformation.ChildrenRendered)
			{
				if (empty)
				{
					writeInformation.Writer.Write(string.Concat(new string[] { "<xsd:group ", this.GetNameRendering(), "=\"", this.ResolveName((this.ReferenceComponent ? false : true), this.m_Cache), "\"" }));
					// A named definition keeps going after ">" so the compositor is nested inside
					// the group element.
					if (!this.ReferenceComponent)
					{
						writeInformation.Writer.Write(">");
					}
					else
					{
						if (this.XmlPlacement != null)
						{
							this.XmlPlacement.Write(writeInformation, 7);
						}
						writeInformation.Writer.Write(" />");
						return;
					}
				}
				// This mask is passed to XmlPlacement.Write. It stays 0 if m_ModelGroupType is
				// none of 'A', 'C' or 'S'.
				int placementMask = 0;
				switch (this.m_ModelGroupType)
				{
					case 'A':
					{
						writeInformation.Writer.Write("<xsd:all");
						placementMask = 2;
						break;
					}
					case 'C':
					{
						writeInformation.Writer.Write("<xsd:choice");
						placementMask = 7;
						break;
					}
					case 'S':
					{
						writeInformation.Writer.Write("<xsd:sequence");
						placementMask = 7;
						break;
					}
				}
				if (this.XmlPlacement != null)
				{
					this.XmlPlacement.Write(writeInformation, placementMask);
				}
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
                // The compositor end tag is written only when there were children, because
                // otherwise the opening call already self-closed it.
                if (writeInformation.NumberChildren > 0)
                {
                    switch (this.m_ModelGroupType)
                    {
                        case 'A':
                        {
                            writeInformation.Writer.Write("</xsd:all>");
                            break;
                        }
                        case 'C':
                        {
                            writeInformation.Writer.Write("</xsd:choice>");
                            break;
                        }
                        case 'S':
                        {
                            writeInformation.Writer.Write("</xsd:sequence>");
                            break;
                        }
                    }
                }
                // Closes the xsd:group wrapper opened for a named non-reference group. The
                // reference case needs no close here because the opening call returned early after
                // self-closing.
                if ((empty ? !this.ReferenceComponent : false))
                {
                    writeInformation.Writer.Write("</xsd:group>");
                }
            }
        }
    }
}
