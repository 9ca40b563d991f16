namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Objects of one parent keyed by name that keep the order they were read in.
    /// </summary>
    public class OrderedDatabaseObjectCollection<T> : OrderedKeyedCollection<T> where T : IDatabaseObject
    {
        public override string GetKey(T item)
        {
            return item.Name;
        }
    }
}
