/*
 * Turns a parsed object datatype reference into a Datatype. It checks the database's loaded type
 * definitions to see whether the named type is a nested table, a varray or a plain object type. A
 * schema that was not given counts as PUBLIC for both the lookup and the result.
 */
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using IParsedDatatype = ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IObjectDatatype;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal class ParsedObjectDatatypeConverter
    {
        private readonly IParsedDatatype m_ParsedDatatype;

        public ParsedObjectDatatypeConverter(IParsedDatatype parsedDatatype)
        {
            m_ParsedDatatype = parsedDatatype;
        }

        public Datatype Convert(ISchemaCompareDatabase database)
        {
            var datatype = GetDatatype(database);
            var builder = new DatatypeBuilder(m_ParsedDatatype.Name.Schema ?? "PUBLIC", m_ParsedDatatype.Name.Name, datatype);
            // The REF setting is applied only to non-collection types.
            if (datatype == ObjectCollectionType.None)
                builder.SetRef(m_ParsedDatatype.Ref);
            return builder.GetDatatype();
        }

        /// <summary>
        /// Reads the stored type text: "AS TABLE OF" is tested before "AS VARRAY", and both tests
        /// ignore case. An unknown type, or text with neither phrase, gives None.
        /// </summary>
        private ObjectCollectionType GetDatatype(ISchemaCompareDatabase database)
        {   
            if (database.Types.Contains(m_ParsedDatatype.Name.Schema ?? "PUBLIC", m_ParsedDatatype.Name.Name))
            {
                var type = database.Types[m_ParsedDatatype.Name.Schema ?? "PUBLIC", m_ParsedDatatype.Name.Name];
                if (type.Text.IndexOf("AS TABLE OF", System.StringComparison.OrdinalIgnoreCase) != -1)
                    return ObjectCollectionType.NestedTable;
                else if (type.Text.IndexOf("AS VARRAY", System.StringComparison.OrdinalIgnoreCase) != -1)
                    return ObjectCollectionType.Varray;
            }

            return ObjectCollectionType.None;
        }
    }
}
