namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Storage of a non-partitioned index (or an IOT's main segment): segment storage plus index
    /// compression.
    /// </summary>
    public interface IIndexStorageScriptInfo : ISegmentStorageScriptInfo, IStorageScriptInfo, ICompressionScriptInfo
    {
    }
}
