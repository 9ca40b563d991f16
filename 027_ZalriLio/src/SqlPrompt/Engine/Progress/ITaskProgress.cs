using System;

namespace ZalriLio.SqlPrompt.Engine.Progress
{
    /// <summary>
    /// Read-only view of one task's progress. Listeners re-read these properties when Updated is
    /// raised.
    /// </summary>
    public interface ITaskProgress
    {
        /// <summary>
        /// A user friendly name given to the task (displayed in lists etc.)
        /// </summary>
        string Title { get; }

        /// <summary>
        /// The task can send a series of event updates to show progress
        /// </summary>
        event EventHandler Updated;

        /// <summary>
        /// The current status of the task
        /// </summary>
        TaskStatus Status { get; }

        /// <summary>
        /// Percentage done of this task (0-1)
        /// </summary>
        float PercentProgress { get; }

        /// <summary>
        /// The relative importance of this task, compared to others. Eg a 1/10th size
        /// database might have a weight of 0.01, while IScriptGenerator tasks has a weight of 0. 
        /// If all the weights are equal then they are considered to have equal importance.
        /// </summary>
        float Weight { get; }

        /// <summary>
        /// Information about what the task is doing
        /// </summary>
        string Message { get; }
    }

    /// <summary>
    /// Members have implicit values counting from 0. Queued is therefore the default, and inserting
    /// a member renumbers every member after it.
    /// </summary>
    public enum TaskStatus
    {
        /// <summary>
        /// Haven't tried to cancel, or started running
        /// </summary>
        Queued,

        /// <summary>
        /// Been started and working
        /// </summary>
        Running,

        /// <summary>
        /// Finished. PercentDone should = 100
        /// </summary>
        Succeeded,

        /// <summary>
        /// Completed Message is set with how it failed
        /// </summary>
        Failed,

        FinishedWithWarning,

        /// <summary>
        /// In the process of cancelling. 
        /// </summary>
        Cancelling,

        /// <summary>
        /// Finished. Work should immediately stop.
        /// </summary>
        Cancelled,

        /// <summary>
        /// A task for which DependsOn decided shouldn't be run
        /// </summary>
        Skipped,

        /// <summary>
        /// A task that DependsOn determined wasn't needed
        /// </summary>
        WillNotBeDone
    }

}
