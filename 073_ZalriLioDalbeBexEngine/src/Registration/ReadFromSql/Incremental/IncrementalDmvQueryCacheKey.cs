/*
 * Identifies a cache by server, database and login. It provides value equality, a matching hash
 * and a short hashed name for use on disk. With integrated security the user name is ignored in
 * equality, hashing and the file name, so all Windows-authenticated connections to one database
 * share a key.
 */
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// Immutable value type used as a lookup key; Equals and GetHashCode must stay consistent with
    /// each other.
    /// </summary>
    internal class IncrementalDmvQueryCacheKey
    {
        public IncrementalDmvQueryCacheKey(string serverName, string databaseName, bool integratedSecurity, string userName)
        {
            ServerName = serverName;
            DatabaseName = databaseName;
            IntegratedSecurity = integratedSecurity;
            UserName = userName;
        }

        public string ServerName { get; }
        public string DatabaseName { get; }
        public bool IntegratedSecurity { get; }
        public string UserName { get; }

        /// <summary>
        /// Returns 32 lowercase hex characters made only of digits and a to f, so raw server or
        /// user names never appear in a path.
        /// </summary>
        internal string FilenameSafe()
        {
            // Each part is hashed separately and the three digests are then hashed together.
            var sha1 = SHA1.Create();
            var serverNameHash = sha1.ComputeHash(Encoding.UTF8.GetBytes(ServerName));
            var databaseName = sha1.ComputeHash(Encoding.UTF8.GetBytes(DatabaseName));
            // An empty byte array stands in for the user when integrated security is on, matching
            // how Equals ignores UserName in that case.
            var identificationName = sha1.ComputeHash(IntegratedSecurity ? new byte[0] : Encoding.UTF8.GetBytes(UserName));

            // Three 20-byte SHA-1 digests are joined into 60 bytes and hashed again.
            var total = sha1.ComputeHash(serverNameHash.Concat(databaseName).Concat(identificationName).ToArray());
            var sb = new StringBuilder(32);
            // Only the first 16 of the 20 digest bytes are kept, and each becomes two hex digits:
            // 16 bytes times 2 gives 32 characters.
            for (var i = 0; i < 16; i++)
            {
                sb.AppendFormat("{0:x2}", total[i]);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return String.Format("{0} | {1} | {2} | {3}", ServerName, DatabaseName, IntegratedSecurity, UserName);
        }

        /// <summary>
        /// Name comparisons use string equality, so they are case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as IncrementalDmvQueryCacheKey;
            if (other == null)
                return false;
            if (ServerName != other.ServerName)
                return false;
            if (DatabaseName != other.DatabaseName)
                return false;
            if (IntegratedSecurity != other.IntegratedSecurity)
                return false;
            // When both keys use integrated security, the user names are not compared.
            return IntegratedSecurity || UserName == other.UserName;
        }

        /// <summary>
        /// Mixes the fields in the same order as Equals. With integrated security it uses 0 for the
        /// user, so keys that are equal also hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiplications wrap on overflow instead of throwing.
                var hash = (int)2166136261;
                hash = hash * 16777619 ^ ServerName.GetHashCode();
                hash = hash * 16777619 ^ DatabaseName.GetHashCode();
                hash = hash * 16777619 ^ (IntegratedSecurity ? 0 : UserName.GetHashCode());
                return hash;
            }
        }
    }
}
