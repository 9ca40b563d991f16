/*
 * Wires the add-in into SSMS for its lifetime. The constructor registers a priority command target
 * and keeps its cookie. It then sets up logging, background error reporting, help, temp cleanup
 * and hook migration, rebuilds the menus and toolbar, and hooks SSMS events. OnStartupComplete
 * later shows or hides the main pane. OnBeginShutdown prompts about a running commit, unregisters
 * the cookie, saves tab visibility, removes the commands and broadcasts the shutdown event, while
 * Dispose removes the error handler that construction registered.
 */
using System;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Interfaces;
using ZalriLio.SQLSourceControl.CommonUI.Ssms.Startup;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Logging;
using Environment = System.Environment;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
	public sealed class ConnectedSsmsAddIn : IDisposable, IAddinEventHandler
	{
		#region Private Members

		private readonly DTE m_Dte;
		private readonly ISsmsSession m_SsmsSession;
		private readonly IView m_SsmsView;
		private readonly IDelayedInvoker m_DelayedInvoker;
		private readonly IEventAggregator m_EventAggregator;
		private readonly IBackgroundErrorReporter m_BackgroundErrorReporter;
		private readonly ISsmsEvents m_SsmsEvents;
		private readonly IAsyncCommitExitPrompt m_AsyncCommitExitPrompt;
		private readonly ISsmsCommandManager m_SsmsCommandManager;
		private readonly ICommandLineHookMigrator m_CommandLineHookMigrator;
		/// <summary>
		/// Cookie returned when the priority command target is registered; UninitializeSsms
		/// unregisters it only when it holds a value.
		/// </summary>
		private uint? m_PriorityCommandTargetCookie;

		#endregion

		public ConnectedSsmsAddIn(DTE dte, ISsmsSession ssmsSession, IView ssmsView, IDelayedInvoker delayedInvoker, IEventAggregator eventAggregator, IBackgroundErrorReporter backgroundErrorReporter,
		                          IOleCommandTarget vsPriorityCommandTarget, ISsmsEvents ssmsEvents, IAsyncCommitExitPrompt asyncCommitExitPrompt, ISsmsCommandManager ssmsCommandManager, ICommandLineHookMigrator commandLineHookMigrator, IEngineOptions engineOptions)
		{
			m_Dte = dte;
			m_SsmsSession = ssmsSession;
			m_SsmsView = ssmsView;
			m_DelayedInvoker = delayedInvoker;
			m_EventAggregator = eventAggregator;
			m_BackgroundErrorReporter = backgroundErrorReporter;
			m_SsmsEvents = ssmsEvents;
			m_AsyncCommitExitPrompt = asyncCommitExitPrompt;
			m_SsmsCommandManager = ssmsCommandManager;
			m_CommandLineHookMigrator = commandLineHookMigrator;

			// Registration happens before OnConnection, so the target is in place before the
			// menus, toolbar items and events are set up.
			m_PriorityCommandTargetCookie = ssmsSession.VsRegisterPriorityCommandTarget(vsPriorityCommandTarget);

			OnConnection(engineOptions);
		}

		public void OnStartupComplete()
		{
			if (ServiceLocator.Get<UIOptions>().ShowTabOnSSMSStart)
			{
				// GetCommandLineArgs includes the program path as its first element, so a length
				// above one means SSMS was started with at least one argument, and the pane is
				// then activated with false instead of true.
				var needsToOpenScci = Environment.GetCommandLineArgs().Length > 1;
				m_SsmsView.ActivateMainPane(!needsToOpenScci);
			}
			else
				m_SsmsView.HideMainPane();
		}

		public void OnBeginShutdown()
		{
			// With a null DTE, shutdown does nothing: no commit prompt, no unregistering and no
			// shutdown event.
			if (m_Dte == null) return;
			m_AsyncCommitExitPrompt.PromptUserIfCommitInProgress();
			UninitializeSsms();
			UninitializeSoc();
		}

		public void Dispose()
		{
			// Passes the same method group that InitializeSoc registered, so the handler added
			// during construction is the one removed.
			m_BackgroundErrorReporter.UnRegisterHandler(BackgroundErrorOccurred);
		}

		private void OnConnection(IEngineOptions engineOptions)
		{
			InitializeSoc(engineOptions);
			InitializeSsms();
			m_SsmsEvents.HookUpEvents();
		}

		// Do Sql Source Control initialization post-SSMS load
		private void InitializeSoc(IEngineOptions engineOptions)
		{
			LogManager.SetLogLevel(engineOptions.LogLevel);

			// Stays registered until Dispose; each background error from then on goes to
			// BackgroundErrorOccurred.
			m_BackgroundErrorReporter.RegisterHandler(BackgroundErrorOccurred);

			ServiceLocator.Get<ILinkedDatabaseStore>().Persist();
			HoneycombHelpSystem.Initialize();
			RgTempDirectoryCleaner.BeginCleanup();
			MigrateCommandLineHooks();
		}

		private void MigrateCommandLineHooks()
		{
			m_CommandLineHookMigrator.Migrate();
		}

		// Do add-in initialization post-SSMS load
		private void InitializeSsms()
		{
#pragma warning disable 252,253
			RecreateMenusAndButtons();
#pragma warning restore 252,253
		}

		// All background errors are reported to user
		private void BackgroundErrorOccurred(ErrorEvent e)
		{
			// The reporter is looked up when each error arrives, and the report is handed to the
			// delayed invoker rather than made inline within this handler.
			var exceptionReporter = ServiceLocator.Get<IExceptionReporter>();
			Action invocation = () => exceptionReporter.ReportWithCheckForUserError(e.Exception);
			m_DelayedInvoker.BeginInvoke(invocation);
		}

		private void RecreateMenusAndButtons()
		{
			// All commands are deleted before the items are created again; shutdown runs the same
			// deletion.
			m_SsmsCommandManager.DeleteAllCommands();
			// Both the tools menu item and the toolbar item use ActivateToolFrom, which activates
			// the main pane with true.
			m_SsmsCommandManager.CreateSocToolsMenuItem(ActivateToolFrom);
			m_SsmsCommandManager.CreateObjectExplorerMenuItems();
			m_SsmsCommandManager.CreateSocToolbarItem(ActivateToolFrom);
		}

		private void UninitializeSoc()
		{
			m_EventAggregator.SendAtMostOnce<BeginShutdownEvent>();
		}

		private void UninitializeSsms()
		{
			if (m_PriorityCommandTargetCookie.HasValue)
				m_SsmsSession.VsUnregisterPriorityCommandTarget(m_PriorityCommandTargetCookie.Value);

			m_SsmsView.SaveTabVisibility();
			m_SsmsCommandManager.DeleteAllCommands();
		}

		private void ActivateToolFrom()
		{
			m_SsmsView.ActivateMainPane(true);
		}
	}
}
