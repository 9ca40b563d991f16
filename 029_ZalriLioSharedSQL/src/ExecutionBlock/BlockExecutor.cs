/*
 * Runs the batches of an IExecutionBlock against a database connection. It joins batch text until
 * a marker batch arrives or the text passes 32000 characters, then sends the text as one command.
 * The string and DBConnectionInformation overloads build a SqlClient connection, route its info
 * messages to a bounded error queue and to Status, and then call the IDbConnection overload. Three
 * SQL error numbers trigger reconnection with doubling waits and a restart from the nearest
 * preceding BEGIN TRAN batch, or from batch 0 when there is none. Other SQL errors go to the
 * SkipRetryCancel callback, and CancelOperation only sets a flag that the loop checks between
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Threading;
using System.Security.Permissions;

using ZalriLio.Shared.Utils;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils.SmartAssembly;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    public class BlockExecutor : ICancellable
    {
        /// <summary>
        /// Matched case-insensitively as a substring of batch contents, so text such as BEGIN
        /// TRANSACTION also counts as a transaction start.
        /// </summary>
        private const string TRANSACTION_START = "BEGIN TRAN";

        /// <summary>
        /// Text of the most recent command sent, or prepared for the final send. It is also handed
        /// to the SkipRetryCancel callback when a command fails.
        /// </summary>
        public string LastCommandText
        {
            get { return m_LastCommandText; }
        }

        private StatusEventHandler m_Status;
        /// <summary>
        /// A running command is not interrupted. ExecuteBlock checks the flag before each batch,
        /// after each send and before the final send, and throws OperationCancelledException there.
        /// </summary>
        public void CancelOperation()
        {
            m_Cancel = true;
        }
        public StatusEventHandler Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }
        /// <summary>
        /// When no handler is set, every non-retryable SQL error is treated as Cancel and rethrown.
        /// </summary>
        public SkipRetryCancelEventHandler SkipRetryCancel
        {
            get { return m_SkipRetryCancel; }
            set { m_SkipRetryCancel = value; }
        }

        /// <summary>
        /// Advances the position by one and raises a status event only when the whole-number
        /// percentage changes. For example, with 8 batches the third call gives 100*3/8 = 37. With
        /// a count of zero no event is raised, which avoids dividing by zero.
        /// </summary>
        private void AddPercentage(long recordCount, ref long recordPosition, ref int percentage)
        {
            recordPosition++;
            if (recordCount > 0)
            {
                int newPos = (int)(100 * recordPosition / recordCount);

                if (newPos != percentage)
                {
                    OnStatus(new StatusEventArgs(newPos));

                    percentage = newPos;
                }
            }
        }
        /// <summary>
        /// Uses integrated security with empty credentials.
        /// </summary>
        public void ExecuteBlock(IExecutionBlock block, string server, string database)
        {
            this.ExecuteBlock(block, server, database, true, "", "");
        }
        private bool m_Cancel;
        /// <summary>
        /// Null until the first IDbConnection run, which recreates it each time, so it holds only
        /// the latest run's messages.
        /// </summary>
        private Queue<SqlError> m_Last500Errors;
        private string m_LastCommandText;

        /// <summary>
        /// Keeps only the newest 500: once the queue passes 500 entries, the oldest is dropped.
        /// Nothing is recorded while the queue is still null.
        /// </summary>
        private void RecordErrorMessage(SqlError error)
        {
            if (m_Last500Errors != null)
            {
                m_Last500Errors.Enqueue(error);
                if (m_Last500Errors.Count > 500)
                {
                    m_Last500Errors.Dequeue();
                }
            }
        }

        /// <summary>
        /// Returns a copy in arrival order, oldest first.
        /// </summary>
        public SqlError[] GetLast500Errors()
        {
            SqlError[] ret = new SqlError[m_Last500Errors.Count];
            m_Last500Errors.CopyTo(ret, 0);
            return ret;
        }
        /// <summary>
        /// Handler for SqlConnection.InfoMessage. Every error in the event is recorded, and a
        /// non-empty message is forwarded to Status with the connection, not this executor, as
        /// sender.
        /// </summary>
        private void SqlMessageEventHandler(object sender, SqlInfoMessageEventArgs e)
        {
            foreach (SqlError error in e.Errors)
            {
                RecordErrorMessage(error);
            }
            if ((e.Message.Length > 0) && (this.Status != null))
            {
                this.Status(sender, new StatusEventArgs(e.Message));
            }
        }

        public void ExecuteBlock(IExecutionBlock block, DBConnectionInformation connection)
        {
            ExecuteBlock(block, connection.ServerName, connection.DatabaseName, connection.IntegratedSecurity, connection.UserName, connection.Password);
        }

        /// <summary>
        /// The connection is opened here only if it is not already open, and only in that case is
        /// it closed at the end. A connection that arrives open is left open and is never disposed.
        /// </summary>
        public void ExecuteBlock(IExecutionBlock block, IDbConnection connection)
        {
            //Status report stuff
            long recordCount = block.Count();
            long recordPosition = 0;
            int percentage = 0;

            m_Last500Errors = new Queue<SqlError>();
            m_Cancel = false;
            this.OnStatus(new StatusEventArgs("Executing SQL", 0));

            // Holds batch text until it is sent. repeatingCommands holds texts that are replayed
            // at the start of every new buffer after each send.
            StringBuilder sb = new StringBuilder(64000);
            IList<string> repeatingCommands = new List<string>();

            //Store the page number of the current batch this is in case we
            //need to restick a transaction
            Batch current = null;
            // firstTransaction is the previous restart point, and tries counts restarts that land
            // on or before it. lastBatch is the index of the first non-marker batch in the current
            // buffer, or -1 while the buffer holds none.
            int tries = 0;
            int firstTransaction = -1;
            int lastBatch = -1;
            bool closeConnectionWhenDone = false;

            try
            {
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                    closeConnectionWhenDone = true;
                }

                IDbCommand cmd = connection.CreateCommand();
                // IDbCommand.CommandTimeout is measured in seconds.
                cmd.CommandTimeout = 6000;

                // block.Count() is evaluated on every pass. The retry paths set i one below the
                // restart index because the loop then increments it.
                for (int i = 0; i < block.Count(); i++)
                {
                    try
                    {
                        AddPercentage(recordCount, ref recordPosition, ref percentage);

                        if (m_Cancel)
                        {
                            throw new OperationCancelledException();
                        }
                        Batch thisItem = block.ElementAt(i);
                        // Only non-marker batches add text; a marker only triggers a send.
                        if (!thisItem.Marker)
                        {
                            if (lastBatch == -1)
                            {
                                lastBatch = i;
                            }
                            sb.Append(thisItem.Contents);
                            current = thisItem;
                        }
                        else if (current != null && current.ExtraCRLF)
                        {
                            if (sb.Length > 2)
                            {
                                sb.Length -= 2;
                            }
                        }
                        // Each distinct repeating text is kept once. A repeating non-marker batch
                        // is also appended to the current buffer by the branch above.
                        if (thisItem.Repeating && !repeatingCommands.Contains(thisItem.Contents))
                        {
                            repeatingCommands.Add(thisItem.Contents);
                        }

                        // Clearing runs after the possible add, so a batch flagged both ways
                        // leaves the list empty.
                        if (thisItem.CancelAllRepeating)
                        {
                            repeatingCommands.Clear();
                        }

                        // Example: with batches of 20000 characters, the buffer is sent after the
                        // second batch, once it holds 40000. A marker sends whatever is buffered,
                        // and an empty buffer sends nothing.
                        if (sb.Length > 32000 || thisItem.Marker)
                        {
                            if (sb.Length != 0)
                            {
                                cmd.CommandText = sb.ToString();
                                m_LastCommandText = cmd.CommandText;
                                cmd.ExecuteNonQuery();
                            }
                            // After a send the buffer restarts with the repeating commands, so
                            // every later command begins with them.
                            sb.Length = 0;

                            if (m_Cancel)
                            {
                                throw new OperationCancelledException();
                            }

                            foreach (string repeatingCommand in repeatingCommands)
                            {
                                sb.Append(repeatingCommand);
                            }
                            current = null;
                            lastBatch = -1;
                        }
                    }
                    catch (SqlException sx)
                    {
                        // Reconnection path. The restart index is one below the batch holding the
                        // nearest preceding BEGIN TRAN, or -1 (start again from batch 0) when no
                        // such batch exists.
                        if (RetryConnection(sx))
                        {
                            int transactionStart = FindBeginningOfThisTransaction(block, i) - 1;
                            // A restart further forward than the previous one is not counted; the
                            // tenth counted restart throws.
                            if (transactionStart <= firstTransaction)
                            {
                                if (++tries == 10)
                                {
                                    throw new TooManyFailedAttemptsException(10);
                                }
                            }
                            // Makes up to five attempts, sleeping 1, 2, 4, 8 and 16 seconds before
                            // each one, including the first. Errors while opening are swallowed
                            // except on the fifth attempt, which rethrows.
                            for (int j = 0; j < 5; j++)
                            {
                                Thread.Sleep(ConnectionRetryWaitSeconds(j));
                                try
                                {
                                    if (connection.State != ConnectionState.Open)
                                    {
                                        connection.Open();
                                    }
                                    // Rewinds the loop and the progress position to the restart
                                    // point and discards the partly built buffer.
                                    firstTransaction = transactionStart;
                                    i = transactionStart;
                                    recordPosition = i;
                                    sb.Length = 0;
                                    break;
                                }
                                catch (Exception) //we don't care what other exceptions are thrown as we're retrying
                                {
                                    if (j == 4) //last try failed
                                    {
                                        throw;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Non-retryable errors: the callback chooses Skip, Retry or Cancel,
                            // and receives the failed command text.
                            SkipRetryCancelResult result = this.OnIgnoreRetryCancel(new SkipRetryCancelEventArgs(sx, m_LastCommandText));
                            switch (result)
                            {
                                // Skip drops the failed buffer, reseeds it with the repeating
                                // commands and carries on with the next batch.
                                case SkipRetryCancelResult.Skip:
                                    sb.Length = 0;
                                    foreach (string repeatingCommand in repeatingCommands)
                                    {
                                        sb.Append(repeatingCommand);
                                    }
                                    current = null;
                                    lastBatch = -1;
                                    break;

                                // FindBeginningOfThisTransaction returns 0 both when batch 0 holds
                                // BEGIN TRAN and when no batch does, so the check on batch 0 tells
                                // these cases apart. With no transaction, the restart is at
                                // lastBatch, the first batch of the failed buffer. For example,
                                // lastBatch 7 gives retryPoint 6, so batch 7 runs next.
                                case SkipRetryCancelResult.Retry:
                                    int retryPoint = FindBeginningOfThisTransaction(block, i) - 1;
                                    if (retryPoint == -1 && lastBatch != -1 && block.ElementAt(0).Contents.IndexOf(TRANSACTION_START, StringComparison.OrdinalIgnoreCase) < 0)
                                    {
                                        retryPoint = lastBatch - 1;
                                    }
                                    firstTransaction = retryPoint;
                                    i = retryPoint;
                                    recordPosition = i;
                                    sb.Length = 0;
                                    break;

                                // Rethrows the original SqlException.
                                case SkipRetryCancelResult.Cancel:
                                    throw;
                            }
                        }
                    }
                }

                // Sends whatever is left after the last batch, such as text after the final
                // marker; cancellation is checked just before this send.
                if (sb.Length > 0)
                {
                    cmd.CommandText = sb.ToString();
                    m_LastCommandText = cmd.CommandText;
                    if (m_Cancel)
                    {
                        throw new OperationCancelledException();
                    }
                    cmd.ExecuteNonQuery();
                    sb.Length = 0;
                }
            }
            finally
            {
                if (connection != null)
                {
                    if (closeConnectionWhenDone)
                    {
                        connection.Close();
                    }
                    //Don't dispose - it was given to us.
                }
                // Clears the status text and percentage even when an exception leaves the method.
                this.OnStatus(new StatusEventArgs("", 0));
            }
        }

        /// <summary>
        /// Scans back from currentBatch to 0 and returns the index of the first batch containing
        /// BEGIN TRAN, or 0 if none does.
        /// </summary>
        private static int FindBeginningOfThisTransaction(IExecutionBlock block, int currentBatch)
        {
            while (currentBatch >= 0)
            {
                Batch lookAt = block.ElementAt(currentBatch);
                if (lookAt.Contents.IndexOf(TRANSACTION_START, StringComparison.OrdinalIgnoreCase)>=0)
                {
                    return currentBatch;
                }
                --currentBatch;
            }

            return 0;
        }

        /// <summary>
        /// The user name is passed as null when integrated security is requested. The InfoMessage
        /// handler is attached before delegating, so server messages reach the error queue and
        /// Status.
        /// </summary>
        [DoNotCaptureVariables]
        public void ExecuteBlock(IExecutionBlock block, string server, string database, bool integratedSecurity, string userName, string password)
        {
            string fullConnectionString = SQLServer.GetConnectionString(server,
                                                                        database,
                                                                        integratedSecurity ? null : userName,
                                                                        password,
                                                                        " - SQL Tools - Executor"
                                                                        , -1);
            SqlConnection connection = new SqlConnection(fullConnectionString);
            connection.InfoMessage += SqlMessageEventHandler;
            ExecuteBlock(block, connection);
        }
        #region Notifications

        protected void OnStatus(StatusEventArgs e)
        {
            if (this.m_Status != null)
                this.m_Status(this, e);
        }

        /// <summary>
        /// Without a handler the answer is Cancel.
        /// </summary>
        protected SkipRetryCancelResult OnIgnoreRetryCancel(SkipRetryCancelEventArgs e)
        {
            if (this.m_SkipRetryCancel != null)
            {
                return m_SkipRetryCancel(this, e);
            }

            return SkipRetryCancelResult.Cancel;
        }

        private SkipRetryCancelEventHandler m_SkipRetryCancel;

        /// <summary>
        /// The result goes to Thread.Sleep, so it is in milliseconds. It starts at 1000 and doubles
        /// per attempt: 1000, 2000, 4000, 8000 and 16000 for attempts 0 to 4.
        /// </summary>
        private static int ConnectionRetryWaitSeconds(int attempt)
        {
            int retryWaitSeconds = 1000;
            retryWaitSeconds *= (int)Math.Pow(2, attempt);
            return (retryWaitSeconds);
        }

        /// <summary>
        /// Only these three error numbers cause automatic reconnection; every other SqlException
        /// goes to the SkipRetryCancel callback.
        /// </summary>
        private static bool RetryConnection(SqlException sqlException)
        {
            switch (sqlException.Number)
            {
                case 40501: //need to resubmit - recognised error number
                case 40197: //need to resubmit - recognised error number
                case 10053://need to resubmit - recognised error number
                    return true;
            }
            return false;
        }

        #endregion
    }
}
