using System;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// Returns the date that the current database structure changed (ie. CREATE DATABASE or RESTORE DATABASE). 
    /// This is used to invalidate caches (if the invalidation date is greater than the cache invalidation date).
    /// </summary>
    public interface ILastCacheInvalidationDateQuery
    {
        DateTime GetLastCacheInvalidationDateFor(IDbConnection connection);
    }

    public class LastCacheInvalidationDateQuery : ILastCacheInvalidationDateQuery
    {
        /// <summary>
        /// Takes the later of the create date and the newest restore date. The LEFT JOIN gives a
        /// NULL restore_date when there has been no restore, so the CASE falls back to create_date.
        /// ExecuteScalar reads only the first row, which the DESC order makes the latest restore.
        /// </summary>
        private const string LastCacheInvalidationDateQueryCommand =
            @"SELECT
CASE WHEN r.restore_date > d.create_date THEN r.restore_date ELSE d.create_date END
FROM sys.databases d
LEFT OUTER JOIN msdb.dbo.[restorehistory] r ON r.[destination_database_name] = d.Name
WHERE d.name = DB_NAME()
ORDER BY r.restore_date DESC";

        public DateTime GetLastCacheInvalidationDateFor(IDbConnection connection)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = LastCacheInvalidationDateQueryCommand;
                var result = cmd.ExecuteScalar();
                // Throws if no row or NULL comes back; the caller treats any exception as cache
                // invalid.
                return (DateTime)result;
            }
        }
    }
}
