/*
 * Turns a LOB partition difference into script information for an ALTER. Each nullable attribute
 * returns the source object's value only when the difference flags that attribute as changed, and
 * null otherwise, so null means the attribute is left out. Storage attributes come from the
 * AlterStorage base, which is handed the same difference object.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Scripters
{
    public sealed class AlterLobPartition: AlterStorage, ILobPartitionScriptInfo
    {
        private readonly LobPartitionDifference m_Difference;
        public AlterLobPartition(LobPartitionDifference diff) : base(diff)
        {
            m_Difference = diff;
        }

        public LobType LobType => m_Difference.ObjectInSource.LobType;

        public string ColumnName => m_Difference.ObjectInSource.ColumnName;
        
        public string SegmentName { get; }

        public bool IsSecureFile => m_Difference.ObjectInSource.SecureFile;

        /// <summary>
        /// Unlike IsSecureFile, which always reports the source flag, this is null unless the
        /// secure-file setting differs.
        /// </summary>
        public bool? SecureFile => m_Difference.SecureFileDifferent ? m_Difference.ObjectInSource.SecureFile: (bool?)null;

        public bool? InRowStorage => m_Difference.InRowStorageDifferent ? m_Difference.ObjectInSource.InRowStorage : (bool?)null;

        public int? Chunk => m_Difference.ChunkDifferent ? m_Difference.ObjectInSource.Chunk : (int?)null;
        
        public byte? PctVersion => m_Difference.PctVersionDifferent ? m_Difference.ObjectInSource.PctVersion : (byte?)null;
        
        public decimal? Freepools => m_Difference.FreepoolsDifferent ? m_Difference.ObjectInSource.Freepools : (decimal?)null;
        
        /// <summary>
        /// The cache value is also returned when only logging differs: with LoggingDifferent true
        /// and CacheDifferent false, the source Cache is still returned.
        /// </summary>
        public LobCache? Cache => m_Difference.CacheDifferent || m_Difference.LoggingDifferent ? m_Difference.ObjectInSource.Cache : (LobCache?) null;
        
        public LobCompression? Compression => m_Difference.CompressionDifferent ? m_Difference.ObjectInSource.Compression : (LobCompression?)null;
        
        public bool? Deduplicate => m_Difference.DeduplicateDifferent ? m_Difference.ObjectInSource.Deduplicate : (bool?) null;
        
        /// <summary>
        /// Overrides the base Logging so the value is read from the LOB partition's own source
        /// object, still gated on LoggingDifferent.
        /// </summary>
        public override bool? Logging => m_Difference.LoggingDifferent ? m_Difference.ObjectInSource.Logging : (bool?)null;
    }
}
