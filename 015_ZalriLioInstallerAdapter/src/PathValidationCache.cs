/*
 * Remembers recent path validation results in a first-in, first-out queue capped at 50 entries. It
 * matches paths by their Equals implementation.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Adapter
{
    internal class PathValidationCache
    {
        private const int c_MaximumQueueSize = 50;
        private readonly Queue<KeyValuePair<IInstallPath, PathValidity>> m_CachedResults;

        public PathValidationCache()
        {
            m_CachedResults = new Queue<KeyValuePair<IInstallPath, PathValidity>>(c_MaximumQueueSize);
        }

        public bool TryGetResult(IInstallPath path, out PathValidity validity)
        {
            // Scans every queued entry on each lookup. If the same path was cached more than once,
            // the oldest surviving result is the one returned.
            var items = (from x in m_CachedResults
                where x.Key.Equals(path)
                select x).ToArray();

            if (items.Any())
            {
                validity = items.First().Value;
                return true;
            }
            // On a miss this is the enum's zero value, so callers must check the return value and
            // not the out value.
            validity = 0;
            return false;
        }

        /// <summary>
        /// Adds the entry without looking for duplicates. The oldest entries are then trimmed: a
        /// 51st insert evicts the first one.
        /// </summary>
        public void CacheResult(IInstallPath path, PathValidity validity)
        {
            m_CachedResults.Enqueue(new KeyValuePair<IInstallPath, PathValidity>(path, validity));

            while (m_CachedResults.Count > c_MaximumQueueSize)
            {
                m_CachedResults.Dequeue();
            }
        }
    }
}
