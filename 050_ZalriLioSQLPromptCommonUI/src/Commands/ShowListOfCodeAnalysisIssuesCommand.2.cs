/*
 * Opens the code-analysis list-of-issues pane with the global Ctrl+Shift+Y shortcut. The command
 * reports feature and product usage, shows the pane, links it to the most recently active editor
 * window if there is one, and then refreshes the pane's view model when its refresh command allows
 * it.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.ProductUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    internal class ShowListOfCodeAnalysisIssuesCommand : DefaultCommandImpl
    {
        private readonly IListOfIssuesProvider _provider;
        private readonly IEditorWindowController _editorWindowController;

        public ShowListOfCodeAnalysisIssuesCommand(string name, string caption, IListOfIssuesProvider provider, IEditorWindowController editorWindowController)
            : base(name, caption, MenuIcons.None, "global::Ctrl+Shift+Y")
        {
            _provider = provider;
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            SendListOfIssuesOpenMetric();

            _provider.ShowListOfIssuesPane();

            // LastActiveEditorWindow is used rather than the current window, because focus may
            // already have moved to the pane that was just shown.
            var activeEditorWindow = _editorWindowController.LastActiveEditorWindow;
            // With no editor window, the link is skipped and the pane is still refreshed.
            activeEditorWindow?.CodeAnalysisUI.AssociateListOfIssuesWithScriptView(activeEditorWindow);

            // The CanExecute check keeps the command from calling Execute on a refresh that is not
            // available.
            if (_provider.ViewModel.RefreshCommand.CanExecute(null))
            {
                _provider.ViewModel.RefreshCommand.Execute(null);
            }
        }

        private void SendListOfIssuesOpenMetric()
        {
            var usageReporter = UsageReportingService.GetUsageReporter();
            var reportPayload = new Dictionary<string, object>
            {
                { "origin_menu", "SQL Prompt Menu" }
            };
            var listOfIssuesFeatureUsage = FeatureUsageEventTypeFactory.CodeAnalysisListOfIssuesOpened(reportPayload);

            usageReporter.ReportFeatureUsage(listOfIssuesFeatureUsage);
            usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }

        public override CommandStatus Status => base.Status | CommandStatus.Disabled;
    }
}
