/*
 * Exports the results grid's current selection to an Excel file on a background task, shows a
 * modal progress dialog meanwhile, and opens the file when writing finishes. Execute hooks three
 * handlers onto the shared ExcelWriter's progress events, starts the task, and blocks on the
 * dialog. It unhooks the handlers in finally, so repeated runs don't stack them. The writer can
 * raise events off the UI thread, so each Do* handler re-posts itself through
 * UIInvoker.BeginInvoke before touching the view model or dialog. A cancelled run disposes the
 * file. Other task failures close the dialog and rethrow on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.CommonUI.ResultsGrid.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.ResultsGrid.Views;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Logging;

namespace ZalriLio.SQLPrompt.CommonUI.Excel
{
    public class OpenInExcelController
    {
        private static readonly ILog _logger = LogService.GetLogger();

        private static readonly IUsageReporter _usageReporter = UsageReportingService.GetUsageReporter(true);

        private readonly IDteAddinServices _dTeAddinServices;

        private readonly IResultsWindow _resultsWindow;

        private readonly ICapabilityUsagePersister _capabilityUsagePersister;

        private readonly ExcelWriter _excelWriter;

        public OpenInExcelController(
            IDteAddinServices dteAddinServices,
            IResultsWindow resultsWindow,
            ICapabilityUsagePersister capabilityUsagePersister)
        {
            _dTeAddinServices = dteAddinServices;
            _resultsWindow = resultsWindow;
            _capabilityUsagePersister = capabilityUsagePersister;
            _excelWriter = new ExcelWriter();
        }

        /// <summary>
        /// An empty selection returns false without asking the writer, and any exception while
        /// reading the selection is logged and also treated as invalid.
        /// </summary>
        public bool CurrentSelectionIsValid()
        {
            try
            {
                var resultsGridSelection = _resultsWindow.GetSelections().ToArray();

                return resultsGridSelection.Any()
                    && _excelWriter.HasValidSelection(resultsGridSelection);
            }
            catch (Exception e)
            {
                _logger.Debug(e, "Unable to get current selection.");
                return false;
            }
        }

        public void Execute()
        {
            _usageReporter.ReportProductUsage(ProductUsageEventType.ResultsGridAction);
            _usageReporter.ReportFeatureUsage("resultcommands.openinexcel.invoked");
            _capabilityUsagePersister.RecordUsage(Capability.ResultsGrid);

            // The view model gets the whole token source so the progress dialog can cancel. The
            // task only sees the token, which is passed on to the writer.
            var cts = new CancellationTokenSource();

            var viewModel = new OpenInExcelProgressViewModel(cts);
            var progressDialog = new OpenInExcelProgressDialog
            {
                DataContext = viewModel
            };

            var excelFile = new ExcelFile();

            // The lambdas are kept in locals so the finally block can remove the exact same
            // delegate instances it added.
            Action<long> scriptingStartedAction = totalRows => DoStartedAction(totalRows, viewModel);
            Action<int> currentRowFinishedAction = currentRowNumber => DoUpdateAction(currentRowNumber, viewModel);
            Action scriptingFinishedAction = () => DoFinishedAction(excelFile, progressDialog);

            _excelWriter.ScriptingStarted += scriptingStartedAction;
            _excelWriter.CurrentRowFinished += currentRowFinishedAction;
            _excelWriter.ScriptingFinished += scriptingFinishedAction;

            try
            {
                var currentResultsGridSelections = _resultsWindow.GetSelections().ToList();
                var exportTask = GetExcelExportTask(currentResultsGridSelections, excelFile, progressDialog, cts.Token);
                // The task must start before ShowDialog, because ShowDialog blocks this thread
                // until the dialog is closed by DoFinishedAction, DoFailedAction or the user.
                exportTask.Start();
                progressDialog.ShowDialog();
            }
            catch (IOException e)
            {
                ResultsGridActionDialogs.ShowIoErrorDialog(e);
                excelFile.Dispose();
            }
            finally
            {
                _excelWriter.ScriptingStarted -= scriptingStartedAction;
                _excelWriter.CurrentRowFinished -= currentRowFinishedAction;
                _excelWriter.ScriptingFinished -= scriptingFinishedAction;
            }
        }

        private Task GetExcelExportTask(
            IList<ResultsGridSelection> resultsGridSelections,
            ExcelFile excelFile, OpenInExcelProgressDialog progressDialog, CancellationToken token)
        {
            return new Task(() =>
            {
                try
                {
                    // FileMode.Create overwrites any existing file at the path. The using block
                    // closes the stream before the finished handler opens the file.
                    using (var fileStream = new FileStream(excelFile.FilePath, FileMode.Create))
                    {
                        _excelWriter.WriteSelectionAsExcel(resultsGridSelections, fileStream, token);
                    }
                }
                catch (Exception exception)
                {
                    // Cancellation shows up either as an OperationCanceledException or as a
                    // wrapper whose inner exception is ObjectDisposedException. Both count as a
                    // user cancel: the file is disposed and no error is raised.
                    if (exception.InnerException is ObjectDisposedException || exception is OperationCanceledException)
                    {
                        excelFile.Dispose();
                    }
                    else
                    {
                        DoFailedAction(exception, progressDialog);
                    }
                }
            });
        }

        private void DoStartedAction(long total, OpenInExcelProgressViewModel viewModel)
        {
            // When called from the writer's thread, this queues the same call on the UI thread and
            // returns. The re-entered call then finds InvokeRequired false and updates the view
            // model.
            if (_dTeAddinServices.UIInvoker.InvokeRequired)
            {
                _dTeAddinServices.UIInvoker.BeginInvoke(new Action(() => DoStartedAction(total, viewModel)), null);
                return;
            }
            viewModel.InitialiseCount(total);
        }

        private void DoUpdateAction(int currentRowNumber, OpenInExcelProgressViewModel viewModel)
        {
            if (_dTeAddinServices.UIInvoker.InvokeRequired)
            {
                _dTeAddinServices.UIInvoker.BeginInvoke(new Action(() => DoUpdateAction(currentRowNumber, viewModel)), null);
                return;
            }
            viewModel.UpdateCount(currentRowNumber);
        }

        private void DoFinishedAction(ExcelFile excelFile, OpenInExcelProgressDialog progressDialog)
        {
            if (_dTeAddinServices.UIInvoker.InvokeRequired)
            {
                _dTeAddinServices.UIInvoker.BeginInvoke(new Action(() => DoFinishedAction(excelFile, progressDialog)), null);
                return;
            }

            // The dialog is closed first so Execute's ShowDialog returns, and then the written
            // file is opened.
            progressDialog.Close();
            excelFile.Open();
        }

        private void DoFailedAction(Exception exception, OpenInExcelProgressDialog progressDialog)
        {
            if (_dTeAddinServices.UIInvoker.InvokeRequired)
            {
                _dTeAddinServices.UIInvoker.BeginInvoke(new Action(() => DoFailedAction(exception, progressDialog)), null);
                return;
            }

            progressDialog.Close();
            // The dialog is closed before the throw, so the modal wait in Execute ends. The
            // exception then surfaces on the UI thread instead of staying unobserved inside the
            // task.
            throw exception;
        }
    }
}
