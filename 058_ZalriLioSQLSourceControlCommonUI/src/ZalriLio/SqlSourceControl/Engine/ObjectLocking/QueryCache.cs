using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking
{
    /// <summary>
    /// Keeps each locking query result for a short time, so drawing the object explorer's icons
    /// does not go to the server for every node. Invalidate drops every kept result.
    /// </summary>
    public class QueryCache : IQueryFactory, IQueryCache
    {
        private static readonly TimeSpan s_KeepFor = TimeSpan.FromSeconds(10);

        private readonly IQueryFactory m_QueryFactory;
        private readonly Func<DateTime> m_Now;
        private readonly Dictionary<string, Tuple<DateTime, bool>> m_Results = new Dictionary<string, Tuple<DateTime, bool>>();

        public QueryCache(IQueryFactory queryFactory, Func<DateTime> now)
        {
            if (queryFactory == null) throw new ArgumentNullException("queryFactory");
            if (now == null) throw new ArgumentNullException("now");

            m_QueryFactory = queryFactory;
            m_Now = now;
        }

        public ILockingInstalledQuery LockingInstalled(string connectionString)
        {
            var query = m_QueryFactory.LockingInstalled(connectionString);
            return new CachedLockingInstalledQuery(() => Get("installed\n" + connectionString, query.Execute));
        }

        public IObjectLockedQuery ObjectLocked(string connectionString)
        {
            var query = m_QueryFactory.ObjectLocked(connectionString);
            return new CachedObjectLockedQuery(databaseObject => Get(
                string.Join("\n", "locked", connectionString, databaseObject.DatabaseName, databaseObject.Schema, databaseObject.Name),
                () => query.Execute(databaseObject)));
        }

        public void Invalidate()
        {
            lock (m_Results)
            {
                m_Results.Clear();
            }
        }

        private bool Get(string key, Func<bool> execute)
        {
            var now = m_Now();
            lock (m_Results)
            {
                if (m_Results.TryGetValue(key, out var kept) && now - kept.Item1 < s_KeepFor)
                {
                    return kept.Item2;
                }
            }
            var result = execute();
            lock (m_Results)
            {
                m_Results[key] = Tuple.Create(now, result);
            }
            return result;
        }

        private class CachedLockingInstalledQuery : ILockingInstalledQuery
        {
            private readonly Func<bool> m_Execute;

            public CachedLockingInstalledQuery(Func<bool> execute)
            {
                m_Execute = execute;
            }

            public bool Execute()
            {
                return m_Execute();
            }
        }

        private class CachedObjectLockedQuery : IObjectLockedQuery
        {
            private readonly Func<SocDatabaseObject, bool> m_Execute;

            public CachedObjectLockedQuery(Func<SocDatabaseObject, bool> execute)
            {
                m_Execute = execute;
            }

            public bool Execute(SocDatabaseObject databaseObject)
            {
                return m_Execute(databaseObject);
            }
        }
    }
}
