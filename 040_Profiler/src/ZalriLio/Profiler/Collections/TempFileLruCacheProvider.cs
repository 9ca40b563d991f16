/*
 * Cache provider that gives every new entry its own temporary file name from m_FileManager. When
 * AdditionCountsAsAccess is set, the new entry is referenced, put first in the in-memory list and
 * the list is trimmed.
 */
using System;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// LRU cache provider that hibernates to it's own file.
	/// </summary>
	[Serializable]
	public class TempFileLruCacheProvider : LruCacheProvider
	{
		#region Constructor

		public TempFileLruCacheProvider() : this(50)
		{
		}
		public TempFileLruCacheProvider(bool additionCountsAsAccess) : this(50, additionCountsAsAccess)
		{
		}

		public TempFileLruCacheProvider(int inMemoryEntryLimit) : this(inMemoryEntryLimit, true)
		{
		}

		/// <summary>
		/// The other constructors default the limit to 50 and AdditionCountsAsAccess to true.
		/// </summary>
		public TempFileLruCacheProvider(int inMemoryEntryLimit, bool additionCountsAsAccess) : base(inMemoryEntryLimit, additionCountsAsAccess)
		{
		}

		#endregion

		~TempFileLruCacheProvider()
		{
			Dispose(false);
		}


		internal override LruCacheEntry CreateEntry(object value)
		{
			LruCacheEntry entry = new TempFileLruCacheEntry(value, m_FileManager.GetTempFilename(true), !AdditionCountsAsAccess);
			if (AdditionCountsAsAccess)
			{
				entry.AddReference();
				m_InMemory.Insert(0, entry);

				m_InMemoryCount++;
				TrimInMemory();
			}
			return entry;
		}
	}
}
