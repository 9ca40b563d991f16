namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object of a registered database schema that can be compared with the object of the same
    /// kind and name in another schema.
    /// </summary>
    public interface IDatabaseObject : ZalriLio.Shared.ComparisonInterfaces.TSql.ITSqlObject
    {
        Database Database { get; }
        bool Equals(IDatabaseObject target, ComparisonContext context);
        bool Equals(IDatabaseObject target, Options options);
    }
}
