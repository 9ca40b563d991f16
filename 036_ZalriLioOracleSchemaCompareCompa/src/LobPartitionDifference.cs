/*
 * Compares one LOB partition between source and target schemas and records, for each LOB and
 * storage property, whether the two sides differ. CompareProperties gates most flags on comparison
 * options: a property counts as different only when an option covering it is on and the values
 * differ, and the flags then fold into one status. NextExtent and PctVersion are handled
 * separately in BothComparison. One goes through a shared helper in SegmentStorageDifference, and
 * the other through a local rule that reads a missing PctVersion as 10. The class exposes both
 * partitions as IStorage through IStorageDifference, and the source-only and target-only methods
 * set every flag true.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    /// <summary>
    /// The two ComparisonExclusion names match the two properties this class computes in
    /// BothComparison rather than in the option-gated checks of CompareProperties.
    /// </summary>
    [Difference(typeof(ILobPartition))]
    [ComparisonExclusion("NextExtent")]
    [ComparisonExclusion("PctVersion")]
    public sealed class LobPartitionDifference : ObjectDifference<ILobPartition>, IStorageDifference
    {
        internal LobPartitionDifference(DatabaseComparison comparison, ILobPartition source, ILobPartition target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Static and given the difference object explicitly, so it reads both sides through diff.
        /// When HasStorageOption is false it returns false without looking at either side and
        /// leaves s unchanged.
        /// </summary>
        private static bool PctVersionComparison(ComparisonState state, LobPartitionDifference diff, ref ComparisonStatus s)
        {
            if (!state.Options.HasStorageOption())
            {
                return false;
            }

            // A null PctVersion reads as 10 on either side. So null against 10 counts as equal,
            // while null against 20 becomes 10 != 20 and gives true.
            byte pctSource = diff.ObjectInSource.PctVersion ?? 10;
            byte pctTarget = diff.ObjectInTarget.PctVersion ?? 10;

            var ret = (pctSource != pctTarget);
            // The computed result and the running status are passed to
            // Utils.SetParentComparisonStatus. The result is also returned, and BothComparison
            // stores it in PctVersionDifferent.
            Utils.SetParentComparisonStatus(ret, ref s);
            return ret;
        }

        /// <summary>
        /// These explicit implementations return the partitions themselves, so code holding this
        /// object as IStorageDifference reads both sides through the storage interface.
        /// </summary>
        IStorage IStorageDifference.ObjectInSource
        {
            get { return this.ObjectInSource; }
        }

        IStorage IStorageDifference.ObjectInTarget 
        {
            get { return this.ObjectInTarget; }
        }

        /// <summary>
        /// Runs after the gated flags have produced a status. Both helpers receive that status by
        /// ref, and their results become NextExtentDifferent and PctVersionDifferent.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            this.NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this.Comparison, this, ref s);
            this.PctVersionDifferent = PctVersionComparison(state, this, ref s);
        }

        /// <summary>
        /// Sets the two flags that CompareSourceProperties leaves out of its own list, so
        /// afterwards every flag is true; TargetComparison does the same for the target path.
        /// </summary>
        private void SourceComparison(ComparisonState state)
        {
            this.NextExtentDifferent = true;
            this.PctVersionDifferent = true;
        }

        private void TargetComparison(ComparisonState state)
        {
            this.NextExtentDifferent = true;
            this.PctVersionDifferent = true;
        }

        public bool LobTypeDifferent
        {
            get;
            private set;
        }

        public bool SecureFileDifferent
        {
            get;
            private set;
        }

        public bool InRowStorageDifferent
        {
            get;
            private set;
        }

        public bool ChunkDifferent
        {
            get;
            private set;
        }

        public bool PctVersionDifferent
        {
            get;
            private set;
        }

        public bool FreepoolsDifferent
        {
            get;
            private set;
        }

        public bool CacheDifferent
        {
            get;
            private set;
        }

        public bool CompressionDifferent
        {
            get;
            private set;
        }

        public bool DeduplicateDifferent
        {
            get;
            private set;
        }

        public bool TablespaceDifferent
        {
            get;
            private set;
        }

        public bool NextExtentDifferent
        {
            get;
            private set;
        }

        public bool PctIncreaseDifferent
        {
            get;
            private set;
        }

        public bool MinExtentsDifferent
        {
            get;
            private set;
        }

        public bool MaxExtentsDifferent
        {
            get;
            private set;
        }

        public bool FreeListsDifferent
        {
            get;
            private set;
        }

        public bool FreelistGroupsDifferent
        {
            get;
            private set;
        }

        public bool BufferPoolDifferent
        {
            get;
            private set;
        }

        public bool LoggingDifferent
        {
            get;
            private set;
        }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var status = ComparisonStatus.Equal;

            // These three LOB definition flags count under any of CompareStorage,
            // CompareObjectDefinition or CompareIncludingStorageControlOverride. With all three
            // options off, the flag is false even when the values differ.
            this.LobTypeDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareObjectDefinition] || state.Options[Option.CompareIncludingStorageControlOverride]) && this.ObjectInSource.LobType != this.ObjectInTarget.LobType;
            this.SecureFileDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareObjectDefinition] || state.Options[Option.CompareIncludingStorageControlOverride]) && this.ObjectInSource.SecureFile != this.ObjectInTarget.SecureFile;
            this.InRowStorageDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareObjectDefinition] || state.Options[Option.CompareIncludingStorageControlOverride]) && this.ObjectInSource.InRowStorage != this.ObjectInTarget.InRowStorage;
            // Chunk, Freepools, PctIncrease, FreeLists, FreelistGroups and BufferPool count only
            // under CompareStorage. For example, a Chunk that differs while CompareStorage is off
            // leaves ChunkDifferent false and does not change status.
            this.ChunkDifferent = state.Options[Option.CompareStorage] && this.ObjectInSource.Chunk != this.ObjectInTarget.Chunk;
            this.FreepoolsDifferent = state.Options[Option.CompareStorage] && this.ObjectInSource.Freepools != this.ObjectInTarget.Freepools;
            // Cache, like Logging, also counts under CompareCachingAndLogging. Likewise
            // Compression counts under CompareCompression, Deduplicate under
            // CompareObjectDefinition, Tablespace under CompareTablespaces, and MinExtents and
            // MaxExtents under CompareExtents.
            this.CacheDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareCachingAndLogging]) && this.ObjectInSource.Cache != this.ObjectInTarget.Cache;
            this.CompressionDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareCompression]) && this.ObjectInSource.Compression != this.ObjectInTarget.Compression;
            this.DeduplicateDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareObjectDefinition]) && this.ObjectInSource.Deduplicate != this.ObjectInTarget.Deduplicate;
            // Tablespace and the extent, freelist, buffer pool and logging values are read through
            // IStorage casts on both sides.
            this.TablespaceDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareTablespaces]) && ((IStorage)this.ObjectInSource).Tablespace != ((IStorage)this.ObjectInTarget).Tablespace;
            this.PctIncreaseDifferent = state.Options[Option.CompareStorage] && (((IStorage)this.ObjectInSource).PctIncrease != ((IStorage)this.ObjectInTarget).PctIncrease);
            this.MinExtentsDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareExtents]) && (((IStorage)this.ObjectInSource).MinExtents != ((IStorage)this.ObjectInTarget).MinExtents);
            this.MaxExtentsDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareExtents]) && (((IStorage)this.ObjectInSource).MaxExtents != ((IStorage)this.ObjectInTarget).MaxExtents);
            this.FreeListsDifferent = state.Options[Option.CompareStorage] && (((IStorage)this.ObjectInSource).FreeLists != ((IStorage)this.ObjectInTarget).FreeLists);
            this.FreelistGroupsDifferent = state.Options[Option.CompareStorage] && (((IStorage)this.ObjectInSource).FreelistGroups != ((IStorage)this.ObjectInTarget).FreelistGroups);
            this.BufferPoolDifferent = state.Options[Option.CompareStorage] && (((IStorage)this.ObjectInSource).BufferPool != ((IStorage)this.ObjectInTarget).BufferPool);
            this.LoggingDifferent = (state.Options[Option.CompareStorage] || state.Options[Option.CompareCachingAndLogging]) && (((IStorage)this.ObjectInSource).Logging != ((IStorage)this.ObjectInTarget).Logging);

            // status is still Equal at this point, so any one true gated flag sets it to
            // Different.
            if (status == ComparisonStatus.Equal)
            {
                if (this.LobTypeDifferent ||
                    this.SecureFileDifferent ||
                    this.InRowStorageDifferent ||
                    this.ChunkDifferent || 
                    this.FreepoolsDifferent || 
                    this.CacheDifferent || 
                    this.CompressionDifferent ||
                    this.DeduplicateDifferent || 
                    this.TablespaceDifferent ||
                    this.PctIncreaseDifferent ||
                    this.MinExtentsDifferent ||
                    this.MaxExtentsDifferent ||
                    this.FreeListsDifferent ||
                    this.FreelistGroupsDifferent ||
                    this.BufferPoolDifferent ||
                    this.LoggingDifferent)
                {
                    status = ComparisonStatus.Different;
                }
            }

            // Called after the gated flags, so the NextExtent and PctVersion checks work on the
            // status those flags produced.
            this.BothComparison(state, ref status);

            return status;
        }

        /// <summary>
        /// Reads neither side and sets every gated flag true regardless of options.
        /// SourceComparison then sets NextExtentDifferent and PctVersionDifferent, so no option can
        /// hide a property on this path.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            this.LobTypeDifferent = true;
            this.SecureFileDifferent = true;
            this.InRowStorageDifferent = true;
            this.ChunkDifferent = true;
            this.FreepoolsDifferent = true;
            this.CacheDifferent = true;
            this.CompressionDifferent = true;
            this.DeduplicateDifferent = true;
            this.TablespaceDifferent = true;
            this.PctIncreaseDifferent = true;
            this.MinExtentsDifferent = true;
            this.MaxExtentsDifferent = true;
            this.FreeListsDifferent = true;
            this.FreelistGroupsDifferent = true;
            this.BufferPoolDifferent = true;
            this.LoggingDifferent = true;
            this.SourceComparison(state);
        }

        /// <summary>
        /// Mirrors CompareSourceProperties, finishing with TargetComparison. Keep these two lists
        /// and the one in CompareProperties in step whenever a property is added.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            this.LobTypeDifferent = true;
            this.SecureFileDifferent = true;
            this.InRowStorageDifferent = true;
            this.ChunkDifferent = true;
            this.FreepoolsDifferent = true;
            this.CacheDifferent = true;
            this.CompressionDifferent = true;
            this.DeduplicateDifferent = true;
            this.TablespaceDifferent = true;
            this.PctIncreaseDifferent = true;
            this.MinExtentsDifferent = true;
            this.MaxExtentsDifferent = true;
            this.FreeListsDifferent = true;
            this.FreelistGroupsDifferent = true;
            this.BufferPoolDifferent = true;
            this.LoggingDifferent = true;
            this.TargetComparison(state);
        }
    }
}
