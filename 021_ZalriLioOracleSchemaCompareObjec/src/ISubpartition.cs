using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A subpartition within a table partition
    /// </summary>
    public interface ISubpartition : IInMemory, ICompression
    {
        /// <summary>
        /// The name of this subpartition
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The value of this subpartition.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        string Value { get; }

        /// <summary>
        /// The tablespace this subpartition is assigned to.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageTablespace)]
        string Tablespace { get; set; }

        /// <summary>
        /// A unique number for this subpartition within this partition.
        /// </summary>
        int SubPartNumber { get; }

        /// <summary>
        /// Indicates whether this subpartition has a name specified by SQL - or if it was assigned a default one
        /// </summary>
        bool SystemName { get; }

        /// <summary>
        /// The partial indexing setting of this subpartition.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStoragePartitioning)]
        PartitionIndexing PartitionIndexing { get; }

    }
}
