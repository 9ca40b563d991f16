namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The subpartitions of one partition, keyed by name in subpartition order; capacity is the
    /// subpartition count the dictionary reports.
    /// </summary>
    public class SubpartitionCollection<T> : OrderedKeyedCollection<T> where T : ISubpartition
    {
        internal SubpartitionCollection(int capacity)
            : base(capacity)
        {
        }

        public override string GetKey(T item)
        {
            return item.Name;
        }
    }
}
