using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// Makes the receiver of an operation's progress reports, which passes them on to whoever
    /// shows them.
    /// </summary>
    public interface IStatusHandlerFactory
    {
        IProgress<ProgressStatus> Create(Action<ProgressStatus> showStatus);
    }
}
