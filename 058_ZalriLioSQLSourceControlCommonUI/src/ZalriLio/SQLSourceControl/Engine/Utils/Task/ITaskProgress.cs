using System;
using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// The progress of a task and of its steps (written from the callers: the commit progress panel
    /// lists the steps, each with its description, state and the exception that stopped it, and
    /// redraws a step when it raises Changed, from whatever thread runs it).
    /// </summary>
    public interface ITaskProgress
    {
        string Description { get; }

        ProgressState State { get; }

        Exception Exception { get; }

        IEnumerable<ITaskProgress> SubTasks { get; }

        event EventHandler Changed;
    }
}
