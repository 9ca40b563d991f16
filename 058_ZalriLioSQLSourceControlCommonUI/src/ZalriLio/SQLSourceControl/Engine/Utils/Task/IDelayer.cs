using System;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// Waits on the calling thread.
    /// </summary>
    public interface IDelayer
    {
        void Delay(TimeSpan delay);
    }
}
