/*
 * Holds one placement row read from a result set: which component is placed where, its minimum and
 * maximum occurrence counts, and an optional default value. Write turns the counts into XML schema
 * attributes. A bit mask built from the constants below decides which kinds of attribute the
 * caller allows.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    using System.Data;

    internal sealed class SCXmlSchemaComponentPlacements
    {
        private readonly int m_XmlComponentId;
        private readonly int m_PlacementId;
        private readonly int m_PlacedXmlComponentId;
        private readonly int m_MinOccurances;
        private readonly int m_MaxOccurances;
        private readonly string m_DefaultValue;

        /// <summary>
        /// Flags are combined with bitwise OR into the mask passed to Write; for example,
        /// MIN_OCCURS | MAX_OCCURS is 0x03.
        /// </summary>
        internal const int NONE = 0;
        internal const int MAX_OCCURS = 0x01;
        internal const int MIN_OCCURS = 0x02;
        internal const int MAX_OCCURS_UNBOUNDED = 0x04;
        internal const int USE_PROHIBITED = 0x08;
        internal const int USE_OPTIONAL = 0x10;
        internal const int USE_REQUIRED = 0x20;

        internal SCXmlSchemaComponentPlacements(DatabaseHelperResultSet reader)
        {
            m_XmlComponentId = DatabaseHelperResultSet.GetInt(reader, "xml_component_id", true, -1);
            m_PlacementId = DatabaseHelperResultSet.GetInt(reader, "placement_id", true, -1);
            m_PlacedXmlComponentId = DatabaseHelperResultSet.GetInt(reader, "placed_xml_component_id", true, -1);
            m_MinOccurances = DatabaseHelperResultSet.GetInt(reader, "min_occurences", true, -1);
            m_MaxOccurances = DatabaseHelperResultSet.GetInt(reader, "max_occurences", true, -1);
            m_DefaultValue = DatabaseHelperResultSet.GetString(reader, "default_value", false, null);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Two placements are equal when their occurrence counts and default value match; the three
        /// id fields are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(SCXmlSchemaComponentPlacements))
            {
                return false;
            }

            SCXmlSchemaComponentPlacements other = (SCXmlSchemaComponentPlacements) obj;

            return (m_MinOccurances == other.m_MinOccurances) &&
                   (m_MaxOccurances == other.m_MaxOccurances) &&
                   (m_DefaultValue == other.m_DefaultValue);
        }

        internal int XmlComponentId
        {
            get
            {
                return m_XmlComponentId;
            }
        }

        internal int PlacementId
        {
            get
            {
                return m_PlacementId;
            }
        }

        internal int PlacedXmlComponentId
        {
            get
            {
                return m_PlacedXmlComponentId;
            }
        }

        internal int MinOccurances
        {
            get
            {
                return m_MinOccurances;
            }
        }

        internal int MaxOccurances
        {
            get
            {
                return m_MaxOccurances;
            }
        }

        internal string DefaultValue
        {
            get
            {
                return m_DefaultValue;
            }
        }

        /// <summary>
        /// Each attribute starts with a space so it can be appended inside an open start tag. The
        /// checks are independent, so one call can write several attributes.
        /// </summary>
        internal void Write(SCWriteInformation writeInformation, int mask)
        {
            // min 0 and max 0 with USE_PROHIBITED writes use="prohibited"; min 1 and max 1 with
            // USE_REQUIRED writes use="required".
            if ((MinOccurances == 0) && (MaxOccurances == 0) && ((mask & USE_PROHIBITED) == USE_PROHIBITED)) 
            {
                writeInformation.Writer.Write(" use=\"prohibited\"");
            }

            if ((MinOccurances == 1) && (MaxOccurances == 1) && ((mask & USE_REQUIRED) == USE_REQUIRED))
            {
                writeInformation.Writer.Write(" use=\"required\"");
            }

            // A minimum of 1 is never written; min 0 with MIN_OCCURS writes minOccurs="0".
            if ((MinOccurances != 1) && ((mask & MIN_OCCURS) == MIN_OCCURS))
            {
                writeInformation.Writer.Write(" minOccurs=\"" + MinOccurances + "\"");
            }

            // A maximum of 1 is never written. int.MaxValue becomes "unbounded" only with
            // MAX_OCCURS_UNBOUNDED. Without that flag but with MAX_OCCURS, it is written as the
            // number 2147483647, and with neither flag nothing is written.
            if (MaxOccurances != 1)
            {
                bool unbounded = ((mask & MAX_OCCURS_UNBOUNDED) == MAX_OCCURS_UNBOUNDED) && (MaxOccurances == int.MaxValue);

                if (unbounded)
                {
                    writeInformation.Writer.Write(" maxOccurs=\"unbounded\"");
                }
                else if ((mask & MAX_OCCURS) == MAX_OCCURS)
                {
                    writeInformation.Writer.Write(" maxOccurs=\"" + MaxOccurances + "\"");
                }
            }
        }
    }
}
