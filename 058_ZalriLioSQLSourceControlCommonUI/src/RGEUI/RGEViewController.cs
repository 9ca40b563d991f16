/*
 * Runs the steps of a multi-step cancellable operation in a progress dialog and reports how it
 * ended. The public RunTasks wraps each operation as a ProgressTask named by its DisplayName. The
 * private overload then configures a ProgressDialogEx with the caller's titles and the product
 * icon, runs it, and turns any worker-thread exception into DialogResult.Abort after logging it.
 * The logger and icon are set once in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.Resources.CommonUI.RGEUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.Shared.Controls;

namespace ZalriLio.SQLSourceControl.CommonUI.RGEUI
{
    internal static class RGEViewController
    {
        private static readonly ILogger s_Logger;
        private static readonly System.Drawing.Icon s_ProductIcon;

        internal static DialogResult RunTasks(IMultiStepCancellableOperation multiStepOperation,
            string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled,
            string titleAborted, string errorLogMessage)
        {
            IList<ProgressTask> tasks = new List<ProgressTask>();
            // Tasks are added in the order Operations yields them.
            foreach (ICancellableOperation op in multiStepOperation.Operations)
                tasks.Add(WrapOperationAsTask(op));

            return RunTasks(tasks, titleRunning, titleSuccess, titleCancelling, titleCancelled, titleAborted,
                errorLogMessage);
        }

        private static DialogResult RunTasks(IList<ProgressTask> tasks, string titleRunning, string titleSuccess,
            string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage)
        {
            // Set by the exception handler below and captured by that delegate, so the outcome can
            // be checked after RunTasks returns.
            Exception workerException = null;
            using (ProgressDialogEx progressDialog = new ProgressDialogEx())
            {
                progressDialog.Icon = s_ProductIcon;
                progressDialog.TitleRunning = titleRunning;
                progressDialog.TitleSuccess = titleSuccess;
                progressDialog.TitleCancelling = titleCancelling;
                progressDialog.TitleCancelled = titleCancelled;
                progressDialog.TitleAborted = titleAborted;
                progressDialog.HideMinimizeButton = true;
                progressDialog.AutoQuitDialogBox = true;
                progressDialog.WorkerThreadExceptionEvent += delegate(object sender, WorkerThreadExceptionEventArgs e)
                {
                    workerException = e.WorkerException;
                    s_Logger.Error(e.WorkerException, errorLogMessage);
                };
                progressDialog.MinTimeBeforeDialogIsShown = 0;
                progressDialog.SetTasks(tasks);

                DialogResult result = progressDialog.RunTasks();
                // A worker failure overrides whatever result the dialog returned, so callers see
                // Abort; the exception has already been logged with errorLogMessage.
                if (workerException != null)
                    result = DialogResult.Abort;
                return result;
            }
        }

        private static ProgressTask WrapOperationAsTask(ICancellableOperation operation)
        {
            // The operation is passed both as the work delegate, through Invoke, and as the second
            // ProgressTask argument.
            return new ProgressTask(operation.Invoke, operation)
            {
                TaskName = operation.DisplayName
            };
        }

        static RGEViewController()
        {
            s_Logger = LogManager.GetLogger(typeof (RGEViewController));
            s_ProductIcon = UiArtwork.ProductIcon16x16;
        }
    }
}
