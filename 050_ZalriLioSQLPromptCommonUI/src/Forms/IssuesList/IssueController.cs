/*
 * Manages one code-analysis issue in an editor window. It owns a small popup for the issue and
 * shows or hides it according to the option, the editor focus and the scroll position. Clicking
 * the popup opens an actions window. Each UpdateIssuePopup call builds a fresh IssuePositioner,
 * which both places the popup and decides whether it is visible. ShowIssueActionsWindow reuses the
 * popup's current offsets, so the window lands at the issue only after the popup has been
 * positioned once. Dispose unhooks the click handler and hides the popup.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ToolWindowPanes;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using Format.Engine;
using Format.Engine.Styles;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces;
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SQLPrompt.CommonUI.Wpf;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.IssuesList
{
    public class IssueController : IDisposable
    {
        private readonly IEditorWindow _editorWindow;
        
        private readonly IList<IAnalysisIssue> _allIssuesInFile;
        private readonly UIOptions _options;

        private readonly IssuePopup _issuePopup;
        private readonly IssueDetailsProvider _issueDetailsProvider;
        private readonly IWpfKeyboardFocusController _wpfKeyboardFocusController;
        private readonly IInteractionService _interactionService;
        private readonly ICapabilityUsagePersister _capabilityUsagePersister;
        private readonly IFormatter _formatter;
        private readonly IActiveStyleTracker _activeStyleTracker;
        private readonly ScriptAnalyser _scriptAnalyser;
        private readonly ILicence _licence;
        private readonly IListOfIssuesProvider _listOfIssuesProvider;

        /// <summary>
        /// Read from the options on every access, so turning code analysis off takes effect the
        /// next time UpdateIssuePopup runs.
        /// </summary>
        private bool Enabled { get { return _options.IsCodeAnalysisEnabled; } }

        public IAnalysisIssue Issue { get; }

        public IssueController(IEditorWindow editorWindow, 
                               IAnalysisIssue issue,
                               IList<IAnalysisIssue> allIssuesInFile,
                               IListOfIssuesProvider issueListProvider,
                               IssueDetailsProvider issueDetailsProvider, 
                               IWpfKeyboardFocusController wpfKeyboardFocusController,
                               IInteractionService interactionService,
                               ICapabilityUsagePersister capabilityUsagePersister,
                               IFormatter formatter,
                               IActiveStyleTracker activeStyleTracker,
                               ScriptAnalyser scriptAnalyser,
                               ILicence licence)
        {
            _editorWindow = editorWindow;
            _allIssuesInFile = allIssuesInFile;
            _options = _editorWindow.Options.UI;
            _issueDetailsProvider = issueDetailsProvider;
            _wpfKeyboardFocusController = wpfKeyboardFocusController;
            _interactionService = interactionService;
            _capabilityUsagePersister = capabilityUsagePersister;
            _formatter = formatter;
            _activeStyleTracker = activeStyleTracker;
            _scriptAnalyser = scriptAnalyser;
            _licence = licence;
            _listOfIssuesProvider = issueListProvider;
            Issue = issue;
            // The details provider is given this editor window by assignment, so a provider shared
            // between controllers points at whichever controller was constructed last.
            issueDetailsProvider.EditorWindow = _editorWindow;
            _issuePopup = new IssuePopup(new IssuePopupViewModel(issue, _editorWindow));
            _issuePopup.Clicked += OnIssuePopupClicked;
        }

        public void UpdateIssuePopup()
        {
            if (!Enabled)
            {
                CloseIssuePopup();
                return;
            }

            // SetPosition writes the popup's offsets and also computes IsIssueWithinScreenBounds,
            // so it must run before that property is read; the offsets change even when the popup
            // ends up hidden.
            var issuePositioner = new IssuePositioner(_editorWindow, Issue);
            issuePositioner.SetPosition(_issuePopup);

            // False when the editor has lost focus or the end of the issue lies outside the
            // editor's vertical range, for example after scrolling it off the top.
            if (!issuePositioner.IsIssueWithinScreenBounds)
            {
                CloseIssuePopup();
                return;
            }
            _issuePopup.Show();
        }

        public void CloseIssuePopup()
        {
            _issuePopup.Hide();
        }

        public bool ShowIssueActionsWindow()
        {
            // Without editor focus nothing opens and the caller gets false; OnIssuePopupClicked
            // ignores this result.
            if (!_editorWindow.HasFocus)
            {
                return false;

            }

            // The view model gets callbacks for its follow-up actions: opening the issue details
            // pane, listing all analysis issues for this editor, and hiding this popup.
            var issueActionsViewModel = new IssueActionsViewModel(
                _editorWindow,
                Issue,
                _allIssuesInFile,
                _issueDetailsProvider.ShowIssueDetailsPane,
                 () => ShowListOfCodeAnalysisIssuesCommand.ShowCodeAnalysisIssues(_listOfIssuesProvider, _editorWindow, _scriptAnalyser, _capabilityUsagePersister, _licence),
                CloseIssuePopup,
                _interactionService,
                _capabilityUsagePersister,
                _formatter,
                _activeStyleTracker,
                _licence);

            // These offsets are the WPF units set by IssuePositioner, so the actions window opens
            // where the popup sits, at the editor's left edge on the issue's line.
            var left = _issuePopup.HorizontalOffset;
            var top = _issuePopup.VerticalOffset;
            var issueActionsWindow = new IssueActionsWindow(_wpfKeyboardFocusController, issueActionsViewModel);

            // The window is shown first and moved afterwards; this positioner only assigns Left
            // and Top from the captured offsets and recomputes nothing.
            issueActionsWindow.Show();
            var issuePositioner = new IssuePositioner(_editorWindow, Issue);
            issuePositioner.SetPosition(issueActionsWindow, left, top);

            return true;
        }

        /// <summary>
        /// Each step has its own try, so a failure while unhooking still lets the popup be hidden;
        /// failures are logged as warnings and not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _issuePopup.Clicked -= OnIssuePopupClicked;
            }
            catch (Exception ex)
            {
                _log.Warn(ex, "Failed to unhook from click event");
            }

            try
            {
                CloseIssuePopup();
            }
            catch (Exception ex)
            {
                _log.Warn(ex, "Failed to close the issue popup");
            }
        }

        private void OnIssuePopupClicked()
        {
            ShowIssueActionsWindow();
        }

        private static readonly ILog _log = LogService.GetLogger();
    }
}
