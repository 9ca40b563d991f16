/*
 * Disposable writer that takes string messages and can rotate its file.
 */
using System;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
    public interface IEventCacheWriter : IDisposable
    {
        void Write(string message);
        void RotateFile();
    }
}
