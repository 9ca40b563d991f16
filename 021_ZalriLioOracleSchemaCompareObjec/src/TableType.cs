/*
 * Relational, object and XML table types; Relational is the default.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public enum TableType
    {
        Relational,
        Object,
        XML
    }
}
