// ZalriLio.Legacy.ProgressTasks: the progress-task model under the name its callers use, written from
// ZalriLio.Shared.Utils(.ProgressTasks) in this part.
using System.Collections.Generic;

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
    /// State of one progress task, as shown by the task list controls.
    /// </summary>
    public enum PROGRESS_TASK_ITEM
    {
        PROGRESS_TASK_NOT_STARTED,
        IDLE,
        EXECUTING,
        CANCELLED,
        ABORTED,
        FINISHED
    }

    /// <summary>
    /// State of an executor's run. Cancelled and ErroredCancelling are on the way to a final
    /// state; FinishedSuccessfully, FinishedCanceled and Errored are final.
    /// </summary>
    public enum ProgressExecState
    {
        Idle,
        WorkerThreadStarting,
        WorkerThreadRunning,
        Cancelled,
        ErroredCancelling,
        FinishedCanceled,
        Errored,
        FinishedSuccessfully
    }

    /// <summary>
    /// How a run of the tasks ended; Unknown when the run did not block.
    /// </summary>
    public enum ProgressExecResult
    {
        Unknown,
        OK,
        /// <summary>The same result as OK.</summary>
        Success = OK,
        Cancel,
        Error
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
}
