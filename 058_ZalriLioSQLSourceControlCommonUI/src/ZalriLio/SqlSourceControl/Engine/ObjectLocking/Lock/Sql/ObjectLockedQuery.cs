using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql
{
    /// <summary>Asks the server's IsObjectLocked function.</summary>
    public class ObjectLockedQuery : IObjectLockedQuery
    {
        private readonly Func<string> m_ConnectionString;

        public ObjectLockedQuery(IServerConnectionStringProvider serverConnectionStringProvider)
            : this((serverConnectionStringProvider ?? throw new ArgumentNullException("serverConnectionStringProvider")).GetServerConnectionString)
        {
        }

        internal ObjectLockedQuery(Func<string> connectionString)
        {
            m_ConnectionString = connectionString;
        }

        public bool Execute(SocDatabaseObject databaseObject)
        {
            return LockingSql.Run(m_ConnectionString(),
                "SELECT [ZalriLio].[SQLSourceControl].[IsObjectLocked](@db_name, @schema_name, @object_name)",
                databaseObject, command => (bool) command.ExecuteScalar());
        }
    }
}
