/*
 * Exposes the name of the column a property refers to.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public interface IColumnProperty
    {
        string ColumnName { get; }
    }
}
