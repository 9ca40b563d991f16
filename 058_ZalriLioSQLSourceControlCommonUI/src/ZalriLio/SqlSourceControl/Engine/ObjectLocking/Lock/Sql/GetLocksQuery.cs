using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Model.Locking;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Model;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql
{
    /// <summary>Reads one database's rows from the server's GetLockedObjects function.</summary>
    public class GetLocksQuery : IGetLocksQuery
    {
        private readonly IServerConnectionStringProvider m_ServerConnectionStringProvider;

        public GetLocksQuery(IServerConnectionStringProvider serverConnectionStringProvider)
        {
            if (serverConnectionStringProvider == null) throw new ArgumentNullException("serverConnectionStringProvider");

            m_ServerConnectionStringProvider = serverConnectionStringProvider;
        }

        public IEnumerable<LockedObject> Execute(string dbName)
        {
            return LockingSql.Run(m_ServerConnectionStringProvider.GetServerConnectionString(),
                "SELECT [db_name], [schema_name], [object_name], [object_type], [login_name], [time_locked] FROM [ZalriLio].[SQLSourceControl].[GetLockedObjects]() WHERE [db_name] = @db_name",
                null, command =>
                {
                    LockingSql.AddParameter(command, "@db_name", dbName);
                    var lockedObjects = new List<LockedObject>();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            lockedObjects.Add(new LockedObject(reader.GetString(0), reader.GetString(1), reader.GetString(2),
                                reader.GetString(3), reader.GetString(4), reader.GetDateTimeOffset(5)));
                        }
                    }
                    return lockedObjects;
                });
        }
    }
}
