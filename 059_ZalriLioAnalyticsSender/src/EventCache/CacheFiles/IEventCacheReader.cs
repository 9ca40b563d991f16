/*
 * Supplies readable cache files, either all of them or only the session's.
 */
using System.Collections.Generic;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
    public interface IEventCacheReader
    {
        IEnumerable<IReadableEventCacheFile> GetAllCacheFiles();
        IEnumerable<IReadableEventCacheFile> GetSessionCacheFiles();
    }
}
