using System;
using System.Collections;
using System.Data.SqlClient;

namespace ZalriLio.LogRescue.Engine
{
	#region Interfaces
	public interface IDroppedTableEnumerator : IEnumerator
	{
		LogEntrySummary CurrentLogEntrySummary
		{
			get;
		}

		LogEntrySummary SchemaSummary
		{
			get;
		}
	}

	/// <summary>
	/// The Init methods are named for the order of steps: preconditions, attach backups, live
	/// tables, log files, post-processing.
	/// </summary>
	public interface IEngine : IDisposable
	{
		// Closes the ongoing connection.
		void Close();

		// Check preconditions
		EnginePreconditionSatisfaction InitCheckPreconditions();

		// attach 
		ArrayList InitAttachBackupFiles(string[] backupFiles);

		// retrieves database live details
		void InitRetrieveLiveDatabaseSysTables();

		// Processes the transaction log.
		void InitProcessLogFiles();

		/// <summary>
		/// The flag chooses whether the live log is processed alongside the attached files.
		/// </summary>
		void InitProcessLogFiles(bool attachLiveLog);

		void InitPostProcessLogEntryExtracts();

		ConnectionProperties ConnectionProperties
		{
			get;
		}

		// Retrieves the filter used for the current log analysis. 
		Filter GetFilter();

		// Obtains the current filtered LogEntryExtracts ArrayList.
		FilteredLogEntryExtracts GetFilteredLogEntryExtracts();

		/// <summary>
		/// Clears the find-selected flags set by the user on the log entries.
		/// </summary>
		void ClearUserFindSelectedFlags();

		// Gets the summary from the ongoing log-analysis for a given LogEntryExtract
		LogEntrySummary GetLogEntrySummary(LogEntryExtract lex);

		/// <summary>
		/// Returns the history of the row that the given extract refers to.
		/// </summary>
		HistoryRow[] GetRowHistory(LogEntryExtract lex);

		// Takes a userID and returns its username for this connection.
		string UserIDToName(short userID);

		// Takes a username and returns its userID for this connection.
		short UserNameToID(string userName);

		// Takes a tableID and returns its name for this connection.
		string TableIDToName(int tableID);

		// Takes a tableName and returns its ID for this connection.
		int TableNameToID(string tableName);
	}
	#endregion
}

/// <summary>
/// Reads a log entry's record bytes from the file it came from; Open must be called before
/// ReadRecordDataAt and Close afterwards.
/// </summary>
internal interface ILogFileReader
{
	string FileName
	{
		get;
	}

	byte[] ReadRecordDataAt(ZalriLio.LogRescue.Engine.LogEntryExtract lex);

	void Open();

	void Close();
}
