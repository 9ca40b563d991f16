/*
 * Creates the issue details tool window around a supplied view and drives that view's model.
 * Showing an issue can bring the pane forward before the issue is handed to the view model. Rule
 * enable and disable changes raised by the code analysis controller are forwarded to the same view
 * model.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract.Extensions;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ToolWindowPanes
{
    public class IssueDetailsProvider
    {
        private static readonly Guid s_CodeAnalysisIssueDetailsPaneGuid = new Guid("C8B3F4CD-CD2C-4536-A19A-6581A9747828");
        
        private readonly IToolWindow _toolWindow;
        private readonly IssueDetailsViewModel _viewModel;

        public IssueDetailsProvider(IToolWindowAddinService toolWindowService, ICodeAnalysisController codeAnalysisController, IssueDetailsView issueDetailView)
        {
            _toolWindow = toolWindowService.Create(issueDetailView, "Issue details", s_CodeAnalysisIssueDetailsPaneGuid, true);
            // The view must already have an IssueDetailsViewModel as its DataContext, or this cast
            // throws.
            _viewModel = (IssueDetailsViewModel)issueDetailView.DataContext;
            // Lets the view model close its own pane without holding a reference to the tool
            // window.
            _viewModel.Hide = () => _toolWindow.Deactivate();
            
            codeAnalysisController.CodeAnalysisSettingsChanged += RefreshCodeAnalysis;
        }
        
        private void RefreshCodeAnalysis(object sender, EventArgs args)
        {
            // Only RulesSettingsChanged arguments are handled, and other settings-changed events
            // are ignored.
            if (args is RulesSettingsChanged rulesSettingChanged)
            {
                _viewModel.ToggleRuleEnabled(rulesSettingChanged);
            }
        }
        
        public void ShowIssueDetailsPane(IAnalysisIssue issue, bool triggerPanePopup)
        {
            // Activation happens before SetIssue, so when the flag is false the issue is still
            // loaded but the pane is not raised.
            if (triggerPanePopup) _toolWindow.Activate(true);
            _viewModel.SetIssue(issue);
        }

        public IEditorWindow EditorWindow
        {
            get => _viewModel.EditorWindow;
            set => _viewModel.EditorWindow = value;
        }
    }
}
