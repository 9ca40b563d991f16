using System;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// One step's progress at a moment: its status, when it started and finished, and how far it
    /// has got (0 to 100) (written from the callers: the commit progress grid draws it and builds
    /// its tooltip from it).
    /// </summary>
    public sealed class ProgressState
    {
        public ProgressState(TaskStatus currentStatus, DateTime start, DateTime finish, int percentage)
        {
            CurrentStatus = currentStatus;
            Start = start;
            Finish = finish;
            Percentage = percentage;
        }

        public TaskStatus CurrentStatus { get; }

        public DateTime Start { get; }

        public DateTime Finish { get; }

        public int Percentage { get; }
    }
}
