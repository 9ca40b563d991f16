namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// A database's link to source control as the engine holds it: the linking details (where its
    /// scripts folder is) and the work done on that folder.
    /// </summary>
    public interface ILinkedDatabase : IMigrationsLinkedDatabaseDetails
    {
    }
}
