using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// Provides a simple list with LRU caching. Items in the list that have been
	/// recently added or accessed are kept in memory and the rest are stored
	/// elsewhere (e.g. on disk).
	/// </summary>
	/// <remarks>
	/// <para>This class also implements <see cref="IDisposable"/> and, as such,
	/// it should be <see cref="IDisposable.Dispose">explicitly disposed</see> when
	/// the caller is finished with it.</para>
	/// This class is not thread safe, but <see cref="SyncRoot"/> 
	/// provides a locking mechanism which can be readily used for basic 
	/// thread safety. This is the recommended approach because it lets the 
	/// calling code pick the granularity of the thread safety rather than 
	/// having
	/// to use either a very heavy-handed approach (synchronising every
	/// method call) or finding the right pairs of method calls to synchronise
	/// so that they are atomic.
	/// </remarks>
	[Serializable]
	public class LruCachingList : AbstractLruCache, IList
	{
		/// <summary>
		/// One LruCacheEntry per position. Equal values at different positions are separate
		/// entries.
		/// </summary>
		ArrayList m_List;

		private readonly object m_MonitorLock = new object();

		/// <summary>
		/// Construct a new empty list using the given cache provider.
		/// </summary>
		/// <param name="provider">The provider used to back the list, i.e. hold
		/// the non-LRU items in the list, in an accessible off-memory format until
		/// required.
		/// </param>
		public LruCachingList(LruCacheProvider provider) : base(provider)
		{
			m_List = new ArrayList();
		}

		/// <summary>
		/// Finalizer.
		/// </summary>
		~LruCachingList()
		{
			// Dispose(false) does no work in the base class, so the provider is left alone during
			// finalization.
			Dispose(false);
		}

		#region ICollection Members

		/// <summary>
		/// Copies this list to an array. Not supported by this list type.
		/// </summary>
		/// <param name="array">target array.</param>
		/// <param name="index">compatible index.</param>
		public void CopyTo(Array array, int index)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The count of objects in this list.
		/// </summary>
		public int Count
		{
			get
			{
				CheckNotDisposed();
				return m_List.Count;
			}
		}

		/// <summary>
		/// See remarks for <see cref="LruCachingList"/>.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				CheckNotDisposed();
				return m_MonitorLock;
			}
		}

		#endregion

		#region IList Members

		/// <summary>
		/// Adds a value to the list.
		/// </summary>
		/// <param name="value"></param>
		/// <returns>The index at which the new element was inserted.</returns>
		public int Add(object value)
		{
			CheckNotDisposed();
			// ArrayList.Add returns the previous Count, which is the new item's index.
			return m_List.Add(Provider.CreateEntry(value));
		}

		/// <summary>
		/// Determines whether or not this list contains a value.
		/// </summary>
		/// <param name="value">value.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="value">value</paramref> is contained in the list, <c>false</c> otherwise.
		/// </returns>
		public bool Contains(object value)
		{
			CheckNotDisposed();
			// Linear search that reads every item before the match through the indexer.
			return IndexOf(value) >= 0;
		}

		/// <summary>
		/// Clears this list.
		/// </summary>
		public void Clear()
		{
			CheckNotDisposed();
			m_List.Clear();
			this.Provider.ClearInMemory();
		}

		/// <summary>
		/// Returns the index of the template <paramref name="value"/> if it is found.
		/// Overrides the default behaviour of IList.IndexOf, which uses straight object 
		/// equality (try out `"123" == "12" + "3"` for an example of what this allows) to 
		/// also use equality of content.
		/// </summary>
		/// <param name="value">Object to use as a template for experimentation.</param>
		/// <returns>Index if found, or -1 if not.</returns>
		public int IndexOf(Object value)
		{
			CheckNotDisposed();
			for (int i = 0, c = Count;i < c;i++)
			{
				// Each read counts as an access. Example: a search that fails over 200 items with
				// a limit of 50 retrieves all 200, leaving items 150 to 199 in memory.
				Object o = (Object)this[i];
				// Reference equality is checked first, so two nulls match. Otherwise the search
				// value's Equals decides.
				if (value == o || (value != null && o != null && value.Equals(o)))
				{
					return i;
				}
			}
				
			return -1;
		}

		/// <summary>
		/// Inserts a value in the list at position <paramref name="index"/>.
		/// </summary>
		/// <param name="index">index to insert the value.</param>
		/// <param name="value">value to insert.</param>
		public void Insert(int index, object value)
		{
			CheckNotDisposed();
			m_List.Insert(index, Provider.CreateEntry(value));
		}

		/// <summary>
		/// Removes an item from this list at position <paramref name="index"/>.
		/// </summary>
		private void RemoveAtImpl(int index)
		{
			CheckNotDisposed();
			LruCacheEntry cacheData = m_List[index] as LruCacheEntry;
			m_List.RemoveAt(index);
			// The entry leaves the list before the provider drops its in-memory slots.
			Provider.RemoveEntry(cacheData);
		}

		/// <summary>
		/// Removes an item from this list with a value equal to <paramref name="value"/>.
		/// </summary>
		/// <param name="value">value to remove.</param>
		public void Remove(object value)
		{
			int index = IndexOf(value);
			if (index >= 0)
				RemoveAtImpl(index);
		}

		/// <summary>
		/// Removes an item from this list at position <paramref name="index"/>.
		/// </summary>
		/// <param name="index">index to remove value from.</param>
		public void RemoveAt(int index)
		{
			RemoveAtImpl(index);
		}

		/// <summary>
		/// Gets a value indicating whether or not this list is read-only.
		/// </summary>
		/// <value>
		/// <c>true</c> if this list is read-only.
		/// <c>false</c> otherwise.
		/// </value>
		public bool IsReadOnly
		{
			get
			{
				CheckNotDisposed();
				return m_List.IsReadOnly;
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not this list is fixed size.
		/// </summary>
		/// <value>
		/// <c>true</c> if this list is fixed size.
		/// <c>false</c> otherwise.
		/// </value>
		public bool IsFixedSize
		{
			get
			{
				CheckNotDisposed();
				return m_List.IsFixedSize;
			}
		}

		/// <summary>
		/// Gets the <see cref="Object"/> with position <paramref name="index"/>.
		/// </summary>
		public object this[int index]
		{
			get
			{
				CheckNotDisposed();
				LruCacheEntry item = m_List[index] as LruCacheEntry;
				// An index out of range throws from the ArrayList before the provider is touched.
				// The entry is promoted before its value is retrieved.
				Provider.AddEntry(item);
				return item.RetrieveValue;
			}
			set
			{
				CheckNotDisposed();
				// Replacement is RemoveAt then Insert at the same index. On an empty list only the
				// insert runs, so the index must be 0. On a non-empty list the index must address
				// an existing item, or RemoveAt throws.
				if (Count > 0)
					RemoveAt(index);
				Insert(index, value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not this list is synchronised.
		/// Returns false as the list is not synchronised and users should
		/// use the SyncRoot property when accessing immutable state.
		/// </summary>
		/// <value>
		/// <c>true</c> if this list is synchronised.
		/// <c>false</c> otherwise.
		/// </value>
		public bool IsSynchronized
		{
			get
			{
				CheckNotDisposed();
				return m_List.IsSynchronized;
			}
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator.
		/// </summary>
		/// <returns>an enumerator.</returns>
		public IEnumerator GetEnumerator()
		{
			CheckNotDisposed();
			// Wraps this list rather than m_List, so each read of Current goes through the indexer
			// and counts as an access.
			return new ListEnumerator(this);
		}
		#endregion
	}
}
