/*
 * Reads one XML schema facet from a database result row and renders it as an XSD facet element.
 * The constructor stores the component id, a two-letter kind code and the value text. FacetType
 * turns the code into an enum value, and Write switches on that value to emit one self-closing xsd
 * element whose value attribute is the stored content. A code the mapping does not know becomes
 * Unknown, and nothing is written for it.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// This class creates a representation of the SCXmlFacet
    /// </summary>
    internal sealed class SCXmlFacet
    {
        private readonly int m_XmlComponentId;
        private readonly int m_Ordinal;
        private readonly string m_FacetType;
        private readonly string m_FacetContent;

        /// <summary>
        /// Constructor for the SCXmlFacet which sets all of the attributes
        /// </summary>
        /// <param name="reader">database helper result set containing the data to be stored in the class.</param>
        internal SCXmlFacet(DatabaseHelperResultSet reader)
        {
            // All fields are read once here from the current row of the result set, so the reader
            // must already be positioned on a facet row.
            m_XmlComponentId = DatabaseHelperResultSet.GetInt(reader, "xml_component_id", true, -1);
            m_Ordinal = DatabaseHelperResultSet.GetInt(reader, "facet_id", true, -1);
            m_FacetType = DatabaseHelperResultSet.GetString(reader, "kind", true, null);
            // The value text goes through SCXmlUtils.RemoveUnsafeChars before it is stored, so
            // FacetContent and Write always see the processed text, not the raw column.
            m_FacetContent = SCXmlUtils.RemoveUnsafeChars(DatabaseHelperResultSet.GetString(reader, "value", true, null));
        }

        internal int XmlComponentId
        {
            get { return m_XmlComponentId; }
        }

        internal SCFacetType FacetType
        {
            get
            {
                // The code is not cached: the mapping runs on every read. The match is exact and
                // case-sensitive, so "lx" or a code with padding is not treated as "LX".
                switch (m_FacetType)
                {
                    case "DF":
                        return SCFacetType.FractionDigits;

                    case "DT":
                        return SCFacetType.TotalDigits;

                    case "EU":
                        return SCFacetType.Enumeration;

                    case "IN":
                        return SCFacetType.MinimumInclusiveValue;

                    case "IX":
                        return SCFacetType.MaximumInclusiveValue;

                    case "LN":
                        return SCFacetType.MinimumLength;

                    case "LX":
                        return SCFacetType.MaximumLength;

                    case "PT":
                        return SCFacetType.Pattern;

                    case "WS":
                        return SCFacetType.WhitespaceNormalization;

                    case "LG":
                        return SCFacetType.Length;

                    case "EN":
                        return SCFacetType.MinimumExclusiveValue;

                    case "EX":
                        return SCFacetType.MaximumExclusiveValue;

                    // A null kind also lands here, because a switch on a null string matches no
                    // case label.
                    default:
                        return SCFacetType.Unknown;
                }
            }
        }

        internal string FacetContent
        {
            get { return m_FacetContent; }
        }

        internal void Write(SCWriteInformation writeInformation)
        {
            // Each known facet type writes one element built from a fixed tag and the content,
            // with no separator or newline. Unknown has no case, so the writer is left untouched.
            switch (FacetType)
            {
                case SCFacetType.FractionDigits:
                    // For example, kind "DF" with value "2" writes <xsd:fractionDigits value="2"
                    // />.
                    writeInformation.Writer.Write(@"<xsd:fractionDigits value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.TotalDigits:
                    writeInformation.Writer.Write(@"<xsd:totalDigits value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.Enumeration:
                    writeInformation.Writer.Write(@"<xsd:enumeration value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.MinimumInclusiveValue:
                    writeInformation.Writer.Write(@"<xsd:minInclusive value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.MaximumInclusiveValue:
                    writeInformation.Writer.Write(@"<xsd:maxInclusive value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.MinimumLength:
                    writeInformation.Writer.Write(@"<xsd:minLength value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.MaximumLength:
                    writeInformation.Writer.Write(@"<xsd:maxLength value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.Pattern:
                    writeInformation.Writer.Write(@"<xsd:pattern value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.WhitespaceNormalization:
                    writeInformation.Writer.Write(@"<xsd:whiteSpace value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.Length:
                    writeInformation.Writer.Write(@"<xsd:length value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.MaximumExclusiveValue:
                    writeInformation.Writer.Write(@"<xsd:maxExclusive value=""" + FacetContent + @""" />");
                    break;

                case SCFacetType.MinimumExclusiveValue:
                    writeInformation.Writer.Write(@"<xsd:minExclusive value=""" + FacetContent + @""" />");
                    break;
            }
        }

        /// <summary>
        /// The member order does not follow the code order in FacetType. Write handles every member
        /// except Unknown.
        /// </summary>
        internal enum SCFacetType
        {
            FractionDigits,
            TotalDigits,
            Enumeration,
            MinimumInclusiveValue,
            MaximumInclusiveValue,
            MinimumLength,
            MaximumLength,
            Pattern,
            WhitespaceNormalization,
            Length,
            MinimumExclusiveValue,
            MaximumExclusiveValue,
            Unknown
        }
    }
}
