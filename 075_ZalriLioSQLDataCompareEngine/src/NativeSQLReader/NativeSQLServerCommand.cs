/*
 * Implements a text-only IDbCommand over native statement handles taken from a
 * NativeSQLServerConnection. ExecuteReader either allocates a fresh statement and runs the command
 * text directly, or, after Prepare, executes the already prepared statement, then marks the
 * command as executing and passes itself to a NativeSQLServerDataReader, which can reach the
 * handle through GetStatementHandle. While inExecution is set, changing text, timeout or
 * connection throws. Parameters, transactions and the other execute forms throw
 * NotSupportedException.
 */
using System;
using System.Data;

namespace ZalriLio.SQLDataCompare.Engine.NativeSQLReader
{
	public class NativeSQLServerCommand : IDbCommand
	{
		private NativeSQLServerConnection cnn;
		private string commandtext;
		private NativeSQLHandle stmt_handle;
		/// <summary>
		/// Applied to each newly allocated statement. Changing it clears prepared, so the next
		/// ExecuteReader allocates again and picks up the new value.
		/// </summary>
		private int commandtimeout = 5000;
		private bool disposed;
		private bool prepared;
		private bool inExecution;

		/// <summary>
		/// The connection must already be open. A null connection fails here on reading State.
		/// </summary>
		internal NativeSQLServerCommand(NativeSQLServerConnection conn)
		{
			if (conn.State != ConnectionState.Open)
			{
				throw new NativeSQLException("Connection is not open");
			}

			cnn = conn;
		}

		/// <summary>
		/// Acts only once, and only when a statement handle exists, so a command that never
		/// allocated one is not marked disposed. Cancel may already free and null the handle, which
		/// is why it is checked again.
		/// </summary>
		public void Dispose()
		{
			if (!disposed && stmt_handle != null)
			{
				Cancel();

				if (stmt_handle != null && stmt_handle.IsValid)
				{
					NativeSQLServerBindings.SQLFreeStmt(stmt_handle.m_Handle, 0);
				}

				if (stmt_handle != null)
				{
					stmt_handle.Dispose();
				}
				stmt_handle = null;

				disposed = true;
				prepared = false;
				GC.SuppressFinalize(this);
			}
		}

		internal NativeSQLHandle GetStatementHandle()
		{
			return stmt_handle;
		}

		#region IDbCommand Members

		public IDbConnection Connection
		{
			get
			{
				return cnn;
			}
			set
			{
				// Values that are the same connection or of another type are silently ignored.
				// Cancelling first releases the handle that belongs to the old connection.
				if (cnn != value && value is NativeSQLServerConnection)
				{
					ThrowIfInExecution();

					// Cancel the last command
					Cancel();

					cnn = (NativeSQLServerConnection)value;
				}
			}
		}

		public CommandType CommandType
		{
			get
			{
				return CommandType.Text;
			}
			set
			{
				if (value != CommandType.Text)
				{
					throw new NotSupportedException("NativeSQLServerCommand only support CommandType.Text");
				}
			}
		}

		public string CommandText
		{
			get
			{
				return commandtext;
			}
			set
			{
				// Assigning the same text keeps the prepared statement. New text clears prepared,
				// so the next ExecuteReader runs it directly.
				if (value != commandtext)
				{
					ThrowIfInExecution();

					commandtext = value;
					prepared = false;
				}
			}
		}

		/// <summary>
		/// A valid handle is disposed and cleared in the finally block even when SQLCancel reports
		/// an error. After this call the command is never left prepared.
		/// </summary>
		public void Cancel()
		{
			if (stmt_handle != null)
			{
				if (stmt_handle.IsValid)
				{
					try
					{
						short rc = NativeSQLServerBindings.SQLCancel(stmt_handle.m_Handle);
						NativeSQLServerBindings.ThrowIfNativeError(stmt_handle, rc, "SQLCancel", stmt_handle.m_Handle);
					}
					finally
					{
						stmt_handle.Dispose();
						stmt_handle = null;
					}
				}
			}

			prepared = false;
		}

		public void Prepare()
		{
			ThrowIfInExecution();

			// Cancel errors are swallowed so that a stale statement cannot block preparing a new
			// one. A new handle is allocated before the text is checked, so empty text throws with
			// that handle already held.
			if (!prepared)
			{
				if (stmt_handle != null && stmt_handle.IsValid)
				{
					// Cancel the last command
					try
					{
						Cancel();
					}
					catch (NativeSQLException)
					{
					} // Ignore, as it doesn't matter
				}

				AllocateStatement();

				if (string.IsNullOrEmpty(CommandText))
				{
					throw new NativeSQLException("No command text specified");
				}

				short rc = NativeSQLServerBindings.SQLPrepare(stmt_handle.m_Handle, CommandText, -3);
				NativeSQLServerBindings.ThrowIfNativeError(stmt_handle, rc, "SQLPrepare", stmt_handle.m_Handle, CommandText, -3);

				prepared = true;
			}
		}

		/// <summary>
		/// Example: set CommandText and call ExecuteReader, and the code cancels, allocates and
		/// calls SQLExecDirect. Call Prepare first and change nothing, and SQLExecute reuses the
		/// prepared handle instead.
		/// </summary>
		public IDataReader ExecuteReader()
		{
			ThrowIfInExecution();

			if (!prepared)
			{
				// Cancel the last command
				Cancel();

				AllocateStatement();

				//-----------------------------------------------------------------
				// Execute the statement
				if (string.IsNullOrEmpty(CommandText))
				{
					throw new NativeSQLException("No command text specified");
				}

				short rc = NativeSQLServerBindings.SQLExecDirect(stmt_handle.m_Handle, CommandText, -3);
				NativeSQLServerBindings.ThrowIfNativeError(stmt_handle, rc, "SQLExecDirect", stmt_handle.m_Handle, CommandText, -3);
			}
			else
			{
				short rc = NativeSQLServerBindings.SQLExecute(stmt_handle.m_Handle);
				NativeSQLServerBindings.ThrowIfNativeError(stmt_handle, rc, "SQLExecute", stmt_handle.m_Handle);
			}

			// Set only after the native call succeeds, so a failed execution leaves the command
			// open to changes.
			inExecution = true;

			return new NativeSQLServerDataReader(this);
		}

		/// <summary>
		/// Overwrites stmt_handle without freeing it, so callers cancel first. The timeout is bound
		/// here, at allocation time.
		/// </summary>
		private void AllocateStatement()
		{
			//-----------------------------------------------------------------
			// Allocate statement handle
			stmt_handle = NativeSQLServerBindings.AllocateHandle(3, cnn.GetConnectionHandle());

			//-----------------------------------------------------------------
			// Check statement handle
			if (!stmt_handle.IsValid)
			{
				throw new NativeSQLException("Invalid Statement handle allocated");
			}

			//-----------------------------------------------------------------
			// Set the statement attributes - only command timeout for now
			short rc = NativeSQLServerBindings.SQLSetStmtAttr(
			    stmt_handle.m_Handle,
			    0,
			    new IntPtr(CommandTimeout),
			    -5
			    );

			NativeSQLServerBindings.ThrowIfNativeError(stmt_handle, rc, "SQLSetStmtAttr", stmt_handle.m_Handle, 0, new IntPtr(CommandTimeout), -5);
		}

		public int CommandTimeout
		{
			get
			{
				return commandtimeout;
			}
			set
			{
				if (value != commandtimeout)
				{
					ThrowIfInExecution();

					commandtimeout = value;
					prepared = false;
				}
			}
		}

		private void ThrowIfInExecution()
		{
			if (inExecution)
			{
				throw new NativeSQLException("Execute in progress");
			}
		}

		/// <summary>
		/// Only the parameterless ExecuteReader is supported. Every other execution form and member
		/// below throws.
		/// </summary>
		public int ExecuteNonQuery()
		{
			throw new NotSupportedException("ExecuteNonQuery is not supported.");
		}

		public IDataReader ExecuteReader(CommandBehavior behavior)
		{
			throw new NotSupportedException("ExecuteReader(CommandBehavior) is not supported.");
		}

		public object ExecuteScalar()
		{
			throw new NotSupportedException("ExecuteScalar(CommandBehavior) is not supported.");
		}

		public IDataParameterCollection Parameters
		{
			get
			{
				throw new NotSupportedException("Parameters is not supported.");
			}
		}

		public IDbTransaction Transaction
		{
			get
			{
				throw new NotSupportedException("Transaction get is not supported.");
			}
			set
			{
				throw new NotSupportedException("Transaction set is not supported.");
			}
		}

		public UpdateRowSource UpdatedRowSource
		{
			get
			{
				throw new NotSupportedException("UpdatedRowSource get is not supported.");
			}
			set
			{
				throw new NotSupportedException("UpdatedRowSource set is not supported.");
			}
		}

		public IDbDataParameter CreateParameter()
		{
			throw new NotSupportedException("CreateParameter is not supported.");
		}

		#endregion IDbCommand Members
	}
}
