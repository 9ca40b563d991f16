/*
 * Creates tasks, runs them through ExecuteTask or ExecuteTaskAsync, and tracks active and
 * foreground task counts. It is IDisposable, so its owner is expected to dispose it.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLBackup;

namespace ZalriLio.SQLBackup.Engine.Progress
{
    public interface ITaskManager : IDisposable
    {
        int ActiveTaskCount { get; }
        int ForegroundTaskCount { get; }
        IEnumerable<ITask> ActiveTasks { get; }
        event EventHandler ActiveTasksChanged;
        event TaskDelegate TaskCreated;

        ITask CreateTask(string description);
        ITask CreateTask(string description, TaskDelegate executor);
        void ExecuteTask(ITask task);
        void ExecuteTaskAsync(ITask task);
        string GetDisplayText(TaskStatus status);
    }
}
