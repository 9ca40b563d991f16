/*
 * Formats every open editor document in one background pass and reports progress and errors in a
 * progress pane. DoAction wires the formatter's start, end and error callbacks to a shared view
 * model and shows the pane. It then wraps each open document as a script, records a usage event,
 * and builds refactoring steps from the active style and options before handing off to Format.
 * Format runs the formatter on a task, and the pane's cancel command signals the same token source
 * that task received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriLio.SQLPrompt.CommonUI.BulkActions.Format;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Formatting.Bulk;
using ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings;
using ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings.Scripts;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SqlPrompt.Options.Layout;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public sealed class BulkFormatTabsCommand : DefaultCommandImpl
	{
		private readonly IUsageReporter _usageReporter;
		private readonly IDTEWrapper _dte;
		private readonly IBulkFormatter _formatter;
		private readonly IBulkFormatProgressProvider _progressProvider;
		private readonly IRefactoringStepsFactory _stepsFactory;
		private readonly Format.Engine.Styles.IActiveStyleTracker _activeStyleTracker;
		private readonly SqlPromptOptions _options;

		public BulkFormatTabsCommand(string name,
		                             string caption,
		                             IUsageReporter usageReporter,
		                             IDTEWrapper dte,
		                             IBulkFormatter formatter,
		                             IBulkFormatProgressProvider progressProvider,
		                             IRefactoringStepsFactory stepsFactory,
		                             Format.Engine.Styles.IActiveStyleTracker activeStyleTracker,
		                             SqlPromptOptions options)
			: base(name, caption, MenuIcons.None, "SQL::Ctrl+B, Ctrl+T")
		{
			_usageReporter = usageReporter;
			_dte = dte;
			_formatter = formatter;
			_progressProvider = progressProvider;
			_stepsFactory = stepsFactory;
			_activeStyleTracker = activeStyleTracker;
			_options = options;
		}

		public override CommandStatus Status
		{
			get
			{
				// The command is disabled while no documents are open, so a bulk run never starts
				// on an empty set; otherwise the base status applies.
				return _dte.AllDocuments().Any()
					       ? base.Status
					       : CommandStatus.VsCommandDisabled;
			}
		}

		protected override void DoAction()
		{
			// Each run gets its own token source, which is shared by the cancel command below and
			// the background task, so cancelling affects only this run.
			var cancellationTokenSource = new CancellationTokenSource();
			var viewModel = new ProgressToolWindowViewModel("");

			// The formatter holds one set of callbacks, so each run replaces the previous handlers
			// with ones bound to its new view model.
			_formatter.OnFormatStart = (percentComplete, tabName) => OnStartProgress(viewModel, percentComplete, tabName);
			_formatter.OnFormatEnd = (percentComplete, tabName) => OnEndProgress(viewModel, percentComplete, tabName);
			_formatter.OnFormatError =
				(document, errorMessage, errors) => OnError(viewModel, document, errorMessage, errors);
			// Opening an error row shows its error at position 0, 0.
			viewModel.OpenFileCommand =
				new RelayCommand<ErrorRowViewModel>(errorRowViewModel => errorRowViewModel.ShowError(0, 0));
			// Cancel clears the in-progress flag at once instead of waiting for the formatter to
			// return.
			viewModel.CancelCommand = new RelayCommand(() =>
				{
					cancellationTokenSource.Cancel();
					viewModel.FormattingInProgress = false;
				});

			_progressProvider.ShowProgressPane(viewModel);

			// This is a snapshot of the documents open now, so tabs opened later are not
			// formatted; its count is the usage payload.
			var documents = _dte.AllDocuments()
			                    .Select(d => new DocumentScript(d) as IScript)
			                    .ToList();

			_usageReporter.ReportFeatureUsage("bulkaction.formattabs.started", new PayloadItem("documents", documents.Count), new PayloadItem("toolbelt.essentials.feature", true));

			// Steps are built once from the current style and options, so option changes during
			// the run do not affect it.
			var steps = _stepsFactory
			            .Create(_activeStyleTracker.GetActiveStyle(), _options.Layout, _options.Engine.EncloseIdentifiersInSquareBrackets, _options.Engine.IncludeAsInAliasDefinition)
			            .ToList();

			Format(documents, steps, viewModel, cancellationTokenSource.Token);
		}

		/// <summary>
		/// Because this is async void, DoAction returns as soon as the task is queued. The token
		/// goes both to StartNew, which does not run the delegate if the token is already
		/// cancelled, and to the formatter.
		/// </summary>
		private async void Format(IList<IScript> documents,
		                          IList<IRefactorStep> steps,
		                          ProgressToolWindowViewModel viewModel,
		                          CancellationToken cancellationToken)
		{
			await
				System.Threading.Tasks.Task.Factory.StartNew(() =>
					{
						// The flag is set inside the task, so it turns true only once the work is
						// actually running.
						viewModel.FormattingInProgress = true;
						_formatter.Format(documents, steps, cancellationToken);
						viewModel.FormattingInProgress = false;
					}, cancellationToken);
		}

		private static void OnStartProgress(ProgressToolWindowViewModel viewModel, int percentComplete, string tabName)
		{
			// The formatter calls this before each tab; for example, 50 with tab Query1 sets the
			// bar to 50 and shows "Formatting Query1...".
			viewModel.FormatProgress = percentComplete;
			viewModel.ProgressMessage = "Formatting " + tabName + "...";
		}

		private static void OnEndProgress(ProgressToolWindowViewModel viewModel, int percentComplete, string tabName)
		{
			viewModel.FormatProgress = percentComplete;
			viewModel.ProgressMessage = "Formatting " + tabName + "... Complete";
		}

		private static void OnError(ProgressToolWindowViewModel viewModel,
		                            IScript script,
		                            string errorMessage,
		                            IEnumerable<RefactorError> errors)
		{
			// Rows are added through the WPF dispatcher with BeginInvoke, so the collection
			// changes on the UI thread and the formatter does not wait. A null error list adds one
			// row with the general message and no area. Otherwise one row is added per error,
			// using that error's own message and area; an empty list adds nothing.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					if (errors == null)
					{
						viewModel.Errors.Add(new ErrorRowViewModel(errorMessage, script, null));
					}
					else
					{
						foreach (RefactorError error in errors)
						{
							viewModel.Errors.Add(new ErrorRowViewModel(error.Message, script, error.Area));
						}
					}
				}));
		}
	}
}
