/*
 * Disposable handle to a cache file at FilePath that can be read as bytes or deleted.
 */
using System;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
    public interface IReadableEventCacheFile : IDisposable
    {
        string FilePath { get; }
        byte[] Read();
        void Delete();
    }
}
