using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text;

namespace ZalriLio.SQL.Shared
{
	public class BlockExecutor : ICancellable
	{
		private bool cancel = false;
		private StatusEventHandler statusEvent;
		private Queue errorQueue;
		private string lastCommand;

		public BlockExecutor()
		{
		}

		/// <summary>
		/// Increments the counter, and when necessary raises a percent complete event
		/// </summary>
		/// <param name="numLines">The total number of lines</param>
		/// <param name="counter">The number of lines completed</param>
		/// <param name="percent">The last percentage complete</param>
		private void updateStatus(long numLines, ref long counter, ref int percent)
		{
			counter++;

			if (numLines > 0)
			{
				int newPercent = (int)(100 * counter / numLines);
				if (newPercent != percent)
				{
					OnStatus(new StatusEventArgs(newPercent));
					percent = newPercent;
				}
			}
		}

		public void ExecuteBlock(ExecutionBlock block, string server, string database)
		{
			this.ExecuteBlock(block, server, database, true, "", "");
		}

		private void StoreSqlError(SqlError error)
		{
			if (errorQueue != null)
			{
				errorQueue.Enqueue(error);
				if (errorQueue.Count > 500)
					errorQueue.Dequeue();
			}
		}

		/// <summary>
		/// Returns up to the last 500 errors in an array
		/// </summary>
		/// <returns>Last 500 errors in an array</returns>
		public SqlError[] GetLast500Errors()
		{
			SqlError[] result = new SqlError[errorQueue.Count];
			errorQueue.CopyTo(result, 0);
			return result;
		}

		/// <summary>
		/// Add any script errors to our queue of errors for later retrieval by UI
		/// </summary>
		/// <param name="sender">Required by delegate signature</param>
		/// <param name="e">Event arguments including - errors</param>
		private void StoreInfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			foreach (SqlError error in e.Errors)
			{
				StoreSqlError(error);
			}
			if (e.Message.Length > 0 && this.Status != null)
				this.Status(sender, new StatusEventArgs(e.Message));
		}

		public string LastCommandText
		{
			get { return lastCommand; }
		}

		/// <summary>
		/// Executes a block of SQL
		/// </summary>
		public void ExecuteBlock(ExecutionBlock block, string server, string database, bool integratedSecurity, string userName, string password)
		{
			long numLines = block.BatchCount;
			long counter = 0;
			int percent = 0;
			errorQueue = new Queue();

			// Set our cancel flag to false before we start
			cancel = false;

			OnStatus(new StatusEventArgs("Executing SQL", 0));

			// Create the connection string.
			string connStr =
				SQLServer.GetConnectionString((server), (database),
				integratedSecurity ? null : userName, password, " - SQL Tools - Executor");

			// Declare the connection and the string builder
			SqlConnection conn = null;
			StringBuilder sb = new StringBuilder(64000);
			ArrayList repeatingStatements = new ArrayList();
			Batch currentBatch = null;

			try
			{
				conn = new SqlConnection(connStr);

				// Create the command used for every batch
				SqlCommand comm = new SqlCommand();
				comm.CommandTimeout = 6000;
				comm.Connection = conn;

				conn.InfoMessage += new SqlInfoMessageEventHandler(StoreInfoMessage);

				conn.Open();

				// For Each command in SQL, execute command.
				for (long i = 0; i < block.BatchCount; i++)
				{
					// Send back a progress update;
					this.updateStatus(numLines, ref counter, ref percent);

					if (cancel) throw new OperationCancelledException();

					Batch batch = block.GetBatch(i);

					if (!batch.Marker)
					{
						sb.Append(batch.Contents);
						currentBatch = batch;
					}
					else
					{
						//For markers trim the last (extra) CRLF off the string because it was added for spacing the GO commands
						if (currentBatch != null && currentBatch.ExtraCRLF && sb.Length > 2)
							sb.Length -= 2;
					}

					if (batch.Repeating)
						repeatingStatements.Add(batch.Contents);

					if (batch.CancelAllRepeating) 
						repeatingStatements.Clear();

					//Never split statements, so split only if we hit a marker or big enough to merit it
					if (sb.Length > 32000 || batch.Marker)
					{
						//Don't bother if sb.Length is zero.
						if (sb.Length != 0)
						{
							comm.CommandText = sb.ToString();
							try
							{
								lastCommand = comm.CommandText;
								comm.ExecuteNonQuery();
							}
							catch (Exception)
							{
								throw;
							}
						}
						sb.Length = 0;
						if (cancel) throw new OperationCancelledException();
						//Add the repeating statements back on; only needed at split points
						foreach (string s in repeatingStatements)
							sb.Append(s);

						currentBatch = null;
					}

				} // next command

				//See if there are un-executed statements
				if (sb.Length > 0)
				{
					comm.CommandText = sb.ToString();
					lastCommand = comm.CommandText;
					if (cancel) throw new OperationCancelledException();
					comm.ExecuteNonQuery();
					sb.Length = 0;
				}
			}
			finally
			{
				if (conn != null) conn.Close();
				OnStatus(new StatusEventArgs("", 0));
			}
		}

		public void CancelOperation()
		{
			this.cancel = true;
		}

		public StatusEventHandler Status
		{
			get { return statusEvent; }
			set { statusEvent = value; }
		}
		protected void OnStatus(StatusEventArgs e)
		{
			if (statusEvent != null)
				statusEvent(this, e);
		}
	}
}
