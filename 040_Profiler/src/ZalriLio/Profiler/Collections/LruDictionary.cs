using System;
using System.Collections;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// <para>Provides a dictionary with an LRU caching feature with
	/// the very specific behaviour that recently accessed items will
	/// stay cached in the dictionary. This is a useful utility class
	/// where you wish do something to an values in a dictionary and
	/// there are a potentially large number of items, but their 
	/// calculation is expensive.</para>
	/// This class is basically a replacement for <see cref="LruCachingDictionary"/>
	/// and doesn't implement <see cref="IDisposable"/> (since it doesn't need
	/// disposing).
	/// </summary>
	[Serializable]
	public class LruDictionary : IDictionary
	{
		/// <summary>
		/// This is a monitor protecting the internal state hash table.
		/// </summary>
		private readonly object monitorLock = new object();

		/// <summary>
		/// Maps each key to its LruEntry. Unlike LruCachingDictionary, an entry spilled from the
		/// list is removed from here, so least recently used keys are forgotten, not persisted.
		/// </summary>
		Hashtable dictionary;

		/// <summary>
		/// Counts distinct entries in m_InMemory. With a limit of 1 or more, every key in the
		/// dictionary is in the list and Count never exceeds the limit.
		/// </summary>
		int itemCountCache;
		/// <summary>
		/// Not validated.
		/// </summary>
		int inMemoryEntryLimit;

		/// <summary>
		/// List is maintained in the order of most recently used entry to least recently used.
		/// </summary>
		protected ArrayList m_InMemory;

		/// <summary>
		/// Default constructor that sets the default values to be used.
		/// </summary>
		public LruDictionary()
			: this(30)
		{
		}

		/// <summary>
		/// Constructor taking the maximum number of entries as an argument.
		/// </summary>
		/// <param name="maximumEntries">The number of entries in memory when the queue will start recycling entries.</param>
		public LruDictionary(int maximumEntries)
		{
			dictionary = new Hashtable();
						
			// Store the list of entries in a queue so we can remove entries quickly when
			// tidying up
			m_InMemory = new ArrayList();
			// Set through the property, which does not trim; the list is still empty at this
			// point.
			InMemoryEntryLimit = maximumEntries;
		}

		/// <summary>
		/// Calling this function spills all entries at the end of the
		/// in-memory LRU list until the number in memory is no more 
		/// than <see cref="InMemoryEntryLimit"/>.
		/// Normally executed following an operation to increment the
		/// size of the in-memory LRU stack.
		/// </summary>
		protected void TrimInMemory()
		{
			// Same trimming as LruCacheProvider. Each entry holds one slot, so every popped entry is
			// removed.
			while (itemCountCache > inMemoryEntryLimit)
			{
				LruEntry itemEntry;

				// Pop the last in-memory item
				int entryIterator = m_InMemory.Count - 1;

				itemEntry = (LruEntry)m_InMemory[entryIterator];
				m_InMemory.RemoveAt(entryIterator);

				// Drop it from the dictionary once it is no longer referenced
				int refCount = itemEntry.ReleaseReference();

				if (refCount <= 0)
				{
					// The key is dropped outright, so later reads of it return null.
					dictionary.Remove(itemEntry.Key);
					itemCountCache--;
				}
			}
		}

		internal LruEntry AddEntry(Object key, Object value)
		{
			// Always a fresh entry with one reference, placed at the front of the list.
			LruEntry item = new LruEntry(key, value);
			item.AddReference();
			m_InMemory.Insert(0, item);
			itemCountCache++;
			TrimInMemory();
			return item;
		}

		internal void RemoveEntry(LruEntry itemEntry)
		{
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
				itemCountCache--;
			}
		}

		/// <summary>
		/// This function safely handles the adding or promotion of an item to the
		/// front of the LRU queue and ensures that only the number of items in
		/// the queue or stack specified in the constructor (or set property)
		/// remain in memory.
		/// </summary>
		/// <param name="item">
		/// The item that has just been accessed by the user and which has to be
		/// placed in the queue.
		/// </param>
		internal void TouchEntry(LruEntry item)
		{
			// It's not already the most recently ingested item, so ingest it.
			// Check for duplicate entries in the queue.
			// If this is the first time this item appears, increment the count of
			// unique items in memory
			if (m_InMemory.Count == 0 || m_InMemory[0] != item)
			{
				// An entry already in the list is moved, not added again; an entry already at
				// position 0 is left where it is.
				if (item.ReferenceCount > 0)
					m_InMemory.Remove(item);
				else if (item.AddReference() == 1)
					itemCountCache++;

				// If this is the first time this item has appeared then the queue
				// would have grown
				m_InMemory.Insert(0, item);
			}
			TrimInMemory();
		}

		/// <summary>
		/// This property gets or sets the maximum size of the in-memory queue/
		/// cache.
		/// </summary>
		public int InMemoryEntryLimit
		{
			get
			{
				return inMemoryEntryLimit;
			}
			set
			{
				// Setting the limit does not trim. A lower limit takes effect on the next add or
				// read.
				inMemoryEntryLimit = value;
			}
		}

		#region IDictionary Members

		/// <summary>
		/// Determines whether this dictionary has an entry with the key <paramref name="key"/>.
		/// </summary>
		/// <param name="key">key.</param>
		/// <returns>
		/// <c>true</c> if the dictionary has an entry with the key
		/// <c>false</c> otherwise.
		/// </returns>
		public bool Contains(object key)
		{
			// Does not count as an access.
			return dictionary.Contains(key);
		}

		/// <summary>
		/// Adds an entry to this dictionary.
		/// </summary>
		/// <param name="key">Dictionary key.</param>
		/// <param name="value">Dictionary value.</param>
		public void Add(object key, object value)
		{
			// A new key always enters at the front of the list, so adding can evict the least
			// recently used key.
			dictionary.Add(key, null);
			dictionary[key] = this.AddEntry(key, value);
		}

		/// <summary>
		/// Clears this dictionary.
		/// </summary>
		public void Clear()
		{
			dictionary.Clear();
			// The table, the list and the count are reset together to keep the invariant.
			m_InMemory.Clear();
			itemCountCache = 0;
		}

		/// <summary>
		/// Returns an enumerator.
		/// </summary>
		/// <returns>An enumerator.</returns>
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IDictionary)this).GetEnumerator();
		}

		/// <summary>
		/// Class implementing an object enumerator over the keys of the dictionary.
		/// </summary>
		private class LruDictionaryEnumerator : IDictionaryEnumerator
		{
			private LruDictionary parent;
			IEnumerator i;

			internal LruDictionaryEnumerator(LruDictionary parent)
			{
				this.parent = parent;
				// Reading Value during enumeration promotes an entry and may trim others after the
				// limit is lowered, so the keys are copied before enumerating.
				i = new ArrayList(parent.dictionary.Keys).GetEnumerator();
			}

			public bool MoveNext()
			{
				return i.MoveNext();
			}

			public void Reset()
			{
				i.Reset();
			}

			public object Key
			{
				get
				{
					return Current;
				}
			}

			public object Value
			{
				get
				{
					// Goes through the indexer, so reading Value moves the key to the front.
					return parent[i.Current];
				}
			}

			public DictionaryEntry Entry
			{
				get { return new DictionaryEntry(Key, Value); }
			}

			public object Current
			{
				get
				{
					return i.Current;
				}
			}
		}

		/// <summary>
		/// Returns a dictionary enumerator.
		/// </summary>
		/// <returns>A dictionary enumerator.</returns>
		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return new LruDictionaryEnumerator(this);
		}

		/// <summary>
		/// Removes an entry from this dictionary.
		/// </summary>
		/// <param name="key">The key to remove. If <c>null</c>,
		/// nothing is removed.</param>
		public void Remove(object key)
		{
			// A missing key makes this a no-op.
			LruEntry itemEntry = dictionary[key] as LruEntry;
			dictionary.Remove(key);

			if (itemEntry != null)
				this.RemoveEntry(itemEntry);
		}

		/// <summary>
		/// Gets the <see cref="ICollection"/> of keys.
		/// </summary>
		/// <value>
		/// The <see cref="ICollection"/> of keys (objects).
		/// </value>
		public ICollection Keys
		{
			get
			{
				return dictionary.Keys;
			}
		}

		/// <summary>
		/// Gets the <see cref="ICollection"/> of values.
		/// </summary>
		/// <value>
		/// The <see cref="ICollection"/> of objects.
		/// </value>
		public ICollection Values
		{
			get
			{
				// Not supported because it would hydrate all the objects inside the dictionary and
				// that might take up a lot of memory.
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not the dictionary is read-only.
		/// </summary>
		/// <value>
		/// <c>true</c> if the dictionary is read-only.
		/// <c>false</c> otherwise.
		/// </value>
		public bool IsReadOnly
		{
			get
			{
				return dictionary.IsReadOnly;
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not the dictionary is fixed-size.
		/// </summary>
		/// <value>
		/// <c>true</c> if the dictionary is fixed-size.
		/// <c>false</c> otherwise.
		/// </value>
		public bool IsFixedSize
		{
			get
			{
				return dictionary.IsFixedSize;
			}
		}

		#endregion

		#region ICollection Members

		/// <summary>
		/// "Copies" this dictionary to an array.
		/// </summary>
		/// <param name="array">target array.</param>
		/// <param name="index">compatible index.</param>
		public void CopyTo(Array array, int index)
		{
			// Not supported because it would hydrate all the objects inside the dictionary and
			// that might take up a lot of memory.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the count of entries in this dictionary.
		/// </summary>
		/// <value>
		/// The count of entries in this dictionary.
		/// </value>
		public int Count
		{
			get
			{
				return dictionary.Count;
			}
		}

		/// <summary>
		/// This property supports the SyncRoot behaviour. For more information
		/// see the class introduction out <see cref="LruCachingDictionary"/>
		/// </summary>
		public object SyncRoot
		{
			get
			{
				// Never locked internally; callers lock on it to group calls.
				return monitorLock;
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not this dictionary is synchronised.
		/// </summary>
		/// <value>
		/// <c>true</c> if this dictionary is synchronised.
		/// <c>false</c> otherwise.
		/// </value>
		public bool IsSynchronized
		{
			get
			{
				return dictionary.IsSynchronized;
			}
		}

		#endregion

		#region IDictionary Members

		/// <summary>
		/// Gets or sets the <see cref="LruDictionary"/> with a specified <paramref name="key"/>.
		/// </summary>
		public object this[object key]
		{
			get
			{
				// A miss returns null, the same as a stored null, and leaves the list untouched.
				LruEntry itemEntry = dictionary[key] as LruEntry;
				if (itemEntry == null)
					return null;
				// The value is held directly, so no retrieval happens after the touch.
				this.TouchEntry(itemEntry);
				return itemEntry.Value;
			}
			set
			{
				// Remove then Add, so the key returns as a new entry at the front of the list.
				if (dictionary.ContainsKey(key))
					Remove(key);
				Add(key, value);
			}
		}

		#endregion
	}
}
