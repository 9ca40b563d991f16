/*
 * Adds a reference partition key, an optional automatic flag and a subpartition template to
 * partitioned heap-table storage.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Scripters;

internal interface IPartitionedHeapTableStorageScriptInfo : IPartitionedStorageScriptInfo, ISegmentStorageScriptInfo, IStorageScriptInfo
{
    string ReferencePartitionKey { get; }
    bool? IsAutomatic { get; }
    IEnumerable<ISubpartitionScriptInfo> SubpartitionTemplate { get; }
}
