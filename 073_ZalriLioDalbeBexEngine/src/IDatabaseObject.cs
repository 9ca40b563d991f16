namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object of a registered database schema that can be compared with the object of the same
    /// kind and name in another schema.
    /// </summary>
    public interface IDatabaseObject
    {
        ObjectType ObjectType { get; }
        string Name { get; }
        string Owner { get; }
        Database Database { get; }
        bool Equals(IDatabaseObject target, ComparisonContext context);
        bool Equals(IDatabaseObject target, Options options);
    }
}
