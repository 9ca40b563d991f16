/*
 * Describes one partition for scripting through read-only members covering its storage, segment
 * and in-memory settings, plus name, value, subpartitions, indexing and compression.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters;

internal interface IPartitionScriptInfo : ISegmentStorageScriptInfo, IStorageScriptInfo, IInMemory
{
    string Name { get; }
    bool SystemName { get; }
    string Value { get; }
    /// <summary>
    /// Each subpartition repeats the name, value, indexing, compression and in-memory members.
    /// </summary>
    IEnumerable<ISubpartitionScriptInfo> Subpartitions { get; }
    PartitionIndexing PartitionIndexing { get; }
    CompressionLevel CompressionLevel { get; }
}
