using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Engine.Progress
{
    /// <summary>
    /// Flags: values can combine; the value 4 is left unused.
    /// </summary>
    [Flags]
    public enum RunResults
    {
        None = 0,
        Failed = 1,
        Cancelled = 2,
        Finished = 8,
        Run = 16,
        /// <summary>
        /// The refactoring callers' name for a run that went to its end (the engine's runners return
        /// Run | Finished); 4 stays unused.
        /// </summary>
        Success = Finished
    }

    /// <summary>
    /// Run returns the combined outcome of the tasks listed by GetTasks.
    /// </summary>
    public interface ITaskRunner
    {
        List<ITaskProgress> GetTasks();
        RunResults Run();
        void Cancel();
    }
}
