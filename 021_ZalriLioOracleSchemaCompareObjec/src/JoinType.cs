namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// How a joined query's rows meet the base rows: Left keeps every base row, Inner drops base
    /// rows the query has no row for.
    /// </summary>
    public enum JoinType
    {
        Left,
        Inner
    }
}
