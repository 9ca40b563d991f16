using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql
{
    /// <summary>Runs the server's UnlockObject procedure.</summary>
    public class UnlockObjectCommand : IUnlockObjectCommand
    {
        private readonly IServerConnectionStringProvider m_ServerConnectionStringProvider;
        private readonly IQueryCache m_Cache;

        public UnlockObjectCommand(IServerConnectionStringProvider serverConnectionStringProvider, IQueryCache cache)
        {
            if (serverConnectionStringProvider == null) throw new ArgumentNullException("serverConnectionStringProvider");
            if (cache == null) throw new ArgumentNullException("cache");

            m_ServerConnectionStringProvider = serverConnectionStringProvider;
            m_Cache = cache;
        }

        public void Execute(SocDatabaseObject databaseObject)
        {
            LockingSql.Run(m_ServerConnectionStringProvider.GetServerConnectionString(),
                "EXEC [ZalriLio].[SQLSourceControl].[UnlockObject] @db_name, @schema_name, @object_name",
                databaseObject, command => command.ExecuteNonQuery());
            m_Cache.Invalidate();
        }
    }
}
