using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Profiler.IO;

namespace ZalriLio.Profiler.Collections
{
    /// <summary>
    /// Provides basic LRU functionality to provide in-memory access to objects,
    /// but store them persistently (typically on disk) when they fall out of
    /// the queue.
    /// </summary>
	/// <remarks>
	/// <para>This class also implements <see cref="IDisposable"/> and, as such,
	/// it should be <see cref="IDisposable.Dispose">explicitly disposed</see> when
	/// the caller is finished with it.</para>
	/// This base provider stores no objects itself using an underlying 
	/// TemporaryFileManager (TFM), so there is no internal persistence medium
	/// for the objects, hence no need to implement hydration in these objects.
	/// In practice, this provider behaves much like a TFM that tracks temporary
	/// file usage to ensure that once only a certain number are extant, older
	/// ones are released to the publicly accessible TFM (i.e. under other objects'
	/// control).
    /// </remarks>
	[Serializable]
	public abstract class LruCacheProvider : IDisposable
	{
		/// <summary>
		/// Default maximum number of in-memory entries to use at any one time.
		/// </summary>
		public const int DEFAULT_IN_MEMORY_ENTRY_LIMIT = 50;

		/// <summary>
		/// All providers using a temporary filesystem-style container to store their
		/// values should use the same Temporary File Manager.
		/// </summary>
		protected TemporaryFileManager m_FileManager;

		/// <summary>
		/// Used to store the in-memory LRU status of the most-recently used entries
		/// at any given time.
		/// </summary>
		protected ArrayList m_InMemory;

		/// <summary>
		/// This is the cache size, that is the number of lru caching objects currently in
		/// memory.  This is used to calculate when to store the data persistently.
		/// </summary>
		protected int m_InMemoryCount;

		/// <summary>
		/// Invariants. m_InMemory lists entries most recent first and holds each entry once.
		/// Each entry's reference count equals its number of occurrences in m_InMemory.
		/// m_InMemoryCount is the number of distinct entries whose count is above 0.
		/// </summary>
		bool m_Disposed;
		/// <summary>
		/// The limit counts distinct entries. Example: with limit 2, accessing A, B, A gives list
		/// [A, B] and count 2, so nothing is trimmed.
		/// </summary>
		int m_InMemoryEntryLimit;
		bool m_AdditionCountsAsAccess;

		#region .ctors

		/// <summary>
		/// Constructs a new, empty LRU cache provider.
		/// </summary>
		public LruCacheProvider() : this(DEFAULT_IN_MEMORY_ENTRY_LIMIT) { }

		/// <summary>
		/// Constructs a new, empty LRU cache provider that also indicates
		/// whether adding items to the cache should count as accessing (i.e.
		/// should effect their LRU position).
		/// </summary>
		/// <remarks>
		/// In general, you'll get the more-expected behaviour if you set this
		/// to <c>false</c>, since when you add an item to the cache you don't
		/// normally intend for it to immediately jump to the next position in
		/// the LRU list. However, there are circumstances where you could 
		/// sensibly set this to <c>true</c>, notably if your list is part of
		/// a data structure containing multiple lists and you need to move the
		/// a complete list element between lists.
		/// </remarks>
		/// <param name="additionCountsAsAccess"></param>
		public LruCacheProvider(bool additionCountsAsAccess) : this(DEFAULT_IN_MEMORY_ENTRY_LIMIT, additionCountsAsAccess) { }

		/// <summary>
		/// Constructs a new, empty LRU cache provider using the given value as the
		/// number of entries to keep in memory.
		/// </summary>
		public LruCacheProvider(int inMemoryEntryLimit) : this(inMemoryEntryLimit, true) { }

		/// <summary>
		/// Constructs a new, empty LRU cache provider using the given value as the
		/// number of entries to keep in memory.
		/// </summary>
		/// <remarks>
		/// In general, you'll get the more-expected behaviour if you set this
		/// to <c>false</c>, since when you add an item to the cache you don't
		/// normally intend for it to immediately jump to the next position in
		/// the LRU list. However, there are circumstances where you could 
		/// sensibly set this to <c>true</c>, notably if your list is part of
		/// a data structure containing multiple lists and you need to move the
		/// a complete list element between lists.
		/// </remarks>
		public LruCacheProvider(int inMemoryEntryLimit, bool additionCountsAsAccess)
		{
			// The limit is not validated. With a limit of 0 or less, every access empties the
			// in-memory list again.
			m_InMemoryEntryLimit = inMemoryEntryLimit;
			m_AdditionCountsAsAccess = additionCountsAsAccess;
			m_InMemory = new ArrayList();
			// Each provider builds its own manager here rather than taking one from
			// GetTemporaryFileManager. Disposing this provider therefore deletes only the files
			// registered with it.
			m_FileManager = new TemporaryFileManager( "LRUHelper temporary file manager" );
		}

		/// <summary>
		/// Finalizer. Temporary files are only removed when the provider is
		/// explicitly disposed.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_FileManager", Justification = "If Dispose isn't called file shouldn't be delete.")]
		~LruCacheProvider()
		{
			// Dispose(false) does no work, so a provider that is never disposed leaves its
			// temporary files on disk.
			Dispose(false);
		}

		#endregion

		#region Public properties (hide abstraction)

		/// <summary>
		/// Determines the maximum in-memory size for this cache provider (in
		/// terms of the number of items in memory, as counted rather than byte
		/// size) before it will start moving items to persistent storage.
		/// </summary>
		public int InMemoryEntryLimit
		{
			get
			{
				CheckNotDisposed();
				return m_InMemoryEntryLimit;
			}
			set
			{
				CheckNotDisposed();
				m_InMemoryEntryLimit = value;
				// Trimming runs immediately, so a lower limit spills entries now. A higher limit
				// brings nothing back into memory.
				TrimInMemory();
			}
		}

		/// <summary>
		/// The number of LRU Cache entries (i.e. keys or items, whichever one
		/// chooses to govern the length of the in-memory LRU cache in client
		/// code - these are two separate indicators) currently stored
		/// in memory.
		/// </summary>
		/// <remarks>
		/// This value is useful when it is important to determine when an
		/// entry will snap to the persistent state. The count includes entries
		/// which currently have no loaded object (e.g. those peers of loaded
		/// objects which are being explicitly accessed by an application
		/// using the LRU provider), as they do not consume enough memory to
		/// be overly concerned about, but will be carried in the LRU cache configuration.
		/// Entries with a null value do not appear in this count.
		/// </remarks>
		public int InMemoryCount
		{
			get
			{
				CheckNotDisposed();
				return m_InMemoryCount;
			}
		}

		/// <summary>
		/// Determines whether adding an item to this list constitutes an access
		/// and should reset the list's current last-used (i.e. position 0) 
		/// item or whether it should be a pure insertion that won't alter the
		/// current last-used item.
		/// </summary>
		public bool AdditionCountsAsAccess
		{
			get
			{
				CheckNotDisposed();
				return m_AdditionCountsAsAccess;
			}
			set
			{
				CheckNotDisposed();
				m_AdditionCountsAsAccess = value;
			}
		}
		#endregion

		/// <summary>
		/// Calling this function spills all entries at the end of the
		/// in-memory LRU list until the number in memory is no more 
		/// than <see cref="InMemoryEntryLimit"/>.
		/// Normally executed following an operation to increment the
		/// size of the in-memory LRU stack.
		/// </summary>
		protected void TrimInMemory()
		{
			// Continuing the example with limit 2 and list [A, B]: accessing C gives [C, A, B]
			// with count 3. The pass pops B, whose count drops to 0, so B is released and the
			// count falls to 2.
			while (m_InMemoryCount > m_InMemoryEntryLimit)
			{
				LruCacheEntry lastEntry;

				// Pop the last in-memory item
				int vEntry = m_InMemory.Count - 1;
				lastEntry = (LruCacheEntry)m_InMemory[vEntry];
				m_InMemory.RemoveAt(vEntry);

				// Dehydrate it once it is no longer referenced from the in-memory list
				int referenceCount = lastEntry.ReleaseReference();
				// Only popping an entry's last occurrence releases its value and lowers the
				// distinct count. ReleaseValue drops just the in-memory reference; the next read
				// goes through RetrieveValue.
				if (referenceCount <= 0)
				{
					lastEntry.ReleaseValue();
					m_InMemoryCount--;
				}
			}
		}

		/// <summary>
		/// Called when an entry is removed from the queue. If the entry happens to be a duplicate,
		/// multiple calls are needed to do a proper teardown. This utility method tries to collapse
		/// the use of this to a single function call.
		/// </summary>
		/// <param name="itemEntry">
		/// The entry that you want to remove from the queue, set it up for persistent storage.
		/// </param>
		internal void RemoveEntry(LruCacheEntry itemEntry)
		{
			CheckNotDisposed();
			// An entry with no occurrences, never read or already spilled, leaves the count
			// unchanged. Otherwise each pass removes one occurrence: three occurrences take three
			// passes, and the distinct count drops once.
			if (itemEntry.ReferenceCount > 0)
			{
				while (itemEntry.ReferenceCount > 0)
				{
					// Remove the item from the in-memory list
					m_InMemory.Remove(itemEntry);

					// Reduce this entry's in-memory counter
					itemEntry.ReleaseReference();
				}
				// Remove from the in-memory access count
				m_InMemoryCount--;
			}
		}

		/// <summary>
		/// This function safely handles the adding or promotion of an item to the
		/// front of the LRU cache queue. An entry already in the queue is moved, not duplicated.
		/// </summary>
		/// <param name="item">
		/// The item that has just been accessed by the user and which has to be
		/// placed in the queue.
		/// </param>
		internal void AddEntry(LruCacheEntry item)
		{
			// It's not already the most recentlyingested item, so ingest it.
			// Check for duplicate entries in the queue.
			// If this is the first time this item appears, increment the count of
			// unique items in memory
			if (m_InMemory.Count == 0 || m_InMemory[0] != item)
			{
				// An entry already at position 0 is not added again, and an entry elsewhere in the
				// list is taken out before it goes to the front, so reads do not grow the list. Only
				// the first occurrence, where the count goes from 0 to 1, raises the distinct count.
				if (item.ReferenceCount > 0)
					m_InMemory.Remove(item);
				else if (item.AddReference() == 1)
					m_InMemoryCount++;

				// If this is the first time this item has appeared then the queue
				// would have grown
				m_InMemory.Insert(0, item);
			}
			// Runs even when nothing was inserted. With a limit of 1 or more, the entry at
			// position 0 is never the one released.
			TrimInMemory();
		}

		/// <summary>
		/// Clears the in-memory count of LRU objects.
		/// </summary>
		internal void ClearInMemory()
		{
			CheckNotDisposed();
			// Only the list and the distinct count are reset. Both callers clear their own storage
			// just before calling this.
			m_InMemory.Clear();
			m_InMemoryCount = 0;
		}

		/// <summary>
		/// This function creates a new instance of an entry (i.e. a key-value pair) implemented
		/// for a given implementation of a cache provider.
		/// </summary>
		/// <param name="value">
		/// The value object that is to be wrapped or partially wrapped in this new entry.
		/// </param>
		/// <returns>
		/// The wrapped object with knowledge of how to persist itself in its hierarchical region.
		/// </returns>
		internal abstract LruCacheEntry CreateEntry(object value);

		#region Implementation of IDisposable
		/// <summary>
		/// Checks if the object is disposed of and throws ObjectDisposedException if it is.
		/// </summary>
		protected void CheckNotDisposed()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(GetType().ToString());
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not the this object has been disposed of.
		/// </summary>
		protected bool IsDisposed
		{
			get
			{
				return m_Disposed;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources and disposes of the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// Indicates whether or not the managed resources should be released.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && !IsDisposed)
			{
				m_Disposed = true;
				// Deletes every file and directory registered with this provider's manager.
				m_FileManager.Dispose();
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing,
		/// or resetting unmanaged resources.
		/// </summary>
        public void Dispose()
        {
			Dispose(true);
        }
		#endregion
	}
}
