/*
 * Lets the user pick a directory and fix options, then hands a bulk analysis run to a separate
 * list-of-issues pane. Pressing Analyze closes the dialog and builds the pane's view model. It
 * also creates a BulkAnalyzer whose callbacks write progress into that model, wires the pane's
 * commands, shows the pane and starts the first run. Each run executes Analyze on a pool task and,
 * once awaited, replaces the model's issue list. The cancel and refresh commands share one
 * cancellation source variable, which refresh replaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.IssueNavigation;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Analysis.AutoFixes;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;
using ZalriLio.SqlPrompt.Core.IO.Storage;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.CodeAnalysis
{
	public partial class CodeAnalysisWindow : Form
	{
		private readonly IListOfIssuesProvider _listOfIssuesProvider;
		private readonly IIssueNavigator _issueNavigator;
		private readonly IDirectory _directory;
		private readonly IFile _file;
		private readonly FileAutoFixer _fileAutoFixer;
		private readonly ILicence _licence;
		private readonly IUsageReporter _usageReporter;

		public CodeAnalysisWindow(IListOfIssuesProvider listOfIssuesProvider,
								IServiceSource serviceSource,
								IDirectory directory,
								IFile file,
								FileAutoFixer fileAutoFixer,
								ILicence licence)
		{
			_listOfIssuesProvider = listOfIssuesProvider;
			_issueNavigator = new BulkAnalysisIssueNavigator(serviceSource);
			_directory = directory;
			_file = file;
			_fileAutoFixer = fileAutoFixer;
			_licence = licence;
			InitializeComponent();
			_usageReporter = UsageReportingService.GetUsageReporter(true);
			_usageReporter.ReportFeatureUsage("bulkaction.codeanalysis.opened", new PayloadItem("toolbelt.essentials.feature", true));
		}

		private void OnDirectoryBrowseButtonClicked(object sender, EventArgs e)
		{
			using (var folderBrowserDialog = new Ookii.Dialogs.VistaFolderBrowserDialog { UseDescriptionForTitle = true, Description = "Select a folder to analyze", ShowNewFolderButton = false })
			{
				if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					directoryTextbox.Text = folderBrowserDialog.SelectedPath;
				}
			}
		}

		private void OnDirectoryTextBoxChanged(object sender, EventArgs e)
		{
			var path = directoryTextbox.Text;
			// Analysis can start only for a non-empty path naming an existing directory; the
			// button starts out disabled.
			startAnalysisButton.Enabled = !string.IsNullOrEmpty(path) && System.IO.Directory.Exists(path);
		}

		private void OnStartAnalysisButtonClicked(object sender, EventArgs e)
		{
			Close();
			var viewModel = new ListOfIssuesViewModel() { Path = directoryTextbox.Text };
			var ruleCodeAnalysisService = new RuleCodeAnalysisService(ZalriLio.SqlPrompt.Core.IO.Storage.CodeAnalysis.GetCodeAnalysisSettingsPath(), true);
			// The callbacks ignore the error argument, so a failed file shows the same Complete
			// message as a successful one.
			var analyzer = new BulkAnalyzer(ruleCodeAnalysisService, _usageReporter, _directory, _file, _fileAutoFixer)
			{
				OnAnalyzeStart = (int percentComplete, string fileName) => OnProgress(viewModel, percentComplete, "Analyzing " + fileName + "..."),
				OnFixStart = (int percentComplete, string fileName) => OnProgress(viewModel, percentComplete, "Fixing " + fileName + "..."),
				OnAnalyzeEnd = (int percentComplete, string fileName, string _) => OnProgress(viewModel, percentComplete, "Analyzing " + fileName + "... Complete")
			};

			// Both command lambdas capture this variable, so after a refresh assigns a new source,
			// cancel stops the newest run.
			var cancellationTokenSource = new CancellationTokenSource();

			viewModel.CancelCommand = new RelayCommand(() => {
				cancellationTokenSource.Cancel();

				// User cancelled so wipe the current issues list because it's possibly stale/incomplete.
				// They chose to cancel so they already know the results are incomplete.
				viewModel.Issues = new List<AnalysisIssueViewModel>();
				viewModel.BulkRefreshing = false;
			});

			viewModel.RefreshCommand = new RelayCommand(() => {
				cancellationTokenSource = new CancellationTokenSource();
				RefreshIssues(viewModel, analyzer, cancellationTokenSource.Token);
			});

			// Export is enabled only while the model holds at least one issue.
			viewModel.ExportCommand = new RelayCommand(
				() => new CsvExporter(_licence).Export(viewModel.Issues.Select(i => i.Issue), true),
				() => viewModel.Issues.Any()
			);

			viewModel.OpenFileCommand = new RelayCommand<IAnalysisIssue>(_issueNavigator.Navigate);

			_listOfIssuesProvider.ShowListOfIssuesPane(viewModel);
			// The first run uses the original token, and later runs get fresh tokens from the
			// refresh command.
			RefreshIssues(viewModel, analyzer, cancellationTokenSource.Token);
		}

		private static void OnProgress(ListOfIssuesViewModel viewModel, int percentComplete, string message)
		{
			viewModel.RefreshProgress = percentComplete;
			viewModel.RefreshMessage = message;
		}

		/// <summary>
		/// Inputs are read from the controls at the start of each run, so a refresh uses whatever
		/// values they hold then.
		/// </summary>
		private async void RefreshIssues(ListOfIssuesViewModel viewModel, BulkAnalyzer analyzer, CancellationToken cancellationToken)
		{
			viewModel.BulkRefreshing = true;
			var path = directoryTextbox.Text;
			var applyFixes = ApplyFixesCheckbox.Checked;
			var createBackups = CreateBackupsCheckbox.Checked;
			// Runs on the default scheduler, so Analyze and its progress callbacks execute on a
			// pool thread. If the token is already cancelled, the task never starts and awaiting
			// it throws into the catch below.
			var analysisTask = Task<IEnumerable<IAnalysisIssue>>.Factory.StartNew(() =>
			{
				var issueFactory = new AnalysisIssueWithAutoFixFactory();
				var (cancelled, results) = analyzer.Analyze(path, applyFixes, createBackups, cancellationToken);

				if (!cancelled)
				{
					// Flattens per-file results into one list, tagging each issue with its file
					// path, so files with 3 and 0 issues give 3 entries.
					return results.Select(r => (r.Path, r.Result.Issues))
						.Select(x => x.Issues.Select(issue => issueFactory.Create(issue, x.Path)))
						.SelectMany(x => x)
						.ToList();
				}
				else
				{
					return Enumerable.Empty<IAnalysisIssue>();
				}
			}, cancellationToken, TaskCreationOptions.None, TaskScheduler.Default);

			try
			{
				var issues = await analysisTask;
				viewModel.Issues = issues.Select(i => new AnalysisIssueViewModel(i)).ToList();
				viewModel.IssueGroupingType = IssueGroupingType.Path;
			}
			catch (Exception ex)
			{
				// Any failure, including a cancelled task, empties the list and shows the
				// exception message in place of progress.
				viewModel.Issues = new List<AnalysisIssueViewModel>();
				viewModel.RefreshMessage = ex.Message;
			}
			// Reached on success and failure alike, so the pane always leaves its refreshing
			// state.
			viewModel.BulkRefreshing = false;
		}

		private void OnApplyFixesCheckboxChanged(object sender, EventArgs e)
		{
			// Backups apply only to fixed files, so this option is enabled only while fixing is
			// chosen.
			CreateBackupsCheckbox.Enabled = ApplyFixesCheckbox.Checked;
		}
	}
}
