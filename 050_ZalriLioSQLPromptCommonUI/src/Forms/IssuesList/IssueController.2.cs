/*
 * Shows a popup for one code-analysis issue beside its place in the editor and, when the popup is
 * clicked, an actions window at the same spot. IssueController owns the popup. It builds a new
 * IssuePositioner each time it places something, and it hides the popup when analysis is off, the
 * editor lacks focus, or the issue's end lies outside the visible view. IssuePositioner turns the
 * caret location at the issue's end into WPF coordinates and records whether that location is in
 * the viewport. ShowIssueActionsWindow reuses the popup's last offsets, so UpdateIssuePopup should
 * have run first.
 */
using System;
using log4net;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ToolWindowPanes;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Wpf;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.UI;
using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.IssuesList
{
    public class IssueController : IDisposable
    {
        private static readonly ILog s_Log = LogService.GetLogger(typeof(IssueController));
        private readonly IEditorWindow _editorWindow;
        private readonly IUIOptions _options;
        private readonly IssuePopup _issuePopup;
        private readonly IssueDetailsProvider _issueDetailsProvider;
        private readonly IWpfKeyboardFocusController _wpfKeyboardFocusController;
        private readonly CodeAnalysis.Interfaces.IListOfIssuesProvider _listOfIssuesProvider;
        public IAnalysisIssue Issue { get; }

        /// <summary>
        /// Read on every call, so a change to the option takes effect at the next UpdateIssuePopup.
        /// </summary>
        private bool Enabled => _options.CodeAnalysisEnabled;

        public IssueController(IEditorWindow editorWindow, IAnalysisIssue issue, CodeAnalysis.Interfaces.IListOfIssuesProvider issueListProvider, IssueDetailsProvider issueDetailsProvider, IWpfKeyboardFocusController wpfKeyboardFocusController)
        {
            _editorWindow = editorWindow;
            _options = _editorWindow.Options.IUIOptions;
            _issueDetailsProvider = issueDetailsProvider;
            _wpfKeyboardFocusController = wpfKeyboardFocusController;
            _listOfIssuesProvider = issueListProvider;

            Issue = issue;
            issueDetailsProvider.EditorWindow = _editorWindow;
            // One popup per controller: it is created once here and afterwards only shown or
            // hidden. A click routes to ShowIssueActionsWindow.
            _issuePopup = new IssuePopup(new IssuePopupViewModel(issue));
            _issuePopup.Clicked += OnIssuePopupClicked;
        }

        public void UpdateIssuePopup()
        {
            if (!Enabled)
            {
                CloseIssuePopup();
                return;
            }

            // A fresh positioner recomputes the location and bounds from the current caret and
            // editor rectangle.
            var issuePositioner = new IssuePositioner(_editorWindow, Issue);
            issuePositioner.SetPosition(_issuePopup);

            // The popup's offsets are set even when it is hidden. The check fails if the editor
            // has lost focus or the issue's end is outside the viewport.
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
            // Returns false and opens nothing unless the editor has focus.
            if (!_editorWindow.HasFocus)
                return false;

            // The lambda links the list of issues to this editor, refreshes the list and then
            // shows its pane, in that order. CloseIssuePopup is passed as the final callback.
            var actionViewModel = new IssueActionsViewModel(_editorWindow, Issue,
                _issueDetailsProvider.ShowIssueDetailsPane,
                () =>
                {
                    _editorWindow?.CodeAnalysisUI.AssociateListOfIssuesWithScriptView(_editorWindow);
                    _listOfIssuesProvider.ViewModel.RefreshCommand.Execute(null);
                    _listOfIssuesProvider.ShowListOfIssuesPane();
                }, CloseIssuePopup);

            // The actions window takes the popup's current offsets, so it lands where
            // UpdateIssuePopup last placed the popup.
            var left = _issuePopup.HorizontalOffset;
            var top = _issuePopup.VerticalOffset;
            var issueAction = new IssueActionsWindow(_wpfKeyboardFocusController, actionViewModel);
            // Shown before it is positioned; SetPosition then moves it to left and top.
            issueAction.Show();
            var issueActionPosition = new IssuePositioner(_editorWindow, Issue);
            issueActionPosition.SetPosition(issueAction, left, top);
            return true;
        }

        public void Dispose()
        {
            // Each step has its own try, so a failure to unhook still lets the popup close. Errors
            // are logged as warnings and never rethrown.
            try
            {
                _issuePopup.Clicked -= OnIssuePopupClicked;
            }
            catch (Exception ex)
            {
                s_Log.Warn("Failed to unhook from click event", ex);
            }

            try
            {
                CloseIssuePopup();
            }
            catch (Exception ex)
            {
                s_Log.Warn("Failed to close the issue popup", ex);
            }
        }

        private void OnIssuePopupClicked()
        {
            ShowIssueActionsWindow();
        }
    }

    internal class IssuePositioner
    {
        private readonly IEditor _editorWindow;
        private readonly IAnalysisIssue _analysisIssue;
        private bool _isIssueWithinScreenBounds;
        /// <summary>
        /// The popup counts as out of bounds when the caret's Y is within 35 units of the
        /// viewport's bottom.
        /// </summary>
        private const int c_IssuePopupYOffset = 35;

        public IssuePositioner(IEditor editorWindow, IAnalysisIssue analysisIssue)
        {
            _editorWindow = editorWindow;
            _analysisIssue = analysisIssue;
        }

        public bool IsIssueWithinScreenBounds
        {
            // Focus is checked at read time, so this can become false after SetPosition without
            // any recalculation.
            get => _editorWindow.HasFocus && _isIssueWithinScreenBounds;
            private set => _isIssueWithinScreenBounds = value;
        }

        public void SetPosition(IssuePopup issuePopup)
        {
            var position = GetIssuePopupPosition();
            issuePopup.HorizontalOffset = position.X;
            issuePopup.VerticalOffset = position.Y;
        }

        /// <summary>
        /// Uses only the given coordinates; the issue and the editor are not consulted.
        /// </summary>
        public void SetPosition(IssueActionsWindow issueActionsWindow, double left, double top)
        {
            issueActionsWindow.Left = left;
            issueActionsWindow.Top = top;
        }

        private System.Windows.Point GetIssuePopupPosition()
        {
            var caretPosition = _analysisIssue.Area.End;
            var position = _editorWindow.GetLocationForCaretPosition(caretPosition, out _, out _).RealPixelsToWpf();
            var viewHorizontalBounds = _editorWindow.WindowRect;
            // The bottom is Top plus Height, converted the same way as the caret position so both
            // are compared in one unit.
            var bottomOfViewport = new System.Drawing.Point(0, (viewHorizontalBounds.Top + viewHorizontalBounds.Height)).RealPixelsToWpf().Y;
            var topOfViewport = new System.Drawing.Point(0, viewHorizontalBounds.Top).RealPixelsToWpf().Y;

            // Example: top 100 and bottom 600 give an allowed Y range of 100 to 565. A caret at Y
            // 570 marks the issue as out of bounds.
            if (position.Y > bottomOfViewport - c_IssuePopupYOffset || position.Y < topOfViewport)
                IsIssueWithinScreenBounds = false;
            else
                IsIssueWithinScreenBounds = true;

            // The caret's X is replaced by the editor's left edge, so the popup sits at the left
            // of the editor on the caret's row.
            position.X = new System.Drawing.Point(viewHorizontalBounds.Left, 0).RealPixelsToWpf().X;
            return position;
        }
    }
}
