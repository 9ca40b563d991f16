namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Items that describe one column each (ref constraints, LOB partitions), keyed by the column
    /// name.
    /// </summary>
    public class ColumnPropertyCollection<T> : KeyedCollection<T> where T : IColumnProperty
    {
        public override string GetKey(T item)
        {
            return item.ColumnName;
        }
    }
}
