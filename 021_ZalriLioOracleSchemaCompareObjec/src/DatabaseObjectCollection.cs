namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Objects that belong to one parent (constraints, log groups, nested tables of a table), keyed
    /// by their name.
    /// </summary>
    public class DatabaseObjectCollection<T> : KeyedCollection<T> where T : IDatabaseObject
    {
        public override string GetKey(T item)
        {
            return item.Name;
        }
    }
}
