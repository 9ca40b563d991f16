namespace ZalriLio.Shared.ComparisonInterfaces.TSql
{
    /// <summary>
    /// A named T-SQL object: its kind, owner and name, bracketed alone or with its owner.
    /// </summary>
    public interface ITSqlObject
    {
        ZalriLio.DalbeBex.Engine.ObjectType ObjectType { get; }
        string Name { get; }
        string Owner { get; }
        string QualifiedName { get; }
        string FullyQualifiedName { get; }
    }
}
