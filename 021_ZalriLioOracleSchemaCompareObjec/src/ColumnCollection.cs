namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The columns of a table, view or materialized view log, keyed by column name in column
    /// order.
    /// </summary>
    public class ColumnCollection : OrderedKeyedCollection<IColumn>
    {
        public override string GetKey(IColumn item)
        {
            return item.Name;
        }
    }
}
