/*
 * Maps a parsed datatype to the object model's Datatype by resolving the type name to an
 * OracleType. Size, length-in-chars, precision and scale are passed to DatatypeBuilder only when
 * the parser supplied them, leaving the builder's own defaults otherwise.
 */
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal class ParsedDatatypeConverter
    {
        private readonly IDatatype m_ParsedDatatype;
        public ParsedDatatypeConverter(IDatatype parsedDatatype)
        {
            m_ParsedDatatype = parsedDatatype;
        }

        public Datatype Convert()
        {
            var dataTypeBuilder = new DatatypeBuilder(OracleTypeParser.GetOracleType(m_ParsedDatatype.Type));
            if (m_ParsedDatatype.Size.HasValue)
            {
                dataTypeBuilder.SetDataLength(m_ParsedDatatype.Size.Value);
            }
            if (m_ParsedDatatype.LengthInChars.HasValue)
            {
                dataTypeBuilder.SetLengthInChars(m_ParsedDatatype.LengthInChars.Value);
            }
            if (m_ParsedDatatype.Precision.HasValue)
            {
                dataTypeBuilder.SetPrecision(m_ParsedDatatype.Precision.Value);
            }
            if (m_ParsedDatatype.Scale.HasValue)
            {
                dataTypeBuilder.SetScale(m_ParsedDatatype.Scale.Value);
            }
            return dataTypeBuilder.GetDatatype();
        }
    }
}
