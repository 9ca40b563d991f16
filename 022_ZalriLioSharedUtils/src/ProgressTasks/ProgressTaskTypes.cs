using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.ProgressTasks
{
    /// <summary>
    /// The work of a <see cref="ProgressTask"/>; it reports through the task's cancellable.
    /// </summary>
    public delegate void ProgressTaskMethod();

    /// <summary>
    /// Raised when a task running on the worker thread throws.
    /// </summary>
    public delegate void WorkerThreadExceptionEvent(object sender, WorkerThreadExceptionEventArgs eventArgs);

    /// <summary>
    /// Raised when the worker thread has run all its tasks, or stopped.
    /// </summary>
    public delegate void WorkerThreadFinishedEvent(object sender, WorkerThreadFinishedEventArgs eventArgs);

    /// <summary>
    /// State of one progress task.
    /// </summary>
    public enum PROGRESS_TASK_ITEM
    {
        INITIALIZED,
        RUNNING,
        CANCELLED,
        ABORTED,
        FINISHED_OK
    }

    /// <summary>
    /// State of an executor's run of its tasks.
    /// </summary>
    public enum ProgressExecState
    {
        Idle,
        Waiting,
        Running,
        Cancelling,
        Cancelled,
        Aborted,
        Finished
    }

    /// <summary>
    /// How a blocking run of the tasks ended; Unknown when the run did not block.
    /// </summary>
    public enum ProgressExecResult
    {
        Unknown,
        Completed,
        Cancelled,
        Aborted
    }

    /// <summary>
    /// Runs a list of progress tasks on a worker thread.
    /// </summary>
    public interface IProgressTaskExecutor
    {
        void SetTasks(IList<ProgressTask> tasks);
        ProgressExecResult Run();
        bool CancelOperation();
        bool BlockOnRun { get; set; }
        ProgressExecState StateOfTasks { get; }
        event WorkerThreadExceptionEvent WorkerThreadExceptionEvent;
        event WorkerThreadFinishedEvent WorkerThreadFinishedEvent;
    }
}
