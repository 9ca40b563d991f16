using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Storage that has a compression level (table, partition and subpartition storage).
    /// </summary>
    public interface ICompression
    {
        [Comparison(ComparisonType.Parent)] CompressionLevel CompressionLevel { get; set; }
    }
}
