/*
 * Tracks a set of cache file paths, so adding the same path twice keeps one entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
	public class SessionCacheFiles : ISessionCacheFiles
	{
		private readonly HashSet<string> m_FilesPaths = new HashSet<string>();

		public void Add(string filePath)
		{
			m_FilesPaths.Add(filePath);
		}

		public void Remove(string filePath)
		{
			m_FilesPaths.Remove(filePath);
		}

		public IEnumerable<string> FilePaths()
		{
			// Returns a snapshot array, so callers may Add or Remove paths while iterating the
			// result.
			return m_FilesPaths.ToArray();
		}
	}
}
