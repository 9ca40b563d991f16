namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Locking
{
    /// <summary>Makes the object locking queries for the server of a connection string.</summary>
    public interface IQueryFactory
    {
        ILockingInstalledQuery LockingInstalled(string connectionString);

        IObjectLockedQuery ObjectLocked(string connectionString);
    }
}
