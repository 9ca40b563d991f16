/*
 * Builds storage-clause script information from a storage difference. Each attribute is reported
 * from the source object only when the difference marks it as changed, and as null otherwise. The
 * abstract base holds the attributes shared by segment storage and LOB partitions. The segment
 * subclass adds percent-free, percent-used and initial-transaction settings, and reports no LOB
 * partitions.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Scripters
{
    public abstract class AlterStorage: IStorageScriptInfo
    {
        private readonly IStorageDifference m_Difference;

        protected AlterStorage(IStorageDifference diff)
        {
            m_Difference = diff;
        }

        /// <summary>
        /// The version comes from the comparison's target database, the one the generated script
        /// will alter.
        /// </summary>
        public DatabaseVersion TargetVersion => m_Difference.Comparison.Target.DatabaseVersion;
        /// <summary>
        /// Virtual so a subclass can report the tablespace differently. Null here means the
        /// tablespace did not differ.
        /// </summary>
        public virtual string Tablespace => m_Difference.TablespaceDifferent ? m_Difference.ObjectInSource.Tablespace : null;

        /// <summary>
        /// Fixed at true. Tablespace itself can still be null when it did not change.
        /// </summary>
        public bool IncludeTablespace => true;

        /// <summary>
        /// Always null, so an initial extent is never part of the storage info built here, whatever
        /// the difference holds.
        /// </summary>
        public decimal? InitialExtent => null;

        public decimal? NextExtent => m_Difference.NextExtentDifferent ? (decimal?)m_Difference.ObjectInSource.NextExtent : null;
        public byte? PctIncrease => m_Difference.PctIncreaseDifferent ? (byte?)m_Difference.ObjectInSource.PctIncrease : null;
        public decimal? MinExtents => m_Difference.MinExtentsDifferent ? (decimal?)m_Difference.ObjectInSource.MinExtents : null;
        public decimal? MaxExtents => m_Difference.MaxExtentsDifferent ? (decimal?)m_Difference.ObjectInSource.MaxExtents : null;
        public decimal? FreeLists => m_Difference.FreeListsDifferent ? (decimal?)m_Difference.ObjectInSource.FreeLists : null;
        public decimal? FreelistGroups => m_Difference.FreelistGroupsDifferent ? (decimal?)m_Difference.ObjectInSource.FreelistGroups : null;
        public ObjectModel.BufferPool? BufferPool => m_Difference.BufferPoolDifferent ? (ObjectModel.BufferPool?)m_Difference.ObjectInSource.BufferPool : null;
        public virtual bool? Logging => m_Difference.LoggingDifferent? (bool?) m_Difference.ObjectInSource.Logging : null;
    }

    /// <summary>
    /// Adds block-level settings for segments, each gated on its own Different flag, the same as
    /// the base attributes.
    /// </summary>
    internal class AlterSegmentStorage : AlterStorage, ISegmentStorageScriptInfo
    {
        private readonly ISegmentStorageDifference m_Difference;
        public AlterSegmentStorage(ISegmentStorageDifference diff) : base(diff)
        {
            m_Difference = diff;
        }
        public byte? PctFree => m_Difference.PctFreeDifferent ? (byte?)m_Difference.ObjectInSource.PctFree : null;

        public byte? PctUsed => m_Difference.PctUsedDifferent ? (byte?)m_Difference.ObjectInSource.PctUsed : null;

        public byte? IniTrans => m_Difference.IniTransDifferent ? (byte?)m_Difference.ObjectInSource.IniTrans : null;

        /// <summary>
        /// Both LOB collections are empty enumerables, never null. yield break ends iteration
        /// before any item is produced.
        /// </summary>
        public IEnumerable<ILobPartitionScriptInfo> LobPartitions
        {
            get { yield break; }
        }

        public IEnumerable<ILobPartitionScriptInfo> VarrayLobPartitions
        {
            get { yield break; }
        }
    }
}
