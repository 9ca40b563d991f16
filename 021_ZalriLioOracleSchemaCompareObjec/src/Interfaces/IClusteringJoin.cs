/*
 * Describes a clustering join as two owner, table and column triples, numbered 1 and 2, with every
 * member tagged ComparisonType.Parent.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface IClusteringJoin
    {
        [Comparison(ComparisonType.Parent)] string Owner1 { get; }
        [Comparison(ComparisonType.Parent)] string TableName1 { get; }
        [Comparison(ComparisonType.Parent)] string ColumnName1 { get; }
        [Comparison(ComparisonType.Parent)] string Owner2 { get; }
        [Comparison(ComparisonType.Parent)] string TableName2 { get; }
        [Comparison(ComparisonType.Parent)] string ColumnName2 { get; }
    }
}
