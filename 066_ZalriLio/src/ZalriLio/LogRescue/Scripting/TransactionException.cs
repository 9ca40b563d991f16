namespace ZalriLio.LogRescue.Scripting
{
	using System;

	/// <summary>
	/// An exception that is thrown when too many transactions are nested in a transaction log.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class TransactionNestingOverflowException : TransactionException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TransactionNestingOverflowException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		internal TransactionNestingOverflowException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// The log does not conclude all of the transactions within it, making it impossible to reliably recover
	/// any data from it
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class UncommittedOpenTransactionException : TransactionException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UncommittedOpenTransactionException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		internal UncommittedOpenTransactionException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// An exception that is thrown when the SQL Server version is not supported
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class UnsupportedSqlServerVersionException : System.Exception
	{
		/// <summary>
		/// Keeps the version that was rejected so callers can report it.
		/// </summary>
		private SqlServerVersion _version;
		/// <summary>
		/// Initializes a new instance of the <see cref="UnsupportedSqlServerVersionException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="version">The SQL Server version.</param>
		internal UnsupportedSqlServerVersionException(string message, SqlServerVersion version) : base(message)
		{
			_version = version;
		}
		/// <summary>
		/// The SQL Server version
		/// </summary>
		public SqlServerVersion Version
		{
			get
			{
				return _version;
			}
		}
	}
}
