/*
 * Combines partition, segment storage and in-memory data for an index partition with an Unusable
 * flag.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    internal interface IIndexPartitionScriptInfo : IPartitionScriptInfo, ISegmentStorageScriptInfo, IInMemory
    {
        bool Unusable { get; }
    }
}
