/*
 * Disposable lock whose Acquire returns a bool telling whether it was obtained.
 */
using System;

namespace ZalriLio.Analytics.Sender.EventCache
{
    public interface IReporterMutex : IDisposable
    {
        bool Acquire();
    }
}
