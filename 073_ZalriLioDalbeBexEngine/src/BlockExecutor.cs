/*
 * Runs a sequence of script batches against a database, adding non-marker contents to a text
 * buffer and sending it with ExecuteNonQuery when a marker arrives or the buffer passes 32000
 * characters. Batches flagged Repeating are re-added at the start of every new buffer until a
 * CancelAllRepeating batch clears them. SQL errors with one of three listed numbers cause a
 * reconnect with growing waits and a rewind to the nearest earlier batch containing "BEGIN TRAN";
 * any other SQL error goes to the SkipRetryCancel handler, which defaults to cancel. The
 * SqlConnection overloads hook InfoMessage so server messages reach the rolling 500-entry queue
 * and UpdateStatus.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.SQL.SmartAssemblyAttributes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;

namespace ZalriLio.DalbeBex.Engine
{
    public class BlockExecutor
    {	
        /// <summary>
        /// Matched as a case-insensitive substring, so any batch whose text contains it, including
        /// BEGIN TRANSACTION, counts as a restart point.
        /// </summary>
        const string TRANSACTION_START = "BEGIN TRAN";

        /// <summary>
        /// Set by CancelOperation and cleared at the start of each run; checked before each batch
        /// and before each send, so a statement already running finishes first.
        /// </summary>
        private bool m_Cancel;
        /// <summary>
        /// Replaced with an empty queue at the start of each run, so it only holds messages from
        /// the latest run.
        /// </summary>
        private Queue<SqlError> m_Last500Errors;

        /// <summary>
        /// Receives milliseconds; the internal setter lets the reconnect waits be replaced.
        /// </summary>
        internal Action<int> ThreadSleep { get; set; } = Thread.Sleep;
        /// <summary>
        /// Set before ExecuteNonQuery, so after a failure it still holds the text that failed and
        /// is passed to the SkipRetryCancel handler.
        /// </summary>
        public string LastCommandText { get; private set; }

        public void CancelOperation()
        {
            m_Cancel = true;
        }

        /// <summary>
        /// This handler is invoked when a non-fatal SQL exception occurs, giving the client the
        /// opportunity to either retry the statement, skip it, or cancel execution.
        /// </summary>
        public SkipRetryCancelEventHandler SkipRetryCancel { get; set; }
		
        /// <summary>
        /// Counts one more batch and reports only when the whole-number percentage changes; a zero
        /// count reports nothing and avoids dividing by zero.
        /// </summary>
        private void AddPercentage(long recordCount, ref long recordPosition, ref int percentage)
        {
            recordPosition += 1;
            if(recordCount > 0)
            {
                // Computed in long before the cast, e.g. position 3 of 8 gives 300 / 8 = 37.
                int newPercentage = (int)(100 * recordPosition / recordCount);
                if(newPercentage != percentage)
                {
                    UpdateStatus(percentage: newPercentage);
                    percentage = newPercentage;
                }
            }
        }
		
        /// <summary>
        /// Uses integrated security with empty user name and password.
        /// </summary>
        public void ExecuteBlock(IExecutionBlock block, string server, string database)
        {
            ExecuteBlock(block, server, database, true, "", "");
        }

        private void RecordErrorMessage(SqlError error)
        {
            // record the last X number of "Warning" messages and errors to present to the user should the batch fail
            if (m_Last500Errors != null) {
                m_Last500Errors.Enqueue(error);
                // When the 501st entry arrives the oldest is dropped, so the queue never exceeds
                // 500.
                if (m_Last500Errors.Count > 500) {
                    m_Last500Errors.Dequeue();
                }
            }
        }

        /// <summary>
        /// Returns a copy ordered oldest first.
        /// </summary>
        public SqlError[] GetLast500Errors() {
            var result = new SqlError[m_Last500Errors.Count];
            m_Last500Errors.CopyTo(result, 0);
            return result;
        }

        private void SqlMessageEventHandler(object sender, SqlInfoMessageEventArgs e)
        {
            // Every SqlError in the event is kept, including informational ones, so messages from
            // before a failure are available.
            foreach (SqlError error in e.Errors) {
                RecordErrorMessage(error);
            }

            if (e.Message.Length > 0) {
                UpdateStatus(message: e.Message);
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it, and the defaults let callers pass only a
        /// message or only a percentage.
        /// </summary>
        public virtual void UpdateStatus(string message = null, int percentage = -1)
        {
        }

        public void ExecuteBlock(IExecutionBlock block, DBConnectionInformation connection)
        {
            ExecuteBlock(block, connection.ServerName, connection.DatabaseName, connection.IntegratedSecurity, connection.UserName, connection.Password);
        }

        public void ExecuteBlock(IExecutionBlock block, IDbConnection connection)
        {
            // Counted once for progress; the loop condition calls Count again on every pass.
            long totalRecordCount = block.Count();
            long recordPosition = 0;
            int percentage = 0;

            m_Last500Errors = new Queue<SqlError>();
            m_Cancel = false;

            UpdateStatus("Executing SQL");

            StringBuilder commandText = new StringBuilder(64000);
            // we accumulate rollback repeating things, so that we know when to add it to the end of each block
            IList<string> repeating = new List<string>();
            // save this, in case of loops
            Batch batchRead = null;

            int retries = 0;
            int lastAlreadyDone = -1; // don't re-do things from before with errors - try to go straight to before this failed.
            int failureStart = -1;    // record the start of this failure, to try and instantly go back to it, if retrying is an option.
            // Only a connection opened here is closed at the end; one already open stays open for
            // the caller.
            bool sendClose = false;

            try
            {
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                    sendClose = true;
                }

                var command = connection.CreateCommand();
                // CommandTimeout is in seconds.
                command.CommandTimeout = 6000;

                // The catch blocks set block_index to one before the restart point, so the loop
                // increment resumes at that batch itself.
                for (int block_index = 0; block_index < block.Count(); block_index++)
                {
                    try
                    {
                        AddPercentage(totalRecordCount, ref recordPosition, ref percentage);

                        if (m_Cancel)
                        {
                            throw new OperationCanceledException();
                        }

                        var batch = block.ElementAt(block_index);

                        // failureStart keeps the first batch of the current buffer, which a Retry
                        // without any transaction start falls back to.
                        if (!batch.Marker)
                        {
                            if (failureStart == -1) {
                                failureStart = block_index;
                            }
                            commandText.Append(batch.Contents);
                            batchRead = batch;
                        } 
                        // If we're not at the beginning of a new batch, and the last thing we read (regardless of whether we process it) is followed with a \r\n then remove it.
                        // this is because SQLServer doesn't like "\r\nGO\r\n", it treats them as comments
                        else if (batchRead != null && batchRead.ExtraCRLF && commandText.Length > 2) {
                            commandText.Length -= 2;
                        } 

                        // Repeating texts are kept once each by content; the batch is also in the
                        // current buffer, so it only gets re-added to later ones.
                        if (batch.Repeating && !repeating.Contains(batch.Contents))
                        {
                            repeating.Add(batch.Contents);
                        }
                        // Checked after adding, so a batch with both flags leaves the list empty.
                        if (batch.CancelAllRepeating) {
                            // clear repeating.
                            repeating.Clear();
                        }


                        // An oversized buffer is sent without waiting for a marker, and a single
                        // batch over 32000 characters is sent on its own.
                        if (commandText.Length > 32000 || batch.Marker) {                   
                            // Two markers in a row leave the buffer empty, and nothing is sent.
                            if (commandText.Length > 0)
                            {
                                command.CommandText = commandText.ToString();

                                LastCommandText = command.CommandText;

                                // We've hit the end of a batch.
                                command.ExecuteNonQuery();
                            }

                            commandText.Length = 0;

                            // Checked after the send, so a cancel issued during a long statement
                            // stops before the next buffer.
                            if (m_Cancel)
                            {
                                throw new OperationCanceledException();
                            }
                            // Seeding the new buffer with the repeating texts means it is never
                            // empty while any remain, so the final send after the loop runs them
                            // even if no batch follows.
                            foreach (var repeatingText in repeating)
                            {
                                commandText.Append(repeatingText);
                            }
                            batchRead = null;
                            failureStart = -1;
                        }

                    }
                    catch(SqlException sqlException)
                    {
                        bool retryConnection = RetryConnection(sqlException);
                        if (retryConnection)
                        {
                            // If no earlier batch contains "BEGIN TRAN",
                            // FindBeginningOfThisTransaction returns 0 and this is -1, so the run
                            // restarts at batch 0; with "BEGIN TRAN" at batch 5 it is 4 and the
                            // loop resumes at 5.
                            int newBlock_index = FindBeginningOfThisTransaction(block, block_index) - 1;
                            // Only rewinds that do not get past the previous restart point are
                            // counted; the tenth ends the run, and the counter is never reset.
                            if (newBlock_index <= lastAlreadyDone)
                            {
                                if (++retries == 10)
                                {
                                    throw new TooManyFailedAttemptsException(10);
                                }
                            }

                            // Up to five attempts, waiting 1, 2, 4, 8 and 16 seconds before each;
                            // if the fifth reopen fails, that exception is rethrown instead of the
                            // SqlException.
                            for (int i = 0; i <= 4; i++)
                            {
                                ThreadSleep(ConnectionRetryWaitSeconds(i));
                                try
                                {
                                    if (connection.State != ConnectionState.Open)
                                    {
                                        connection.Open();
                                    }
                                    // The buffer is emptied and progress set back to the restart
                                    // point before the loop continues.
                                    lastAlreadyDone = newBlock_index;
                                    block_index = newBlock_index;
                                    recordPosition = block_index;
                                    commandText.Length = 0;
                                    break;
                                }
                                catch (Exception)
                                {
                                    if (i == 4)
                                    {
                                        throw;
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Any error not in the reconnect list reaches the client with the
                            // exception and the last sent text.
                            var response = OnIgnoreRetryCancel(new SkipRetryCancelEventArgs(sqlException, LastCommandText));
                            switch (response)
                            {
                                case SkipRetryCancelResult.Skip:
                                    // The failed buffer is dropped and not sent again; the next
                                    // buffer starts with the repeating texts as after a normal
                                    // send.
                                    commandText.Length = 0;
                                    foreach (var repeatingText in repeating)
                                    {
                                        commandText.Append(repeatingText);
                                    }
                                    batchRead = null;
                                    failureStart = -1;
                                    continue;

                                case SkipRetryCancelResult.Retry:
                                    int newBlock_index = FindBeginningOfThisTransaction(block, block_index) - 1;
                                    // A -1 here also happens when no batch contains "BEGIN TRAN";
                                    // in that case, if batch 0 lacks it, the rewind goes only to
                                    // the start of the failed buffer, e.g. failureStart 7 gives 6
                                    // and the loop resumes at 7. failureStart still holds that
                                    // start because the failed send skipped its reset.
                                    if (newBlock_index == -1 && failureStart != -1 && block.ElementAt(0).Contents.IndexOf(TRANSACTION_START, StringComparison.OrdinalIgnoreCase) < 0) {
                                        newBlock_index = failureStart-1;
                                    }
                                    // Unlike the reconnect path, Retry has no attempt limit.
                                    lastAlreadyDone = newBlock_index;
                                    block_index = newBlock_index;
                                    recordPosition = block_index;
                                    commandText.Length = 0;
                                    break;

                                case SkipRetryCancelResult.Cancel:
                                    // Rethrows the original SqlException; this is also the result
                                    // when no handler is set.
                                    throw;
                            }
                        }
                    }
                }

                // Sends whatever is left after the last batch; a SqlException here is outside the
                // per-batch catch and cannot be skipped or retried.
                if (commandText.Length > 0)
                {
                    command.CommandText = commandText.ToString();
                    LastCommandText = command.CommandText;

                    if (m_Cancel)
                    {
                        throw new OperationCanceledException();
                    }

                    command.ExecuteNonQuery();
                    commandText.Length = 0;
                }

            }
            finally
            {
                if(connection != null && sendClose)
                {
                    connection.Close();
                }
                // Runs after success, failure or cancel alike, so the client always sees 100%.
                UpdateStatus(percentage: 100);
            }
        }

        /// <summary>
        /// Scans backwards from currentBatch inclusive and returns the first index whose text
        /// contains "BEGIN TRAN"; returns 0 both when batch 0 matches and when none match.
        /// </summary>
        private static int FindBeginningOfThisTransaction(IExecutionBlock block, int currentBatch)
        {
            while (currentBatch >= 0)
            {
                var batch = block.ElementAt(currentBatch);
                if (batch.Contents.IndexOf(TRANSACTION_START, StringComparison.OrdinalIgnoreCase) >= 0) {
                    return currentBatch;
                }
                currentBatch--;
            }
            return 0;
        }

        /// <summary>
        /// Returns milliseconds for ThreadSleep: attempts 0 to 4 give 1000, 2000, 4000, 8000 and
        /// 16000.
        /// </summary>
        private static int ConnectionRetryWaitSeconds(int attempt)
        {
            int millis = 1000;
            millis *= (int)Math.Pow(2, attempt);

            return millis;
        }

        /// <summary>
        /// Only these three error numbers lead to reconnect and rewind; every other number goes to
        /// the SkipRetryCancel handler.
        /// </summary>
        private static bool RetryConnection(SqlException sqlException)
        {
            switch (sqlException.Number)
            {
                case 10053: // A transport-level error has occurred when sending the request to the server. (provider: TCP Provider, error: 0 - An established connection was aborted by the software in your host machine.)
                case 40197: // The service has encountered an error processing your request. Please try again.
                case 40501: // The service is currently busy. Retry the request after 10 seconds. Code:(reason code to be decoded).
                    return true;
                default:
                    return false;
            }
        }

        [DoNotCaptureVariables]
        public void ExecuteBlock(IExecutionBlock block, string server, string database, bool integratedSecurity, string userName, string password)
        {
            // Integrated security is chosen by passing a null user name.
            var connectionString = SQLServer.GetConnectionString(server, database, integratedSecurity ? null : userName, password, " - SQL Tools - Executor", -1);
            var connection = new SqlConnection(connectionString);

            // The variable is a SqlConnection, so this calls the SqlConnection overload and
            // InfoMessage is hooked; the new connection is closed at the end because it was opened
            // here.
            ExecuteBlock(block, connection);
        }

        [DoNotCaptureVariables]
        public void ExecuteBlock(IExecutionBlock block, SqlConnection connection)
        {
            // Removed in finally so that repeated runs on the same connection do not register the
            // handler twice.
            connection.InfoMessage += SqlMessageEventHandler;

            try
            {
                ExecuteBlock(block, (IDbConnection)connection);
            }
            finally
            {
                connection.InfoMessage -= SqlMessageEventHandler;
            }
        }

        protected SkipRetryCancelResult OnIgnoreRetryCancel(SkipRetryCancelEventArgs e)
        {
            if (SkipRetryCancel != null)
            {
                return SkipRetryCancel(this, e);
            }
            else
            {
                return SkipRetryCancelResult.Cancel;
            }
        }
    }
}
