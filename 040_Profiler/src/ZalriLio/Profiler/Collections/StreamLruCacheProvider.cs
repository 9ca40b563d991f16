/*
 * Cache provider whose entries all hibernate into one temporary file, opened for read and write at
 * construction. Each new entry takes the file's current length as its offset. When
 * AdditionCountsAsAccess is set, the entry is referenced, put at the front of the in-memory list
 * and the list is trimmed.
 */
using System;
using System.IO;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// An LRU cache provider that uses a stream to hibernate data.
	/// </summary>
	[Serializable]
	public class StreamLruCacheProvider : LruCacheProvider
	{
		#region Private Fields
		bool m_UseCompression = true;

		private FileStream m_TempFileStream;
		#endregion

		#region Constructors
		public StreamLruCacheProvider(bool useCompression) : this(50, useCompression)
		{
		}

		public StreamLruCacheProvider(bool additionCountsAsAccess, bool useCompression) : this(50, additionCountsAsAccess, useCompression)
		{
		}

		public StreamLruCacheProvider(int inMemoryEntryLimit, bool useCompression) : this(inMemoryEntryLimit, true, useCompression)
		{
		}

		/// <summary>
		/// The shorter constructors default the in-memory limit to 50 and AdditionCountsAsAccess to
		/// true, leaving compression to the caller.
		/// </summary>
		public StreamLruCacheProvider(int inMemoryEntryLimit, bool additionCountsAsAccess, bool useCompression)
			: base(inMemoryEntryLimit, additionCountsAsAccess)
		{
			m_TempFileStream = new FileStream(m_FileManager.GetTempFilename(), FileMode.Create, FileAccess.ReadWrite);
			m_UseCompression = useCompression;
		}
		#endregion

		~StreamLruCacheProvider()
		{
			Dispose(false);
		}

		/// <summary>
		/// Could be either or LruCache (hibernate or not), depending on the value of <see cref="AdditionCountsAsAccess"/>.
		/// </summary>
		internal override LruCacheEntry CreateEntry(object value)
		{
			// An entry starts out hibernated only when adding it does not count as an access.
			LruCacheEntry entry = new StreamLruCacheEntry(value, m_TempFileStream, m_TempFileStream.Length, !AdditionCountsAsAccess, m_UseCompression);
			if (AdditionCountsAsAccess)
			{
				entry.AddReference();
				m_InMemory.Insert(0, entry);

				m_InMemoryCount++;
				TrimInMemory();
			}
			return entry;
		}


		protected override void Dispose(bool disposing)
		{
			// The file is closed only on an explicit dispose, not from the finalizer. base.Dispose
			// sits in finally, so it still runs if closing the file throws.
			try
			{
				if (disposing && (!IsDisposed))
				{
					m_TempFileStream.Close();
				}
			}
			finally
			{
				base.Dispose(disposing);

			}
		}
	}
}
