using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Progress
{
    public interface ITaskRunner
    {
        ICollection<ITaskProgress> GetTasks();

        RunResults Run();

        /// <summary>
        /// Ask for the running of this set of tasks to be cancelled
        /// </summary>
        void Cancel();
    }

    /// <summary>
    /// A result may combine bits, for example Run | Finished = 24.
    /// </summary>
    [Flags]
    public enum RunResults
    {
        None = 0,
        Failed = 1,
        Cancelled = 2,
        Finished = 8,
        Run = 16,
    }

}
