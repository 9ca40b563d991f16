/*
 * Maps schema objects, columns, schemas and names to their mapped schema, name or FQN strings, and
 * reports whether a given schema is mapped.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public interface IObjectMapper
    {
        string GetMappedSchema(ISchemaObject obj);
        string GetMappedFQN(ISchemaObject obj);
        string GetMappedFQN(IColumn obj);
        string GetMappedFQN(string schema, string name);
        bool IsMappedSchema(string schema);
        string GetMappedSchema(string schema);
        string GetMappedName(string name);
    }
}
