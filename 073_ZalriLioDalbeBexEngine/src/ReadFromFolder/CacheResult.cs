/*
 * Counts how many parsed script objects were read from a cache versus parsed anew, using
 * interlocked increments so several threads can count at once, and reports the cached share as a
 * percentage.
 */
using System.Threading;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public class CacheResult
	{
		private int m_ReadFromCache;

		private int m_ParsedAnew;

		private bool m_ReadFromSnapshot;

		public int ReadFromCache => m_ReadFromCache;

		public int ParsedAnew => m_ParsedAnew;

		public bool ReadFromSnapshot => m_ReadFromSnapshot;

		public bool HasParsedObject
		{
			get
			{
				if (ReadFromCache == 0)
				{
					return ParsedAnew != 0;
				}
				return true;
			}
		}

		public int PercentageOfObjectsReadFromCache
		{
			get
			{
				if (HasParsedObject)
				{
					// Integer division truncates, so 2 cached and 1 fresh gives 200 / 3 = 66.
					return ReadFromCache * 100 / (ParsedAnew + ReadFromCache);
				}
				// -1 means nothing has been counted yet, which also avoids dividing by zero.
				return -1;
			}
		}

		internal void IncrementReadFromCache()
		{
			Interlocked.Increment(ref m_ReadFromCache);
		}

		internal void IncrementParsedAnew()
		{
			Interlocked.Increment(ref m_ParsedAnew);
		}

		public static CacheResult FromSnapshot()
		{
			return new CacheResult
			{
				m_ReadFromSnapshot = true
			};
		}
	}
}
