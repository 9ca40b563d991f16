/*
 * Joins partitioned, segment, index and compression script info for an index and adds only a
 * Global flag.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters;

internal interface IPartitionedIndexStorageScriptInfo : IPartitionedStorageScriptInfo, ISegmentStorageScriptInfo, IStorageScriptInfo, IIndexStorageScriptInfo, ICompressionScriptInfo
{
    bool Global { get; }
}
