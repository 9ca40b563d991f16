using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql
{
    /// <summary>
    /// Runs the server's LockObject procedure. The type is stored as its ObjectType name, which is
    /// how LockedObject reads it back; with no user name the procedure takes the login's own.
    /// </summary>
    public class LockObjectCommand : ILockObjectCommand
    {
        private readonly IServerConnectionStringProvider m_ServerConnectionStringProvider;
        private readonly IQueryCache m_Cache;

        public LockObjectCommand(IServerConnectionStringProvider serverConnectionStringProvider, IQueryCache cache)
        {
            if (serverConnectionStringProvider == null) throw new ArgumentNullException("serverConnectionStringProvider");
            if (cache == null) throw new ArgumentNullException("cache");

            m_ServerConnectionStringProvider = serverConnectionStringProvider;
            m_Cache = cache;
        }

        public void Execute(SocDatabaseObject databaseObject, string username)
        {
            LockingSql.Run(m_ServerConnectionStringProvider.GetServerConnectionString(),
                "EXEC [ZalriLio].[SQLSourceControl].[LockObject] @db_name, @schema_name, @object_name, @object_type, @login_name",
                databaseObject, command =>
                {
                    LockingSql.AddParameter(command, "@object_type", databaseObject.Type.ToString());
                    LockingSql.AddParameter(command, "@login_name", username);
                    return command.ExecuteNonQuery();
                });
            m_Cache.Invalidate();
        }
    }
}
