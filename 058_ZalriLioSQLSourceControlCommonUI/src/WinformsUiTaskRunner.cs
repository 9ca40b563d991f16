/*
 * Runs cancellable operations behind a WinForms progress UI supplied by the UI factory. Each
 * RunTask overload turns its input into a list of progress tasks, wrapping each operation so its
 * actions run through Reporter. All but the single-operation overload append a final task named
 * with the completion string. Every list is then handed to the factory with the fixed product
 * icon, logger, UI options and link router. The constructor also registers a link action that
 * writes a failed synchronization script to a temporary file and opens it in a new tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class WinformsUiTaskRunner : IUiTaskRunner
    {
        private readonly IUIFactory m_UIFactory;
        private static readonly Icon s_ProductIcon = UiArtwork.ProductIcon16x16;
        private static readonly ILogger s_Logger = LogManager.GetLogger<WinformsUiTaskRunner>();

        private readonly UIOptions m_UiOptions;
        private readonly LinkActionRouter m_LinkActionRouter;
        private readonly IView m_View;

        public WinformsUiTaskRunner(IUIFactory uiFactory, UIOptions uiOptions, LinkActionRouter linkActionRouter, IView view)
        {
            if (uiFactory == null)
                throw new ArgumentNullException(nameof(uiFactory));
            if (uiOptions == null)
                throw new ArgumentNullException(nameof(uiOptions));
            if (linkActionRouter == null)
                throw new ArgumentNullException(nameof(linkActionRouter));
            if (view == null)
                throw new ArgumentNullException(nameof(view));

            m_UIFactory = uiFactory;
            m_UiOptions = uiOptions;
            m_LinkActionRouter = linkActionRouter;
            m_View = view;

            // The handler casts its argument to CannotExecuteSynchronizationScriptException, so
            // this action must be raised with that exception as its payload.
            m_LinkActionRouter.RegisterAction("EditSynchronizationScript", EditSynchronizationScript);
        }

        public DialogResult RunTask(IMultiStepCancellableOperation operations, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage)
        {
            IList<ProgressTask> tasks = GetTasks(operations);
            return RunTasks(tasks, titleRunning, titleSuccess, titleCancelling, titleCancelled, titleAborted, errorLogMessage);
        }

        /// <summary>
        /// Unlike the other two overloads, this one discards the dialog result.
        /// </summary>
        public void RunTask(ICancellableOperation operation, ProgressTaskMethod completeTask, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage)
        {
            IList<ProgressTask> tasks = GetTasks(operation, completeTask);
            RunTasks(tasks, titleRunning, titleSuccess, titleCancelling, titleCancelled, titleAborted, errorLogMessage);
        }

        public DialogResult RunTask(ICancellableOperation operation, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage)
        {
            var tasks = new List<ProgressTask> { WrapOperationAsTask(operation) };
            return RunTasks(tasks, titleRunning, titleSuccess, titleCancelling, titleCancelled, titleAborted, errorLogMessage);
        }

        private DialogResult RunTasks(IList<ProgressTask> tasks, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage)
        {
            return m_UIFactory.RunTasksWithUI(tasks, titleRunning, titleSuccess, titleCancelling, titleCancelled, titleAborted, errorLogMessage, s_ProductIcon, s_Logger, m_UiOptions, m_LinkActionRouter);
        }

        private static IList<ProgressTask> GetTasks(IMultiStepCancellableOperation operations)
        {
            var tasks = operations.Operations.Select(WrapOperationAsTask).ToList();
            // The closing task has only a name and no work, so it just marks completion in the
            // list; three operations give four tasks.
            var progressCompleteTask = new ProgressTask
            {
                TaskName = UiStrings.ProgressTaskComplete
            };
            tasks.Add(progressCompleteTask);

            return tasks;
        }

        private static IList<ProgressTask> GetTasks(ICancellableOperation operation, ProgressTaskMethod completeTask)
        {
            var tasks = new List<ProgressTask>();

            var mainTask = WrapOperationAsTask(operation);
            tasks.Add(mainTask);

            // With no completion callback the closing task is empty; otherwise it is built from
            // completeTask and the operation, and it is named the same either way.
            ProgressTask progressCompleteTask = completeTask == null
                ? new ProgressTask()
                : new ProgressTask(completeTask, operation);
            progressCompleteTask.TaskName = UiStrings.ProgressTaskComplete;
            tasks.Add(progressCompleteTask);

            return tasks;
        }

        private static ProgressTask WrapOperationAsTask(ICancellableOperation operation) =>
            operation.WrapAsProgressTask(action => Reporter.DoWithObviousExceptionsRethrowAll(action));
             
        private void EditSynchronizationScript(object obj)
        {
            var exception = (CannotExecuteSynchronizationScriptException)obj;
            // We create a temporary file to pass to m_View.OpenNewTab(), and immediately delete the file after
            // it's done. We need to create an actual file (even an empty one), as OpenNewTab() requires a
            // physical file.
            string file = Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".sql";
            string path = Path.Combine(Path.GetTempPath(), file);
            string comment = LongExceptionExplainer.GetExceptionScriptComment(exception);
            try
            {
                // The writer is disposed before OpenNewTab, so the content is flushed and the file
                // handle released before the tab reads it.
                using (var writer = new StreamWriter(path))
                {
                    // The explanatory comment goes first, and the exception then appends its own
                    // SQL script after it.
                    writer.WriteLine(comment);
                    exception.AppendSqlScript(writer);
                }

                m_View.OpenNewTab(path);
            }
            finally
            {
                // The delete sits in finally, so the temporary file is removed whether writing or
                // opening the tab succeeds or throws.
                File.Delete(path);
            }
        }
    }
}
