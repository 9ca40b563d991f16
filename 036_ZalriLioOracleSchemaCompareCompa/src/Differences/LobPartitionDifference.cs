/*
 * Compares the storage settings of a LOB partition in source and target and records one flag per
 * setting. A flag set in CompareProperties is true only when the options in ComparisonState enable
 * that setting's group and the two values differ, so a setting whose group is switched off never
 * counts as different. NextExtent and PctVersion are handled separately in BothComparison.
 * NextExtent goes through the shared SegmentStorageDifference.NextExtentComparison, which reads
 * this object through its IStorageDifference view, and PctVersion goes through
 * PctVersionComparison. CompareSourceProperties and CompareTargetProperties set all 19 flags to
 * true without reading values or options.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// The two excluded names are exactly the properties that BothComparison, SourceComparison and
    /// TargetComparison handle apart from the main flag list.
    /// </summary>
    [Difference(typeof(ILobPartition))]
    [ComparisonExclusion("NextExtent")]
    [ComparisonExclusion("PctVersion")]
    public sealed class LobPartitionDifference : ObjectDifference<ILobPartition>, IStorageDifference
    {

        internal LobPartitionDifference(DatabaseComparison comparison, ILobPartition source, ILobPartition target) : base(comparison, source, target) {}

        #region Comparisons
        /// <summary>
        /// Returns false and leaves s untouched when the options hold no storage option, so
        /// PctVersion cannot affect the status then. Otherwise it compares the two values after
        /// defaulting nulls.
        /// </summary>
        static bool PctVersionComparison(ComparisonState state, LobPartitionDifference diff, ref ComparisonStatus s)
        {
            if (!state.Options.HasStorageOption()) return false;

            // A missing value on either side is read as 10 before comparing. Example: null against
            // 10 gives 10 vs 10, which is equal; null against 20 gives 10 vs 20, which is
            // different.
            var x = diff.ObjectInSource.PctVersion ?? 10;
            var y = diff.ObjectInTarget.PctVersion ?? 10;
            var different = x != y;
            // Raises the parent status to Different only when different is true; an equal result
            // leaves the status unchanged.
            Utils.SetParentComparisonStatus(different, ref s);

            return different;
        }

        /// <summary>
        /// These explicit implementations hand out the typed partitions as IStorage, so
        /// NextExtentComparison, which receives this, can read their storage values; ILobPartition
        /// converts implicitly to IStorage here.
        /// </summary>
        IStorage IStorageDifference.ObjectInSource { get { return ObjectInSource; } }
        IStorage IStorageDifference.ObjectInTarget { get { return ObjectInTarget; } }
        /// <summary>
        /// Both helpers share the same status reference; NextExtent is compared first, and
        /// PctVersionComparison can only raise s to Different, never lower it.
        /// </summary>
        void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this, ref s);
            PctVersionDifferent = PctVersionComparison(state, this, ref s);
        }

        /// <summary>
        /// Completes the all-true state for the two separately handled flags once
        /// CompareSourceProperties has set the other 17.
        /// </summary>
        void SourceComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
            PctVersionDifferent = true;
        }

        /// <summary>
        /// Plays the same part for CompareTargetProperties as SourceComparison does for the source
        /// side.
        /// </summary>
        void TargetComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
            PctVersionDifferent = true;
        }

        #endregion

        public bool LobTypeDifferent { get; private set; }

        public bool XmlTypeStorageTypeDifferent { get; private set; }

        public bool SecureFileDifferent { get; private set; }

        public bool InRowStorageDifferent { get; private set; }

        public bool ChunkDifferent { get; private set; }

        public bool PctVersionDifferent { get; private set; }

        public bool FreepoolsDifferent { get; private set; }

        public bool CacheDifferent { get; private set; }

        public bool CompressionDifferent { get; private set; }

        public bool DeduplicateDifferent { get; private set; }

        public bool TablespaceDifferent { get; private set; }

        public bool NextExtentDifferent { get; private set; }

        public bool PctIncreaseDifferent { get; private set; }

        public bool MinExtentsDifferent { get; private set; }

        public bool MaxExtentsDifferent { get; private set; }

        public bool FreeListsDifferent { get; private set; }

        public bool FreelistGroupsDifferent { get; private set; }

        public bool BufferPoolDifferent { get; private set; }

        public bool LoggingDifferent { get; private set; }

        /// <summary>
        /// Each flag needs both its option group enabled and a value mismatch. Example: with only
        /// IncludeStorageLobs on, a differing Chunk gives false because Chunk needs
        /// IncludeAllStorage, while a differing Deduplicate gives true, so the status becomes
        /// Different.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var status = ComparisonStatus.Equal;

            // The four LOB-shape flags here count when IncludeAllStorage, IncludeStorageLobs or
            // IncludeStoragePartitioning is on.
            LobTypeDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning]) && ObjectInSource.LobType != ObjectInTarget.LobType;
            XmlTypeStorageTypeDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning]) && ObjectInSource.XmlTypeStorageType != ObjectInTarget.XmlTypeStorageType;
            SecureFileDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning]) && ObjectInSource.SecureFile != ObjectInTarget.SecureFile;
            InRowStorageDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning]) && ObjectInSource.InRowStorage != ObjectInTarget.InRowStorage;
            // Chunk, Freepools, PctIncrease, FreeLists, FreelistGroups and BufferPool are compared
            // only under IncludeAllStorage.
            ChunkDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.Chunk != ObjectInTarget.Chunk;
            FreepoolsDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.Freepools != ObjectInTarget.Freepools;
            // Cache and Logging share the IncludeStorageLogging group, Compression uses
            // IncludeStorageCompression, Deduplicate uses IncludeStorageLobs, Tablespace uses
            // IncludeStorageTablespace, and Min/MaxExtents use IncludeStorageExtents;
            // IncludeAllStorage also enables each of them.
            CacheDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLogging]) && ObjectInSource.Cache != ObjectInTarget.Cache;
            CompressionDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageCompression]) && ObjectInSource.Compression != ObjectInTarget.Compression;
            DeduplicateDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs]) && ObjectInSource.Deduplicate != ObjectInTarget.Deduplicate;
            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
            PctIncreaseDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.PctIncrease != ObjectInTarget.PctIncrease;
            MinExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) && ObjectInSource.MinExtents != ObjectInTarget.MinExtents;
            MaxExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) && ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;
            FreeListsDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.FreeLists != ObjectInTarget.FreeLists;
            FreelistGroupsDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;
            BufferPoolDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.BufferPool != ObjectInTarget.BufferPool;
            LoggingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLogging]) && ObjectInSource.Logging != ObjectInTarget.Logging;

            // NextExtent and PctVersion are not in this list; they reach the status only through
            // BothComparison.
            if (status == ComparisonStatus.Equal && (
                LobTypeDifferent
                  || XmlTypeStorageTypeDifferent
                  || SecureFileDifferent
                  || InRowStorageDifferent
                  || ChunkDifferent
                  || FreepoolsDifferent
                  || CacheDifferent
                  || CompressionDifferent
                  || DeduplicateDifferent
                  || TablespaceDifferent
                  || PctIncreaseDifferent
                  || MinExtentsDifferent
                  || MaxExtentsDifferent
                  || FreeListsDifferent
                  || FreelistGroupsDifferent
                  || BufferPoolDifferent
                  || LoggingDifferent
                ))
            {
                status = ComparisonStatus.Different;
            }

            // Called after the flag check so the two separately compared settings can add to the
            // status already computed.
            BothComparison(state, ref status);

            return status;
        }

       

        /// <summary>
        /// The chained assignment sets 17 flags to true in one statement without consulting the
        /// options, so they are true even when every storage group is switched off.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            LobTypeDifferent = 
            XmlTypeStorageTypeDifferent = 
            SecureFileDifferent = 
            InRowStorageDifferent = 
            ChunkDifferent = 
            FreepoolsDifferent = 
            CacheDifferent = 
            CompressionDifferent = 
            DeduplicateDifferent = 
            TablespaceDifferent = 
            PctIncreaseDifferent = 
            MinExtentsDifferent = 
            MaxExtentsDifferent = 
            FreeListsDifferent = 
            FreelistGroupsDifferent = 
            BufferPoolDifferent = 
            LoggingDifferent = true;

            // Sets NextExtentDifferent and PctVersionDifferent, the remaining two of the 19 flags.
            SourceComparison(state);
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            LobTypeDifferent = 
            XmlTypeStorageTypeDifferent = 
            SecureFileDifferent = 
            InRowStorageDifferent = 
            ChunkDifferent = 
            FreepoolsDifferent = 
            CacheDifferent = 
            CompressionDifferent = 
            DeduplicateDifferent = 
            TablespaceDifferent = 
            PctIncreaseDifferent = 
            MinExtentsDifferent = 
            MaxExtentsDifferent = 
            FreeListsDifferent = 
            FreelistGroupsDifferent = 
            BufferPoolDifferent = 
            LoggingDifferent = true;

            // Sets the same remaining two flags for the target side.
            TargetComparison(state);
        }
    }
}
