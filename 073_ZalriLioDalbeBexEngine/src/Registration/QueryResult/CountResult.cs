/*
 * Sums the first column over every row of a result set into a long. It checks for cancellation
 * before handling each row and closes the reader on every exit path.
 */
using System;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    internal static class CountResult
    {
        internal static long CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            try
            {
                long count = 0;

                while (resultSet.Read())
                {
                    if (status.Cancel)
                        throw new OperationCanceledException();

                    // Each value must be a boxed int. Because the total is a long, two rows of
                    // 2,000,000,000 add up to 4,000,000,000 without overflowing.
                    count += (int)resultSet[0];
                }

                return count;
            }
            finally
            {
                resultSet.Close();
            }
        }
    }
}
