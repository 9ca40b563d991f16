/*
 * Renders a simple or complex XSD type definition as nested tags that are opened on the first
 * Write call and closed in reverse order on the second. Write drives three layers. WriteTypeInfo
 * emits the simpleType or complexType wrapper, with simpleContent or complexContent for complex
 * kinds. WriteDerivation emits restriction or extension together with facets, and for types not
 * derived by restriction Write adds a list or union built from PairedTypes. Paired types are
 * collected through AddPairedType and rendered by GetPairedTypesString as a space-separated list
 * of names.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	internal sealed class SCXmlComponentType : SCXmlComponent
	{
		private readonly SCXmlBaseCache m_Cache;

		/// <summary>
		/// Other type components named by a list or union. AddPairedType keeps at most one entry
		/// per ComponentId.
		/// </summary>
		private readonly List<SCXmlComponentType> m_lstPairedType;

		internal SCXmlFacetSet Facet
		{
			get;
			set;
		}

		internal char Derivation
		{
			get;
			set;
		}

		/// <summary>
		/// Kinds 'C' and 'K' are complex. 'C' additionally means simple content, as both
		/// IsSimpleContent and WriteTypeInfo treat it.
		/// </summary>
		internal bool IsComplexType
		{
			get
			{
				if (this.Kind == 'C' || this.Kind == 'K')
				{
					return true;
				}
				return false;
			}
		}

		internal char Kind
		{
			get;
			set;
		}

		internal bool IsSimpleContent
		{
			get
			{
				return (this.Kind == 'C' ? true : false);
			}
		}

		internal List<SCXmlComponentType> PairedTypes
		{
			get
			{
				return this.m_lstPairedType;
			}
		}

		internal SCXmlComponentType(DatabaseHelperResultSet reader, SCXmlBaseCache cache) : base(reader)
		{
			this.Kind = DatabaseHelperResultSet.GetChar(reader, "kind", true, '\0');
			this.Derivation = DatabaseHelperResultSet.GetChar(reader, "derivation", true, '\0');
			this.m_Cache = cache;
			// Named types with an ID above 65535 are recorded as locally defined in the shared
			// cache at construction.
			if ((base.ComponentId > 65535 && !string.IsNullOrEmpty(this.m_Name) ? true : false))
			{
				this.m_Cache.AddLocalDefined(this.m_Name);
			}
			this.m_lstPairedType = new List<SCXmlComponentType>();
		}

		internal SCXmlComponentType(SCXmlComponentType sct) : base((SCXmlComponent)sct)
		{
			this.Kind = sct.Kind;
			this.Derivation = sct.Derivation;
			this.Facet = sct.Facet;
			// The copy gets its own list holding the same paired-type instances, so adding to
			// either list later does not change the other.
			this.m_lstPairedType = new List<SCXmlComponentType>(sct.m_lstPairedType.Count);
			foreach (SCXmlComponentType scXmlComponentType in sct.m_lstPairedType)
			{
				this.m_lstPairedType.Add(scXmlComponentType);
			}
		}

		internal void AddPairedType(SCXmlComponentType t)
		{
			// Linear scan on ComponentId, not reference equality. Adding a type whose ID is
			// already present does nothing; e.g. adding IDs 5, 7, 5 leaves [5, 7].
			if (this.PairedTypes.Any<SCXmlComponentType>((SCXmlComponentType typ) =>
			typ.ComponentId == t.ComponentId))
				return;
			PairedTypes.Add(t);
		}

		internal override SCXmlComponent Clone()
		{
			return new SCXmlComponentType(this);
		}

		/// <summary>
		/// Called only from the closing phase of WriteDerivation, so facets land inside restriction
		/// or extension, after any children.
		/// </summary>
		private void WriteFacet(SCWriteInformation writeInformation)
		{
			if (this.Facet != null)
			{
				this.Facet.Write(writeInformation);
			}
		}

        private void WriteDerivation(SCWriteInformation writeInformation, bool hasChildren)
        {
            // A facet set counts as content. The derivation element is therefore opened with ">"
            // and closed explicitly later, instead of self-closing, so the facets have a place
            // inside it.
            if (this.Facet != null)
            {
                hasChildren = true;
            }
            if (!writeInformation.ChildrenRendered)
            {
                switch (this.Derivation)
                {
                    case 'R':
                    {
                        // 'R' and 'X' are handled the same way apart from the tag name. The base
                        // attribute is left out when RestrictionClass returns null or empty.
                        string restrictionClass = this.Restriction.RestrictionClass();
                        if (!string.IsNullOrEmpty(restrictionClass))
                        {
                            writeInformation.Writer.Write("<xsd:restriction base=\"" + restrictionClass + "\"");
                        }
                        else
                        {
                            writeInformation.Writer.Write("<xsd:restriction");
                        }
                        if (!hasChildren)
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
                    case 'X':
                    {
                        string base1 = this.Restriction.RestrictionClass();
                        if (!string.IsNullOrEmpty(base1))
                        {
                            writeInformation.Writer.Write("<xsd:extension base=\"" + base1 + "\"");
                        }
                        else
                        {
                            writeInformation.Writer.Write("<xsd:extension");
                        }
                        if (!hasChildren)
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
                }
                // Any other derivation code opens no derivation element.
                return;
            }
            // In the closing phase facets are written first, whatever the derivation code, and
            // only then the matching end tag. When hasChildren is false (no children and no
            // facets), no end tag is written, matching the self-closed opening.
            this.WriteFacet(writeInformation);
            switch (this.Derivation)
            {
                case 'R':
                {
                    if (!hasChildren)
                    {
                        return;
                    }
                    writeInformation.Writer.Write("</xsd:restriction>");
                    return;
                }
                case 'X':
                {
                    if (!hasChildren)
                    {
                        return;
                    }
                    writeInformation.Writer.Write("</xsd:extension>");
                    return;
                }
            }
        }

        /// <summary>
        /// Only 'R' counts. Extension-derived types still go through the list and union switch in
        /// Write.
        /// </summary>
        private bool IsResDerived()
        {
            if (this.Derivation == 'R')
            {
                return true;
            }
            return false;
        }

        private void WriteTypeInfo(SCWriteInformation writeInformation, char kind)
        {
            // Same test as IsComplexType, but applied to the kind argument.
            bool isComplexType = (kind == 'K' ? true : kind == 'C');
            if (!writeInformation.ChildrenRendered)
            {
                if (isComplexType)
                {
                    if (string.IsNullOrEmpty(this.m_Name))
                    {
                        writeInformation.Writer.Write("<xsd:complexType");
                    }
                    else
                    {
                        writeInformation.Writer.Write("<xsd:complexType name=\"" + this.m_Name + "\"");
                    }
                    if (this.IsMixed)
                    {
                        writeInformation.Writer.Write(" mixed=\"true\"");
                    }
                    if ((this.m_Status & 1) == 1)
                    {
                        writeInformation.Writer.Write(" abstract=\"true\"");
                    }
                    // Block bits are 4 (extension) and 8 (restriction). Both set gives "#all";
                    // exactly one set names that one.
                    if ((this.m_Status & 12) > 0)
                    {
                        if ((this.m_Status & 12) != 12)
                        {
                            if ((this.m_Status & 4) == 4)
                            {
                                writeInformation.Writer.Write(" block=\"extension\"");
                            }
                            else if ((this.m_Status & 8) == 8)
                            {
                                writeInformation.Writer.Write(" block=\"restriction\"");
                            }
                        }
                        else
                        {
                            writeInformation.Writer.Write(" block=\"#all\"");
                        }
                    }
                    // Final bits 16 and 32 follow the same pattern; status 48 gives final="#all".
                    if ((this.m_Status & 48) > 0)
                    {
                        if ((this.m_Status & 48) != 48)
                        {
                            if ((this.m_Status & 16) == 16)
                            {
                                writeInformation.Writer.Write(" final=\"extension\"");
                            }
                            else if ((this.m_Status & 32) == 32)
                            {
                                writeInformation.Writer.Write(" final=\"restriction\"");
                            }
                        }
                        else
                        {
                            writeInformation.Writer.Write(" final=\"#all\"");
                        }
                    }
                    // Ends the complexType tag and opens the content element in one write: 'C'
                    // gets simpleContent and 'K' gets complexContent. The closing phase writes the
                    // matching pair of end tags.
                    if (kind != 'C')
                    {
                        writeInformation.Writer.Write("><xsd:complexContent");
                    }
                    else
                    {
                        writeInformation.Writer.Write("><xsd:simpleContent");
                    }
                    // When mixed is set it appears on both the complexType and its content
                    // element.
                    if (this.IsMixed)
                    {
                        writeInformation.Writer.Write(" mixed=\"true\"");
                    }
                    writeInformation.Writer.Write(">");
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(this.m_Name))
                    {
                        writeInformation.Writer.Write("<xsd:simpleType");
                    }
                    else
                    {
                        writeInformation.Writer.Write("<xsd:simpleType name=\"" + this.m_Name + "\"");
                    }
                    // Simple-type final bits are 32 restriction, 64 list and 128 union. All three
                    // set gives "#all"; otherwise the set ones are joined with spaces, e.g. status
                    // 96 gives final="restriction list".
                    if ((this.m_Status & 224) > 0)
                    {
                        if ((this.m_Status & 224) != 224)
                        {
                            writeInformation.Writer.Write(" final=\"");
                            bool wroteFinalKind = false;
                            if ((this.m_Status & 32) == 32)
                            {
                                writeInformation.Writer.Write("restriction");
                                wroteFinalKind = true;
                            }
                            if ((this.m_Status & 64) == 64)
                            {
                                if (wroteFinalKind)
                                {
                                    writeInformation.Writer.Write(" ");
                                }
                                writeInformation.Writer.Write("list");
                                wroteFinalKind = true;
                            }
                            if ((this.m_Status & 128) == 128)
                            {
                                if (wroteFinalKind)
                                {
                                    writeInformation.Writer.Write(" ");
                                }
                                writeInformation.Writer.Write("union");
                            }
                            writeInformation.Writer.Write("\"");
                        }
                        else
                        {
                            writeInformation.Writer.Write(" final=\"#all\"");
                        }
                    }
                    writeInformation.Writer.Write(">");
                    return;
                }
            }
            // The closing phase writes the wrapper end tags for the same kind, nested in reverse
            // of the opening.
            if (isComplexType)
            {
                if (kind != 'C')
                {
                    writeInformation.Writer.Write("</xsd:complexContent></xsd:complexType>");
                    return;
                }
                else
                {
                    writeInformation.Writer.Write("</xsd:simpleContent></xsd:complexType>");
                    return;
                }
            }
            else
            {
                writeInformation.Writer.Write("</xsd:simpleType>");
                return;
            }
        }

        private string GetPairedTypesString()
        {
            StringBuilder stringBuilder = new StringBuilder(100);
            if (this.PairedTypes.Count > 0)
            {
                foreach (SCXmlComponentType pairedType in this.PairedTypes)
                {
                    // Unnamed paired types are skipped because they have no name to reference.
                    if (string.IsNullOrEmpty(pairedType.Name))
                    {
                        continue;
                    }
                    stringBuilder.Append(pairedType.ResolveName(false, this.m_Cache));
                    stringBuilder.Append(" ");
                }
                // If every paired type was unnamed, an empty string is returned so the caller
                // leaves out itemType or memberTypes.
                if (stringBuilder.Length == 0)
                {
                    return "";
                }
                // Trims the trailing separator left by the loop, e.g. "a b " becomes "a b".
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return stringBuilder.ToString();
        }

        internal override void Write(SCWriteInformation writeInformation)
        {
            // Reference components emit nothing in either phase.
            if (this.ReferenceComponent)
            {
                return;
            }
            // Computed once and passed to WriteDerivation in both phases, so its open and close
            // decisions agree.
            bool hasChildren = writeInformation.NumberChildren > 0;
            bool derived = this.IsResDerived();
            if (!writeInformation.ChildrenRendered)
            {
                // Opening order is wrapper, then derivation, then list or union. The closing
                // branch reverses this so the tags nest correctly.
                this.WriteTypeInfo(writeInformation, this.Kind);
                this.WriteDerivation(writeInformation, hasChildren);
                // Restriction-derived types stop after the derivation element; list and union
                // markup is written only for the other derivation codes.
                if (!derived)
                {
                    switch (this.Kind)
                    {
                        case 'L':
                        {
                            // itemType lists the resolved names of the paired types. The tag
                            // self-closes when there are no children, and the closing phase then
                            // skips its end tag.
                            string pairedTypesString = this.GetPairedTypesString();
                            if (!string.IsNullOrEmpty(pairedTypesString))
                            {
                                writeInformation.Writer.Write("<xsd:list itemType=\"" + pairedTypesString + "\"");
                            }
                            else
                            {
                                writeInformation.Writer.Write("<xsd:list");
                            }
                            if (writeInformation.NumberChildren != 0)
                            {
                                writeInformation.Writer.Write(">");
                                return;
                            }
                            else
                            {
                                writeInformation.Writer.Write(" />");
                                return;
                            }
                        }
                        case 'N':
                        {
                            writeInformation.Writer.Write("START ANYTYPE TYPE");
                            return;
                        }
                        case 'P':
                        {
                            writeInformation.Writer.Write("START PRIMITIVE TYPE");
                            return;
                        }
                        case 'U':
                        {
                            // memberTypes is built the same way as itemType, e.g. paired types a
                            // and b give memberTypes="a b".
                            string str = this.GetPairedTypesString();
                            if (!string.IsNullOrEmpty(str))
                            {
                                writeInformation.Writer.Write("<xsd:union memberTypes=\"" + str + "\"");
                            }
                            else
                            {
                                writeInformation.Writer.Write("<xsd:union");
                            }
                            if (writeInformation.NumberChildren != 0)
                            {
                                writeInformation.Writer.Write(">");
                                return;
                            }
                            else
                            {
                                writeInformation.Writer.Write(" />");
                                return;
                            }
                        }
                        case 'Z':
                        {
                            writeInformation.Writer.Write("START ANYSIMPLETYPE TYPE");
                            return;
                        }
                    }
                    return;
                }
            }
            else
            {
                if (!derived)
                {
                    switch (this.Kind)
                    {
                        case 'L':
                        {
                            // The end tag is written only when there were children, mirroring the
                            // self-closed opening.
                            if (writeInformation.NumberChildren > 0)
                            {
                                writeInformation.Writer.Write("</xsd:list>");
                            }
                            break;
                        }
                        case 'N':
                        {
                            writeInformation.Writer.Write("END ANYTYPE TYPE");
                            break;
                        }
                        case 'P':
                        {
                            writeInformation.Writer.Write("END PRIMITIVE TYPE");
                            break;
                        }
                        case 'U':
                        {
                            if (writeInformation.NumberChildren > 0)
                            {
                                writeInformation.Writer.Write("</xsd:union>");
                            }
                            break;
                        }
                        case 'Z':
                        {
                            writeInformation.Writer.Write("END ANYSIMPLETYPE TYPE");
                            break;
                        }
                    }
                }
                // After the inner list or union closes, the derivation writes its facets and end
                // tag, and finally the wrapper end tags are written.
                this.WriteDerivation(writeInformation, hasChildren);
                this.WriteTypeInfo(writeInformation, this.Kind);
            }
        }
    }
}
