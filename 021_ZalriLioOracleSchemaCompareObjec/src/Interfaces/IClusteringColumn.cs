/*
 * Names one clustering column by schema, table and column, with an integer position and group id,
 * all tagged ComparisonType.Parent.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface IClusteringColumn
    {
        [Comparison(ComparisonType.Parent)] string SchemaName { get; }
        [Comparison(ComparisonType.Parent)] string TableName { get; }
        [Comparison(ComparisonType.Parent)] string ColumnName { get; }
        [Comparison(ComparisonType.Parent)] int Position { get; }
        [Comparison(ComparisonType.Parent)] int GroupId { get; }

    }
}
