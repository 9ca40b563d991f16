/*
 * Declares partitioned storage for scripting: partitioning and subpartitioning types, their field
 * lists, partitions, compression and a range interval expression.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.Scripters;

internal interface IPartitionedStorageScriptInfo : ISegmentStorageScriptInfo, IStorageScriptInfo
{
    PartitioningType PartitioningType { get; }
    PartitioningType SubpartitioningType { get; }
    IEnumerable<string> PartitionFields { get; }
    IEnumerable<string> SubpartitionFields { get; }
    /// <summary>
    /// Partitions hold their own subpartitions, so the data nests in three levels: storage, then
    /// partitions, then subpartitions.
    /// </summary>
    IEnumerable<IPartitionScriptInfo> Partitions { get; }
    CompressionLevel CompressionLevel { get; }
    string RangeIntervalExpression { get; }
}

/// <summary>
/// Names the partition or subpartition level.
/// </summary>
internal enum PartitionDefName
{
    Partition,
    SubPartition
}
