// ZalriLio.Legacy.ProgressTasks: the task executor under the names its callers use; the work is
// ZalriLio.Shared.Utils.ProgressTasks.SimpleProgressTaskExecutor's.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SharedTasks = global::ZalriLio.Shared.Utils.ProgressTasks;
using SharedUtils = global::ZalriLio.Shared.Utils;

namespace ZalriLio.Legacy.ProgressTasks
{
    /// <summary>
    /// Runs legacy progress tasks on the Shared.Utils executor's worker thread, and reports its
    /// state, result and events under the legacy names.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SimpleProgressTaskExecutor : SharedTasks.SimpleProgressTaskExecutor, IProgressTaskExecutor
    {
        public void SetTasks(IList<ProgressTask> tasks)
        {
            base.SetTasks(new List<SharedTasks.ProgressTask>(tasks));
        }

        public new ProgressExecResult Run()
        {
            return (ProgressExecResult)base.Run();
        }

        public new ProgressExecState StateOfTasks
        {
            get { return (ProgressExecState)base.StateOfTasks; }
        }

        public new event WorkerThreadExceptionEvent WorkerThreadExceptionEvent;

        public new event WorkerThreadFinishedEvent WorkerThreadFinishedEvent;

        /// <summary>
        /// Legacy subscribers are called first, like the executor's own ones, and a handled mark
        /// they set keeps the exception from being logged.
        /// </summary>
        protected override void OnWorkerThreadException(object source, SharedTasks.WorkerThreadExceptionEventArgs eventArgs)
        {
            WorkerThreadExceptionEvent handler = WorkerThreadExceptionEvent;
            if (handler != null)
            {
                WorkerThreadExceptionEventArgs legacyArgs = new WorkerThreadExceptionEventArgs(eventArgs.Task as ProgressTask, eventArgs.WorkerException);
                try
                {
                    handler(source, legacyArgs);
                }
                catch (Exception)
                {
                }
                eventArgs.HasBeenHandled |= legacyArgs.HasBeenHandled;
            }
            base.OnWorkerThreadException(source, eventArgs);
        }

        protected override void OnWorkerThreadFinished(object source, SharedTasks.WorkerThreadFinishedEventArgs eventArgs)
        {
            WorkerThreadFinishedEvent handler = WorkerThreadFinishedEvent;
            if (handler != null)
            {
                try
                {
                    handler(source, new WorkerThreadFinishedEventArgs((ProgressExecState)eventArgs.TasksState));
                }
                catch (Exception)
                {
                }
            }
            base.OnWorkerThreadFinished(source, eventArgs);
        }

        protected override void TaskUpdateProgressBarPrivate(object sender, SharedUtils.StatusEventArgs e)
        {
            TaskUpdateProgressBarPrivate(sender, StatusEventArgs.From(e));
        }

        /// <summary>
        /// The progress report as legacy subclasses override it.
        /// </summary>
        protected virtual void TaskUpdateProgressBarPrivate(object sender, StatusEventArgs e)
        {
            base.TaskUpdateProgressBarPrivate(sender, e);
        }
    }
}
