/*
 * Loads XML schema collections whose schema passes the filter into XmlSchemaCollection values of
 * id, name and schema id.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

internal sealed class XmlSchemaCollectionQuery : BaseQuery<XmlSchemaCollection>
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator;

    public XmlSchemaCollectionQuery(ISchemaFilterGenerator schemaFilterGenerator)
    {
        _schemaFilterGenerator = schemaFilterGenerator;
    }

    public override ICollection<XmlSchemaCollection> Execute(IDbCommand command)
    {
        // WHERE form is needed because the filter is appended directly after the join.
        string schemaFilterSql = _schemaFilterGenerator.GetStartingWithWhere("s.name");

        command.CommandText = @"
SELECT
x.xml_collection_id,
x.name,
x.schema_id
FROM sys.xml_schema_collections x
INNER JOIN sys.schemas s ON s.schema_id = x.schema_id
" + schemaFilterSql;

        var items = new List<XmlSchemaCollection>();
        using (IDataReader reader = command.ExecuteReader())
        {
            int xmlCollectionIdIndex = reader.GetOrdinal("xml_collection_id");
            int nameIndex = reader.GetOrdinal("name");
            int schemaIdIndex = reader.GetOrdinal("schema_id");

            while (reader.Read())
            {
                // Typed getters are used here, so each column must be non-null and of exactly that
                // type; otherwise the read throws instead of converting as the other queries do.
                var id = reader.GetInt32(xmlCollectionIdIndex);
                var name = reader.GetString(nameIndex);
                var schemaId = reader.GetInt32(schemaIdIndex);

                XmlSchemaCollection xmlSchemaCollection = new XmlSchemaCollection(id, name, schemaId);
                items.Add(xmlSchemaCollection);
            }
        }

        return items;
    }
}
