/*
 * Flush contract with an untimed form and a timed form that returns a bool.
 */
using System;

namespace ZalriLio.Analytics.Sender.Util
{
    public interface IFlushable
    {
        void Flush();
        bool Flush(TimeSpan timeout);
    }
}
