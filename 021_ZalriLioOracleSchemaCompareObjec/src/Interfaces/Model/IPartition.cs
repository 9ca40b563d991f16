using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of Partition that the comparison, scripting and population code reads.
    /// </summary>
    public interface IPartition : ISegmentStorage
    {
        [Comparison(ComparisonType.None)] string Name { get; }
        [Comparison(ComparisonType.Parent)] string Value { get; }
        [Comparison(ComparisonType.Parent)] int PartNumber { get; }
        [Comparison(ComparisonType.Parent)] bool SystemName { get; }
        [Comparison(ComparisonType.Class)] PartitionIndexing PartitionIndexing { get; }
        [Comparison(ComparisonType.Class)] CompressionLevel CompressionLevel { get; }
        [Comparison(ComparisonType.Parent)] bool InMemory { get; }
        [Comparison(ComparisonType.Class)] InMemoryMemCompress InMemoryMemCompress { get; }
        [Comparison(ComparisonType.Class)] InMemoryPriority InMemoryPriority { get; }
        [Comparison(ComparisonType.Class)] InMemoryDistribute InMemoryDistribute { get; }
        [Comparison(ComparisonType.Class)] InMemoryDuplicate InMemoryDuplicate { get; }
    }
}
