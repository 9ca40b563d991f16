/*
 * Opens a database connection only when its State is not already Open, avoiding repeated Open
 * calls.
 */
using System.Data;

namespace ZalriLio.DalbeBex.Engine
{
    public static class DbConnectionExtensions
    {
        public static void OpenIfNecessary(this IDbConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
        }
    }
}
