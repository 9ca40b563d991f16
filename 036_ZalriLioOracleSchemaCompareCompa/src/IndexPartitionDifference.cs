/*
 * Compares one index partition from a source schema with its counterpart in a target schema,
 * keeping one flag per property and child lists of differences for subpartitions and LOB
 * partitions. CompareProperties reads both objects and uses the options in the ComparisonState to
 * decide which properties count. It folds the child results and the flags into one
 * ComparisonStatus, then lets a shared segment-storage helper judge NextExtent last.
 * CompareSourceProperties and CompareTargetProperties each read a single side: they mark every
 * flag different and wrap that side's children with null on the other side.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
  /// <summary>
  /// NextExtent is named here and is not among the flags that CompareProperties sets directly;
  /// BothComparison computes it separately through the shared segment-storage helper.
  /// </summary>
  [Difference(typeof (IIndexPartition))]
  [ComparisonExclusion("NextExtent")]
  public class IndexPartitionDifference : 
    ObjectDifference<IIndexPartition>,
    ISegmentStorageDifference,
    IStorageDifference
  {
    /// <summary>
    /// Only code in this assembly can create instances; all three arguments go straight to the base
    /// constructor unchanged.
    /// </summary>
    internal IndexPartitionDifference(
      DatabaseComparison comparison,
      IIndexPartition source,
      IIndexPartition target)
      : base(comparison, source, target)
    {
    }

    /// <summary>
    /// These explicit implementations expose the same partition objects through the storage
    /// interfaces. Each cast throws InvalidCastException if the IIndexPartition implementation does
    /// not also implement the interface.
    /// </summary>
    ISegmentStorage ISegmentStorageDifference.ObjectInSource => (ISegmentStorage) this.ObjectInSource;

    ISegmentStorage ISegmentStorageDifference.ObjectInTarget => (ISegmentStorage) this.ObjectInTarget;

    IStorage IStorageDifference.ObjectInSource => (IStorage) this.ObjectInSource;

    IStorage IStorageDifference.ObjectInTarget => (IStorage) this.ObjectInTarget;

    /// <summary>
    /// Passes this object as an IStorageDifference, so the helper reaches both sides through the
    /// explicit properties above. The helper may change the caller's status through the ref
    /// argument; that is the only way NextExtent affects the result, because it is not in the
    /// aggregate check in CompareProperties.
    /// </summary>
    private void BothComparison(ComparisonState state, ref ComparisonStatus s) => this.NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this.Comparison, (IStorageDifference) this, ref s);

    /// <summary>
    /// With the partition on one side only, NextExtent always counts as different, matching every
    /// other flag set in CompareSourceProperties.
    /// </summary>
    private void SourceComparison(ComparisonState state) => this.NextExtentDifferent = true;

    private void TargetComparison(ComparisonState state) => this.NextExtentDifferent = true;

    /// <summary>
    /// Recreated as a new list by each compare method, so it stays null until one of them has run.
    /// </summary>
    public List<IndexSubpartitionDifference> Subpartitions { get; private set; }

    public bool UnusableDifferent { get; private set; }

    public bool ValueDifferent { get; private set; }

    public bool PartitionIndexingDifferent { get; private set; }

    public bool PctFreeDifferent { get; private set; }

    public bool PctUsedDifferent { get; private set; }

    public bool IniTransDifferent { get; private set; }

    public List<LobPartitionDifference> LobPartitions { get; private set; }

    public bool TablespaceDifferent { get; private set; }

    /// <summary>
    /// Set only by the three small helpers above, never directly in the compare methods.
    /// </summary>
    public bool NextExtentDifferent { get; private set; }

    public bool PctIncreaseDifferent { get; private set; }

    public bool MinExtentsDifferent { get; private set; }

    public bool MaxExtentsDifferent { get; private set; }

    public bool FreeListsDifferent { get; private set; }

    public bool FreelistGroupsDifferent { get; private set; }

    public bool BufferPoolDifferent { get; private set; }

    public bool LoggingDifferent { get; private set; }

    public bool InMemoryDifferent { get; private set; }

    public bool InMemoryMemCompressDifferent { get; private set; }

    public bool InMemoryPriorityDifferent { get; private set; }

    public bool InMemoryDistributeDifferent { get; private set; }

    public bool InMemoryDuplicateDifferent { get; private set; }

    public bool CompressionLevelDifferent { get; private set; }

    /// <summary>
    /// Starts at Equal and lets the subpartition and LOB child comparisons raise the status first.
    /// It then sets the scalar flags, turns Equal into Different if any flag is set, and finally
    /// runs the NextExtent check.
    /// </summary>
    protected override ComparisonStatus CompareProperties(ComparisonState state)
    {
      ComparisonStatus overallStatus = ComparisonStatus.Equal;
      // Both lists are created before any option is checked, so a disabled option leaves an empty
      // list instead of null.
      this.Subpartitions = new List<IndexSubpartitionDifference>();
      this.LobPartitions = new List<LobPartitionDifference>();
      // Subpartitions are paired by key and compared when either IndexStructure or
      // PartitionStructure is on. Their combined status is merged into overallStatus by reference.
      if (state.Options[Option.IndexStructure] || state.Options[Option.PartitionStructure])
      {
        Utils.SetParentComparisonStatus<IndexSubpartitionDifference>(Utils.CompareCollections<IIndexSubpartition, IndexSubpartitionDifference>((IKeyedCollection<IIndexSubpartition>) this.ObjectInSource.Subpartitions, (IKeyedCollection<IIndexSubpartition>) this.ObjectInTarget.Subpartitions, (ICollection<IndexSubpartitionDifference>) this.Subpartitions, (o1, o2) => new IndexSubpartitionDifference(((IDifference) this).Comparison, o1, o2), state), ref overallStatus);
      }
      // Unusable and Value count only under IndexStructure; when the option is off the flag is
      // simply false.
      this.UnusableDifferent = state.Options[Option.IndexStructure] && this.ObjectInSource.Unusable != this.ObjectInTarget.Unusable;
      this.ValueDifferent = state.Options[Option.IndexStructure] && ((IPartition) this.ObjectInSource).Value != ((IPartition) this.ObjectInTarget).Value;
      this.PartitionIndexingDifferent = (state.Options[Option.IndexStructure] || state.Options[Option.PartitionStructure]) && ((IPartition) this.ObjectInSource).PartitionIndexing != ((IPartition) this.ObjectInTarget).PartitionIndexing;
      if (state.Options[Option.IndexStructure] || state.Options[Option.StorageParameters])
      {
        int? pctFree1 = ((ISegmentStorage) this.ObjectInSource).PctFree;
        // The conditional copies the nullable as it is. The test below treats two nulls as equal
        // and a null against any value as different. For example, null against 0 gives 0 == 0 but
        // HasValue false against true, so the flag is true. The & evaluates both halves.
        int? num1 = pctFree1.HasValue ? new int?(pctFree1.GetValueOrDefault()) : new int?();
        pctFree1 = ((ISegmentStorage) this.ObjectInTarget).PctFree;
        int? num2 = pctFree1.HasValue ? new int?(pctFree1.GetValueOrDefault()) : new int?();
        this.PctFreeDifferent = !(num1.GetValueOrDefault() == num2.GetValueOrDefault() & num1.HasValue == num2.HasValue);
      }
      else
        this.PctFreeDifferent = false;
      // PctUsed depends on IndexStructure alone, while PctFree also counts under
      // StorageParameters.
      if (state.Options[Option.IndexStructure])
      {
        int? pctUsed1 = ((ISegmentStorage) this.ObjectInSource).PctUsed;
        int? num3 = pctUsed1.HasValue ? new int?(pctUsed1.GetValueOrDefault()) : new int?();
        int? pctUsed2 = ((ISegmentStorage) this.ObjectInTarget).PctUsed;
        int? num4 = pctUsed2.HasValue ? new int?(pctUsed2.GetValueOrDefault()) : new int?();
        this.PctUsedDifferent = !(num3.GetValueOrDefault() == num4.GetValueOrDefault() & num3.HasValue == num4.HasValue);
      }
      else
        this.PctUsedDifferent = false;
      // IniTrans counts under IndexStructure or Transactions, using the same null-aware test as
      // PctFree.
      if (state.Options[Option.IndexStructure] || state.Options[Option.Transactions])
      {
        int? iniTrans1 = ((ISegmentStorage) this.ObjectInSource).IniTrans;
        int? num5 = iniTrans1.HasValue ? new int?(iniTrans1.GetValueOrDefault()) : new int?();
        int? iniTrans2 = ((ISegmentStorage) this.ObjectInTarget).IniTrans;
        int? num6 = iniTrans2.HasValue ? new int?(iniTrans2.GetValueOrDefault()) : new int?();
        this.IniTransDifferent = !(num5.GetValueOrDefault() == num6.GetValueOrDefault() & num5.HasValue == num6.HasValue);
      }
      else
        this.IniTransDifferent = false;
      // LOB partitions are compared under any of three options. Their child status is merged into
      // overallStatus before the scalar flags are checked.
      if (state.Options[Option.IndexStructure] || state.Options[Option.Lobs] || state.Options[Option.PartitionStructure])
      {
        Utils.SetParentComparisonStatus<LobPartitionDifference>(Utils.CompareCollections<ILobPartition, LobPartitionDifference>(((ISegmentStorage) this.ObjectInSource).LobPartitions, ((ISegmentStorage) this.ObjectInTarget).LobPartitions, (ICollection<LobPartitionDifference>) this.LobPartitions, (o1, o2) => new LobPartitionDifference(((IDifference) this).Comparison, o1, o2), state), ref overallStatus);
      }
      // Tablespace counts under IndexStructure or Tablespaces.
      this.TablespaceDifferent = (state.Options[Option.IndexStructure] || state.Options[Option.Tablespaces]) && ((IStorage) this.ObjectInSource).Tablespace != ((IStorage) this.ObjectInTarget).Tablespace;
      // PctIncrease, FreeLists, FreelistGroups and BufferPool count only under IndexStructure.
      if (state.Options[Option.IndexStructure])
      {
        int? nullable1 = ((IStorage) this.ObjectInSource).PctIncrease;
        int? nullable2 = !nullable1.HasValue ? new int?() : new int?(nullable1.GetValueOrDefault());
        nullable1 = ((IStorage) this.ObjectInTarget).PctIncrease;
        int? nullable3 = !nullable1.HasValue ? new int?() : new int?(nullable1.GetValueOrDefault());
        this.PctIncreaseDifferent = !(nullable2.GetValueOrDefault() == nullable3.GetValueOrDefault() & nullable2.HasValue == nullable3.HasValue);
      }
      else
        this.PctIncreaseDifferent = false;
      // The extent bounds are nullable decimals and use the same test: both null is equal, and 5
      // against null is different.
      if (state.Options[Option.IndexStructure] || state.Options[Option.Extents])
      {
        decimal? minExtents1 = ((IStorage) this.ObjectInSource).MinExtents;
        decimal? minExtents2 = ((IStorage) this.ObjectInTarget).MinExtents;
        this.MinExtentsDifferent = !(minExtents1.GetValueOrDefault() == minExtents2.GetValueOrDefault() & minExtents1.HasValue == minExtents2.HasValue);
      }
      else
        this.MinExtentsDifferent = false;
      if (state.Options[Option.IndexStructure] || state.Options[Option.Extents])
      {
        decimal? maxExtents1 = ((IStorage) this.ObjectInSource).MaxExtents;
        decimal? maxExtents2 = ((IStorage) this.ObjectInTarget).MaxExtents;
        this.MaxExtentsDifferent = !(maxExtents1.GetValueOrDefault() == maxExtents2.GetValueOrDefault() & maxExtents1.HasValue == maxExtents2.HasValue);
      }
      else
        this.MaxExtentsDifferent = false;
      if (state.Options[Option.IndexStructure])
      {
        decimal? freeLists1 = ((IStorage) this.ObjectInSource).FreeLists;
        decimal? freeLists2 = ((IStorage) this.ObjectInTarget).FreeLists;
        this.FreeListsDifferent = !(freeLists1.GetValueOrDefault() == freeLists2.GetValueOrDefault() & freeLists1.HasValue == freeLists2.HasValue);
      }
      else
        this.FreeListsDifferent = false;
      if (state.Options[Option.IndexStructure])
      {
        decimal? freelistGroups1 = ((IStorage) this.ObjectInSource).FreelistGroups;
        decimal? freelistGroups2 = ((IStorage) this.ObjectInTarget).FreelistGroups;
        this.FreelistGroupsDifferent = !(freelistGroups1.GetValueOrDefault() == freelistGroups2.GetValueOrDefault() & freelistGroups1.HasValue == freelistGroups2.HasValue);
      }
      else
        this.FreelistGroupsDifferent = false;
      this.BufferPoolDifferent = state.Options[Option.IndexStructure] && ((IStorage) this.ObjectInSource).BufferPool != ((IStorage) this.ObjectInTarget).BufferPool;
      // Logging is a nullable bool, so an unknown setting differs from an explicit false.
      if (state.Options[Option.IndexStructure] || state.Options[Option.Logging])
      {
        bool? logging1 = ((IStorage) this.ObjectInSource).Logging;
        bool? logging2 = ((IStorage) this.ObjectInTarget).Logging;
        this.LoggingDifferent = !(logging1.GetValueOrDefault() == logging2.GetValueOrDefault() & logging1.HasValue == logging2.HasValue);
      }
      else
        this.LoggingDifferent = false;
      // The five in-memory properties are compared whatever the options are, so they can mark a
      // partition different even when every option is off.
      this.InMemoryDifferent = ((IInMemory) this.ObjectInSource).InMemory != ((IInMemory) this.ObjectInTarget).InMemory;
      this.InMemoryMemCompressDifferent = ((IInMemory) this.ObjectInSource).InMemoryMemCompress != ((IInMemory) this.ObjectInTarget).InMemoryMemCompress;
      this.InMemoryPriorityDifferent = ((IInMemory) this.ObjectInSource).InMemoryPriority != ((IInMemory) this.ObjectInTarget).InMemoryPriority;
      this.InMemoryDistributeDifferent = ((IInMemory) this.ObjectInSource).InMemoryDistribute != ((IInMemory) this.ObjectInTarget).InMemoryDistribute;
      this.InMemoryDuplicateDifferent = ((IInMemory) this.ObjectInSource).InMemoryDuplicate != ((IInMemory) this.ObjectInTarget).InMemoryDuplicate;
      this.CompressionLevelDifferent = (state.Options[Option.IndexStructure] || state.Options[Option.Compression]) && ((ICompression) this.ObjectInSource).CompressionLevel != ((ICompression) this.ObjectInTarget).CompressionLevel;
      // Upgrades only an Equal status. If a child comparison has already set another status, that
      // status is kept even when flags are set.
      if (overallStatus == ComparisonStatus.Equal && (this.UnusableDifferent || this.ValueDifferent || this.PartitionIndexingDifferent || this.PctFreeDifferent || this.PctUsedDifferent || this.IniTransDifferent || this.TablespaceDifferent || this.PctIncreaseDifferent || this.MinExtentsDifferent || this.MaxExtentsDifferent || this.FreeListsDifferent || this.FreelistGroupsDifferent || this.BufferPoolDifferent || this.LoggingDifferent || this.InMemoryDifferent || this.InMemoryMemCompressDifferent || this.InMemoryPriorityDifferent || this.InMemoryDistributeDifferent || this.InMemoryDuplicateDifferent || this.CompressionLevelDifferent))
        overallStatus = ComparisonStatus.Different;
      // Runs after the aggregate check so the helper sees the status that is about to be returned
      // and can still change it.
      this.BothComparison(state, ref overallStatus);
      return overallStatus;
    }

    /// <summary>
    /// Used when the partition exists only in the source. Every flag is forced true regardless of
    /// options, and each child is wrapped as source-only so the lists still describe the whole
    /// partition.
    /// </summary>
    protected override void CompareSourceProperties(ComparisonState state)
    {
      this.Subpartitions = new List<IndexSubpartitionDifference>();
      // Each source subpartition becomes a difference with a null target.
      Utils.CompareOnlyInOneCollection<IIndexSubpartition, IndexSubpartitionDifference>((IEnumerable<IIndexSubpartition>) this.ObjectInSource.Subpartitions, (ICollection<IndexSubpartitionDifference>) this.Subpartitions, (obj => new IndexSubpartitionDifference(((IDifference) this).Comparison, obj, (IIndexSubpartition) null)), state);
      this.UnusableDifferent = true;
      this.ValueDifferent = true;
      this.PartitionIndexingDifferent = true;
      this.PctFreeDifferent = true;
      this.PctUsedDifferent = true;
      this.IniTransDifferent = true;
      this.LobPartitions = new List<LobPartitionDifference>();
      // Each source LOB partition becomes a difference with a null target.
      Utils.CompareOnlyInOneCollection<ILobPartition, LobPartitionDifference>((IEnumerable<ILobPartition>) ((ISegmentStorage) this.ObjectInSource).LobPartitions, (ICollection<LobPartitionDifference>) this.LobPartitions, (obj => new LobPartitionDifference(((IDifference) this).Comparison, obj, (ILobPartition) null)), state);
      this.TablespaceDifferent = true;
      this.PctIncreaseDifferent = true;
      this.MinExtentsDifferent = true;
      this.MaxExtentsDifferent = true;
      this.FreeListsDifferent = true;
      this.FreelistGroupsDifferent = true;
      this.BufferPoolDifferent = true;
      this.LoggingDifferent = true;
      this.InMemoryDifferent = true;
      this.InMemoryMemCompressDifferent = true;
      this.InMemoryPriorityDifferent = true;
      this.InMemoryDistributeDifferent = true;
      this.InMemoryDuplicateDifferent = true;
      this.CompressionLevelDifferent = true;
      // Finishes by marking NextExtent different too, so no flag is left false on a source-only
      // partition.
      this.SourceComparison(state);
    }

    /// <summary>
    /// Mirrors CompareSourceProperties for a partition that exists only in the target: children get
    /// a null source, and every flag, including NextExtent, is set true.
    /// </summary>
    protected override void CompareTargetProperties(ComparisonState state)
    {
      this.Subpartitions = new List<IndexSubpartitionDifference>();
      Utils.CompareOnlyInOneCollection<IIndexSubpartition, IndexSubpartitionDifference>((IEnumerable<IIndexSubpartition>) this.ObjectInTarget.Subpartitions, (ICollection<IndexSubpartitionDifference>) this.Subpartitions, (obj => new IndexSubpartitionDifference(((IDifference) this).Comparison, (IIndexSubpartition) null, obj)), state);
      this.UnusableDifferent = true;
      this.ValueDifferent = true;
      this.PartitionIndexingDifferent = true;
      this.PctFreeDifferent = true;
      this.PctUsedDifferent = true;
      this.IniTransDifferent = true;
      this.LobPartitions = new List<LobPartitionDifference>();
      // Each target LOB partition becomes a difference with a null source.
      Utils.CompareOnlyInOneCollection<ILobPartition, LobPartitionDifference>((IEnumerable<ILobPartition>) ((ISegmentStorage) this.ObjectInTarget).LobPartitions, (ICollection<LobPartitionDifference>) this.LobPartitions, (obj => new LobPartitionDifference(((IDifference) this).Comparison, (ILobPartition) null, obj)), state);
      this.TablespaceDifferent = true;
      this.PctIncreaseDifferent = true;
      this.MinExtentsDifferent = true;
      this.MaxExtentsDifferent = true;
      this.FreeListsDifferent = true;
      this.FreelistGroupsDifferent = true;
      this.BufferPoolDifferent = true;
      this.LoggingDifferent = true;
      this.InMemoryDifferent = true;
      this.InMemoryMemCompressDifferent = true;
      this.InMemoryPriorityDifferent = true;
      this.InMemoryDistributeDifferent = true;
      this.InMemoryDuplicateDifferent = true;
      this.CompressionLevelDifferent = true;
      this.TargetComparison(state);
    }
  }
}
