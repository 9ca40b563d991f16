/*
 * Drains a DatabaseHelperResultSet row by row into a list, calling a caller-supplied builder while
 * the cursor sits on each row. Cancellation is checked before each row is built. Builder failures
 * are wrapped with the query description. The result set is closed on every exit path, and a
 * failure to close is only logged.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    /// <summary>
    /// Helper class to read multiple results and append them to a list
    /// </summary>
    internal static class QueryResult
    {
        internal static IEnumerable<T> CreateFrom<T>(ICancellationStatus status, DatabaseHelperResultSet resultSet, Func<DatabaseHelperResultSet, T> resultBuilder)
        {
            var resultList = new List<T>();
            try
            {
                while (resultSet.Read())
                {
                    // Checked after Read has advanced, so a cancel stops before the current row is
                    // built and discards the rows gathered so far.
                    if (status.Cancel)
                        throw new OperationCanceledException();

                    try
                    {
                        resultList.Add(resultBuilder(resultSet));
                    }
                    catch (Exception ex)
                    {
                        // The original exception is kept as the inner exception, and its message
                        // and the result set's Description are appended to the text.
                        throw new InvalidDmvQueryResultException($"An unexpected error was encountered while querying the database system tables (for {GetFriendlyNameForResultType(typeof(T))}). You may have insufficient permissions, or the database may be in an inconsistent state.  You are recommended to use SQL Compare with dbo permissions.  You can check the database is in a consistent state by running DBCC CHECKDB.\r\nOriginal error message: {ex.Message}\r\nQuery being executed: {resultSet.Description}", ex);
                    }
                }
                return resultList;
            }
            finally
            {
                // A failure in Close is logged and swallowed so it cannot replace the list being
                // returned or an exception already in flight.
                try
                {
                    resultSet.Close();
                }
                catch (Exception ex)
                {
                    EngineLogger.Engine.LogWarning(ex, "Ignoring error while closing DMV query result set.");
                }
            }
        }

        private static string GetFriendlyNameForResultType(Type type)
        {
            // Strips the suffixes to name the row type in the message: IndexQueryResult becomes
            // Index, and ColumnResult becomes Column. Replace removes every occurrence of the
            // text, not only a trailing one.
            return type.Name.Replace("QueryResult", "").Replace("Result", "");
        }
    }
}
