/*
 * Combines partition, segment storage and in-memory data for an IOT partition, plus separate
 * overflow storage.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    internal interface IIOTPartitionScriptInfo : IPartitionScriptInfo, ISegmentStorageScriptInfo, IInMemory
    {
        ISegmentStorageScriptInfo OverflowStorage { get; }
    }
}
