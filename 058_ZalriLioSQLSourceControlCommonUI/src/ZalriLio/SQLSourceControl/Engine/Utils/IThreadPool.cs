using System;

namespace ZalriLio.SQLSourceControl.Engine.Utils
{
    /// <summary>
    /// Runs work in the background.
    /// </summary>
    public interface IThreadPool
    {
        void QueueUserWorkItem(Action action);
    }
}
