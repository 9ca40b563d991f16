/*
 * Disposable cache file at FilePath that accepts string writes and reports its Length as a long.
 */
using System;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
    public interface IWritableEventCacheFile : IDisposable
    {
        string FilePath { get; }
        long Length { get; }
        void Write(string data);
    }
}
