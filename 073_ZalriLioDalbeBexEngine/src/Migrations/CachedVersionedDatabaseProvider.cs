/*
 * Wraps another IVersionedDatabaseProvider and memoizes the Database it returns for each pair of
 * version string and Options, so repeated requests for the same pair reach the inner provider only
 * once. Entries arrive in one of two ways. GetDatabase calls the inner provider on a miss and
 * checks that the returned database carries exactly the requested version. AddDatabase seeds the
 * cache with a database the caller already has. Cancellation and the Status handler pass straight
 * through to the inner provider, and the cache key is a private two-item tuple class that compares
 * both items by value.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    class CachedVersionedDatabaseProvider : IVersionedDatabaseProvider
    {
        private readonly IVersionedDatabaseProvider m_Provider;
        /// <summary>
        /// Entries are never evicted, so a pair stays for the life of this instance. Dictionary.Add
        /// throws on a duplicate key, so calling AddDatabase twice with the same version and
        /// options fails.
        /// </summary>
        private readonly Dictionary<Tuple<string, Options>, Database> m_Databases =
            new Dictionary<Tuple<string, Options>, Database>();

        public CachedVersionedDatabaseProvider(IVersionedDatabaseProvider provider)
        {
            m_Provider = provider;
        }

        public void AddDatabase(Database database, Options options)
        {
            if (database.SourceControlInfo.Version == null)
                throw new ArgumentException("Database does not have a version.");

            m_Databases.Add(Tuple.Create(database.SourceControlInfo.Version, options), database);
        }

        public Database GetDatabase(string version, Options options)
        {
            return GetDatabase(version, options, true);
        }

        private Database GetDatabase(string version, Options options, bool useCache)
        {
            var key = Tuple.Create(version, options);
            if (!m_Databases.ContainsKey(key) || !useCache)
            {
                var database = m_Provider.GetDatabase(key.Item1, key.Item2);
                // Rejects a database whose version is missing or differs from the one requested,
                // so each cached key always maps to a database of exactly that version.
                if (database.SourceControlInfo.Version == null ||
					database.SourceControlInfo.Version != key.Item1)
                    throw new InvalidOperationException("The database returned by IVersionedDatabaseProvider.GetDatabase() has no version.");

                if (!useCache)
                    return database;

                m_Databases.Add(key, database);
            }

            return m_Databases[key];
        }

        public void CancelOperation()
        {
            m_Provider.CancelOperation();
        }

        public ZalriLio.Legacy.ProgressTasks.StatusEventHandler Status
        {
            get { return m_Provider.Status; }
            set { m_Provider.Status = value; }
        }

        private static class Tuple
        {
            public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
            {
                return new Tuple<T1, T2>(item1, item2);
            }
        }

        private class Tuple<T1, T2> : IEquatable<Tuple<T1, T2>>
        {
            private readonly T1 m_Item1;
            private readonly T2 m_Item2;

            public Tuple(T1 item1, T2 item2)
            {
                m_Item1 = item1;
                m_Item2 = item2;
            }

            public T1 Item1
            {
                get { return m_Item1; }
            }

            public T2 Item2
            {
                get { return m_Item2; }
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as Tuple<T1, T2>);
            }

            public override int GetHashCode()
            {
                // Combines both hash codes, so two tuples that are Equals always get equal hashes,
                // as Dictionary requires.
                return (EqualityComparer<T1>.Default.GetHashCode(m_Item1) * 397) ^
                       EqualityComparer<T2>.Default.GetHashCode(m_Item2);
            }

            public bool Equals(Tuple<T1, T2> other)
            {
                return other != null &&
                    Item1.Equals(other.Item1) &&
                    Item2.Equals(other.Item2);
            }
        }
    }
}
