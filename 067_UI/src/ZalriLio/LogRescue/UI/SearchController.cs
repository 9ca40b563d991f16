using ZalriLio.SQL.Shared;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;
using ZalriLio.LogRescue.Search;
using System.Threading;
using System;

namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// Handles search requests from the search bar.
	/// </summary>
	internal class SearchController : IDisposable
	{
		/// <summary>
		/// The handler delegates are created before the properties are assigned because the
		/// SearchBar setter subscribes them; assigning SearchBar first would subscribe null
		/// delegates.
		/// </summary>
		public SearchController(LogEngine engine, SearchBar searchBar, ResultsForm resultsForm, StatusEventHandler statusHandler)
		{
			m_nextHandler = new EventHandler(FindNext);
			m_cancellationHandler = new EventHandler(CancelHandler);
			m_findDoneHandler = new EventHandler(FindDone);
			m_findEventHandler = new FindEventHandler(OnMatchFound);
			m_reportStatusHandler = new StatusEventHandler(ReportStatus);

			Engine = engine;
			SearchBar = searchBar;
			ResultsForm = resultsForm;
			m_statusHandler = statusHandler;
		}

		/// <summary>
		/// Removes the event handlers from the search bar events.
		/// </summary>
		private void RemoveHandlers()
		{
			if (this.SearchBar != null)
			{
				SearchBar.FindNext -= m_nextHandler;
				SearchBar.CancelPressed -= m_cancellationHandler;
				SearchBar.FindPrevious -= m_findDoneHandler;
			}
		}

		/// <summary>
		/// The engine used for the current log
		/// </summary>
		public LogEngine Engine
		{
			get
			{
				return m_Engine;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				m_Engine = value;
			}
		}

		/// <summary>
		/// The search bar control which raises the events
		/// </summary>
		public SearchBar SearchBar
		{
			get
			{
				return m_searchBar;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				// Unsubscribes from the previous bar first so that replacing the bar never leaves
				// this controller listening to two bars.
				RemoveHandlers();
				m_searchBar = value;
				m_searchBar.FindNext += m_nextHandler;
				m_searchBar.CancelPressed += m_cancellationHandler;
				// FindPrevious is wired to FindDone, so going back ends the search and restores
				// the full filtered view rather than stepping to an earlier match.
				m_searchBar.FindPrevious += m_findDoneHandler;
			}
		}

		/// <summary>
		/// The form that displays search results
		/// </summary>
		public ResultsForm ResultsForm
		{
			get
			{
				return m_resultsDisplayForm;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				m_resultsDisplayForm = value;
			}
		}

		/// <summary>
		/// Called when we find the next item. Starts the find thread operating on <see cref="m_finder"/>.
		/// </summary>
		void FindNext(object sender, EventArgs e)
		{
			string findString = m_searchBar.SearchForString;

			// An empty or null search string runs no thread; it ends the search at once and shows
			// all filtered rows again.
			if (findString == null || findString.Length == 0)
			{
				m_searchBar.SearchComplete();
				this.FindDone(sender, e);
			}
			else
			{
				m_finderQuery = new StringSearchQuery(findString);

				// Any running search is stopped first, and handlers are detached from the previous
				// Finder so that a late event from it cannot add to the new result list.
				Cancel();
				if (m_finder != null)
				{
					m_finder.MatchFound -= m_findEventHandler;
					m_finder.Status -= m_reportStatusHandler;
				}

				m_finder = new Finder();
				m_finder.MatchFound += m_findEventHandler;
				m_finder.Status += m_reportStatusHandler;

				m_searchExtracts = m_resultsDisplayForm.Extracts;
				m_results = new MutableLogEntryExtractList();

				// SetBusyState(false) is called when a search starts and SetBusyState(true) is
				// called in FindDone.
				m_searchBar.SetBusyState(false);

				m_finderThread = new Thread(new ThreadStart(StartFinding));
				m_finderThread.Name = "SearchHandler";
				m_finderThread.Priority = ThreadPriority.BelowNormal;
				m_finderThread.IsBackground = true;

				// Initialize runs on this thread before Start, so the Finder is ready before the
				// worker first touches it.
				m_finder.Initialize();
				m_finderThread.Start();
			}
		}
		/// <summary>
		/// Called by <see cref="m_finderThread"/> - does the proper finding.
		/// </summary>
		private void StartFinding()
		{
			const int FindMessageID = 0;
			try
			{
				// This runs on the worker thread, so the status handler, the results form and the
				// search bar are all called off the UI thread.
				m_statusHandler(this, new StatusEventArgs(Messages.GetString("MSG_INITSEARCH"), FindMessageID));

				Engine.ClearUserFindSelectedFlags();

				// The empty result list is attached to the form before Find runs, and OnMatchFound
				// then adds matches to that same list.
				m_resultsDisplayForm.ApplyExtracts(Engine,
					m_results,
					true);

				m_finder.Find(
					Engine,
					m_searchExtracts,
					m_finderQuery);

				m_resultsDisplayForm.RefreshDisplay();

				m_searchBar.SetNextEnable(m_results.Count > 0);
			}
			catch (ZalriLio.SQL.Shared.OperationCancelledException)
			{
				this.FindCancelled();
			}
			catch (NullReferenceException)
			{ // happens after RefreshDisplay () is called on the resultsDisplayForm
			}
			catch (Exception x)
			{
				System.Diagnostics.Debug.WriteLine(x);
				throw;
			}
		}
		/// <summary>
		/// A find operation was cancelled
		/// </summary>
		private void FindCancelled()
		{
		}
		/// <summary>
		/// Called when we want to cancel an operation currently in progress.
		/// </summary>
		private void Cancel()
		{
			if (m_finderThread != null)
			{
				// Join blocks the caller until the worker has stopped. The cancelled status is
				// sent only while the controller is not disposed.
				m_finder.CancelOperation();
				m_finderThread.Join();
				m_finderThread = null;

				if (!m_disposed)
				{
					m_statusHandler(this, new StatusEventArgs(Messages.GetString("MSG_CANCELLED"), -1));
				}
			}
		}

		/// <summary>
		/// Called when a cancellation event is requested
		/// </summary>
		private void CancelHandler(object sender, EventArgs e)
		{
			Cancel();
		}

		/// <summary>
		/// Called when searching is done. Shows all the filtered results again.
		/// </summary>
		void FindDone(object sender, EventArgs e)
		{
			ZalriLio.LogRescue.Engine.Filter filter = Engine.GetFilter();
			// The filter state is saved, the filter is reset to read every extract, and the state
			// is then restored and reapplied. Skipping the restore would leave the filter reset.
			System.Collections.Queue columnWidthList = RescueUtilities.SaveFilterState(filter);
			RescueUtilities.ResetFilter(filter);
			FilteredLogEntryExtracts results = Engine.GetFilteredLogEntryExtracts();
			foreach (LogEntryExtract result in results)
			{
				result.UserFindSelected = true;
			}
			m_resultsDisplayForm.SetExtracts(Engine, new FilteredLogEntryExtractList(results));
			RescueUtilities.LoadFilterState(columnWidthList, filter);
			m_resultsDisplayForm.ApplyFilter(filter);
			m_searchBar.SetBusyState(true);
			m_searchBar.SetNextEnable(results.Count > 0);
			m_statusHandler(this,
				new StatusEventArgs("", 100)); // restore mem bar
		}

		/// <summary>
		/// Called when we find a match. Adds it to the results list.
		/// 
		/// NOTE: Called off the main thread.
		/// </summary>
		/// <param name="sender">The Finder object that found the match.</param>
		/// <param name="e">Information about the match.</param>
		private void OnMatchFound(object sender, ZalriLio.LogRescue.Search.FindEventArgs e)
		{
			m_results.Add(e.Extract);
		}

		/// <summary>
		/// Called when the status is changed during a search
		/// </summary>
		private void ReportStatus(object sender, StatusEventArgs e)
		{
			// The search bar is marked complete only when progress reaches exactly 100.
			if (e.Percentage == 100)
			{
				m_searchBar.SearchComplete();
			}
			this.m_statusHandler(sender, e);
		}

		/// <summary>
		/// See IDisposable.dispose
		/// </summary>
		public void Dispose()
		{
			if (!this.m_disposed)
			{
				// The flag is set before Cancel so that a cancel during disposal sends no status
				// message.
				this.m_disposed = true;
				Cancel();
				RemoveHandlers();
			}
		}

		private LogEngine m_Engine;
		private SearchBar m_searchBar;
		private ResultsForm m_resultsDisplayForm;
		private StatusEventHandler m_statusHandler;
		private StatusEventHandler m_reportStatusHandler;
		EventHandler m_nextHandler;
		EventHandler m_cancellationHandler;
		EventHandler m_findDoneHandler;
		Finder m_finder;
		FindEventHandler m_findEventHandler;
		Thread m_finderThread;
		ILogEntryExtractList m_searchExtracts;
		MutableLogEntryExtractList m_results;
		ZalriLio.LogRescue.Search.ISearchQuery m_finderQuery;
		/// <summary>
		/// Used to signal if we have been disposed
		/// </summary>
		private bool m_disposed = false;
	}
}
