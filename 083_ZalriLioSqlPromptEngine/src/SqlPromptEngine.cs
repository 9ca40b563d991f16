/*
 * Keeps the state behind SQL completion for one edited script: the script text and caret (through
 * ScriptManager), the current database and its candidate lists, the prefix and qualified-name
 * filters, and the popup and suggestion handlers. Database switches are queued on a one-worker
 * ConfigurableThreadPool via SetDatabaseInternalAsync; SetDatabaseInternal then installs new
 * PromptDictionaries under m_promptLock and the holder under m_dbLock. Caret changes reported by
 * the script manager drive RefreshScript, which rebuilds the owner filter from any dotted name
 * before the caret and may switch database or linked server. Public events are stored in one keyed
 * EventHandlerSet, and a factory-wide "current engine" flag decides which engine resets its lists
 * when another takes over. The constructor subscribes to options, cache and factory events, and
 * Dispose removes each subscription in a chain of finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;
using System.Data.SqlClient;

using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Threading;
using ZalriLio.SqlPrompt.SQL;
using ZalriLio.Util;
using log4net;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;

using ZalriLio.SqlPrompt.Engine.Completion;
using ZalriLio.SqlPrompt.Engine.Cache;
using ZalriLio.SqlPrompt.Engine.Candidates;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Engine.Script;


namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// The SQL Prompt Engine.
	/// </summary>
	public sealed partial class SqlPromptEngine : IDisposable, IScriptContainer
	{
		/// <summary>
		/// Each key is a distinct object used only for its identity to add, remove and fire one
		/// public event in m_enginePublicEvents; two events sharing a key would share their
		/// handlers.
		/// </summary>
		private static readonly object DatabaseClearedEventKey = new object();
		private static readonly object DatabaseSetEventKey = new object();
		private static readonly object ProcessingMetaDataStartedEventKey = new object();
		private static readonly object ProcessingMetaDataFinishedEventKey = new object();
		private static readonly object MetaDataProcessingErrorEventKey = new object();
		private static readonly object ProcessingMetaDataAbortedEventKey = new object();
		private static readonly object StatusEventKey = new object();
		private static readonly object FilterChangedEventKey = new object();
		private static readonly object RequestedShortcutChangedEventKey = new object();
		private static readonly object SettingAsCurrentEngineEventKey = new object();
		private static readonly object NowCurrentEngineEventKey = new object();

		/// <summary>
		/// Anchored at the start, so it matches only when the text begins with whitespace;
		/// InsertIntoScript uses it to spot a fragment that starts with a space or newline.
		/// </summary>
		private static readonly Regex s_whitespaceSplitter = new Regex("^[\\s]+");
		/// <summary>
		/// Unanchored, so IsMatch is true if the text contains any whitespace at all; for the
		/// single typed character checked in OnScriptManagerSynchronisedPropertyChanged that means
		/// "the character is whitespace".
		/// </summary>
		private static readonly Regex s_whitespace = new Regex("[\\s]+");
		/// <summary>
		/// Matches a dot followed only by optional whitespace at the very end of the text, so
		/// UpdateOwnerFilter finds at most one match and only when the text before the caret ends
		/// with a dot.
		/// </summary>
		private static readonly Regex s_trailingDot = new Regex("\\.[\\s]*$");
		private static readonly Regex s_enableCommand = new Regex("^\\s*ENABLE(\\s|$)", RegexOptions.IgnoreCase);
		private static readonly Regex s_disableCommand = new Regex("^\\s*DISABLE(\\s|$)", RegexOptions.IgnoreCase);
		private static readonly Regex s_getCommand = new Regex("^\\s*GET(\\s|$)", RegexOptions.IgnoreCase);

		private static readonly ILog LOG = LogService.GetLogger("ZalriLio.SqlPrompt.Engine.SqlPromptEngine");

		/// <summary>
		/// Lexer token type codes that ScriptIncludesString compares directly with token.Type; they
		/// have to stay in step with the numbering StructureLexer produces.
		/// </summary>
		private const int TokenTypeString = 965;
		private const int TokenTypeNationalString = 966;
		private const int TokenTypeLineString = 1012;
		private const int TokenTypeLineNationalString = 1013;
		private const int TokenTypeBlobString = 1014;

		/// <summary>
		/// Element type codes compared with Element.Type in HoverPrompt and ParameterPrompt; like
		/// the token codes they must match the parser's numbering.
		/// </summary>
		private const int ElementTypeStatementTerminator = 493;
		private const int ElementTypeRightParenthesis = 496;
		private const int ElementTypeFunctionCall = 119;
		private const int ElementTypeExecute = 57;
		private const int ElementTypeArgumentList = 120;
		private const int ElementTypeParameterList = 51;
		private const int ElementTypeName = 140;

		private readonly EngineOptions m_activeOptions;
		private readonly PopupHandler m_popupHandler;
		private readonly SuggestionHandler m_suggestionHandler;
		/// <summary>
		/// Null when no prefix filter is active; Filter never stores an empty array here, so
		/// FilterPrefixLength is 0 exactly when this is null.
		/// </summary>
		private char[] m_currentFilterPrefix;
		private CaretPosition m_currentFilterPrefixStartPosition = CaretPosition.Empty;
		/// <summary>
		/// Synchronized so handlers can be added, removed and fired from the UI thread and from the
		/// worker that runs SetDatabaseInternal.
		/// </summary>
		private readonly EventHandlerSet m_enginePublicEvents = EventHandlerSet.Synchronized(new EventHandlerSet());
		private IAuthenticationTokenProvider m_authenticationTokenProvider;
		/// <summary>
		/// SetDatabaseInternalAsync queues its work here, so database switches and candidate-list
		/// loading run off the caller's thread.
		/// </summary>
		private readonly ConfigurableThreadPool m_asyncExecutor;
		/// <summary>
		/// Guards m_databaseHolder and the connection-property fields; SetDatabase,
		/// DoSetCurrentDatabaseInfo and the Database getter all take it, and it is handed out
		/// through DbLock.
		/// </summary>
		private readonly object m_dbLock = new object();
		private Database m_databaseHolder;
		private string m_databaseName;
		/// <summary>
		/// Connection properties supplied from outside (the status bar dropdown) or, failing that,
		/// those of the first database set; DoSetCurrentDatabaseInfo falls back to its server and
		/// database when a name is missing.
		/// </summary>
		private ConnectionProperties m_externalProperties;
		/// <summary>
		/// Properties of the database currently held; reset to null when the database is cleared
		/// and used by the cross-database filters to tell the current database from others.
		/// </summary>
		private ConnectionProperties m_knownConnectionProperties;
		/// <summary>
		/// Cleared only while TriggerFieldCompletion walks the script, so caret moves made to learn
		/// aliases cannot switch the database through DoSetCurrentDatabaseInfo.
		/// </summary>
		private bool m_followDatabaseChanges = true;
		private readonly IObjectScripter m_objectScripter;
		private readonly CandidateFinder m_candidateFinder;
		private readonly ScriptManager m_scriptManager;
		private CompletionInfo m_sqlPromptObjectCompletionInfo;
		private ScriptSnapshot m_scriptSnapshot;
		/// <summary>
		/// Guards m_currentPrompts; CurrentPrompts and SetCurrentPrompts read and swap the
		/// reference under it.
		/// </summary>
		private readonly object m_promptLock = new object();
		private readonly SnippetManagerWrapper m_snippetManagerWrapper;
		private CandidateDictionaries m_currentPrompts;
		/// <summary>
		/// Null means owner filtering is not available; an empty string means filtering applies but
		/// no owner is known yet, which GetOwnerFilterOrNull folds back to null.
		/// </summary>
		private string m_ownerFilter;
		private readonly CandidateListTracker m_resetCandidateListsOnceCurrentEngine;
		private readonly CandidateListTracker m_candidatesWithExactLastParts;
		private readonly CandidateListTracker m_refreshCandidateListsOnceCurrentEngineBranch;
		/// <summary>
		/// Holds the lists that OrderExactMatches inserted at the front of each candidate
		/// collection, so RefreshExactMatches can recognise and remove them again.
		/// </summary>
		private IDictionary<ICandidateList, ICandidateList> m_exactMatchCandidatesPerList;
		private readonly PromptFilterInfo m_promptFilterInfo;
		private Shortcut m_requestedShortcut;
		/// <summary>
		/// True except during InsertIntoScript, ReplaceInScript and RemoveFromScript; only when it
		/// is false can a one-column forward caret move start the delayed popup.
		/// </summary>
		private bool m_settingScript = true;
		/// <summary>
		/// The dotted name parsed from the text before the caret by UpdateOwnerFilter; its
		/// PartCount selects which FilterXxxPartName method runs.
		/// </summary>
		private QualifiedName m_qualifiedName;
		/// <summary>
		/// Table-like candidates found by RefreshGeneralSuggestions for a partly typed qualified
		/// name; null after ResetRemovalOfTemplateSuggestions.
		/// </summary>
		private IList<ICandidate> m_templateSuggestions;
		private CaretPosition m_templateCursorGuess;
		private string m_linkedServerName;
		/// <summary>
		/// While this is set, DoSetCurrentDatabaseInfo returns at once, so a database chosen
		/// through a qualified name is not replaced by one derived from the connection.
		/// </summary>
		private string m_crossDatabaseName;
		private readonly PopupHelper m_popupNotifier = new PopupHelper();
		private ScriptHistory m_scriptHistory;
		private bool m_loadingContext;
		private bool m_isAutomatedEdit;
		private readonly SqlPromptEngineFactory m_engineFactory;
		/// <summary>
		/// Each handler is stored once so Dispose can unsubscribe the same delegate instance it
		/// subscribed.
		/// </summary>
		private readonly EventHandler<CurrentEngineChangedEventArgs> m_onlyCurrentEngine;
		private readonly object m_setAsCurrentEngineLock = new object();
		private bool m_isCurrentEngine;
		private readonly EventHandler<FitPropertyChangeEventArgs> m_onOptionsPropertyChanged;
		private readonly EventHandler<EventArgs> m_onOptionsLoaded;
		private readonly EventHandler m_onCacheClearing;
		private readonly EventHandler<DatabaseHolderEventArgs> m_onDatabaseUpdateFinished;
		private readonly EventHandler<DatabaseHolderEventArgs> m_onDatabaseRemoved;
		private readonly EventHandler<DatabaseHolderEventArgs> m_onDatabaseHibernated;
		/// <summary>
		/// Passed to Database.GetCandidateLists and RefreshCandidateLists; the started, finished
		/// and failed handlers remove themselves from the sending PromptDictionaries after firing.
		/// </summary>
		internal EventHandler<StatusEventArgs> m_onCandidateListRefreshStatus;
		internal EventHandler<EventArgs> m_onCandidateListRefreshStarted;
		internal EventHandler<EventArgs> m_onCandidateListRefreshFinished;
		internal EventHandler<ErrorEventArgs> m_onCandidateListRefreshFailed;
		private bool m_disposed;
		private CaretPosition m_inChangingCaretPosition = CaretPosition.Empty;
		private SyntaxTreeHelper m_syntaxTreeHelper = new SyntaxTreeHelper();
		/// <summary>
		/// The last result of ParameterPrompt, used when the caret sits after a trailing comma
		/// where the parse tree has no element for the next argument.
		/// </summary>
		private ParameterPromptInfo m_lastParameterPrompt;

		/// <summary>
		/// Creates a new <see cref="SqlPromptEngine"/>.
		/// </summary>
		/// <param name="factory">The <see cref="SqlPromptEngineFactory"/> that created this engine.</param>
		internal SqlPromptEngine(SqlPromptEngineFactory factory)
			: this(factory, null)
		{
		}

		/// <summary>
		/// Order matters: the worker pool and handler delegates are created before anything
		/// subscribes, and SetAsCurrentEngine runs last so event handlers see a fully built engine.
		/// </summary>
		internal SqlPromptEngine(SqlPromptEngineFactory factory, EngineOptions options)
		{
			// Checked before any subscription, so a null factory leaves no handlers attached to
			// the options or the cache.
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			LogService.GetLogService().InitialiseLogging();

		    // Later code reads PendingItemCount from this pool to decide whether a queued database
		    // switch should run its work.
		    m_asyncExecutor = new ConfigurableThreadPool(1, ThreadPriority.Lowest, true);
            m_asyncExecutor.WaitForExitOnDispose = false;

			m_onCandidateListRefreshStatus = new EventHandler<StatusEventArgs>(this.OnCandidateListRefreshStatus);
			m_onCandidateListRefreshStarted = new EventHandler<EventArgs>(this.OnCandidateListRefreshStarted);
			m_onCandidateListRefreshFinished = new EventHandler<EventArgs>(this.OnCandidateListRefreshFinished);
			m_onCandidateListRefreshFailed = new EventHandler<ErrorEventArgs>(this.OnCandidateListRefreshFailed);

			m_engineFactory = factory;
			// Without explicit options the engine shares the global EngineOptions instance, so
			// option changes made elsewhere reach it through PropertyChanged.
			m_activeOptions = options ?? EngineOptions.GetGlobalOptions();
			m_onOptionsPropertyChanged = new EventHandler<FitPropertyChangeEventArgs>(this.OnOptionsPropertyChanged);
			m_onOptionsLoaded = new EventHandler<EventArgs>(this.OnOptionsLoaded);
			// These subscriptions keep the engine reachable from the options object until Dispose
			// removes them.
			m_activeOptions.PropertyChanged += m_onOptionsPropertyChanged;
			m_activeOptions.Loaded += m_onOptionsLoaded;
			m_objectScripter = new ObjectScripterWrapper(this);
			m_candidateFinder = new CandidateFinder(this);
			// The three controllers receive this engine, so script parsing and script-derived
			// candidates can read engine state such as the database and options.
			m_scriptManager = new ScriptManager(
				m_activeOptions, new CurrentStatementInfoController(this),
				new FullScriptController(this), new ScriptCandidateProvider(this));
			// OnScriptManagerSynchronisedPropertyChanged casts the old and new values to
			// CaretPosition and drives filtering and the popup from caret moves.
			m_scriptManager.SynchronisedPropertyChanged += this.OnScriptManagerSynchronisedPropertyChanged;
			m_popupHandler = new PopupHandler(this);
			m_suggestionHandler = new SuggestionHandler(this);
			// An empty dictionary set means CurrentPrompts is not null before any database has
			// been loaded.
			m_currentPrompts = PromptDictionaries.CreateEmpty();
			m_resetCandidateListsOnceCurrentEngine = new CandidateListTracker();
			m_candidatesWithExactLastParts = new CandidateListTracker();
			m_refreshCandidateListsOnceCurrentEngineBranch = new CandidateListTracker();

			m_promptFilterInfo = new PromptFilterInfo();
			m_snippetManagerWrapper = new SnippetManagerWrapper(this);

			m_onCacheClearing = new EventHandler(this.OnCacheClearing);
			m_onDatabaseUpdateFinished = new EventHandler<DatabaseHolderEventArgs>(this.OnDatabaseDataUpdated);
			m_onDatabaseRemoved = new EventHandler<DatabaseHolderEventArgs>(this.OnCacheDatabaseRemoved);
			m_onDatabaseHibernated = new EventHandler<DatabaseHolderEventArgs>(this.OnCacheDatabaseHibernated);
			// The cache is shared; these handlers let the engine follow updates, removal,
			// hibernation and clearing of the database it uses.
			MetaDataCache cache = MetaDataCache.GetCache();
			cache.Clearing += m_onCacheClearing;
			cache.DatabaseUpdateFinished += m_onDatabaseUpdateFinished;
			cache.DatabaseRemoved += m_onDatabaseRemoved;
			cache.DatabaseHibernated += m_onDatabaseHibernated;
			m_onlyCurrentEngine = new EventHandler<CurrentEngineChangedEventArgs>(this.OnCurrentEngineChanged);
			// Lets the engine notice when the factory makes another engine current, so it can drop
			// its own flag and reset its lists.
			m_engineFactory.CurrentEngineChanged += m_onlyCurrentEngine;
			// Passing false makes the new engine current without rebuilding candidate lists, since
			// none are loaded yet.
			this.SetAsCurrentEngine(false);
		}

		#region current engine handling

		internal CandidateListTracker CurrentEngineBranch
		{
			get { return m_refreshCandidateListsOnceCurrentEngineBranch; }
		}

	    /// <summary>
	    /// Resetting this tracker is done whenever this engine stops being current or its prompt
	    /// dictionaries are replaced.
	    /// </summary>
	    private void ResetCurrentEngineBranch()
	    {
            m_refreshCandidateListsOnceCurrentEngineBranch.Reset();
	    }

		/// <summary>
		/// Delegates to the tracker's Try; it is called when this engine becomes current, when a
		/// database is set and when a candidate list refresh finishes.
		/// </summary>
		private void DoRefreshCandidateListsIfNecessary()
	    {
            CurrentEngineBranch.Try();
	    }

        /// <summary>
        /// Runs for every engine on a factory change; only an engine that believes it is current
        /// and is not the new one resets its state, so a repeated notification does nothing.
        /// </summary>
        private void OnCurrentEngineChanged(object sender, CurrentEngineChangedEventArgs e)
        {
            // Shares the lock with SetAsCurrentEngine so becoming current and losing that status
            // cannot interleave within one engine.
            lock (m_setAsCurrentEngineLock)
            {
                if (m_isCurrentEngine && e.NewEngine != this)
                {
                    ResetCurrentEngineBranch();
                    this.ResetCandidateLists();
                    m_isCurrentEngine = false;
                }
            }
        }

		/// <summary>
		/// Occurs when this SqlPromptEngine is about to become the current engine.
		/// </summary>
		public event EventHandler<EventArgs> SettingAsCurrentEngine
		{
			add
			{
				m_enginePublicEvents.AddHandler(SettingAsCurrentEngineEventKey, value);
			}
			remove
			{
				m_enginePublicEvents.RemoveHandler(SettingAsCurrentEngineEventKey, value);
			}
		}

		/// <summary>
		/// Fired while m_setAsCurrentEngineLock is held; the lock is reentrant, so a handler that
		/// leads back into OnCurrentEngineChanged on this thread finds m_isCurrentEngine still
		/// false and does nothing.
		/// </summary>
		private void OnSettingAsCurrentEngine()
		{
			m_enginePublicEvents.Fire(SettingAsCurrentEngineEventKey, this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when this SqlPromptEngine has become the current engine.
		/// </summary>
		public event EventHandler<EventArgs> NowCurrentEngine
		{
			add
			{
				m_enginePublicEvents.AddHandler(NowCurrentEngineEventKey, value);
			}
			remove
			{
				m_enginePublicEvents.RemoveHandler(NowCurrentEngineEventKey, value);
			}
		}

		/// <summary>
		/// Fired after the lock is released, so handlers run without holding
		/// m_setAsCurrentEngineLock.
		/// </summary>
		private void OnNowCurrentEngine()
		{
			m_enginePublicEvents.Fire(NowCurrentEngineEventKey, this, EventArgs.Empty);
		}

		/// <summary>
		/// Idempotent: a second call while already current returns before any event fires, so
		/// SettingAsCurrentEngine and NowCurrentEngine fire once per transition.
		/// </summary>
		private void SetAsCurrentEngine(bool refreshCurrentCandidates)
		{
			lock (m_setAsCurrentEngineLock)
			{
				if (m_isCurrentEngine)
					return;

				this.OnSettingAsCurrentEngine();

                DoRefreshCandidateListsIfNecessary();

				// The public overload passes true and rebuilds the lists for the current caret;
				// the constructor passes false.
				if (refreshCurrentCandidates)
					this.UpdateCandidateLists();

				// Set only after the refresh steps, so a concurrent OnCurrentEngineChanged waiting
				// on the lock sees the final state.
				m_isCurrentEngine = true;
			}

			this.OnNowCurrentEngine();
		}

		/// <summary>
		/// Gets a boolean value indicating if this SqlPromptEngine is the CurrentSqlPromptEngine that will 
		/// be returned by the parent SqlPromptEngineFactory.
		/// </summary>
		public bool IsCurrentEngine
		{
			get { return m_isCurrentEngine; }
		}

		/// <summary>
		/// Request that this SqlPromptEngine becomes the current engine returned by the parent SqlPromptEngineFactory.
		/// </summary>
		public void SetAsCurrentEngine()
		{
			this.SetAsCurrentEngine(true);
		}
		#endregion

		#region Settings changed event handlers
		/// <summary>
		/// Only the popup delay is copied straight to the handler; the listed filtering options all
		/// re-queue the current database with a forced refresh, and any other property name is
		/// ignored.
		/// </summary>
		private void OnOptionsPropertyChanged(object sender, FitPropertyChangeEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "CompletionPopupDelayMillis":
					m_popupHandler.CompletionPopupDelayMillis = Options.CompletionPopupDelayMillis;
					break;
				case "UseCaseSensitiveCandidateFiltering":
				case "ReservedWordCasingBehaviour":
				case "BuiltInFunctionCasingBehaviour":
				case "ShowSystemObjects":
				case "EnableFilteringByOwnerSchema":
				case "PreferExactMatches":
				case "EnableAllColumnsDisplay":
				case "EnableCrossDatabaseSupport":
					SetCurrentDatabaseInfo(true);
					break;
			}
		}

		/// <summary>
		/// A full reload may have changed any option, so the current database is re-queued with a
		/// forced refresh.
		/// </summary>
		private void OnOptionsLoaded(object sender, EventArgs e)
		{
			SetCurrentDatabaseInfo(true);
		}
		#endregion

		#region Engine settings

		/// <summary>
		/// Returns the EngineOptions instance that this SqlPromptEngine is using.
		/// </summary>
		public EngineOptions Options
		{
			get { return m_activeOptions; }
		}

		internal ConfigurableThreadPool AsyncExecutor
		{
            get { return m_asyncExecutor; }
		}

		internal PopupHandler PopupHandler
		{
			get { return m_popupHandler; }
		}

		internal SuggestionHandler IntellisenseHandler
		{
			get { return m_suggestionHandler; }
		}

		/// <summary>
		/// Gets the object scripter that will be used to generate scripts for candidates.
		/// </summary>
		public IObjectScripter ObjectScripter
		{
			get { return m_objectScripter; }
		}

		internal SnippetManagerWrapper SnippetManagerWrapper
		{
			get { return m_snippetManagerWrapper; }
		}

		/// <summary>
		/// The reference is read under the lock but used outside it, so a caller may still hold a
		/// dictionary set that SetCurrentPrompts has since disposed.
		/// </summary>
		internal CandidateDictionaries CurrentPrompts
		{
			get
			{
				CandidateDictionaries temp;
				lock (m_promptLock)
				{
					temp = m_currentPrompts;
				}

				return temp;
			}
		}

		/// <summary>
		/// Returns early for the same instance, which would otherwise be disposed and then
		/// installed; otherwise the old set is disposed before the new one gets the current owner
		/// filter.
		/// </summary>
		private void SetCurrentPrompts(CandidateDictionaries currentPrompts)
		{
			lock (m_promptLock)
			{
				if (m_currentPrompts == currentPrompts)
				{
					return;
				}

				// Replacing existing dictionaries invalidates anything tracked for the
				// current-engine branch, so the tracker is reset first.
				if (m_currentPrompts != null)
				{
					ResetCurrentEngineBranch();
				}

				DisposeUtils.Dispose(ref m_currentPrompts);
				m_currentPrompts = currentPrompts;

				if (m_currentPrompts != null)
				{
					m_currentPrompts.OwnerFilter = m_ownerFilter;
				}
			}
		}

		internal CandidateFinder CandidateFinder
		{
			get { return m_candidateFinder; }
		}

		/// <summary>
		/// True even for an empty string, which marks filtering as possible before an owner is
		/// known.
		/// </summary>
		internal bool IsOwnerFilteringAvailable
		{
			get { return m_ownerFilter != null; }
		}

		/// <summary>
		/// The current owner filter. Empty if we haven't managed to determine an owner yet, otherwise the owner name,
		/// as it is recognised by SQL Server.</summary>
		public string OwnerFilter
		{
			get { return m_ownerFilter; }
			internal set
			{
				m_ownerFilter = value;

				CandidateDictionaries currentPrompts = this.CurrentPrompts;
				if (currentPrompts != null)
				{
					currentPrompts.OwnerFilter = m_ownerFilter;
				}
			}
		}

		/// <summary>
		/// Turns a null owner into an empty string, so owner filtering stays available rather than
		/// being switched off.
		/// </summary>
		private void SetOwnerFilter(string ownerFilter)
		{
			OwnerFilter = ownerFilter ?? String.Empty;
		}

		/// <summary>
		/// Returns null for both null and empty: "" gives null, "dbo" gives "dbo", null gives null.
		/// </summary>
		internal string GetOwnerFilterOrNull()
		{
			return (m_ownerFilter != null) && (m_ownerFilter.Length == 0) ? null : m_ownerFilter;
		}

		internal CandidateListTracker ResetCandidateListsOnceCurrentEngine
		{
			get { return m_resetCandidateListsOnceCurrentEngine; }
		}

		internal PromptFilterInfo PromptFilterInfo
		{
			get { return m_promptFilterInfo; }
		}

		internal ScriptManager ScriptManager
		{
			get { return m_scriptManager; }
		}

		internal ScriptSnapshot ScriptSnapshot
		{
			get { return m_scriptSnapshot; }
		}

		internal CurrentStatementInfoController ScriptController
		{
			get { return m_scriptManager.CurrentStatementInfoController; }
		}

		internal FullScriptController FullScriptController
		{
			get { return m_scriptManager.FullScriptController; }
		}

		internal ScriptCandidateProvider ScriptCandidates
		{
			get { return m_scriptManager.ScriptCandidates; }
		}

		/// <summary>
		/// Get or set the authentication token provider
		/// </summary>
		public IAuthenticationTokenProvider AuthenticationTokenProvider
		{
			get { return m_authenticationTokenProvider; }
			set { m_authenticationTokenProvider = value; }
		}
		#endregion

		#region Database info

		/// <summary>
		/// Only an update to the database this engine holds matters; the comparison is done under
		/// the lock but the reload is queued after the lock is released.
		/// </summary>
		private void OnDatabaseDataUpdated(object sender, DatabaseHolderEventArgs e)
		{
			IDatabaseHolder database = e.Database;

			lock (m_dbLock)
			{
				if (database != this.Database)
					return;
			}

			// Only the concrete Database type can be loaded, so any other IDatabaseHolder is
			// ignored.
			Database db = database as Database;
			if (db != null)
				this.SetDatabaseInternalAsync(db, true);
		}

		/// <summary>
		/// Clearing is queued through the worker like any other switch, with a forced refresh, so
		/// it is ordered after earlier queued switches.
		/// </summary>
		private void OnDatabaseRemoved(DatabaseHolderEventArgs args)
		{
			IDatabaseHolder database = args.Database;

			lock (m_dbLock)
			{
				if (database != this.Database)
					return;
			}

			this.SetDatabaseInternalAsync(null, true);
		}

		private void OnCacheDatabaseRemoved(object sender, DatabaseHolderEventArgs args)
		{
			this.OnDatabaseRemoved(args);
		}

		/// <summary>
		/// A hibernated database is treated the same as a removed one: the engine lets go of it.
		/// </summary>
		private void OnCacheDatabaseHibernated(object sender, DatabaseHolderEventArgs args)
		{
			this.OnDatabaseRemoved(args);
		}

		/// <summary>
		/// Turns a candidate-list refresh start into ProcessingMetaDataStarted; if the sender is
		/// not a PromptDictionaries the event is fired with a null database and nothing is
		/// unsubscribed.
		/// </summary>
		private void OnCandidateListRefreshStarted(object sender, EventArgs e)
		{
			PromptDictionaries prompts = sender as PromptDictionaries;

			this.OnProcessingMetaDataStarted(prompts == null ? null : prompts.DatabaseHolder);

			// Unsubscribed after one call, so each GetCandidateLists or RefreshCandidateLists call
			// yields at most one start event per dictionary set.
			if (prompts != null)
				prompts.RefreshStarted -= m_onCandidateListRefreshStarted;
		}

		private void OnCandidateListRefreshFinished(object sender, EventArgs e)
		{
			PromptDictionaries prompts = sender as PromptDictionaries;

			this.OnProcessingMetaDataFinished(prompts == null ? null : prompts.DatabaseHolder);

			if (prompts != null)
				prompts.RefreshFinished -= m_onCandidateListRefreshFinished;

			// A finished refresh is one of the points where the current-engine tracker gets a
			// chance to run its pending work.
			this.DoRefreshCandidateListsIfNecessary();
		}

		/// <summary>
		/// A failure raises MetaDataProcessingError first and then ProcessingMetaDataAborted, so
		/// listeners see the error before the abort.
		/// </summary>
		private void OnCandidateListRefreshFailed(object sender, ErrorEventArgs e)
		{
			PromptDictionaries prompts = sender as PromptDictionaries;
			this.OnMetaDataProcessingError(
                prompts == null ? null : prompts.DatabaseHolder,
                e.GetException());

			if (prompts != null)
				prompts.RefreshFailed -= m_onCandidateListRefreshFailed;

			this.OnProcessingMetaDataAborted(prompts == null ? null : prompts.DatabaseHolder);
		}

		private void OnCandidateListRefreshStatus(object sender, StatusEventArgs e)
		{
			this.OnStatus(e.Message, e.Percentage);
		}

		/// <summary>
		/// Runs on the thread raising the cache event rather than being queued, and detaches the
		/// engine from its database without a forced refresh.
		/// </summary>
		private void OnCacheClearing(object sender, EventArgs e)
		{
			this.SetDatabaseInternal(null, false);
		}

		/// <summary>
		/// Runs on the worker in normal use. It loads candidate lists for db (or empty ones for
		/// null), installs them, optionally forces a refresh, and finally records db as the current
		/// database.
		/// </summary>
		private void SetDatabaseInternal(Database db, bool forceRefresh)
		{
			try
			{
				// Returns at once while the executor reports queued items, leaving the work to the
				// calls still queued.
				if (m_asyncExecutor.PendingItemCount > 0)
					return;

				// A null database or one whose lists refresh on retrieval needs no separate
				// RefreshCandidateLists call after GetCandidateLists.
				bool synchronousRefresh = (db == null) || db.CandidateListsWillBeRefreshedOnRetrieve;

				// The `as` cast yields null if the database returns some other ICandidateLists
				// type; SetCurrentPrompts then stores null and the finished event is raised
				// directly below.
				PromptDictionaries prompts = (db == null)
                    ? new PromptDictionaries(this.Options, null)
				    : db.GetCandidateLists(
						this.AuthenticationTokenProvider,
						true,
						m_onCandidateListRefreshStatus,
						m_onCandidateListRefreshStarted,
						m_onCandidateListRefreshFinished,
                        m_onCandidateListRefreshFailed) as PromptDictionaries;
				
				this.SetCurrentPrompts(prompts);

                // A forced refresh is requested only when retrieval itself will not refresh, so
                // the lists are not loaded twice.
                if (!synchronousRefresh)
                {
                    if (forceRefresh)
                    {
                        db.RefreshCandidateLists(m_authenticationTokenProvider, true, m_onCandidateListRefreshStatus, m_onCandidateListRefreshStarted, m_onCandidateListRefreshFinished, m_onCandidateListRefreshFailed);
                    }
                }

				// With no database or no dictionaries no refresh events will arrive, so
				// ProcessingMetaDataFinished is raised here instead to close the cycle for
				// listeners.
				if ((prompts == null) || (db == null))
					this.OnProcessingMetaDataFinished(db);

                // The database is recorded after the prompts are installed, so DatabaseSet
                // handlers already find the new candidate lists.
                this.SetDatabase(db);
			}
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (ExecutionEngineException)
            {
                throw;
            }
			catch (AuthenticationTokensUnavailableException e)
			{
				ReportException(e);
				this.OnMetaDataProcessingError(db, e);
				this.OnProcessingMetaDataAborted(db);
			}
			catch (Exception e)
			{
				ReportException(e);
			    this.OnMetaDataProcessingError(db, e);
                this.OnProcessingMetaDataAborted(db);
			}
		}

		/// <summary>
		/// Queues SetDatabaseInternal on the single worker; the call returns before the database or
		/// prompts change, so the Database getter may still show the old value.
		/// </summary>
		private void SetDatabaseInternalAsync(Database db, bool forceRefresh)
		{
            m_asyncExecutor.BeginInvoke(new SetDatabaseDelegate(this.SetDatabaseInternal), new object[] { db, forceRefresh });
		}

		/// <summary>
		/// Delegate type for BeginInvoke; its parameters match SetDatabaseInternal, which the
		/// object array supplies in order.
		/// </summary>
		private delegate void SetDatabaseDelegate(Database database, bool forceRefresh);

		/// <summary>
		/// Reloads whatever database is currently held, which may be null, and asks for a forced
		/// refresh when the caller wants fresh lists.
		/// </summary>
		private void SetCurrentDatabaseInfo(bool forceRefresh)
		{
			this.SetDatabaseInternalAsync(Database as Database, forceRefresh);
		}

		/// <summary>
		/// Passing a null server makes DoSetCurrentDatabaseInfo take the server from the external
		/// connection properties, which is why the name counts as unresolved.
		/// </summary>
		internal void SetCurrentDatabaseInfo(string databaseName)
		{
            this.SetCurrentDatabaseInfo(null, databaseName, true);
		}

        /// <summary>
        /// The server comes from the linked server definition and is marked resolved, so new
        /// connection properties are built for it rather than copied from the current connection.
        /// </summary>
        internal void SetCurrentDatabaseInfo(LinkedServerInfo serverInfo, string databaseName)
        {
            this.SetCurrentDatabaseInfo(serverInfo.SqlServerInstanceName, databaseName, false);
        }

        /// <summary>
        /// Switches the engine to serverName.databaseName when that differs from the current
        /// database, filling missing names from the external properties and respecting the server
        /// database list and the connection blacklist. In every case, early returns included, the
        /// forced-popup flag is cleared on exit.
        /// </summary>
        private void DoSetCurrentDatabaseInfo(string serverName, string databaseName, bool unresolvedServerName)
		{
			try
			{
				string oldDatabaseName;
				ConnectionProperties oldProperties;

				lock (m_dbLock)
				{
					// Returns while alias scanning has disabled following, when no name is given,
					// or while a cross-database name from a qualified name is in force.
					if (!m_followDatabaseChanges || databaseName == null || m_crossDatabaseName != null)
						return;

					// An empty database name means use the existing connection properties for that parameter
					if (databaseName.Length == 0)
					{
						if (m_externalProperties == null)
							return;
						databaseName = m_externalProperties.Database;
					}

					if (databaseName == null)
						return;

					if (serverName == null)
					{
						if (m_externalProperties == null)
							return;
						serverName = m_externalProperties.Server;
					}

					if (serverName == null)
						return;

					// Both names are normalised before being compared with the stored names and
					// used as cache keys.
					serverName = QualifiedName.Normalize(serverName);
					databaseName = QualifiedName.Normalize(databaseName);

					// Copied under the lock so the comparisons below work on a consistent snapshot
					// without holding it.
					oldDatabaseName = m_databaseName;
					oldProperties = m_knownConnectionProperties;
				}

				// Comparisons ignore case under the current UI culture, so "Sales" and "SALES"
				// count as the same database here.
				StringComparer comparer = StringComparer.Create(CultureInfo.CurrentUICulture, true);

				// Nothing to do when the requested database and server already match the current
				// name and known server, or match the known connection properties themselves.
				if ((oldDatabaseName != null) && (comparer.Compare(oldDatabaseName, databaseName) == 0)
					&& (oldProperties != null) && (comparer.Compare(oldProperties.Server, serverName) == 0))
					return;

				if ((oldProperties != null) && (comparer.Compare(oldProperties.Database, databaseName) == 0) &&
				    (comparer.Compare(oldProperties.Server, serverName) == 0))
					return;

				bool userInstance = m_externalProperties.UserInstance;

				// A database already in the metadata cache skips the server list and blacklist
				// checks below.
				bool isCached = MetaDataCache.GetCache().IsCached(serverName, databaseName);

				// If the server's database list is known and lacks this database, the switch is
				// dropped when the list is complete; an incomplete list lets it through only when
				// the popup is forced.
				if (!isCached)
				{
                    ServerDatabaseList serverInfo = ServerDatabaseLists.GetInstance().GetServerInfo(serverName);
                    if (serverInfo != null && !serverInfo.ContainsDatabase(databaseName))
                    {
                        if (serverInfo.IsComplete || !m_popupHandler.IsPopupForced)
                            return;
                    }
				}

				// Properties that previously worked for this server and database, stored by
				// OnProcessingMetaDataFinished, are used as they are when present.
				ConnectionProperties metaDataProperties = KnownConnectionProperties.GetInstance().Get(serverName, databaseName);

				ConnectionBlacklist blacklist = ConnectionBlacklist.GetBlacklist();
				bool connectionAttemptFailed = false;

				try
				{
					if (metaDataProperties == null)
					{
						if (!isCached)
						{
						    // A blacklisted database, or a blacklisted server as a whole, stops
						    // the attempt unless the user forced the popup.
						    if (blacklist.IsBlacklisted(serverName, databaseName) || blacklist.IsBlacklisted(serverName))
							{
								if (!m_popupHandler.IsPopupForced)
						        {
						            return;
						        }
						    }
						}

						// When the server name came from the connection or the database is cached,
						// existing properties are copied: the external ones for the same server,
						// else the previous ones, else defaults.
						if (unresolvedServerName || isCached)
						{
						    if (m_externalProperties != null && comparer.Compare(m_externalProperties.Server, serverName) == 0)
						    {
						        metaDataProperties = new ConnectionProperties(m_externalProperties);
						    }
						    else
						    {
						        metaDataProperties = oldProperties == null ? new ConnectionProperties() : new ConnectionProperties(oldProperties);
						    }

						    // Server and database are overwritten and AttachDbFilename cleared, so
						    // a copied file attachment from another database is not carried over.
						    metaDataProperties.Server = serverName;
                            metaDataProperties.Database = databaseName;
                            metaDataProperties.AttachDbFilename = null;
						}
						else
						{
						    // A resolved server with nothing known about it gets fresh properties,
						    // completed through the authentication token provider.
						    var metaDataProperties1 = new ConnectionProperties(serverName, databaseName) 
						    { 
							    UserInstance = userInstance 
						    };
						    metaDataProperties = ConnectionProperties.PopulateWithMissingProperties(metaDataProperties1, m_authenticationTokenProvider, true);
						}
					}

					// The user-instance setting is taken from the external properties on every
					// path, including properties found in the known list.
					metaDataProperties.UserInstance = userInstance;

					// The name is recorded before the cache lookup and cleared again if no
					// database comes back.
					m_databaseName = databaseName;

					var dbToUse = MetaDataCache.GetCache().GetDatabase(metaDataProperties, false);
					if (dbToUse != null)
					{
						// A successful lookup of an uncached database lifts any blacklisting for
						// it and for its server.
						if (!isCached)
						{
							blacklist.Remove(serverName, databaseName);
							blacklist.Remove(serverName);
						}

						// Goes through the Database setter, which queues the switch on the worker
						// instead of applying it here.
						Database = dbToUse;
					}
					else
					{
						m_databaseName = null;
						connectionAttemptFailed = true;
					}
				}
				catch (AuthenticationTokensUnavailableException)
				{
					connectionAttemptFailed = true;
				}
				catch (SqlException)
				{
					connectionAttemptFailed = true;
				}

				if (connectionAttemptFailed)
					blacklist.AddToFastTimeout(serverName, databaseName);
			}
			finally
			{
                // The forced-popup flag is one-shot: it is cleared however the method exits.
                m_popupHandler.IsPopupForced = false;
			}
		}

		internal void SetCurrentDatabaseInfo(string serverName, string databaseName, bool unresolvedServerName)
		{
		    this.DoSetCurrentDatabaseInfo(serverName, databaseName, unresolvedServerName);
		}
		#endregion

		#region DatabaseSet event
		/// <summary>
		/// Occurs after the engine has been left without a database.
		/// </summary>
		public event EventHandler DatabaseCleared
		{
			add
			{
				// Registration on a disposed engine throws ObjectDisposedException, like the other
				// guarded public members.
				EnsureNotDisposed();
				m_enginePublicEvents.AddHandler(DatabaseClearedEventKey, value);
			}
			remove
			{
				EnsureNotDisposed();
				m_enginePublicEvents.RemoveHandler(DatabaseClearedEventKey, value);
			}
		}

		private void OnDatabaseCleared()
		{
			m_enginePublicEvents.Fire(DatabaseClearedEventKey, this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs after a new database has been set on the engine.
		/// </summary>
		public event EventHandler<DatabaseHolderEventArgs> DatabaseSet
		{
			add
			{
				EnsureNotDisposed();
				m_enginePublicEvents.AddHandler(DatabaseSetEventKey, value);
			}
			remove
			{
				EnsureNotDisposed();
				m_enginePublicEvents.RemoveHandler(DatabaseSetEventKey, value);
			}
		}

		private void OnDatabaseSet(IDatabaseHolder database)
		{
			m_enginePublicEvents.Fire(DatabaseSetEventKey, this, new DatabaseHolderEventArgs(database));
		}

		/// <summary>
		/// Exposed so collaborators can read the database state under the same lock the engine
		/// uses.
		/// </summary>
		internal object DbLock
		{
			get { return m_dbLock; }
		}

		/// <summary>
		/// Indicates whether a database is applied to the SqlPromptEngine.
		/// </summary>
		public bool HasDatabase
		{
			get
			{
				EnsureNotDisposed();

				bool result;
				lock (m_dbLock)
				{
					result = (m_databaseHolder != null);
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the external properties rather than those of the held database; they can differ
		/// after a switch made through a qualified name.
		/// </summary>
		internal ConnectionProperties ConnectionProperties
		{
			get { return m_externalProperties; }
		}

		internal string ServerName
		{
			get { return (m_externalProperties != null) ? m_externalProperties.Server : null; }
		}
		#endregion

		#region Public Database Info

		/// <summary>
		/// Records the new database under the lock and, only when it actually changed, updates the
		/// connection properties and name and raises DatabaseCleared or DatabaseSet.
		/// </summary>
		private void SetDatabase(Database database)
		{
			try
			{
				EnsureNotDisposed();

				Database oldDatabase;
				lock (m_dbLock)
				{
					oldDatabase = m_databaseHolder;
					// Stored before the change test, so a repeated call with the same database
					// raises no event.
					m_databaseHolder = database;

					if (oldDatabase != m_databaseHolder)
					{
						if (m_databaseHolder != null)
						{
							m_knownConnectionProperties = m_databaseHolder.ConnectionProperties;
							// External properties are taken from the first database set and not
							// overwritten by later switches; only the dropdown replaces them.
							if (m_externalProperties == null)
								m_externalProperties = m_knownConnectionProperties;
						}
						else
						{
							m_knownConnectionProperties = null;
						}

						m_databaseName = (m_databaseHolder == null) ? null : m_databaseHolder.DatabaseName;

						// The events fire while m_dbLock is still held, so their handlers run
						// under the lock.
						if (m_databaseHolder == null)
						{
							this.OnDatabaseCleared();
						}
						else
						{
							this.OnDatabaseSet(m_databaseHolder);
							DoRefreshCandidateListsIfNecessary();
						}
					}
				}
			}
			catch (ObjectDisposedException)
			{
			}
		}

		/// <summary>
		/// Gets or sets the current database that the SqlPromptEngine will use when parsing. When the engine
		/// instance is created, this property is null.
		/// </summary>
		public IDatabaseHolder Database
		{
			get
			{
				EnsureNotDisposed();

				IDatabaseHolder result;
				lock (m_dbLock)
				{
					result = m_databaseHolder;
				}

				return result;
			}
			// Only the concrete Database type is accepted; other implementations throw, and null
			// clears the database once the queued switch runs.
			set
			{
				EnsureNotDisposed();

				Database db = value as Database;
				if ((value != null) && (db == null))
					throw new CataclysmicException("Err... this isn't the right type of IDatabaseHolder.");
				this.SetDatabaseInternalAsync(db, false);
			}
		}

		/// <summary>
		/// Called when the user selects a database from the status bar drop down, to update the SqlPromptEngine.
		/// </summary>
		/// <param name="holder">IDatabaseHolder representing the database that was selected.</param>
		public void SetDatabaseFromDropdown(IDatabaseHolder holder)
		{
			ConnectionProperties properties = holder.ConnectionProperties;
			lock (m_dbLock)
			{
				m_externalProperties = properties;
			}
			ConnectionBlacklist.GetBlacklist().Remove(properties.Server, properties.Database);
			this.Database = holder;
		}

		/// <summary>
		/// True if a database is set and its instance is case sensitive.
		/// </summary>
		public bool IsCaseSensitiveDatabase
		{
			get
			{
				bool result;
				lock (m_dbLock)
				{
					result = ((m_databaseHolder != null) && (m_databaseHolder.IsCaseSensitiveInstance));
				}

				return result;
			}
		}

		/// <summary>
		/// Version of the database system to which the database holder belongs or SQL Server 2005 if none has been set.
		/// </summary>
		public SqlServerVersion ServerVersion
		{
			get
			{
				SqlServerVersion result;
				lock (m_dbLock)
				{
					result = (m_databaseHolder == null) ? SqlServerVersion.Sql2005 : m_databaseHolder.ServerVersion;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the list of all active schemas in the current database that are available in the autocompletion.
		/// </summary>
		/// <returns>
		/// List of schemas.
		/// </returns>
		public IList<string> GetSchemaNames()
		{
			var schemaNames = new List<string>();
			var currentPromptDictionaries = this.CurrentPrompts;
			if (currentPromptDictionaries != null)
			{
				schemaNames.AddRange(currentPromptDictionaries.OwnerSchemaNames);
			}

			var scriptCandidates = this.ScriptCandidates;
			if (scriptCandidates != null)
			{
				schemaNames.AddRange(scriptCandidates.OwnerSchemaNames);
			}

			return schemaNames;
		}

		#endregion

		#region Progress Events

		/// <summary>
		/// Occurs when Sql Prompt Engine is starting to compute the list of IntelliSense candidates.
		/// </summary>
		public event EventHandler<DatabaseHolderEventArgs> ProcessingMetaDataStarted
		{
			add
			{
				EnsureNotDisposed();
				m_enginePublicEvents.AddHandler(ProcessingMetaDataStartedEventKey, value);
			}
			remove
			{
				EnsureNotDisposed();
				m_enginePublicEvents.RemoveHandler(ProcessingMetaDataStartedEventKey, value);
			}
		}

		private void OnProcessingMetaDataStarted(IDatabaseHolder database)
		{
			m_enginePublicEvents.Fire(ProcessingMetaDataStartedEventKey, this, new DatabaseHolderEventArgs(database));
		}

		/// <summary>
		/// Occurs after Sql Prompt Engine has computed the list of IntelliSense candidates.
		/// </summary>
		public event EventHandler<DatabaseHolderEventArgs> ProcessingMetaDataFinished
		{
			add
			{
				EnsureNotDisposed();
				m_enginePublicEvents.AddHandler(ProcessingMetaDataFinishedEventKey, value);
			}
			remove
			{
				EnsureNotDisposed();
				m_enginePublicEvents.RemoveHandler(ProcessingMetaDataFinishedEventKey, value);
			}
		}

		/// <summary>
		/// The connection properties that just worked are remembered for their server and database,
		/// so DoSetCurrentDatabaseInfo and CreateConnectionPropertiesForDatabase can reuse them.
		/// </summary>
		private void OnProcessingMetaDataFinished(IDatabaseHolder database)
		{
			if (database != null)
			{
				var connProperties = database.ConnectionProperties;
				if (connProperties != null)
				{
					// Remember the connection properties that worked for this server and database.
					KnownConnectionProperties.GetInstance().Add(connProperties.Server, connProperties.Database, connProperties);
				}
			}

			m_enginePublicEvents.Fire(ProcessingMetaDataFinishedEventKey, this, new DatabaseHolderEventArgs(database));
		}

		/// <summary>
		/// Occurs when Sql Prompt Engine has failed while computing the list of IntelliSense candidates.
		/// </summary>
		public event EventHandler<DatabaseHolderErrorEventArgs> MetaDataProcessingError
		{
			add
			{
				EnsureNotDisposed();
				m_enginePublicEvents.AddHandler(MetaDataProcessingErrorEventKey, value);
			}
			remove
			{
				EnsureNotDisposed();
				m_enginePublicEvents.RemoveHandler(MetaDataProcessingErrorEventKey, value);
			}
		}

		private void OnMetaDataProcessingError(IDatabaseHolder database, Exception exception)
		{
			m_enginePublicEvents.Fire(MetaDataProcessingErrorEventKey, this, new DatabaseHolderErrorEventArgs(database, exception));
		}

		/// <summary>
		/// Occurs when Sql Prompt Engine was stopped before it could finish computing the list of IntelliSense candidates.
		/// </summary>
		public event EventHandler<DatabaseHolderEventArgs> ProcessingMetaDataAborted
		{
			add
			{
				EnsureNotDisposed();
				m_enginePublicEvents.AddHandler(ProcessingMetaDataAbortedEventKey, value);
			}
			remove
			{
				EnsureNotDisposed();
				m_enginePublicEvents.RemoveHandler(ProcessingMetaDataAbortedEventKey, value);
			}
		}

		private void OnProcessingMetaDataAborted(IDatabaseHolder database)
		{
			m_enginePublicEvents.Fire(ProcessingMetaDataAbortedEventKey, this, new DatabaseHolderEventArgs(database));
		}

		/// <summary>
		/// Occurs when there is progress in computing the list of IntelliSense candidates.
		/// </summary>
		public event StatusEventHandler Status
		{
			add
			{
				EnsureNotDisposed();
				m_enginePublicEvents.AddHandler(StatusEventKey, value);
			}
			remove
			{
				EnsureNotDisposed();
				m_enginePublicEvents.RemoveHandler(StatusEventKey, value);
			}
		}

		private void OnStatus(string message, int percentage)
		{
			m_enginePublicEvents.Fire(StatusEventKey, this, new StatusEventArgs(message, percentage));
		}

		#endregion

		#region popup events

		/// <summary>
		/// Used to display the pop up list immediately. Causes preferences to be ignored.
		/// </summary>
		/// <returns>True if the engine is configured to display the pop up list at the current position.</returns>
		public bool SetPopupForced()
        {
            EnsureNotDisposed();
			return this.PopupHandler.SetPopupForced();
		}

		/// <summary>
		/// Notifies the engine that the user has cancelled the pop up.
		/// </summary>
		public void PopupCancelled()
		{
            EnsureNotDisposed();
			this.PopupHandler.PopupCancelled();
		}

		/// <summary>
		/// Cancels the timer (if running) that is used to delay the display of the popup.
		/// </summary>
		public void CancelPopupTimer()
		{
			EnsureNotDisposed();
			this.PopupHandler.CancelPopupTimer();
		}

		/// <summary>
		/// Property to control enablement of the pop up.
		/// </summary>
		public bool IsPopupRequestEnabled
		{
			get { return this.PopupHandler.IsPopupRequestEnabled; }
			set { this.PopupHandler.IsPopupRequestEnabled = value; }
		}

		/// <summary>
		/// Occurs when the engine decides it would like the pop up to be presented.
		/// </summary>
		public event EventHandler<PopupRequestEventArgs> ShowPopupRequested
		{
			add
			{
				EnsureNotDisposed();
				this.PopupHandler.ShowPopupRequested += value;
			}
			remove
			{
				EnsureNotDisposed();
				this.PopupHandler.ShowPopupRequested -= value;
			}
		}

		/// <summary>
		/// Tells the engine if the pop up is currently visible. Also allows the engine to hide the pop up.
		/// </summary>
		public bool IsPopupVisible
		{
			get
			{
				EnsureNotDisposed();
				return this.PopupHandler.IsPopupVisible;
			}
			set
			{
				EnsureNotDisposed();
				this.PopupHandler.IsPopupVisible = value;
			}
		}

		/// <summary>
		/// Occurs when the engine would like the pop up to be hidden.
		/// </summary>
		public event EventHandler HidePopupRequested
		{
			add
			{
				EnsureNotDisposed();
				this.PopupHandler.HidePopupRequested += value;
			}
			remove
			{
				EnsureNotDisposed();
				this.PopupHandler.HidePopupRequested -= value;
			}
		}

		#endregion

		#region shortcut

		/// <summary>
		/// Occurs when the requested tab of the pop up list changes.
		/// </summary>
		public event EventHandler RequestedShortcutChanged
		{
			add
			{
				m_enginePublicEvents.AddHandler(RequestedShortcutChangedEventKey, value);
			}
			remove
			{
				m_enginePublicEvents.RemoveHandler(RequestedShortcutChangedEventKey, value);
			}
		}

		private void OnRequestedShortcutChanged()
		{
			m_enginePublicEvents.Fire(RequestedShortcutChangedEventKey, this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets the shortcut representing the tab of the intellisense pop up list that you should
		/// select when the list is unfiltered.
		/// </summary>
		public Shortcut RequestedShortcut
		{
			get { return m_requestedShortcut; }
			internal set
			{
				if (m_requestedShortcut != value)
				{
					switch (value)
					{
						case Shortcut.AllCandidates:
						case Shortcut.Columns:
						case Shortcut.Tables:
						case Shortcut.Views:
						case Shortcut.StoredProcedures:
						case Shortcut.Functions:
						case Shortcut.Snippets:
						case Shortcut.MultiSelect:
						case Shortcut.Others:
							break;
						default:
							throw new ArgumentOutOfRangeException("value");
					}

					m_requestedShortcut = value;
					this.OnRequestedShortcutChanged();
				}
			}
		}
		#endregion

		#region Candidates

		/// <summary>
		/// Gets a boolean value indicating whether any candidate is available.
		/// </summary>
		public bool HasAnyCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasAnyCandidates;
			}
		}

		/// <summary>
		/// Turns a missing list from the filter info into an empty CandidateCollection, so the
		/// public candidate properties do not return null.
		/// </summary>
		private static ICandidateLists CheckAllSqlCompletionLists(ICandidateLists allSqlCompletionLists)
		{
			return allSqlCompletionLists ?? new CandidateCollection();
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all of the available candidates, categorized by type.
		/// </summary>
		public ICandidateLists AllCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.AllCandidates);
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether any table candidates are available.
		/// </summary>
		public bool HasTableCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasTableCandidates;
			}
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all of the available table candidates.
		/// </summary>
		public ICandidateLists TableCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.TableCandidates);
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether any view candidates are available.
		/// </summary>
		public bool HasViewCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasViewCandidates;
			}
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all of the available view candidates.
		/// </summary>
		public ICandidateLists ViewCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.ViewCandidates);
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether any column candidates are available.
		/// </summary>
		public bool HasColumnCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasColumnCandidates;
			}
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all of the available column candidates.
		/// </summary>
		public ICandidateLists ColumnCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.ColumnCandidates);
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether any stored procedure candidates are available.
		/// </summary>
		public bool HasStoredProcedureCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasStoredProcedureCandidates;
			}
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all of the available stored procedure candidates.
		/// </summary>
		public ICandidateLists StoredProcedureCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.StoredProcedureCandidates);
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether any function candidates are available.
		/// </summary>
		public bool HasFunctionCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasFunctionCandidates;
			}
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all of the available function candidates.
		/// </summary>
		public ICandidateLists FunctionCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.FunctionCandidates);
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether any snippet candidates are available.
		/// </summary>
		public bool HasSnippetCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasSnippetCandidates;
			}
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all of the available snippet candidates.
		/// </summary>
		public ICandidateLists SnippetCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.SnippetCandidates);
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether multi-select candidates are available.
		/// </summary>
		public bool HasMultiSelectCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasMultiSelectCandidates;
			}
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all the multi select candidates.
		/// </summary>
		public ICandidateLists MultiSelectCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.MultiSelectCandidates);
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether any other candidates are available.
		/// </summary>
		public bool HasOtherCandidates
		{
			get
			{
				EnsureNotDisposed();
				return m_promptFilterInfo.HasOtherCandidates;
			}
		}

		/// <summary>
		/// Gets an <see cref="ICandidateLists"/> containing all of the other available candidates.
		/// </summary>
		public ICandidateLists OtherCandidates
		{
			get
			{
				EnsureNotDisposed();
				return CheckAllSqlCompletionLists(m_promptFilterInfo.OtherCandidates);
			}
		}

		/// <summary>
		/// Retrieves all the candidates of a certain type
		/// </summary>
		/// <param name="type">The SqlPromptObjectType of the required candidates</param>
		/// <returns>A set of candidates grouped by filtering status and type name.</returns>
		public ICandidateLists GetCandidatesByType(SqlPromptObjectType type)
		{
			EnsureNotDisposed();
			return new CandidateCollection();
		}

		/// <summary>
		/// Retrieves all the candidates of a given set of types
		/// </summary>
		/// <param name="types">A set of SqlPromptObjectType</param>
		/// <returns>A set of candidates grouped by filtering status and type name.</returns>
		public ICandidateLists GetCandidatesByType(SqlPromptObjectType[] types)
		{
			// The null check comes before the cast; an array converts to IList<T> by reference, so
			// the elements are not copied.
			if (types == null)
				throw new ArgumentNullException("types");
			return GetCandidatesByType((IList<SqlPromptObjectType>)(types));
		}

		/// <summary>
		/// Retrieves all the candidates of a given set of types
		/// </summary>
		/// <param name="types">A set of SqlPromptObjectType</param>
		/// <returns>A set of candidates grouped by filtering status and type name.</returns>
		public ICandidateLists GetCandidatesByType(IList<SqlPromptObjectType> types)
		{
			EnsureNotDisposed();
			if (types == null)
				throw new ArgumentNullException("types");
			return new CandidateCollection();
		}
		#endregion

		#region Autocompletion filter
		/// <summary>
		/// Occurs when the available candidate lists changed due to a prefix filter.
		/// </summary>
		public event EventHandler FilterChanged
		{
			add
			{
				EnsureNotDisposed();
				m_enginePublicEvents.AddHandler(FilterChangedEventKey, value);
			}
			remove
			{
				EnsureNotDisposed();
				m_enginePublicEvents.RemoveHandler(FilterChangedEventKey, value);
			}
		}

		private void OnFilterChanged()
		{
			m_enginePublicEvents.Fire(FilterChangedEventKey, this, EventArgs.Empty);
		}

		/// <summary>
		/// Activates or deactivates the prefix filter.
		/// </summary>
		/// <param name="prefix">The desired prefix that all candidates should share.</param>
		/// <param name="typesHint">A hint that indicates the match to apply first.</param>
		public void Filter(string prefix, IList<SqlPromptObjectType> typesHint)
		{
			Filter(prefix == null ? null : prefix.ToCharArray(), typesHint);
		}

		/// <summary>
		/// Activates or deactivates the prefix filter.
		/// </summary>
		/// <param name="prefix">The desired prefix that all candidates should share.</param>
		/// <param name="typesHint">An array that indicates which types take precedence for the match.</param>		
		public void Filter(string prefix, SqlPromptObjectType[] typesHint)
		{
			Filter(prefix, (IList<SqlPromptObjectType>)(typesHint));
		}

		/// <summary>
		/// Activates or deactivates the prefix filter.
		/// </summary>
		/// <param name="prefix">The desired prefix that all candidates should share.</param>
		/// <param name="typeHint">The type of candidates that takes precedence for the match.</param>
		public void Filter(string prefix, SqlPromptObjectType typeHint)
		{
			// A single type is wrapped in a one-element array; the plain-prefix overload uses
			// SqlPromptObjectType.All.
			Filter(prefix, new []{ typeHint });
		}

		/// <summary>
		/// Activates or deactivates the prefix filter.
		/// </summary>
		/// <param name="prefix">The desired prefix that all candidates should share.</param>
		public void Filter(string prefix)
		{
			Filter(prefix, SqlPromptObjectType.All);
		}

		/// <summary>
		/// Removes the first list only when it is one OrderExactMatches inserted, so a real first
		/// list is left alone.
		/// </summary>
		private void UpdateExactMatchesIfNecessary(CandidateCollection allCandidates)
		{
			if ((allCandidates != null) && (allCandidates.ListCount > 0) && m_exactMatchCandidatesPerList.ContainsKey(allCandidates[0]))
				allCandidates.RemoveListAt(0);
		}

		/// <summary>
		/// Undoes OrderExactMatches: with the option off or no ordering done there is nothing to
		/// remove; otherwise the tracker is reset, inserted lists are taken out of the filter
		/// collections and the record is cleared.
		/// </summary>
		private void RefreshExactMatches()
		{
            if (!this.Options.PreferExactMatches ||
                (m_exactMatchCandidatesPerList == null))
                return;

            m_candidatesWithExactLastParts.Reset();

			var promptFilterInfo = this.PromptFilterInfo;
			if (promptFilterInfo != null)
			{
				this.UpdateExactMatchesIfNecessary(promptFilterInfo.AllCandidates);
				this.UpdateExactMatchesIfNecessary(promptFilterInfo.ColumnCandidates);
				this.UpdateExactMatchesIfNecessary(promptFilterInfo.FunctionCandidates);
				this.UpdateExactMatchesIfNecessary(promptFilterInfo.OtherCandidates);
				this.UpdateExactMatchesIfNecessary(promptFilterInfo.StoredProcedureCandidates);
				this.UpdateExactMatchesIfNecessary(promptFilterInfo.TableCandidates);
				this.UpdateExactMatchesIfNecessary(promptFilterInfo.ViewCandidates);
			}

			m_exactMatchCandidatesPerList.Clear();
		}

		/// <summary>
		/// Builds one list of every candidate in the collection matching the prefix and inserts it
		/// at index 0, so matches show first; for example lists [Customers, Orders] and [CustView]
		/// with prefix "cu" give a front list [Customers, CustView].
		/// </summary>
		private void OrderExactMatchesForCandidateList(
            CandidateCollection candidateCollection, 
            IDictionary<CandidateList, IDictionary<ICandidate, ICandidate>> objectNameCandidatesByListKeys,
            string lowerCaseFilter)
		{
			if (candidateCollection == null) return;

			CandidateList newCandidateList;
		    var newCandidateListFilteredByConvention = new CandidateList(Options.UseCaseSensitiveCandidateFiltering);

		    foreach (ICandidateList candidateList in candidateCollection)
			{
				newCandidateList = candidateList as CandidateList;
				if (newCandidateList == null)
					continue;

				var candidateMatchingPrefix = newCandidateList.GetCandidatesWithPrefix(lowerCaseFilter);
				// Lists with no match are skipped, but the combined list is inserted even when
				// empty.
				if (candidateMatchingPrefix.Count == 0)
					continue;

				newCandidateListFilteredByConvention.AddRange(candidateMatchingPrefix);

				// Matches are recorded per source list once; a list reached through a second
				// collection keeps the matches from its first visit.
				if (!objectNameCandidatesByListKeys.ContainsKey(newCandidateList))
				{
					var newHash = new Dictionary<ICandidate, ICandidate>();
					foreach (var candidate in candidateMatchingPrefix)
					{
						// The dictionary acts as a set, so a candidate appearing twice in one list
						// is recorded once.
						if (!newHash.ContainsKey(candidate))
							newHash.Add(candidate, candidate);
					}
					objectNameCandidatesByListKeys[newCandidateList] = newHash;
				}
			}

			m_exactMatchCandidatesPerList.Add(newCandidateListFilteredByConvention, newCandidateListFilteredByConvention);
			candidateCollection.Insert(0, newCandidateListFilteredByConvention);
		}

		/// <summary>
		/// Starts a fresh record of inserted lists; with no prefix nothing is inserted. Each
		/// matched candidate is then registered in the tracker with the list it came from.
		/// </summary>
		private void OrderExactMatches()
		{
			m_exactMatchCandidatesPerList = new Dictionary<ICandidateList, ICandidateList>();

			string lowerCaseFilter = this.FilterPrefixString;
			if ((lowerCaseFilter == null) || (lowerCaseFilter.Length == 0))
				return;

            var candidatesMatchingPerConvention = new Dictionary<CandidateList, IDictionary<ICandidate, ICandidate>>();
            var promptFilterInfo = this.PromptFilterInfo;
			if (promptFilterInfo != null)
			{
				OrderExactMatchesForCandidateList(promptFilterInfo.MultiSelectCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
				OrderExactMatchesForCandidateList(promptFilterInfo.AllCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
				OrderExactMatchesForCandidateList(promptFilterInfo.ColumnCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
				OrderExactMatchesForCandidateList(promptFilterInfo.FunctionCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
				OrderExactMatchesForCandidateList(promptFilterInfo.OtherCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
				OrderExactMatchesForCandidateList(promptFilterInfo.StoredProcedureCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
				OrderExactMatchesForCandidateList(promptFilterInfo.TableCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
				OrderExactMatchesForCandidateList(promptFilterInfo.ViewCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
				OrderExactMatchesForCandidateList(promptFilterInfo.SnippetCandidates, candidatesMatchingPerConvention, lowerCaseFilter);
			}

		    foreach (CandidateList candidateList in candidatesMatchingPerConvention.Keys)
		    {
		        IDictionary<ICandidate, ICandidate> objectList = candidatesMatchingPerConvention[candidateList];
		        foreach (ICandidate candidate in objectList.Keys)
		            m_candidatesWithExactLastParts.Add(candidate, candidateList);
		    }
		}

		/// <summary>
		/// Activates or deactivates the prefix filter.
		/// </summary>
		/// <param name="prefix">The desired prefix that all candidates should share, as a char array.</param>
		/// <param name="typesHint">A hint that indicates the match to apply first.</param>
		public void Filter(char[] prefix, IList<SqlPromptObjectType> typesHint)
		{
			EnsureNotDisposed();

            // Old start and prefix are captured first because the popup update compares them with
            // the new ones.
            var oldPrefixStartPosition = FilterPrefixStartPosition;

			var oldPrefix = m_currentFilterPrefix;

			// GetSingleFilterText is asked to cut at punctuation, so "a,cu" filters on "cu"; an
			// empty result is stored as null.
			var lowerCaseFilter = (prefix == null) ? null : GetSingleFilterText(new String(prefix), this.CaretPosition, true);

			m_currentFilterPrefix = (lowerCaseFilter == null) || (lowerCaseFilter.Length == 0) ? null : lowerCaseFilter.ToCharArray();

			var currentPrompts = this.CurrentPrompts;
			if (currentPrompts != null)
			{
				currentPrompts.Filter(m_currentFilterPrefix);
			}

			if (m_promptFilterInfo != null)
			{
                m_promptFilterInfo.Filter(m_currentFilterPrefix, typesHint);
			}

            var caretPosition = this.CaretPosition;
            // The start column is the caret column minus the prefix length, never below the column
            // base: caret column 10 with "cust" gives 6, caret column 2 with "cust" gives
            // ColumnIndexBase.
            var prefixStartPosition = new CaretPosition(caretPosition.Line, Math.Max(ColumnIndexBase, this.CaretPosition.Column - FilterPrefixLength));
            this.FilterPrefixStartPosition = prefixStartPosition;

            m_popupHandler.UpdatePopup(oldPrefixStartPosition, oldPrefix, prefixStartPosition, m_currentFilterPrefix);

			// Exact matches are ordered after the filter has been applied, since they are drawn
			// from the filtered lists.
			if (Options.PreferExactMatches)
				OrderExactMatches();

			OnFilterChanged();
		}

		/// <summary>
		/// Activates or deactivates the prefix filter.
		/// </summary>
		/// <param name="prefix">The desired prefix that all candidates should share, as a char array.</param>
		/// <param name="typesHint">An array that indicates which types take precedence for the match.</param>
		public void Filter(char[] prefix, SqlPromptObjectType[] typesHint)
		{
            Filter(prefix, (IList<SqlPromptObjectType>)typesHint);            
		}

		/// <summary>
		/// Activates or deactivates the prefix filter.
		/// </summary>
		/// <param name="prefix">The desired prefix that all candidates should share, as a char array.</param>
		/// <param name="typeHint">The type of candidates that takes precedence for the match.</param>
		public void Filter(char[] prefix, SqlPromptObjectType typeHint)
		{
			Filter(prefix, new [] {typeHint});
		}

		/// <summary>
		/// Activates or deactivates the prefix filter.
		/// </summary>
		/// <param name="prefix">The desired prefix that all candidates should share, as a char array.</param>
		public void Filter(char[] prefix)
		{
			Filter(prefix, SqlPromptObjectType.All);
		}

		/// <summary>
		/// Gets the current filter prefix.
		/// </summary>
		public char[] FilterPrefix
		{
			get
			{
				EnsureNotDisposed();
				return m_currentFilterPrefix;
			}
		}

		/// <summary>
		/// Gets the current filter prefix as a string, or null if there is none.
		/// </summary>
		public string FilterPrefixString
		{
			get
			{
				EnsureNotDisposed();
				return ((m_currentFilterPrefix != null) && (m_currentFilterPrefix.Length > 0)) ? new String(m_currentFilterPrefix) : null;
			}
		}

		/// <summary>
		/// Gets the length of the current filter prefix.
		/// </summary>
		public int FilterPrefixLength
		{
			get
			{
				EnsureNotDisposed();
				return (m_currentFilterPrefix != null) ? m_currentFilterPrefix.Length : 0;
			}
		}

        /// <summary>
        /// Set only by Filter, to the caret column minus the prefix length.
        /// </summary>
        public CaretPosition FilterPrefixStartPosition
        {
            get
            {
                EnsureNotDisposed();
                return m_currentFilterPrefixStartPosition;
            }
            private set { m_currentFilterPrefixStartPosition = value; }
        }

		#endregion

		#region Statement content

        internal static void ReportException(Exception exception)
        {
            LogService.ReportException(exception);
        }

		/// <summary>
		/// Sets a script provider, which supplies the text of the script the user is editing.
		/// </summary>
		/// <param name="provider">The IScriptProvider that supplies the engine with script text.</param>
		/// <param name="caretPosition">The initial position of the caret in the script.</param>
		public void SetSqlScriptProvider(IScriptProvider provider, CaretPosition caretPosition)
		{
			EnsureNotDisposed();

            bool oldSettingScript = m_settingScript;
            m_settingScript = true;

			try
			{
				try
				{
					if (LOG.IsDebugEnabled)
					{
						LOG.Debug(String.Format("SqlPromptEngine: Setting script provider with initial caret position at {0}", caretPosition));
						LOG.Debug("SqlPromptEngine: Script info before setting script provider");
						m_scriptManager.DumpInfo(LOG);
					}

					m_scriptManager.SetSqlScriptProvider(provider, caretPosition);

					if (LOG.IsDebugEnabled)
					{
						LOG.Debug("SqlPromptEngine: Script info after setting script provider");
						m_scriptManager.DumpInfo(LOG);
					}

					ScriptActions actions = m_scriptManager.ScriptActions;
					// Only a non-empty script is walked; TriggerFieldCompletion applies its own
					// further checks.
					if (actions.LineCount > 0)
					{
						try
						{
							// TriggerFieldCompletion reads its text argument only for its null and
							// minimum-length checks. The range covers every line from
							// LineIndexBase to the last one, and an out-of-range caret position
							// during the walk is ignored rather than failing the provider change.
							this.TriggerFieldCompletion(
								"The Nellie, a cruising yawl, swung to her anchor without a flutter of the sails, and was at rest. The flood had made, the wind was nearly calm, and being bound down the river, the only thing for it was to come to and wait for the turn of the tide.\r\n\r\nThe sea–reach of the Thames stretched before us like the beginning of an interminable waterway. In the offing the sea and the sky were welded together without a joint, and in the luminous space the tanned sails of the barges drifting up with the tide seemed to stand still in red clusters of canvas sharply peaked, with gleams of varnished sprits. A haze rested on the low shores that ran out to sea in vanishing flatness. The air was dark above Gravesend, and farther back still seemed condensed into a mournful gloom, brooding motionless over the biggest, and the greatest, town on earth.\r\n\r\nThe Director of Companies was our captain and our host. We four affectionately watched his back as he stood in the bows looking to seaward. On the whole river there was nothing that looked half so nautical. He resembled a pilot, which to a seaman is trustworthiness personified. It was difficult to realize his work was not out there in the luminous estuary, but behind him, within the brooding gloom.",
								caretPosition, false, this.LineIndexBase, actions.LineCount - 1 + this.LineIndexBase);
						}
						catch (ArgumentOutOfRangeException)
						{
						}
					}
				}
				catch (Exception e)
				{
	                // Failures are logged and then rethrown, so callers still see them.
	                ReportException(e);
					throw;
				}
			}
			finally
            {
                m_settingScript = oldSettingScript;
            }
		}

		/// <summary>
		/// Reparses the entire SQL script.
		/// </summary>
		/// <param name="caretPosition">The initial position of the caret in the script.</param>
		public void ReparseScript(CaretPosition caretPosition)
		{
			EnsureNotDisposed();

            bool oldSettingScript = m_settingScript;
            m_settingScript = true;

			try
			{
				try
				{
					if (LOG.IsDebugEnabled)
					{
						LOG.Debug(String.Format("SqlPromptEngine: Reparsing SQL script with caret position {0}", caretPosition));
						LOG.Debug("SqlPromptEngine: Script info before reparsing");
						m_scriptManager.DumpInfo(LOG);
					}

					m_scriptManager.ReparseScript(caretPosition);

					if (LOG.IsDebugEnabled)
					{
						LOG.Debug("SqlPromptEngine: Script info after reparsing");
						m_scriptManager.DumpInfo(LOG);
					}
				}
				catch (Exception e)
				{
	                ReportException(e);
					throw;
	            }
			}
            finally
            {
                m_settingScript = oldSettingScript;
            }
		}

		/// <summary>
		/// Reduces filter text to the part after the last separator. The character before the text
		/// is checked first: "[" means a bracketed name and the text is kept whole.
		/// </summary>
		internal string GetSingleFilterText(string filterText, CaretPosition position, bool consumeDot)
		{
			if (filterText == null || filterText.Length == 0)
			{
				return null;
			}

			// Steps back one column past the start of the text, on the assumption that the text
			// ends at position; a negative result skips the bracket test.
			position = new CaretPosition(position.Line, position.Column - filterText.Length - 1);
			string curText;

			if (position.Column >= ColumnIndexBase)
			{
				curText = m_scriptManager.GetString(position,
				                                      new CaretPosition(position.Line, position.Column + 1));
				if (curText[0] == '[')
					return filterText;
			}

			// With consumeDot true the first separator from the end cuts; with false, separators
			// at the very end are skipped until an ordinary character has been seen.
			bool consumeMultiline = consumeDot;
			for (int posBackwardsMatch = filterText.Length - 1; posBackwardsMatch >= 0; posBackwardsMatch--)
			{
				if ("();\'/+-=*,".IndexOf(filterText[posBackwardsMatch]) >= 0)
				{
					// A "*" in the last position counts as an ordinary character, so "t.*" is kept
					// whole; "x+y*" gives "y*", "a,b" gives "b" and "count(" gives "".
					if (filterText[posBackwardsMatch] != '*' || posBackwardsMatch < filterText.Length - 1)
					{
						if (!consumeMultiline)
						{
							continue;
						}

						if ((posBackwardsMatch + 1) < filterText.Length)
							return filterText.Substring(posBackwardsMatch + 1);
						return "";
					}
				}
				consumeMultiline = true;
			}

			return filterText;
		}

		internal bool IsAutomatedEdit
		{
			get { return m_isAutomatedEdit; }
			set { m_isAutomatedEdit = value; }
		}
		#endregion

        #region Special properties for mssql completion engine

        /// <summary>
        /// True only for candidates that are parameterised and require parentheses; a null
        /// candidate or any other kind gives false.
        /// </summary>
        public bool ShouldINobbleTheParenthesisKeys(ICandidate candidate)
        {
            var pp = candidate as IPotentiallyParameterized;
            return pp != null && pp.RequiresParentheses;
        }

        /// <summary>
        /// True when the options always enclose identifiers in brackets, otherwise when
        /// SyntaxTreeHelper decides so for the current position.
        /// </summary>
        public bool ShouldINobbleTheSquareBraceKeys(ICandidate candidate)
        {
            if (Options.EncloseIdentifiersInSquareBrackets)
            {
                return true;
            }

            if (SyntaxTreeHelper.ShouldINobbleTheSquareBraceKeys(this))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Launch pad

        // Moves the caret over the given lines so that aliases in pasted or opened text are learnt,
        // giving up once the configured maximum scan time has passed.
        private void TriggerFieldCompletion( string text, CaretPosition oldCaretPosition, bool isAutomatedEdit, int lineStart, int lineEnd)
        {
            // Nothing happens unless alias learning is enabled, both lines are at or above
            // LineIndexBase with lineEnd after lineStart, the edit is not automated and the text
            // has at least 100 characters.
            if ( text == null || !Options.LearnAliasesWhenIOpenFilesOrPasteText || lineStart < LineIndexBase || lineEnd < LineIndexBase || lineEnd <= lineStart || isAutomatedEdit || text.Length < 100 ) return;

            try
            {
                m_followDatabaseChanges = false;

                // TickCount can wrap; a negative elapsed time ends the scan, and a maximum of zero
                // or less means no time limit.
                long tickStart = Environment.TickCount;
                long maximumScanTime = Options.MaximumScanTimeMilliseconds;
                long totalTime;

                var scriptActions = m_scriptManager.ScriptActions;
                for (int i = lineStart; i <= lineEnd; i++)
                {
                    var lineLength = scriptActions.GetLineLength(i);
                    if (lineLength != 0)
                    {
                        // Each non-empty line is visited at its first column and near its middle,
                        // and the last line also near its end; a 20-character line moves the caret
                        // to column max(base, 9).
                        CaretPosition = new CaretPosition(i, ColumnIndexBase);
                        CaretPosition = new CaretPosition(i, Math.Max(ColumnIndexBase, (lineLength - 2) / 2));
                        
                        if ( i == lineEnd )
                            CaretPosition = new CaretPosition(i, Math.Max(ColumnIndexBase, lineLength - 2));
                        
                        totalTime = Environment.TickCount - tickStart;
                        if (totalTime < 0 || (maximumScanTime > 0 && totalTime > maximumScanTime))
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Both are restored in finally, so an exception or timeout cannot leave database
                // following off or the caret on a scanned line.
                m_followDatabaseChanges = true;
                CaretPosition = oldCaretPosition;
            }
        }
        
        /// <summary>
        /// Scans the whole script from its first to last line, not only the lines the fragment
        /// touched.
        /// </summary>
        private void DoProcessTextForFieldCompletion( string localText, CaretPosition oldCaretPosition, bool isAutomatedEdit)
        {
            TriggerFieldCompletion(localText, oldCaretPosition, isAutomatedEdit, m_scriptManager.FirstLine, m_scriptManager.LastLine);
        }
	
		/// <summary>
		/// Inserts a fragment of text into the script.
		/// </summary>
		/// <param name="fragment">The new fragment being passed</param>
		/// <param name="insertionPosition">Text insertion caret position</param>
		/// <param name="caretPosition">Caret position after the new fragment is inserted</param>
		/// <param name="isAutomatedEdit">Indicates whether the edit was initiated by Prompt or by the user.</param>		
		public void InsertIntoScript(string fragment, CaretPosition insertionPosition, CaretPosition caretPosition, bool isAutomatedEdit)
		{
			EnsureNotDisposed();

            bool oldValue = m_settingScript;
            bool oldIsAutomatedEdit = this.IsAutomatedEdit;
            // Marks the engine as editing, so a one-column caret advance from this insertion can
            // start the delayed popup.
            m_settingScript = false;
            this.IsAutomatedEdit = isAutomatedEdit;

			// Lines around the caret are read from the snapshot taken before the edit, since the
			// insertion will change them.
			string lineBeforePaste = m_scriptSnapshot.LineBeforePaste;
			string lineAfterPaste = m_scriptSnapshot.LineAfterPaste;

			try
			{
				try
				{
					var currentStatement = m_scriptManager.CurrentStatement;
					
					// Prefix, caret and expansion availability are recorded before the edit so
					// UserTouchedScript can compare them with the state after it.
					string oldFilterPrefix = FilterPrefixString;
					CaretPosition oldCaretPosition = this.CaretPosition;

					bool oldWildcardExpansionAvailable = currentStatement != null && currentStatement.IsWildcardExpansionAvailable;
					bool oldFastSnippetInsertionAvailable = currentStatement != null && currentStatement.IsFastSnippetInsertionAvailable;

				    var oldSqlPromptObjectCompletedInfo = m_sqlPromptObjectCompletionInfo as SqlPromptObjectCompletionInfo;
				    // Whitespace inserted exactly where the last completion was placed recomputes
				    // the owner filter at that position, so the completed name is taken into
				    // account.
				    if (oldSqlPromptObjectCompletedInfo != null && insertionPosition == oldSqlPromptObjectCompletedInfo.InsertionPosition &&
                        s_whitespaceSplitter.IsMatch(fragment))
				    {
				        UpdateOwnerFilter(oldSqlPromptObjectCompletedInfo.InsertionPosition);
				    }

					if (LOG.IsDebugEnabled)
					{
						LOG.Debug(String.Format("SqlPromptEngine: Inserting \"{0}\"", fragment));
						LOG.Debug(String.Format("SqlPromptEngine: Insertion position: {0}", insertionPosition));
						LOG.Debug(String.Format("SqlPromptEngine: Requested caret position after insertion: {0}", caretPosition));
						LOG.Debug("SqlPromptEngine: Script info before insertion");
						m_scriptManager.DumpInfo(LOG);
					}

					m_scriptManager.InsertIntoScript(fragment, insertionPosition, caretPosition, isAutomatedEdit);

					// If the caret ends where it started, RefreshScript is called here so the
					// owner filter and snapshot still reflect the new text.
					if (oldCaretPosition == caretPosition)
						RefreshScript();

					if (LOG.IsDebugEnabled)
					{
						LOG.Debug("SqlPromptEngine: Script info after insertion");
						m_scriptManager.DumpInfo(LOG);
					}

					m_suggestionHandler.UserTouchedScript(oldCaretPosition, insertionPosition, caretPosition, fragment, oldFilterPrefix, oldWildcardExpansionAvailable, oldFastSnippetInsertionAvailable, lineBeforePaste, lineAfterPaste, isAutomatedEdit);

	                DoProcessTextForFieldCompletion(fragment, caretPosition, isAutomatedEdit);
				}
				catch (Exception e)
				{
	                ReportException(e);
					throw;
	            }
			}
            finally
            {
                // Both flags are restored from the values saved on entry, so nested edits get back
                // the outer state.
                m_settingScript = oldValue;
                this.IsAutomatedEdit = oldIsAutomatedEdit;
            }
		}

		/// <summary>
		/// Replaces a fragment of script with a new fragment of script.
		/// </summary>
		/// <param name="fragment">The new fragment to use.</param>
		/// <param name="startInsertionPosition">The start position of the text to be replaced.</param>
		/// <param name="endInsertionPosition">The end position of the text to be replaced.</param>
		/// <param name="caretPosition">Caret position after the new fragment is inserted.</param>
		/// <param name="isAutomatedEdit">Indicates whether the edit was initiated by Prompt or by the user.</param>
		public void ReplaceInScript(string fragment, CaretPosition startInsertionPosition, CaretPosition endInsertionPosition, CaretPosition caretPosition, bool isAutomatedEdit)
		{
			EnsureNotDisposed();

            bool oldValue = m_settingScript;
            bool oldIsAutomatedEdit = this.IsAutomatedEdit;
            m_settingScript = false;
            this.IsAutomatedEdit = isAutomatedEdit;

			try
			{
				try
				{
					if (LOG.IsDebugEnabled)
					{
						LOG.Debug(String.Format("SqlPromptEngine: Replacing text between {0} and {1}.", startInsertionPosition, endInsertionPosition));
						LOG.Debug(String.Format("SqlPromptEngine: Replacement text: \"{0}\"", fragment));
						LOG.Debug(String.Format("SqlPromptEngine: Requested caret position after replacement: {0}", caretPosition));
						LOG.Debug("SqlPromptEngine: Script info before replacement");
						m_scriptManager.DumpInfo(LOG);
					}

					CaretPosition oldCaretPosition = this.CaretPosition;

					m_scriptManager.ReplaceInScript(fragment, startInsertionPosition, endInsertionPosition, caretPosition, isAutomatedEdit);

					if (oldCaretPosition == caretPosition)
						RefreshScript();

					if (LOG.IsDebugEnabled)
					{
						LOG.Debug("SqlPromptEngine: Script info after replacement");
						m_scriptManager.DumpInfo(LOG);
					}

	                DoProcessTextForFieldCompletion(fragment, caretPosition, isAutomatedEdit);
				}
				catch (Exception e)
				{
	                ReportException(e);
					throw;
	            }
			}
            finally
            {
                m_settingScript = oldValue;
                this.IsAutomatedEdit = oldIsAutomatedEdit;
            }
		}

		/// <summary>
		/// Clear the script and any filtering you have applied.
		/// </summary>
		public void ClearScript()
		{
			EnsureNotDisposed();

			try
			{
				if (LOG.IsDebugEnabled)
				{
					LOG.Debug("SqlPromptEngine: Clearing script");
					LOG.Debug("SqlPromptEngine: Script info before clear");
					m_scriptManager.DumpInfo(LOG);
				}

				m_scriptManager.ClearScript();
// ReSharper disable RedundantCast
				this.Filter((string)null);
// ReSharper restore RedundantCast

				if (LOG.IsDebugEnabled)
				{
					LOG.Debug("SqlPromptEngine: Script info after clear");
					m_scriptManager.DumpInfo(LOG);
				}
			}
			catch (Exception e)
			{
                ReportException(e);
				throw;
			}
		}

		/// <summary>
		/// Clears any filtering you have applied.
		/// </summary>
		public void ClearFilter()
		{
// ReSharper disable RedundantCast
			Filter((char[])null);
// ReSharper restore RedundantCast
		}

		/// <summary>
		/// Returns a TextReader that will return the lines of text that the parser is currently viewing.
		/// </summary>
		/// <returns>the TextReader that can be used to get the current lines of text.</returns>
		public TextReader GetReader()
		{
			EnsureNotDisposed();
			return m_scriptManager.GetReader();
		}

		/// <summary>
		/// Writes the current script to <paramref name="writer"/>.
		/// </summary>
		/// <param name="writer">A TextWriter to write the script's text into.</param>
		public void WriteOutScript(TextWriter writer)
		{
			EnsureNotDisposed();
			m_scriptManager.WriteOutScript(writer);
		}

		/// <summary>
		/// Removes a fragment of script, starting at the startPosition, and ending at the endPosition (exclusive).
		/// </summary>
		/// <param name="startPosition">The position to start removing script at.</param>
		/// <param name="endPosition">The position to end removing script at.</param>
		/// <param name="caretPosition">The new caret position, after the script has been removed.</param>
		/// <param name="isAutomatedEdit">Indicates whether the edit was initiated by Prompt or by the user.</param>		
		public void RemoveFromScript(CaretPosition startPosition, CaretPosition endPosition, CaretPosition caretPosition, bool isAutomatedEdit)
		{
			EnsureNotDisposed();

            bool oldValue = m_settingScript;
            bool oldIsAutomatedEdit = this.IsAutomatedEdit;
            m_settingScript = false;
            this.IsAutomatedEdit = isAutomatedEdit;
            // Captured before the removal because RefreshScript replaces m_scriptSnapshot.
            ScriptSnapshot scriptSnapshot = m_scriptSnapshot;
		    
			try
			{
				try
				{
					if (LOG.IsDebugEnabled)
					{
						LOG.Debug(String.Format("SqlPromptEngine: Removing script between {0} and {1}.", startPosition, endPosition));
						LOG.Debug(String.Format("SqlPromptEngine: Requested caret position after removal: {0}", caretPosition));
						LOG.Debug("SqlPromptEngine: Script info before removal");
						m_scriptManager.DumpInfo(LOG);
					}

					var oldCarretPosition = this.CaretPosition;
					m_scriptManager.RemoveFromScript(startPosition, endPosition, caretPosition, isAutomatedEdit);

					if (oldCarretPosition == caretPosition)
						RefreshScript();

					m_suggestionHandler.UserTouchedScript(isAutomatedEdit, startPosition, endPosition, oldCarretPosition, scriptSnapshot, caretPosition);

					if (LOG.IsDebugEnabled)
					{
						LOG.Debug("SqlPromptEngine: Script info after removal");
						m_scriptManager.DumpInfo(LOG);
					}
				}
				catch (Exception e)
				{
	                ReportException(e);
					throw;
	            }
			}
            finally
            {
                m_settingScript = oldValue;
                this.IsAutomatedEdit = oldIsAutomatedEdit;
            }
		}

		/// <summary>
		/// The number that is treated as the first line number.
		/// </summary>
		public int LineIndexBase
		{
			get
			{
				EnsureNotDisposed();
				return m_scriptManager.LineIndexBase;
			}

			set
			{
				EnsureNotDisposed();
				m_scriptManager.LineIndexBase = value;
			}
		}

		/// <summary>
		/// The number that is treated as the first column number.
		/// </summary>
		public int ColumnIndexBase
		{
			get
			{
				EnsureNotDisposed();
				return m_scriptManager.ColumnIndexBase;
			}

			set
			{
				EnsureNotDisposed();
				m_scriptManager.ColumnIndexBase = value;
			}
		}

		/// <summary>
		/// The number that is treated as the first ordinal.
		/// </summary>
		public int OrdinalIndexBase
		{
			get
			{
				EnsureNotDisposed();
				return m_scriptManager.OrdinalIndexBase;
			}

			set
			{
				EnsureNotDisposed();
				m_scriptManager.OrdinalIndexBase = value;
			}
		}
		#endregion

		#region Internal support for ListFilter

		internal PopupHelper PopupNotifier
		{
			get { return m_popupNotifier; }
		}

		internal ScriptHistory ScriptHistory
		{
			get { return m_scriptHistory; }
			set { m_scriptHistory = value; }
		}

		internal CompletionInfo CompletionInfo
		{
			get { return m_sqlPromptObjectCompletionInfo; }
			set { m_sqlPromptObjectCompletionInfo = value; }
		}

		internal bool LoadingContext
		{
			get { return m_loadingContext; }
			set { m_loadingContext = value; }
		}

		/// <summary>
		/// Replaces the last list of the snippet collection with a freshly built one, or simply
		/// adds it when the collection is empty.
		/// </summary>
		private void RefreshSnippetCandidates()
		{
			CandidateCollection snippetCandidates = m_promptFilterInfo.SnippetCandidates;
			if (snippetCandidates.ListCount > 0)
			{
				snippetCandidates.RemoveListAt(snippetCandidates.ListCount - 1);
			}

			snippetCandidates.Add(SnippetManager.GetSnippetManager().CreateSnippetCandidateList(m_activeOptions.UseCaseSensitiveCandidateFiltering));
		}

		/// <summary>
		/// Removes exact-match lists before resetting the tracker and completion state, and
		/// discards the recorded script history.
		/// </summary>
		private void ResetCandidateLists()
		{
			this.RefreshExactMatches();
			m_resetCandidateListsOnceCurrentEngine.Reset();
			m_scriptHistory = new ScriptHistory(this);
			this.LoadingContext = false;
			m_suggestionHandler.ResetCompletion();
		}

		internal CaretPosition InChangingCaretPosition
		{
			get { return m_inChangingCaretPosition; }
			set { m_inChangingCaretPosition = value; }
		}

		private bool ScriptIncludesString(CaretPosition caretPosition)
		{
			if (caretPosition == CaretPosition.Empty || m_scriptManager == null || m_scriptManager.ScriptInfo == null)
				return false;

			CaretPosition searchPosition = new CaretPosition(Math.Max(caretPosition.Line - 5, 0), 0);
			StructureLexer lexer = StandardFactory.CreateLexer(m_scriptManager.ScriptInfo.GetReader(searchPosition));
			lexer.ExpectingGo = true;
			lexer.ExpectBadIdentifiers = true;

			try
			{
				antlr.IToken token;
				while ((token = lexer.nextToken()).Type != antlr.Token.EOF_TYPE)
				{
					// The lexer's column is treated as the end of the token and the start is found
					// by subtracting the text length.
					CaretPosition startToken = new CaretPosition(token.getLine() + searchPosition.Line - 1, token.getColumn() - token.getText().Length);
					CaretPosition endToken = new CaretPosition(token.getLine() + searchPosition.Line - 1, token.getColumn());

					if (caretPosition.IsBetween(startToken, endToken))
					{
						return
							token.Type == TokenTypeString
							|| token.Type == TokenTypeNationalString
							|| token.Type == TokenTypeLineString
							|| token.Type == TokenTypeLineNationalString
							|| token.Type == TokenTypeBlobString;
					}

					// Once a token ends past the caret without containing it, the caret is between
					// tokens and cannot be inside a string.
					if (caretPosition < endToken)
					{
						return false;
					}
				}
			}
			catch (Exception)
			{
			}

			return false;
		}

		internal bool HasTemplateSuggestions
		{
			get { return m_templateSuggestions != null && m_templateSuggestions.Count > 0; }
		}

		internal IList<ICandidate> TemplateSuggestions
		{
			get { return m_templateSuggestions; }
		}

		internal CaretPosition TemplateCursorGuess
		{
			get { return m_templateCursorGuess; }
		}

		private void ResetRemovalOfTemplateSuggestions()
		{
			m_templateSuggestions = null;
		}

		/// <summary>
		/// Adds candidates from the list whose names match the prefix and suffix; the dictionary
		/// acts as a set, so a candidate found in several lists is kept once.
		/// </summary>
		private static void AddFilteredSuggestions(string qualifiedNamePrefix, string qualifiedNameSuffix,
		                                           CandidateList suggestionsList, IDictionary<ICandidate, ICandidate> suggestions)
		{
			if (suggestionsList == null)
				return;

			IList<ICandidate> matchingSuggestions = suggestionsList.GetCandidatesWithName(qualifiedNamePrefix, qualifiedNameSuffix);

			foreach (ICandidate matchingSuggestion in matchingSuggestions)
			{
				if (!suggestions.ContainsKey(matchingSuggestion))
					suggestions.Add(matchingSuggestion, matchingSuggestion);
			}
		}
		#endregion

		#region support for Prompt's help dropdown

		/// <summary>
		/// Returns the appropriate script for a candidate.
		/// </summary>
		/// <param name="cand">the candidate we need an appropriate script for.</param>
		/// <returns>the appropriate string.</returns>
		public string GetScript(ICandidate cand)
		{
			return m_objectScripter.GetSqlScript(cand);
		}

		/// <summary>
		/// Returns information about the object under the given caret position, or null if there is none.
		/// </summary>
		public HoverPromptInfo HoverPrompt(CaretPosition caret)
		{
			m_scriptManager.SuppressCaretEvents = true;
			CaretPosition oldCaretPosition = this.CaretPosition;
			try
			{
			this.CaretPosition = caret;

			var currentStatement = m_scriptManager.CurrentStatement;
			if (currentStatement == null)
			{
				this.CaretPosition = oldCaretPosition;
				m_scriptManager.SuppressCaretEvents = false;
				return null;
			}

			Element element = currentStatement.GetElementAt(caret);
			if (element == null)
			{
				this.CaretPosition = oldCaretPosition;
				m_scriptManager.SuppressCaretEvents = false;
				return null;
			}

			string text = m_syntaxTreeHelper.GetElementTreeText(currentStatement, element, this);
			m_popupNotifier.Reset();
			// Argument lists are not hovered; only the names inside them are.
			if (text == null || element.Type == ElementTypeArgumentList)
			{
				this.CaretPosition = oldCaretPosition;
				m_scriptManager.SuppressCaretEvents = false;
				return null;
			}

			// Brackets are stripped independently at each end and escaped "]]" collapsed, so
			// "[Order]]s]" becomes "Order]s"; double quotes are trimmed too.
			if (text.StartsWith("["))
				text = text.Substring(1, text.Length - 1);
			if (text.EndsWith("]"))
				text = text.Substring(0, text.Length - 1);

			text = text.Trim('"').Replace("]]", "]");

			// Filtered candidates are searched first, then the database prompts under the current
			// owner filter; the first match wins.
			IList<ICandidate> candidates = m_promptFilterInfo.AllCandidates.GetCandidatesWithName(text);
			if (candidates.Count == 0)
				candidates = m_currentPrompts.GetCandidates(m_currentPrompts.OwnerFilter, text);

			if (candidates.Count == 0)
			{
				this.CaretPosition = oldCaretPosition;
				m_scriptManager.SuppressCaretEvents = false;
				return null;
			}

			ICandidate candidate = candidates[0];
			CaretPosition start = m_scriptManager.PositionFromOffset(currentStatement.StartOffset + element.TreeStart);
			CaretPosition end = m_scriptManager.PositionFromOffset(currentStatement.StartOffset + element.TreeEnd);
			this.CaretPosition = oldCaretPosition;
			m_scriptManager.SuppressCaretEvents = false;
			return new HoverPromptInfo(candidate, start, end);
			}
			catch
			{
				this.CaretPosition = oldCaretPosition;
				m_scriptManager.SuppressCaretEvents = false;
				throw;
			}
		}

		/// <summary>
		/// Parses text as a single expression with error recovery; any exception yields null
		/// instead of propagating.
		/// </summary>
		private Element ParseExpression(string text)
		{
			try
			{
				StructureLexer lexer = StandardFactory.CreateLexer(new StringReader(text));
				lexer.ExpectingGo = true;
				lexer.ExpectBadIdentifiers = true;
				StructureParser parser = StandardFactory.CreateParser(lexer);
				parser.UseErrorRecovery = true;
				parser.expr();
				return parser.getAST() as Element;
			}
			catch (Exception)
			{
			}

			return null;
		}

		/// <summary>
		/// Returns information about the function call whose parameters the caret is in, or null if there is none.
		/// </summary>
		public ParameterPromptInfo ParameterPrompt()
		{
			try
			{
				var currentStatement = m_scriptManager.CurrentStatement;
				int insertedLength = 0;
				Element element = currentStatement == null ? null : currentStatement.GetElementAt(this.CaretPosition, true);

				// On a closing parenthesis, a terminator or no element, a prompt can continue only
				// if one was shown before.
				if (element == null || element.Type == ElementTypeRightParenthesis || element.Type == ElementTypeStatementTerminator || element.getText() == ")")
				{
					if (m_lastParameterPrompt == null)
						return null;

					string statementText = "";
					if (this.CaretOffset < currentStatement.StartOffset)
						return null;

					if (this.CaretOffset > 0)
					{
						int endOffset = m_scriptManager.GetOffset(currentStatement.EndPosition);
						statementText = m_scriptManager.GetText(currentStatement.StartOffset, endOffset - currentStatement.StartOffset);
					}

					if (string.IsNullOrEmpty(statementText))
						return null;

					string textBeforeCaret = statementText.Substring(0, this.CaretOffset - currentStatement.StartOffset).TrimEnd(' ', '\t', '\n', '\r');
					if (textBeforeCaret.EndsWith(","))
					{
						// After a trailing comma on the line where the last prompt started, three
						// letters are inserted at the caret and the statement reparsed, so the
						// empty next argument gets a node; insertedLength shifts the reported end
						// back by those 3 characters.
						if (m_lastParameterPrompt.Start.Line == this.CaretPosition.Line && m_lastParameterPrompt.Start.Column < this.CaretPosition.Column)
						{
							statementText = statementText.Insert(this.CaretOffset - currentStatement.StartOffset, "asd");
							insertedLength = 3;
							element = ParseExpression(statementText);
							if (element == null)
								return null;

							int depth = 0;
							element = currentStatement.FindElement(element, this.CaretOffset, true, true, ref depth);
							if (element == null)
								return null;
						}
					}
				}

				// The nearest call or EXECUTE above the caret element decides which routine is
				// prompted.
				Element call = SyntaxTreeHelper.GetFirstAncestorOfType(element, new[] { ElementTypeFunctionCall, ElementTypeExecute });
				if (call == null)
					return null;

				Element argumentList = m_syntaxTreeHelper.GetFirstDescendentOfTypeDepthFirst(call, new[] { ElementTypeArgumentList, ElementTypeParameterList });
				Name name = m_syntaxTreeHelper.GetFirstDescendentOfTypeDepthFirst(call, ElementTypeName) as Name;

				// A caret on the routine name gives no prompt; with an argument list the caret has
				// to be inside it, its end excluded.
				bool inArguments = false;
				if (currentStatement.StartOffset + name.TreeStart <= this.CaretOffset && currentStatement.StartOffset + name.TreeEnd >= this.CaretOffset)
				{
					inArguments = false;
				}
				else if (argumentList != null)
				{
					inArguments = currentStatement.StartOffset + argumentList.TreeStart <= this.CaretOffset && currentStatement.StartOffset + argumentList.TreeEnd > this.CaretOffset;
				}
				else if (currentStatement.StartOffset + name.TreeEnd > this.CaretOffset && currentStatement.StartOffset + name.TreeEnd - 2 < this.CaretOffset)
				{
					inArguments = true;
				}

				if (!inArguments)
					return null;

				// Parameter information needs a registered database with a loaded model; the field
				// is read without taking m_dbLock.
				RegisteredDatabase database = m_databaseHolder as RegisteredDatabase;
				if (database == null || database.Model == null)
					return null;

				IResolver resolver = new ZalriLio.DalbeBex.Engine.DatabaseObjectResolver(database.Model);
				ISqlObject sqlObject = name.Resolve(resolver);
				if (sqlObject == null)
					return null;

				// Empty parts become null so the lookup treats them as unspecified rather than as
				// empty names.
				QualifiedName qualifiedName = new QualifiedName(
					string.IsNullOrEmpty(sqlObject.Server) ? null : sqlObject.Server,
					string.IsNullOrEmpty(sqlObject.Database) ? null : sqlObject.Database,
					string.IsNullOrEmpty(sqlObject.Schema) ? null : sqlObject.Schema,
					string.IsNullOrEmpty(sqlObject.Object) ? null : sqlObject.Object);

				// Candidate sources are tried in order: the finder, then scalar, table,
				// inline-table, CLR and unknown function lists, then cross-database lookup when
				// enabled, whose errors are ignored.
				IList<ICandidate> candidates = CandidateFinder.FindCandidates(this, qualifiedName);
				if (candidates.Count == 0)
					candidates = this.CurrentPrompts.GetFunctionCandidates(ZalriLio.DalbeBex.Engine.FunctionType.Scalar).GetCandidatesWithName(sqlObject.Schema, sqlObject.Object);
				if (candidates.Count == 0)
					candidates = this.CurrentPrompts.GetFunctionCandidates(ZalriLio.DalbeBex.Engine.FunctionType.Table).GetCandidatesWithName(sqlObject.Schema, sqlObject.Object);
				if (candidates.Count == 0)
					candidates = this.CurrentPrompts.GetFunctionCandidates(ZalriLio.DalbeBex.Engine.FunctionType.InlineTable).GetCandidatesWithName(sqlObject.Schema, sqlObject.Object);
				if (candidates.Count == 0)
					candidates = this.CurrentPrompts.GetFunctionCandidates(ZalriLio.DalbeBex.Engine.FunctionType.Clr).GetCandidatesWithName(sqlObject.Schema, sqlObject.Object);
				if (candidates.Count == 0)
					candidates = this.CurrentPrompts.GetFunctionCandidates(ZalriLio.DalbeBex.Engine.FunctionType.Unknown).GetCandidatesWithName(sqlObject.Schema, sqlObject.Object);
				if (candidates.Count == 0 && Options.EnableCrossDatabaseSupport)
				{
					try
					{
						candidates = CandidateFinder.FindCrossDatabaseCandidates(this, qualifiedName, false);
					}
					catch (Exception)
					{
					}
				}

				if (candidates.Count == 0)
					return null;

				// Function-as-table wrappers are unwrapped, writing the inner function back into
				// the list, since only an IFunctionInfo carries parameters.
				while (candidates[0] is FunctionAsTableCandidate)
				{
					candidates[0] = ((FunctionAsTableCandidate)candidates[0]).Function;
				}

				IFunctionInfo function = candidates[0] as IFunctionInfo;
				if (function == null)
					return null;

				// No argument list gives index 0 and a function without parameters gives -1.
				// Otherwise the argument holding the caret, end inclusive, gives its index: with
				// two parameters, the caret in the second argument gives 1, in a third gives -1.
				int parameterIndex;
				if (argumentList == null)
				{
					parameterIndex = 0;
				}
				else if (function.Parameters.Count != 0)
				{
					parameterIndex = 0;
					int index = 0;
					foreach (Element argument in argumentList.GetChildren())
					{
						if (index >= function.Parameters.Count)
						{
							parameterIndex = -1;
							break;
						}

						if (this.CaretOffset >= currentStatement.StartOffset + argument.TreeStart && this.CaretOffset <= currentStatement.StartOffset + argument.TreeEnd)
						{
							parameterIndex = index;
							break;
						}

						index++;
						parameterIndex = -1;
					}
				}
				else
				{
					parameterIndex = -1;
				}

				CaretPosition start = m_scriptManager.PositionFromOffset(currentStatement.StartOffset + name.TreeStart);
				CaretPosition end = m_scriptManager.PositionFromOffset(currentStatement.StartOffset + name.TreeEnd - insertedLength);
				// Stored so a later call after a trailing comma can continue from this prompt.
				m_lastParameterPrompt = new ParameterPromptInfo(function, start, end, parameterIndex);
				return m_lastParameterPrompt;
			}
			catch (Exception)
			{
				return null;
			}
		}
		#endregion

		#region Qualified name filtering

		/// <summary>
		/// Collects candidates whose names match prefix and suffix from table, view,
		/// table-function, filtered and snippet lists, and keeps as template suggestions only
		/// tables, views and other table-like candidates.
		/// </summary>
		private void RefreshGeneralSuggestions(string qualifiedNamePrefix, string qualifiedNameSuffix)
		{
			IDictionary<ICandidate, ICandidate> suggestionsToGet = new Dictionary<ICandidate, ICandidate>();
			CandidateDictionaries currentPrompts = this.CurrentPrompts;
			ScriptCandidateProvider scriptCandidates = this.ScriptCandidates;
			IDictionary<CandidateList, CandidateList> visitedLists = new Dictionary<CandidateList, CandidateList>();

			foreach (SqlPromptObjectType objectType in new[] { SqlPromptObjectType.Table, SqlPromptObjectType.View })
			{
				IList<CandidateList> candidateLists = new List<CandidateList>();
				// Script-defined objects are scanned before database ones; visitedLists stops one
				// list being scanned twice when both providers return it.
				candidateLists.Add(scriptCandidates.GetCandidates(objectType, false));
				candidateLists.Add(currentPrompts.GetCandidates(objectType, false));
				foreach (CandidateList candidateList in candidateLists)
				{
					if (candidateList != null && !visitedLists.ContainsKey(candidateList))
					{
						AddFilteredSuggestions(qualifiedNamePrefix, qualifiedNameSuffix, candidateList, suggestionsToGet);
						visitedLists.Add(candidateList, candidateList);
					}
				}
			}

			foreach (ZalriLio.DalbeBex.Engine.FunctionType functionType in new[] { ZalriLio.DalbeBex.Engine.FunctionType.InlineTable, ZalriLio.DalbeBex.Engine.FunctionType.Table })
			{
				IList<CandidateList> candidateLists = new List<CandidateList>();
				candidateLists.Add(scriptCandidates.GetFunctionCandidates(functionType, false));
				candidateLists.Add(currentPrompts.GetFunctionCandidates(functionType, false));
				foreach (CandidateList candidateList in candidateLists)
				{
					if (candidateList != null && !visitedLists.ContainsKey(candidateList))
					{
						AddFilteredSuggestions(qualifiedNamePrefix, qualifiedNameSuffix, candidateList, suggestionsToGet);
						visitedLists.Add(candidateList, candidateList);
					}
				}
			}

			// Filtered lists already scanned above are skipped but not marked visited.
			foreach (ICandidateList candidateList in this.PromptFilterInfo.AllCandidates)
			{
				CandidateList list = candidateList as CandidateList;
				if (list != null && !visitedLists.ContainsKey(list))
				{
					AddFilteredSuggestions(qualifiedNamePrefix, qualifiedNameSuffix, list, suggestionsToGet);
				}
			}

			AddFilteredSuggestions(qualifiedNamePrefix, qualifiedNameSuffix, this.SnippetManagerWrapper.Candidates, suggestionsToGet);

			List<ICandidate> templateSuggestions = new List<ICandidate>();
			foreach (ICandidate suggestion in suggestionsToGet.Values)
			{
				switch (suggestion.ObjectType)
				{
					case SqlPromptObjectType.Table:
					case SqlPromptObjectType.View:
						templateSuggestions.Add(suggestion);
						break;
					default:
						if (suggestion is ITableInfo)
							templateSuggestions.Add(suggestion);
						break;
				}
			}

			m_templateSuggestions = templateSuggestions;
		}

		/// <summary>
		/// Adds the databases of the named linked server to the All and Other candidate lists,
		/// reusing the current prompts when it is the current server and otherwise fetching or
		/// caching the server's database list.
		/// </summary>
		private void RefreshLinkedServerDatabases()
		{
			if (m_linkedServerName == null)
				return;

			LinkedServerInfo linkedServer = GetLinkedServer(m_linkedServerName);
			if (linkedServer == null || MetaDataCache.GetCache().IsBlacklisted(linkedServer.SqlServerInstanceName))
				return;

			PromptFilterInfo promptFilterInfo = this.PromptFilterInfo;
			promptFilterInfo.ClearFilter();

			CandidateList databaseCandidates = null;
			if (m_knownConnectionProperties != null && StringComparer.Create(CultureInfo.CurrentUICulture, true).Compare(m_knownConnectionProperties.Server, linkedServer.SqlServerInstanceName) == 0)
			{
				databaseCandidates = this.CurrentPrompts.GetCandidates(SqlPromptObjectType.Database);
			}
			else
			{
				bool haveProperties = false;
				ConnectionProperties properties = KnownConnectionProperties.GetInstance().Get(linkedServer.SqlServerInstanceName, null);
				if (properties == null)
				{
					properties = new ConnectionProperties(linkedServer.SqlServerInstanceName, null);
				}
				else
				{
					haveProperties = true;
				}

				ServerDatabaseLists serverDatabaseLists = ServerDatabaseLists.GetInstance();
				ServerDatabaseList databaseList = null;
				try
				{
					haveProperties = haveProperties || serverDatabaseLists.HasServer(linkedServer.SqlServerInstanceName);
					object tokens = null;
					// Repeats until a list is obtained: a connection failure clears haveProperties
					// so the next pass asks the token provider again, passing the previous tokens;
					// a blacklisted server stops the loop unless the popup is forced.
					while (databaseList == null)
					{
						if (!haveProperties)
						{
							if (ConnectionBlacklist.GetBlacklist().IsBlacklisted(linkedServer.SqlServerInstanceName) && !m_popupHandler.IsPopupForced)
								break;

							if (m_authenticationTokenProvider == null)
								throw new AuthenticationTokensUnavailableException();

							tokens = m_authenticationTokenProvider.GetAuthenticationTokens(properties, tokens);
							ConnectionBlacklist blacklist = ConnectionBlacklist.GetBlacklist();
							blacklist.Remove(properties.Server, properties.Database);
							blacklist.Remove(properties.Server);
						}

						try
						{
							databaseList = serverDatabaseLists.GetDatabaseList(properties, false, MetaDataCache.GetCache().GetCachedDatabaseNamesForServer(properties.Server));
							// An incomplete list with the popup forced is fetched again with fresh
							// tokens and the second flag set to true.
							if (!databaseList.IsComplete && m_popupHandler.IsPopupForced)
							{
								tokens = m_authenticationTokenProvider.GetAuthenticationTokens(properties, tokens);
								ConnectionBlacklist blacklist = ConnectionBlacklist.GetBlacklist();
								databaseList = serverDatabaseLists.GetDatabaseList(properties, true, MetaDataCache.GetCache().GetCachedDatabaseNamesForServer(properties.Server));
								blacklist.Remove(properties.Server, properties.Database);
								blacklist.Remove(properties.Server);
							}

							// A complete list proves the properties, so they are remembered for
							// the server and any server blacklisting is lifted.
							if (databaseList.IsComplete)
							{
								KnownConnectionProperties.GetInstance().Add(linkedServer.SqlServerInstanceName, null, properties);
								ConnectionBlacklist.GetBlacklist().Remove(linkedServer.SqlServerInstanceName);
							}
						}
						catch (SqlException)
						{
							haveProperties = false;
						}
						catch (SQLServerDiscoveryException)
						{
							haveProperties = false;
						}
					}
				}
				catch (AuthenticationTokensUnavailableException)
				{
					ConnectionBlacklist.GetBlacklist().Add(linkedServer.SqlServerInstanceName);
				}

				if (databaseList == null)
				{
					// Falls back to the cached list; an empty one is treated as no list at all.
					databaseList = serverDatabaseLists.GetCachedDatabaseList(properties, false, MetaDataCache.GetCache().GetCachedDatabaseNamesForServer(properties.Server), true);
					if (databaseList.DatabaseCount == 0)
						databaseList = null;
				}

				if (databaseList != null)
					databaseCandidates = databaseList.DatabaseCandidates;
			}

			if (databaseCandidates != null)
			{
				promptFilterInfo.AllCandidates.Add(databaseCandidates);
				promptFilterInfo.OtherCandidates.Add(databaseCandidates);
			}

			// The forced-popup flag is cleared however the lookup went.
			m_popupHandler.IsPopupForced = false;
		}

		private void RecordFilterByDatabase()
		{
			this.ScriptHistory.Record("FilterByDatabase", this.ScriptSnapshot, null, null, null);
		}

		/// <summary>
		/// Replaces the filtered candidates with one list of the columns of every table-like
		/// template suggestion and selects the All tab; with no columns the collection is left
		/// empty.
		/// </summary>
		private void ShowColumnsOfTemplateSuggestions()
		{
			if (!this.HasTemplateSuggestions)
				return;

			m_promptFilterInfo.ClearFilter();
			CandidateCollection candidates = new CandidateCollection();
			CandidateList columnCandidates = new CandidateList(Options.UseCaseSensitiveCandidateFiltering);
			foreach (ICandidate suggestion in m_templateSuggestions)
			{
				ITableInfo table = suggestion as ITableInfo;
				if (table != null)
				{
					IList<ICandidate> columns = table.Columns;
					if (columns != null && columns.Count > 0)
						columnCandidates.AddRange(columns);
				}
			}

			if (columnCandidates.Count > 0)
				candidates.Add(columnCandidates);

			m_promptFilterInfo.SetAllCandidates(candidates);
			m_promptFilterInfo.SetColumnCandidates(candidates);
			RequestedShortcut = Shortcut.AllCandidates;
		}

		/// <summary>
		/// Needs cross-database support and external properties; the current database is used when
		/// it is on the same server, otherwise one is fetched from the cache without a token
		/// provider. Null means no such linked server.
		/// </summary>
		internal LinkedServerInfo GetLinkedServer(string name)
		{
			ConnectionProperties properties;
			lock (m_dbLock)
			{
				if (!Options.EnableCrossDatabaseSupport || m_externalProperties == null)
					return null;

				properties = m_externalProperties;
			}

			Database database = this.Database as Database;
			if (database == null || StringComparer.Create(CultureInfo.CurrentUICulture, true).Compare(properties.Server, database.ServerName) != 0)
			{
				database = MetaDataCache.GetCache().GetDatabase(properties, (IAuthenticationTokenProvider)null, false, true) as Database;
			}

			if (database == null)
				return null;

			LinkedServers linkedServers = database.LinkedServers;
			if (linkedServers != null)
				return linkedServers.Find(name);

			return null;
		}

		/// <summary>
		/// Copies the remembered properties for the current server and database, or the known ones,
		/// with the database swapped; callers check m_knownConnectionProperties for null first.
		/// </summary>
		private ConnectionProperties CreateConnectionPropertiesForDatabase(string databaseName)
		{
			ConnectionProperties properties = null;
			try
			{
				properties = KnownConnectionProperties.GetInstance().Get(m_knownConnectionProperties.Server, m_knownConnectionProperties.Database);
			}
			catch (ArgumentNullException)
			{
			}

			properties = new ConnectionProperties(properties == null ? m_knownConnectionProperties : properties);
			properties.Database = databaseName;
			properties.AttachDbFilename = null;
			return properties;
		}

		/// <summary>
		/// Interprets "name." in order: a linked server sets server scope; the current database's
		/// own name, or another database found in the cache, sets database scope; an owner sets
		/// schema scope; anything else looks for objects named name.
		/// </summary>
		private void FilterOnePartName()
		{
			bool crossDatabaseSupport = Options.EnableCrossDatabaseSupport;
			string name = m_qualifiedName.Object;
			LinkedServerInfo linkedServer = GetLinkedServer(name);
			if (crossDatabaseSupport && linkedServer != null)
			{
				m_linkedServerName = name;
				m_crossDatabaseName = null;
				OwnerFilter = string.Empty;
				m_ownerFilterScope = OwnerFilterScope.Server;
				return;
			}

			IDatabaseHolder database = null;
			if (crossDatabaseSupport && m_knownConnectionProperties != null)
			{
				// The comparison ignores case unless the instance is known to be case sensitive.
				if (StringComparer.Create(CultureInfo.CurrentUICulture, !m_knownConnectionProperties.IsCaseSensitiveInstance.IsTrue).Compare(m_knownConnectionProperties.Database, name) != 0)
				{
					ConnectionProperties properties = CreateConnectionPropertiesForDatabase(name);
					database = MetaDataCache.GetCache().GetDatabase(properties, m_authenticationTokenProvider, false, false);
				}
				else
				{
					m_crossDatabaseName = name;
					OwnerFilter = string.Empty;
					m_ownerFilterScope = OwnerFilterScope.Database;
					return;
				}
			}

			if (database != null)
			{
				ResetRemovalOfTemplateSuggestions();
				// Switching to the other database is done by name only, so the server comes from
				// the external properties.
				SetCurrentDatabaseInfo(name);
				m_crossDatabaseName = name;
				OwnerFilter = string.Empty;
				m_ownerFilterScope = OwnerFilterScope.Database;
				return;
			}

			if (this.CurrentPrompts.HasOwner(name))
			{
				ResetRemovalOfTemplateSuggestions();
				OwnerFilter = name;
				m_ownerFilterScope = OwnerFilterScope.Schema;
				return;
			}

			OwnerFilter = string.Empty;
			RefreshGeneralSuggestions(null, name);
			m_ownerFilterScope = OwnerFilterScope.Object;
		}

		/// <summary>
		/// For "a.b.c." a linked server a means database b and owner c on it; otherwise a may name
		/// another database to switch to, and objects matching b and c are looked up.
		/// </summary>
		private void FilterThreePartName()
		{
			bool crossDatabaseSupport = Options.EnableCrossDatabaseSupport;
			string firstPart = m_qualifiedName.Database;
			LinkedServerInfo linkedServer = GetLinkedServer(firstPart);
			if (crossDatabaseSupport && linkedServer != null)
			{
				string databaseName = m_qualifiedName.Schema;
				SetCurrentDatabaseInfo(linkedServer, databaseName);
				m_linkedServerName = firstPart;
				m_crossDatabaseName = databaseName;
				ResetRemovalOfTemplateSuggestions();
				SetOwnerFilter(m_qualifiedName.Object);
				m_ownerFilterScope = OwnerFilterScope.Schema;
				return;
			}

			IDatabaseHolder database = null;
			if (crossDatabaseSupport && m_knownConnectionProperties != null)
			{
				if (StringComparer.Create(CultureInfo.CurrentUICulture, !m_knownConnectionProperties.IsCaseSensitiveInstance.IsTrue).Compare(m_knownConnectionProperties.Database, firstPart) != 0)
				{
					ConnectionProperties properties = CreateConnectionPropertiesForDatabase(firstPart);
					database = MetaDataCache.GetCache().GetDatabase(properties, m_authenticationTokenProvider, false, false);
				}
			}

			if (database != null)
			{
				SetCurrentDatabaseInfo(firstPart);
				m_crossDatabaseName = firstPart;
			}

			RefreshGeneralSuggestions(m_qualifiedName.Schema, m_qualifiedName.Object);
			m_ownerFilterScope = OwnerFilterScope.Object;
		}

		/// <summary>
		/// Four-part names switch to the linked server's database only with cross-database support;
		/// objects matching the last two parts are looked up either way.
		/// </summary>
		private void FilterFourPartName()
		{
			if (Options.EnableCrossDatabaseSupport)
			{
				string serverName = m_qualifiedName.Server;
				string databaseName = m_qualifiedName.Database;
				LinkedServerInfo linkedServer = GetLinkedServer(serverName);
				if (linkedServer != null)
				{
					SetCurrentDatabaseInfo(linkedServer, databaseName);
					m_linkedServerName = serverName;
					m_crossDatabaseName = databaseName;
				}
			}

			ResetRemovalOfTemplateSuggestions();
			RefreshGeneralSuggestions(m_qualifiedName.Schema, m_qualifiedName.Object);
			m_ownerFilterScope = OwnerFilterScope.Object;
		}

		/// <summary>
		/// Resets scope, linked server and cross-database name on every call, then dispatches on
		/// the part count; no name, or an unsupported count, switches owner filtering off.
		/// </summary>
		private void ApplyQualifiedNameFilter()
		{
			m_ownerFilterScope = OwnerFilterScope.None;
			m_linkedServerName = null;
			m_crossDatabaseName = null;
			if (m_qualifiedName != null)
			{
				switch (m_qualifiedName.PartCount)
				{
					case 1:
						FilterOnePartName();
						return;
					case 2:
						FilterTwoPartName();
						return;
					case 3:
						FilterThreePartName();
						return;
					case 4:
						FilterFourPartName();
						return;
					default:
						ResetRemovalOfTemplateSuggestions();
						OwnerFilter = null;
						return;
				}
			}

			ResetRemovalOfTemplateSuggestions();
			OwnerFilter = null;
		}

		/// <summary>
		/// Parses the dotted name ending just before position and applies it as a filter. An empty
		/// position switches filtering off, and at least two columns past the base are needed
		/// before any text is read.
		/// </summary>
		private void UpdateOwnerFilter(CaretPosition position)
		{
			if (CaretPosition.Empty == position)
			{
				OwnerFilter = null;
				return;
			}

			m_qualifiedName = null;
			if (position.Column > ColumnIndexBase + 1)
			{
				string text = m_scriptManager.GetTextBefore(position);
				CaretPosition start = new CaretPosition(position.Line, ColumnIndexBase);
				MatchCollection matches = s_trailingDot.Matches(text);
				// The pattern is anchored to the end, so a match means the text ends with a dot;
				// without one m_qualifiedName stays null and filtering is switched off.
				if (matches.Count > 0)
				{
					int index = matches[matches.Count - 1].Index;
					text = index > 0 ? text.Substring(0, index) : "";
					// Each failed parse drops one leading character and moves start one column
					// right, until some suffix parses as a qualified name or the text runs out.
					while (m_qualifiedName == null && text.Length > 0)
					{
						try
						{
							m_qualifiedName = new QualifiedName(text, false, false, true, true);
							string remaining = text;
							if (text.Trim().Length > 0)
							{
								// Leading whitespace is skipped so the template cursor guess lands
								// on the first character of the name.
								while (remaining.Length > 0 && char.IsWhiteSpace(remaining[0]))
								{
									start = new CaretPosition(start.Line, start.Column + 1);
									remaining = remaining.Length == 1 ? "" : remaining.Substring(1);
								}
							}

							m_templateCursorGuess = start;
						}
						catch (ArgumentException)
						{
						}
						catch (DatabaseObjectNameException)
						{
						}

						text = text.Length == 1 ? "" : text.Substring(1);
						start = new CaretPosition(start.Line, start.Column + 1);
					}
				}
			}

			this.ApplyQualifiedNameFilter();
		}

		/// <summary>
		/// Moves back over the typed prefix and over one opening bracket if inside brackets: caret
		/// column 20 with prefix "Cus" gives 17, or 16 after a "[".
		/// </summary>
		private void UpdateOwnerFilter(CaretPosition position, string prefix)
		{
			if (prefix != null)
				position = new CaretPosition(position.Line, position.Column - prefix.Length);

			if (SyntaxTreeHelper.IsInsideSquareBrackets(this, prefix))
				position = new CaretPosition(position.Line, position.Column - 1);

			this.UpdateOwnerFilter(position);
		}

		public bool HasOwnerFilter
		{
			get { return this.CurrentPrompts.IsBeingOwnerFiltered; }
		}

		internal OwnerFilterScope OwnerFilterScope
		{
			get { return m_ownerFilterScope; }
		}

		public bool HasServerFilter
		{
			get { return false; }
		}

		internal ScriptSnapshot CurrentScriptSnapshot
		{
			get { return m_scriptSnapshot; }
		}

		/// <summary>
		/// Rebuilds the owner filter from the start of the word at the caret, then takes a new
		/// snapshot so it reflects the updated filter.
		/// </summary>
		private void RefreshScript()
		{
			CaretPosition caretPosition = this.CaretPosition;
			if (caretPosition != CaretPosition.Empty)
				this.UpdateOwnerFilter(m_scriptManager.ScriptActions.GetWordStart(caretPosition));

			m_scriptSnapshot = new ScriptSnapshot(this, caretPosition);
		}

		/// <summary>
		/// Reacts to caret moves from the script manager. A one-column advance while editing may
		/// start the delayed popup; after a typed non-whitespace character, a word longer than one
		/// character becomes the filter, and every branch updates the candidate lists.
		/// </summary>
		private void OnScriptManagerSynchronisedPropertyChanged(object sender, FitPropertyChangeEventArgs e)
		{
			try
			{
				CaretPosition oldPosition = (CaretPosition)e.OldValue;
				CaretPosition newPosition = (CaretPosition)e.NewValue;
				this.RefreshScript();

				if (oldPosition.Line == newPosition.Line)
				{
					if (Math.Abs(newPosition.Column - oldPosition.Column) == 1)
					{
						// The delay starts only when RefreshPopup reports it did not refresh an
						// existing popup.
						if (newPosition > oldPosition && !m_settingScript && !m_popupHandler.RefreshPopup())
							m_popupHandler.ShowPopupAfterDelay();

						string typedText = newPosition > oldPosition ? m_scriptManager.GetString(oldPosition, newPosition) : null;
						if (typedText != null && !s_whitespace.IsMatch(typedText))
						{
							string currentWord = m_scriptManager.GetCurrentWord();
							if (currentWord == null || currentWord.Length == 1)
							{
								UpdateCandidateLists();
								m_popupHandler.RefreshPopup();
							}
							else
							{
								UpdateCandidateLists();
								Filter(currentWord);
								string filterPrefix = FilterPrefixString;
								// The popup is refreshed only when no prefix survived filtering or
								// it is a single character; longer prefixes were already handled
								// through UpdatePopup in Filter.
								if (filterPrefix == null || filterPrefix.Length == 1)
									m_popupHandler.RefreshPopup();
							}
						}
						else
						{
							UpdateCandidateLists();
							m_popupHandler.RefreshPopup();
						}
					}
					else
					{
						UpdateCandidateLists();
						m_popupHandler.RefreshPopup();
					}
				}
				else
				{
					UpdateCandidateLists();
					m_popupHandler.RefreshPopup();
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and rethrown to the script manager.
				ReportException(ex);
				throw;
			}
		}
		#endregion

		#region Caret and completion

		public InvalidCaretPositionBehaviour InvalidCaretPositionBehaviour
		{
			get
			{
				EnsureNotDisposed();
				return m_scriptManager.InvalidCaretPositionBehaviour;
			}
			set
			{
				EnsureNotDisposed();
				m_scriptManager.InvalidCaretPositionBehaviour = value;
			}
		}

		public CaretPosition CaretPosition
		{
			get
			{
				EnsureNotDisposed();
				return m_scriptManager.CaretPosition;
			}
			// Forwarded to the script manager with debug dumps around it; failures are logged and
			// rethrown.
			set
			{
				EnsureNotDisposed();
				try
				{
					if (LOG.IsDebugEnabled)
					{
						LOG.Debug(String.Format("SqlPromptEngine: Setting caret position to: {0}", value));
						LOG.Debug("SqlPromptEngine: Script info before setting caret position");
						m_scriptManager.DumpInfo(LOG);
					}

					m_scriptManager.CaretPosition = value;

					if (LOG.IsDebugEnabled)
					{
						LOG.Debug("SqlPromptEngine: Script info after setting caret position");
						m_scriptManager.DumpInfo(LOG);
					}
				}
				catch (Exception e)
				{
					ReportException(e);
					throw;
				}
			}
		}

		internal int CaretOffset
		{
			get
			{
				EnsureNotDisposed();
				return m_scriptManager.CaretOffset;
			}
		}

		public bool IsValidCaretPosition
		{
			get
			{
				EnsureNotDisposed();
				return m_scriptManager.IsValidCaretPosition;
			}
		}

		public void ApplyCompletionFor(ICandidate candidate, CompletionModifier modifier, CompletionKey key)
		{
			EnsureNotDisposed();
			m_suggestionHandler.ApplyCompletionFor(candidate, modifier, key);
		}

		public void ApplyCompletionFor(IList<ICandidate> columns, CompletionModifier modifier, CompletionKey key)
		{
			EnsureNotDisposed();
			m_suggestionHandler.ApplyCompletionFor(columns, modifier, key);
		}

		/// <summary>
		/// These members forward to SuggestionHandler without checking whether the engine has been
		/// disposed.
		/// </summary>
		public bool IsWildcardExpansionAvailable
		{
			get { return m_suggestionHandler.IsWildcardExpansionAvailable; }
		}

		public bool ApplyWildcardExpansion()
		{
			return m_suggestionHandler.ApplyWildcardExpansion();
		}

		public bool IsFastSnippetInsertionAvailable
		{
			get { return m_suggestionHandler.IsFastSnippetInsertionAvailable; }
		}

		public bool ApplyFastSnippetInsertion(CompletionKey key)
		{
			return m_suggestionHandler.ApplyFastSnippetInsertion(key);
		}

		public bool IsFastSingleMatchInsertionAvailable(Shortcut shortcutList)
		{
			return m_suggestionHandler.IsFastSingleMatchInsertionAvailable(shortcutList);
		}

		public bool ApplyFastSingleMatchInsertion(Shortcut shortcutList, CompletionKey key)
		{
			return m_suggestionHandler.ApplyFastSingleMatchInsertion(shortcutList, key);
		}
		#endregion

		#region IDisposable Members & Finalizer

		/// <summary>
		/// Called first by most public members so a disposed engine fails fast instead of touching
		/// released collaborators.
		/// </summary>
		private void EnsureNotDisposed()
		{
			if (m_disposed)
				throw new ObjectDisposedException(SqlPromptEngineMessages.SqlPromptEngineDisposed);
		}

		/// <summary>
		/// Each step sits in a finally of the one before, so an exception from one step still lets
		/// every later step run and m_disposed is set last; a second call does nothing once
		/// m_disposed is true.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!m_disposed)
				{
					try
					{
                        // The factory subscription goes first, so no current-engine notifications
                        // reach a half-released engine.
                        if (m_engineFactory != null && m_onlyCurrentEngine != null)
                        {
                            m_engineFactory.CurrentEngineChanged -= m_onlyCurrentEngine;
                        }

					    if (m_snippetManagerWrapper != null)
					    {
					        m_snippetManagerWrapper.Dispose();
					    }
					}
					finally
					{
                        try
				        {
				            if (m_scriptManager != null) m_scriptManager.Dispose();
				        }
				        finally
				        {
                            try
                            {
                                if (m_asyncExecutor != null)
                                    m_asyncExecutor.Dispose();
                            }
                            finally
                            {
                                try
                                {
                                    if (m_popupHandler != null)
                                    {
                                        m_popupHandler.Dispose();
                                    }
                                }
                                finally
                                {
                                    var cache = MetaDataCache.GetCache();
                                    try
                                    {
                                        cache.DatabaseHibernated -= m_onDatabaseHibernated;
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            cache.DatabaseRemoved -= m_onDatabaseRemoved;
                                        }
                                        finally
                                        {
                                            try
                                            {
                                                try
                                                {
                                                    // An ObjectDisposedException from some
                                                    // unsubscriptions is ignored so the remaining steps
                                                    // still run.
                                                    cache.DatabaseUpdateFinished -= m_onDatabaseUpdateFinished;
                                                }
                                                catch (ObjectDisposedException)
                                                {
                                                }
                                            }
                                            finally
                                            {
                                                try
                                                {
                                                    cache.Clearing -= m_onCacheClearing;
                                                }
                                                finally
                                                {
                                                    try
                                                    {
                                                        try
                                                        {
                                                            m_activeOptions.Loaded -= m_onOptionsLoaded;
                                                        }
                                                        catch (ObjectDisposedException)
                                                        {
                                                        }
                                                    }
                                                    finally
                                                    {
                                                         try
                                                         {
                                                            try
                                                            {
                                                                m_activeOptions.PropertyChanged -= m_onOptionsPropertyChanged;
                                                            }
                                                            catch (ObjectDisposedException)
                                                            {
                                                            }
                                                         }
                                                         finally
                                                         {
                                                            try
                                                            {
                                                                // The prompt dictionaries are disposed after every
                                                                // event subscription is gone, so no handler can
                                                                // install new ones afterwards.
                                                                DisposeUtils.Dispose(ref m_currentPrompts);
                                                            }
                                                            finally
                                                            {
                                                                try
                                                                {
                                                                    GC.SuppressFinalize(this);
                                                                }
                                                                finally
                                                                {
                                                                    m_disposed = true;
                                                                }
                                                            }
                                                         }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
				        }
					}
				}
			}
		}

		/// <summary>
		/// Frees the Sql Prompt Engine resources.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
		}
		#endregion
	}
}
