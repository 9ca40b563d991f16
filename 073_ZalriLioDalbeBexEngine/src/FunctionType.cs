namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The kind of a user-defined function. Stored as an integer in snapshots: keep the order.
    /// </summary>
    public enum FunctionType
    {
        None,
        Scalar,
        Inline,
        Table,
        Aggregate,
        Unknown
    }
}
