using System.Collections;

namespace ZalriLio.LogRescue.Engine.Helpers
{
	/// <summary>
	/// Raised when entries are inserted into an <see cref="ILogEntryExtractList"/>.
	/// </summary>
	public delegate void LogEntryExtractsInsertionHandler(object sender, LogEntryExtractListEventArgs e);

	/// <summary>
	/// Raised when entries are deleted from an <see cref="ILogEntryExtractList"/>.
	/// </summary>
	public delegate void LogEntryExtractsDeletionHandler(object sender, LogEntryExtractListEventArgs e);

	/// <summary>
	/// A list of log entry extracts as the results view, the finder and the recovery script see it:
	/// a filtered view of the engine's entries or a list the user builds.
	/// </summary>
	public interface ILogEntryExtractList : IEnumerable
	{
		int Count { get; }

		LogEntryExtract this[int index] { get; }

		event LogEntryExtractsDeletionHandler Deletion;

		event LogEntryExtractsInsertionHandler Insertion;

		bool Sortable { get; }

		void Sort();

		FilteredLogEntryExtracts.SortCriteriaContainer SortCriteria { get; }

		int IndexOf(LogEntryExtract extract);

		void ClearUserSelections();
	}
}
