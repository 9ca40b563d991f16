// ZalriLio.Legacy.ProgressTasks: the names its callers use, over the progress-task model of
// ZalriLio.Shared.Utils(.ProgressTasks). Only the interfaces, delegates and enums they name stand
// here; the work is done by the Shared.Utils classes.
using System;
using System.Collections.Generic;
using SharedTasks = global::ZalriLio.Shared.Utils.ProgressTasks;
using SharedUtils = global::ZalriLio.Shared.Utils;

namespace ZalriLio.Legacy.ProgressTasks
{
    /// <summary>
    /// An operation that reports its status and can be asked to stop.
    /// </summary>
    public interface ICancellable
    {
        /// <summary>
        /// Settable rather than an event, so assigning it replaces any handler set before.
        /// </summary>
        StatusEventHandler Status { get; set; }
        void CancelOperation();
    }

    public delegate void StatusEventHandler(object sender, StatusEventArgs e);

    public delegate void ProgressTaskMethod();

    public delegate void WorkerThreadExceptionEvent(object sender, WorkerThreadExceptionEventArgs eventArgs);

    public delegate void WorkerThreadFinishedEvent(object sender, WorkerThreadFinishedEventArgs eventArgs);

    /// <summary>
    /// State of one progress task, under the names the task list controls use; each has the value
    /// of its Shared.Utils state. IDLE has none there and is never set by a task.
    /// </summary>
    public enum PROGRESS_TASK_ITEM
    {
        PROGRESS_TASK_NOT_STARTED = (int)SharedTasks.PROGRESS_TASK_ITEM.INITIALIZED,
        EXECUTING = (int)SharedTasks.PROGRESS_TASK_ITEM.RUNNING,
        CANCELLED = (int)SharedTasks.PROGRESS_TASK_ITEM.CANCELLED,
        ABORTED = (int)SharedTasks.PROGRESS_TASK_ITEM.ABORTED,
        FINISHED = (int)SharedTasks.PROGRESS_TASK_ITEM.FINISHED_OK,
        IDLE
    }

    /// <summary>
    /// State of an executor's run, with the value of its Shared.Utils state. Cancelled and
    /// ErroredCancelling are on the way to a final state; FinishedSuccessfully, FinishedCanceled
    /// and Errored are final. ErroredCancelling has no Shared.Utils state and is never set.
    /// </summary>
    public enum ProgressExecState
    {
        Idle = (int)SharedTasks.ProgressExecState.Idle,
        WorkerThreadStarting = (int)SharedTasks.ProgressExecState.Waiting,
        WorkerThreadRunning = (int)SharedTasks.ProgressExecState.Running,
        Cancelled = (int)SharedTasks.ProgressExecState.Cancelling,
        FinishedCanceled = (int)SharedTasks.ProgressExecState.Cancelled,
        Errored = (int)SharedTasks.ProgressExecState.Aborted,
        FinishedSuccessfully = (int)SharedTasks.ProgressExecState.Finished,
        ErroredCancelling
    }

    /// <summary>
    /// How a run of the tasks ended, with the value of its Shared.Utils result; Unknown when the
    /// run did not block.
    /// </summary>
    public enum ProgressExecResult
    {
        Unknown = (int)SharedTasks.ProgressExecResult.Unknown,
        OK = (int)SharedTasks.ProgressExecResult.Completed,
        /// <summary>The same result as OK.</summary>
        Success = OK,
        Cancel = (int)SharedTasks.ProgressExecResult.Cancelled,
        Error = (int)SharedTasks.ProgressExecResult.Aborted
    }

    /// <summary>
    /// Runs a list of progress tasks on a worker thread.
    /// </summary>
    public interface IProgressTaskExecutor
    {
        void SetTasks(IList<ProgressTask> tasks);
        ProgressExecResult Run();
        bool CancelOperation();
        ProgressExecState StateOfTasks { get; }
        event WorkerThreadExceptionEvent WorkerThreadExceptionEvent;
        event WorkerThreadFinishedEvent WorkerThreadFinishedEvent;
    }

    /// <summary>
    /// A list of progress tasks.
    /// </summary>
    [Obsolete("Please use List<ProgressTask>")]
    public class ProgressTasks : List<ProgressTask>
    {
    }

    public class StatusEventArgs : SharedUtils.StatusEventArgs
    {
        public StatusEventArgs(string message) : base(message) { }

        public StatusEventArgs(int percentage) : base(percentage) { }

        public StatusEventArgs(string message, int percentage) : base(message, percentage) { }

        internal static StatusEventArgs From(SharedUtils.StatusEventArgs e)
        {
            return e as StatusEventArgs ?? new StatusEventArgs(e.Message, e.Percentage);
        }
    }

    public class WorkerThreadExceptionEventArgs : SharedTasks.WorkerThreadExceptionEventArgs
    {
        public WorkerThreadExceptionEventArgs(ProgressTask task, Exception exception) : base(task, exception) { }

        public new ProgressTask Task
        {
            get { return base.Task as ProgressTask; }
        }
    }

    public class WorkerThreadFinishedEventArgs : SharedTasks.WorkerThreadFinishedEventArgs
    {
        public WorkerThreadFinishedEventArgs(ProgressExecState taskState) : base((SharedTasks.ProgressExecState)taskState) { }

        public new ProgressExecState TasksState
        {
            get { return (ProgressExecState)base.TasksState; }
        }
    }

    /// <summary>
    /// A legacy cancellable as the Shared.Utils one the task classes work with. A handler set on
    /// it is set on the legacy object, and a handler the legacy object holds is read back from it;
    /// reports made from here carry the legacy object as sender.
    /// </summary>
    internal sealed class CancellableBridge : SharedUtils.ICancellable
    {
        private readonly ICancellable m_Legacy;
        private SharedUtils.StatusEventHandler m_Status;
        private StatusEventHandler m_Set;

        private CancellableBridge(ICancellable legacy)
        {
            m_Legacy = legacy;
        }

        internal static SharedUtils.ICancellable For(ICancellable legacy)
        {
            return legacy == null ? null : legacy as SharedUtils.ICancellable ?? new CancellableBridge(legacy);
        }

        public SharedUtils.StatusEventHandler Status
        {
            get
            {
                StatusEventHandler current = m_Legacy.Status;
                if (current == null || current == m_Set)
                    return current == null ? null : m_Status;
                return (sender, e) => current(sender == this ? m_Legacy : sender, StatusEventArgs.From(e));
            }
            set
            {
                m_Status = value;
                m_Set = value == null ? null : new StatusEventHandler(value.Invoke);
                m_Legacy.Status = m_Set;
            }
        }

        public void CancelOperation()
        {
            m_Legacy.CancelOperation();
        }
    }
}
