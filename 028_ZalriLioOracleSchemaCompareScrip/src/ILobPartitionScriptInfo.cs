using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Interface containing information on the LOB storage attributes of a partition
    /// </summary>
    public interface ILobPartitionScriptInfo : IStorageScriptInfo
    {
        /// <summary>
        /// The lob type of to check if securefile
        /// </summary>
        LobType LobType { get; }

        /// <summary>
        /// The column name of the lob
        /// </summary>
        string ColumnName { get; }

        /// <summary>
        /// Non-nullable counterpart of SecureFile.
        /// </summary>
        bool IsSecureFile { get; }

        /// <summary>
        /// Whether the column is securefile
        /// </summary>
        bool? SecureFile { get; }

        /// <summary>
        /// Whether the column is of inrow storage
        /// </summary>
        bool? InRowStorage { get; }

        /// <summary>
        /// The lob chunk value
        /// </summary>
        int? Chunk { get; }

        /// <summary>
        /// The versioning threshold
        /// </summary>
        byte? PctVersion { get; }

        /// <summary>
        /// The number of free pools
        /// </summary>
        decimal? Freepools { get; }

        /// <summary>
        /// The cacheing value
        /// </summary>
        LobCache? Cache { get; }

        /// <summary>
        /// The compression level for the lob
        /// </summary>
        LobCompression? Compression { get; }

        /// <summary>
        /// Whether to deduplicate
        /// </summary>
        bool? Deduplicate { get; }

        /// <summary>
        /// The segment name of the lob
        /// </summary>
        string SegmentName { get; }
    }
}
