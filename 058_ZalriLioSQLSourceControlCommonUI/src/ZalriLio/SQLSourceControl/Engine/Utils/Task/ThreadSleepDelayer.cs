using System;
using System.Threading;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    public class ThreadSleepDelayer : IDelayer
    {
        public void Delay(TimeSpan delay)
        {
            Thread.Sleep(delay);
        }
    }
}
