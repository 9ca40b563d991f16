using System;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// A task already running in the background, with its progress, a way to cancel it, and a
    /// continuation run once it ends, whether it succeeded, failed or was cancelled (written from
    /// the callers: the commit progress panel).
    /// </summary>
    public interface IWrappedTask<T>
    {
        ITaskProgress Progress { get; }

        void Cancel();

        void ContinueWith(Action<System.Threading.Tasks.Task<T>> continuation);
    }
}
