/*
 * Read-only in-memory settings: an on/off flag plus memcompress, priority, distribute and
 * duplicate options, each typed by its own enum and tagged ComparisonType.Parent.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage
{
    public interface IInMemory
    {
        [Comparison(ComparisonType.Parent)] bool InMemory { get; }
        [Comparison(ComparisonType.Parent)] InMemoryMemCompress InMemoryMemCompress { get; }
        [Comparison(ComparisonType.Parent)] InMemoryPriority InMemoryPriority { get; }
        [Comparison(ComparisonType.Parent)] InMemoryDistribute InMemoryDistribute { get; }
        [Comparison(ComparisonType.Parent)] InMemoryDuplicate InMemoryDuplicate { get; }
    }
}
