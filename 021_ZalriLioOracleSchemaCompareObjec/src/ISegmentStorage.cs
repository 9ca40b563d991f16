/*
 * Adds storage settings that apply only to segments (tables or lobs) to IStorage, with option
 * attributes deciding when each setting takes part in a comparison.
 */
using ZalriLio.Shared.Utils.Collections;


namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Storage options that only apply to segments (tables or lobs).
    /// </summary>
    public interface ISegmentStorage : IStorage
    {
        /// <summary>
        /// Unlike PctUsed, this is gated by IncludeStoragePctFree as well as IncludeAllStorage.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStoragePctFree)]
        byte? PctFree { get; }

        /// <summary>
        /// Only IncludeAllStorage is listed for this one.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        byte? PctUsed { get; }

        /// <summary>
        /// Gated by IncludeStorageIniTrans as well as IncludeAllStorage.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageIniTrans)]
        byte? IniTrans { get; }

        /// <summary>
        /// Compared as a collection with ComparisonType.Class rather than as a Parent value, and
        /// gated by four storage options.
        /// </summary>
        [CollectionComparison(ComparisonType.Class)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageLobs)]
        [ComparisonIfAnyOptionSet(Option.IncludeStoragePartitioning)]
        IKeyedCollection<ILobPartition> LobPartitions { get; }
    }
}
