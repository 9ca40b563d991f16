using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking
{
    /// <summary>Makes queries that go to the server each time they run.</summary>
    public class QueryFactory : IQueryFactory
    {
        public ILockingInstalledQuery LockingInstalled(string connectionString)
        {
            return new LockingInstalledQuery(() => connectionString);
        }

        public IObjectLockedQuery ObjectLocked(string connectionString)
        {
            return new ObjectLockedQuery(() => connectionString);
        }
    }
}
