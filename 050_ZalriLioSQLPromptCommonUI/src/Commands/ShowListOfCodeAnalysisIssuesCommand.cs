/*
 * Shows a pane listing the code analysis issues of the current editor's script. The command gives
 * its base class a callback that records usage, analyses the script and builds a
 * ListOfIssuesViewModel. That view model's refresh, export and open-file commands all work on the
 * same view model and editor. The analysis runs synchronously with no cancellation, both when the
 * pane first appears and on each refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.IssueNavigation;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.UI;
using Capability = ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities.Capability;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    class ShowListOfCodeAnalysisIssuesCommand : EditorWindowCommand
    {
        public ShowListOfCodeAnalysisIssuesCommand(string name,
                                                   string caption,
                                                   IListOfIssuesProvider provider,
                                                   IEditorWindowController editorWindowController,
                                                   ICapabilityUsagePersister capabilityUsagePersister,
                                                   ScriptAnalyser scriptAnalyser,
                                                   ILicence licence)
            : base(name,
                   caption,
                   (window, persister) => ShowCodeAnalysisIssues(provider, window, scriptAnalyser, persister, licence),
                   capabilityUsagePersister,
                   editorWindowController,
                   menuIcon: ZalriLio.SqlPrompt.Metadata.MenuIcons.DiligentlyUnknownIcon,
                   shortcut: "global::Ctrl+Shift+Y")
        {
        }

        public static void ShowCodeAnalysisIssues(IListOfIssuesProvider provider,
                                                  IEditorWindow editor,
                                                  ScriptAnalyser scriptAnalyser,
                                                  ICapabilityUsagePersister persister,
                                                  ILicence licence)
        {
            SendListOfIssuesOpenMetric(persister);

            // The navigator is bound to this editor, so opening an issue navigates within the
            // script the list was built from.
            var fileIssueNavigator = new SingleFileIssueNavigator(editor);
            var viewModel = new ListOfIssuesViewModel
            {
                Path = editor.ScriptName,
                Issues = AnalyseScriptAndGetViewModel(),
                IssueGroupingType = IssueGroupingType.None,
            };

            // Refresh replaces Issues on the same view model instance that was handed to the pane.
            viewModel.RefreshCommand = new RelayCommand(() => viewModel.Issues = AnalyseScriptAndGetViewModel());
            viewModel.ExportCommand = new RelayCommand(
                                          execute: () =>
                                          {
                                              var exporter = new CsvExporter(licence);
                                              // The export reads Issues when it runs, so it writes
                                              // the latest refreshed list, unwrapped back to the
                                              // underlying analysis issues.
                                              exporter.Export(from issue in viewModel.Issues
                                                              select issue.Issue, false);
                                          },
                                          canExecute: () => viewModel.Issues.Any());

            viewModel.OpenFileCommand = new RelayCommand<ZalriLio.SqlPrompt.Analysis.Engine.Issues.IAnalysisIssue>(fileIssueNavigator.Navigate);

            provider.ShowListOfIssuesPane(viewModel);

            // This return ends the method's statements; the local function below is still usable
            // above, because C# allows local functions to be declared after their use.
            return;

            IList<AnalysisIssueViewModel> AnalyseScriptAndGetViewModel()
            {
                // Passing CancellationToken.None means the analysis cannot be stopped from the
                // pane. Each issue returned by TryAnalyseScript is wrapped in its own
                // AnalysisIssueViewModel.
                return scriptAnalyser
                       .TryAnalyseScript(editor.ScriptProvider, editor.ScriptName, CancellationToken.None).Issues
                       .Select(i => new AnalysisIssueViewModel(i)).ToList();
            }
        }

        private static void SendListOfIssuesOpenMetric(ICapabilityUsagePersister persister)
        {
            // Reports the opening as a feature event tagged with its menu origin, then as a
            // product-level code analysis action, and finally records the capability with the
            // persister.
            var usageReporter = UsageReportingService.GetUsageReporter(true);
            usageReporter.ReportFeatureUsage("codeanalysis.listofissues.opened",
                new PayloadItem("origin_menu", "SQL Prompt Menu"));

            usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
            persister.RecordUsage(Capability.CodeAnalysis);
        }
    }
}
