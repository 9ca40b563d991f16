namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The partitions of a partitioned table or index, keyed by name in partition order.
    /// </summary>
    public class PartitionCollection<T> : OrderedKeyedCollection<T> where T : IPartition
    {
        public override string GetKey(T item)
        {
            return item.Name;
        }
    }
}
