using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Similar to <see cref="ITablePartitionCollection"/> this is the collection of template subpartitions that belong to a sub-partitioned table.
    /// This collection forms the parent of every subpartition collection defined in every <see cref="ITablePartition"/>
    /// belonging to the same table.
    /// </summary>
    public interface ISubpartitionTemplateCollection : IOrderedKeyedCollection<ISubpartition>
    {
        /// <summary>
        /// The number of template subpartitions each partition of the table inherits.
        /// </summary>
        int SubpartitionCount
        {
            get;
        }
    }
}
