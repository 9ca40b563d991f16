/*
 * Defines a unit of tracked work made of steps, a shared Values dictionary, an executor delegate
 * and retry settings. StepCreated announces new steps added through AddStep. Status changes on the
 * task surface through StatusChanged, and status changes on its steps surface through
 * StepStatusChanged.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Progress
{
    /// <summary>
    /// Chosen separately for a step's completion and for its failure: move to the next step, fail
    /// the task, or complete it.
    /// </summary>
    public enum ExecutorAction
    {
        NextStep,
        FailTask,
        CompleteTask
    }

    public delegate void StepDelegate(ITaskStep step);
    public delegate void StatusChangedEventHandler(object sender, StatusChangedEventArgs e);
    public delegate void TaskDelegate(ITask task);
    public delegate void RetryDelegate();

    public interface ITask
    {
        string Description { get; set; }
        IEnumerable<ITaskStep> Steps { get; }
        IDictionary<string, object> Values { get; }
        TaskDelegate Executor { get; set; }
        bool CanRetry { get; set; }
        RetryDelegate RetryDelegate { get; set; }
        bool IsPassive { get; set; }
        bool IsForeground { get; set; }
        TaskStatus Status { get; set; }
        int ExecutionCount { get; set; }
        string ShortDescription { get; set; }

        event StepDelegate StepCreated;
        event StatusChangedEventHandler StepStatusChanged;
        event StatusChangedEventHandler StatusChanged;

        ITaskStep AddStep(string description, StepDelegate executor);
        ITaskStep AddStep(string description);
    }
}
