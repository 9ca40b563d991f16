using System.Collections.Generic;

namespace ZalriLio.Compare.CommonUI.Shared.Services.Progress
{
    /// <summary>The state of a staged job as the progress dialog shows it: its stages and the bar.</summary>
    public class ProgressDialogProgressInfo
    {
        public ProgressDialogProgressInfo(string title, int completed, int total, IEnumerable<ProgressDialogSubTaskInfo> subTasks)
        {
            Title = title;
            Completed = completed;
            Total = total;
            SubTasks = subTasks;
        }

        public string Title { get; }

        public int Completed { get; }

        public int Total { get; }

        public IEnumerable<ProgressDialogSubTaskInfo> SubTasks { get; }
    }

    /// <summary>One stage: its name, what it is doing now, and whether it runs, finished or failed.</summary>
    public class ProgressDialogSubTaskInfo
    {
        public ProgressDialogSubTaskInfo(string mainTask, string subTask, bool isRunning, bool isCompleted, bool failed)
        {
            MainTask = mainTask;
            SubTask = subTask;
            IsRunning = isRunning;
            IsCompleted = isCompleted;
            Failed = failed;
        }

        public string MainTask { get; }

        public string SubTask { get; }

        public bool IsRunning { get; }

        public bool IsCompleted { get; }

        public bool Failed { get; }
    }
}
