/*
 * Tracks a collection of file paths that can be added, removed and enumerated.
 */
using System.Collections.Generic;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
    public interface ISessionCacheFiles
    {
        void Add(string filePath);
        void Remove(string filePath);
        IEnumerable<string> FilePaths();
    }
}
