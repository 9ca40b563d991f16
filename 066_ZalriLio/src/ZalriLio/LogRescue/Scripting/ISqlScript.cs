using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// An undo or redo script being built (in no file: written from its callers, the undo/redo wizard
	/// and RecoveryScript, which implements it): transactions are begun and committed around the
	/// chosen log entries' SQL, and once the script is ended its summary can be read.
	/// </summary>
	public interface ISqlScript
	{
		ScriptType Type { get; }

		Warnings Warnings { get; }

		Summary Summary { get; }

		string CurrentTransaction { get; }

		bool IsEnded { get; }

		string BeginTransaction();

		void CommitTransaction();

		void EndBatch();

		void EndScript();

		void AddSQL(LogEntryExtract extract);

		void AddSQL(ILogEntryExtractList extracts);
	}
}
