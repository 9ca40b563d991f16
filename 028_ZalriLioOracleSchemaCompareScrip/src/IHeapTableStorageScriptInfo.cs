namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Storage of a non-partitioned heap table: segment storage plus the table's compression.
    /// </summary>
    public interface IHeapTableStorageScriptInfo : ISegmentStorageScriptInfo, IStorageScriptInfo, ICompressionScriptInfo
    {
    }
}
