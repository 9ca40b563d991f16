/*
 * Reads the single Collation value from a result set. It returns null when no row comes back, the
 * value is NULL or not a string, or the query fails with a SqlException; more than one row makes
 * SingleOrDefault throw.
 */
using System.Data.SqlClient;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    internal static class CollationResult
    {
        internal static string CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            try
            {
                return QueryResult.CreateFrom(status, resultSet, r => r["Collation"] as string).SingleOrDefault();
            }
            catch (SqlException)
            {
                return null;
            }
        }
    }
}
