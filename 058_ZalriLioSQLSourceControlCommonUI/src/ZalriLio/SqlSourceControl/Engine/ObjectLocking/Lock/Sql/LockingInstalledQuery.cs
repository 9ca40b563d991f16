using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql
{
    /// <summary>
    /// Locking counts as installed when the LockedObjects table exists, the same test the
    /// install script's DDL trigger makes.
    /// </summary>
    public class LockingInstalledQuery : ILockingInstalledQuery
    {
        private readonly Func<string> m_ConnectionString;

        public LockingInstalledQuery(IServerConnectionStringProvider serverConnectionStringProvider)
            : this((serverConnectionStringProvider ?? throw new ArgumentNullException("serverConnectionStringProvider")).GetServerConnectionString)
        {
        }

        internal LockingInstalledQuery(Func<string> connectionString)
        {
            m_ConnectionString = connectionString;
        }

        public bool Execute()
        {
            return LockingSql.Run(m_ConnectionString(),
                "SELECT CASE WHEN OBJECT_ID(N'[ZalriLio].[SQLSourceControl].[LockedObjects]') IS NULL THEN 0 ELSE 1 END",
                null, command => (int) command.ExecuteScalar() == 1);
        }
    }
}
