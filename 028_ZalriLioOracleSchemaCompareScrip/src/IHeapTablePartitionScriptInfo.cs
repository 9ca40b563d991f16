using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// A range, list or hash partition of a heap table.
    /// </summary>
    internal interface IHeapTablePartitionScriptInfo : IPartitionScriptInfo, ISegmentStorageScriptInfo, IInMemory
    {
    }
}
