/*
 * Hosts the issue details view in a tool window and keeps its view model in step with code
 * analysis settings. The constructor creates the window, takes the view model from the view's
 * DataContext, and gives the view model a callback that hides the window. It also subscribes to
 * settings changes so that enabled or disabled rules reach the view model. ShowIssueDetailsPane
 * hands an issue to the view model and can bring the window forward first.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ToolWindowPanes
{
    public class IssueDetailsProvider
    {
        private readonly IToolWindow _toolWindow;
        private readonly IssueDetailsViewModel _viewModel;

        public IssueDetailsProvider(IToolWindowAddinService toolWindowService, ICodeAnalysisController codeAnalysisController,
            IssueDetailsView issueDetailView)
        {
            _toolWindow = toolWindowService.Create(issueDetailView, "Issue details", _codeAnalysisIssueDetailsPaneGuid, true);
            // The view must already carry an IssueDetailsViewModel as its DataContext, or this
            // cast throws.
            _viewModel = (IssueDetailsViewModel)issueDetailView.DataContext;
            _viewModel.Hide = () => _toolWindow.Deactivate();
            codeAnalysisController.CodeAnalysisSettingsChanged += RefreshCodeAnalysis;
        }

        private void RefreshCodeAnalysis(object sender, EventArgs args)
        {
            // Only RulesSettingsChanged arguments are acted on, and any other event args are
            // ignored.
            if (args is RulesSettingsChanged rulesSettingsChanged)
            {
                _viewModel.ToggleRuleEnabled(rulesSettingsChanged);
            }
        }

        public void ShowIssueDetailsPane(IAnalysisIssue issue, bool triggerPanePopup)
        {
            // When the flag is false, the details are still updated but the window stays as it is.
            if (triggerPanePopup)
            {
                _toolWindow.Activate();
            }

            _viewModel.SetIssue(issue);
        }

        public IEditorWindow EditorWindow
        {
            get => _viewModel.EditorWindow;
            set => _viewModel.EditorWindow = value;
        }

        /// <summary>
        /// Because the field is static, it is set before any constructor passes it to Create, even
        /// though it is declared last.
        /// </summary>
        private static readonly Guid _codeAnalysisIssueDetailsPaneGuid = new Guid("C8B3F4CD-CD2C-4536-A19A-6581A9747828");
    }
}
