using System;
using System.Collections.Generic;
using ZalriLio.Profiler.Util;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// Represents a most-recently-used dictionary, which keeps a limited maximum number of objects in memory.
	/// The rest are Flushed out <see cref="MruDictionary{TKey,TValue}.EntryFlushed"/> 
	/// </summary>
	/// <typeparam name="TKey">Type of key for dictionary</typeparam>
	/// <typeparam name="TValue">Type of value stored in dictionary</typeparam>
	[Serializable]
	public class MruDictionary<TKey,TValue> : IDictionary<TKey,TValue>
	{
		#region Private fields
		/// <summary>
		/// Handed out through SyncRoot for callers to lock on. No member of this class takes this
		/// lock.
		/// </summary>
		readonly object m_SyncRoot = new object();
		/// <summary>
		/// The handler set is synchronized so subscribing and firing may happen on different
		/// threads. The dictionary operations themselves take no lock.
		/// </summary>
		EventHandlerSet m_EntryFlushedHandlerSet
			= EventHandlerSet.Synchronized(new EventHandlerSet());

		/// <summary>
		/// Holds every live key. m_InMemory is the recency list, newest at index 0, and one entry
		/// sits in it once. m_InMemoryCount counts distinct entries
		/// with a positive reference count.
		/// </summary>
		private Dictionary<TKey, MruEntry<TKey,TValue>> m_Entries;
		private int m_MaximumEntriesInMemory;
		private int m_InMemoryCount;
		#endregion
		#region Protected fields
		protected List<MruEntry<TKey, TValue>> m_InMemory;
		#endregion
		#region Public Constructors
		
		/// <summary>
		/// Standard constructor, with a limit of 30 items.
		/// </summary>
		public MruDictionary() : this(30)
		{
		}

		/// <summary>
		/// Create a dictionary holding this upto this many live references.
		/// </summary>
		/// <param name="maximumEntries">Maximum entries in <see cref="MruDictionary{TKey,TValue}"/></param>
		public MruDictionary(int maximumEntries) : this(maximumEntries, null)
		{
		}

		/// <summary>
		/// Create a dictionary with a limit of <paramref name="maximumEntries"/> entries at any one time
		/// </summary>
		/// <param name="maximumEntries">Maximum number of entries</param>
		/// <param name="comparer">Equality comparer to use to compare keys</param>
		public MruDictionary(int maximumEntries, IEqualityComparer<TKey> comparer)
		{
			// Initial capacity is a third above the limit, e.g. 30 entries gives 40.
			m_Entries = new Dictionary<TKey, MruEntry<TKey,TValue>>(maximumEntries * 4 / 3, comparer);
			m_InMemory = new List<MruEntry<TKey, TValue>>();
			// The limit can be changed later. A lower value only takes effect at the next trim,
			// which runs on insert or touch.
			InMemoryEntryLimit = maximumEntries;
		}

		#endregion

		#region Events
		/// <summary>
		/// One static key serves all instances. Each instance has its own handler set, so
		/// subscribers are not shared.
		/// </summary>
		static readonly object c_EntryFlushed = new object();

		/// <summary>
		/// Occurs when <see cref="MruDictionary{TKey,TValue}"/> decides to Flush some items in memory.
		/// </summary>
		public event EventHandler<MruDictionaryEntryEventArgs<TKey,TValue>> EntryFlushed
		{
			add { m_EntryFlushedHandlerSet.AddHandler(c_EntryFlushed, value); }
			remove { m_EntryFlushedHandlerSet.RemoveHandler(c_EntryFlushed, value); }
		}

		/// <summary>
		/// Called to Fire the <see cref="EntryFlushed"/> event.
		/// </summary>
		void OnEntryFlushed(TKey key, TValue flushedValue)
		{
			m_EntryFlushedHandlerSet.Fire(c_EntryFlushed, this, new MruDictionaryEntryEventArgs<TKey,TValue>(key, flushedValue));
		}


		#endregion

		#region Protected methods
		/// <summary>
		/// Drops slots from the tail (least recent) until the count is within the limit. Each entry
		/// holds one slot, so the entry is flushed, and its key removed from the dictionary, as its
		/// slot goes.
		/// </summary>
		protected void TrimInMemory()
		{
			while (m_InMemoryCount > m_MaximumEntriesInMemory)
			{
				int last = m_InMemory.Count - 1;
				MruEntry<TKey,TValue> lastItem = m_InMemory[last];
				m_InMemory.RemoveAt(last);
				if (0 >= lastItem.Release())
				{
					TKey lastItemKey = lastItem.GetKey();
					// An entry whose key is no longer mapped raises no event.
					if (m_Entries.ContainsKey(lastItemKey))
					{
						m_Entries.Remove(lastItemKey);
						m_InMemoryCount--;
						OnEntryFlushed(lastItemKey, lastItem.GetValue());
					}
				}

			}
		}
		#endregion

		#region Internal methods

		/// <summary>
		/// The new entry starts with one reference at the front. The caller maps the key
		/// afterwards, so a flush raised during this trim never sees the new key in the dictionary.
		/// </summary>
		internal MruEntry<TKey,TValue> InsertEntry(TKey key, TValue value)
		{
			MruEntry<TKey,TValue> entry = new MruEntry<TKey,TValue>(key, value);
			entry.Retain();
			m_InMemory.Insert(0, entry);

			m_InMemoryCount++;
			TrimInMemory();
			return entry;
		}

		/// <summary>
		/// Called when an entry is removed from the dictionary, so it makes sure it's not held in memory.
		/// </summary>
		/// <param name="entry"><see cref="MruEntry{TKey,TValue}"/> to remove from internal memory list.</param>
		internal void ReleaseEntry(MruEntry<TKey,TValue> entry)
		{
			// we remove a reference to the Entry here, because we won't store it any more.
			if (entry.GetReferenceCount() > 0)
			{
				// remove all references in the InMemory list
				while (entry.GetReferenceCount() > 0)
				{
					// List.Remove takes only the first occurrence, so the loop releases once per
					// slot, matching the Retain calls.
					m_InMemory.Remove(entry);
					entry.Release();
				}

				// Decremented once, since an entry counts as one however many slots it holds.
				m_InMemoryCount--;
			}
		}


		/// <summary>
		/// Moves an entry to the front, taking its existing slot out of the list. Skipped when the
		/// entry is already first, so repeated reads of one key don't grow the list.
		/// </summary>
		internal void TouchEntry(MruEntry<TKey,TValue> entry)
		{
			
			if (m_InMemory.Count == 0 || m_InMemory[0] != entry)
			{
				// Only a move from zero to one reference adds to the count.
				if (entry.GetReferenceCount() > 0)
				{
					m_InMemory.Remove(entry);
				}
				else if (entry.Retain() == 1)
				{
					m_InMemoryCount++;
				}
				m_InMemory.Insert(0, entry);
			}
			TrimInMemory();
		}
		#endregion
		#region Public properties
		public int InMemoryEntryLimit
		{
			get { return m_MaximumEntriesInMemory; }
			set { m_MaximumEntriesInMemory = value; }
		}

		#endregion

		#region Implementation of IDictionary<TKey,TValue>

		public bool ContainsKey(TKey key)
		{
			return m_Entries.ContainsKey(key);
		}

		public void Add(TKey key, TValue value)
		{
			// Dictionary.Add throws for an existing key; the indexer setter replaces instead.
			if (m_Entries.ContainsKey(key))
			{
				throw new ArgumentException("An item with the same key has already been added.");
			}
			m_Entries.Add(key, InsertEntry(key, value));
		}


		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			m_Entries.Clear();
			m_InMemory.Clear();
			this.m_InMemoryCount = 0;
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			if (ContainsKey(item.Key))
			{
				// Goes through the indexer, so Contains, and Remove of a pair, count as an access
				// and move the entry to the front.
				return EqualityComparer<TValue>.Default.Equals(this[item.Key], item.Value);
			}
			else
			{
				return false; // it doesn't even contain the key
			}
		}

		/// <summary>
		/// The array must have Count free slots from arrayIndex. Values read here are not touched.
		/// </summary>
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			foreach (KeyValuePair<TKey, MruEntry<TKey, TValue>> pair in m_Entries)
			{
				array[arrayIndex++] = new KeyValuePair<TKey, TValue>(pair.Key, pair.Value.GetValue());
			}
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return Contains(item) && Remove(item.Key);
		}

		/// <summary>
		/// Dictionary order, not recency order. Enumeration does not touch entries.
		/// </summary>
		IEnumerator<KeyValuePair<TKey, TValue>> System.Collections.Generic.IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			foreach (KeyValuePair<TKey, MruEntry<TKey, TValue>> pair in m_Entries)
			{
				yield return new KeyValuePair<TKey, TValue>(pair.Key, pair.Value.GetValue());
			}
		}

		public bool Remove(TKey key)
		{
			if (!ContainsKey(key))
			{
				return false;
			}
			MruEntry<TKey,TValue> entry = m_Entries[key];
			m_Entries.Remove(key);
			if (entry != null)
			{
				ReleaseEntry(entry);
			}
			return true;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			MruEntry<TKey,TValue> entry;
			// Unlike the indexer, this does not touch the entry. Add never stores a null entry, so
			// null means the key is absent.
			m_Entries.TryGetValue(key, out entry);
			if (entry == null)
			{
				value = default(TValue);
				return false;
			}
			else
			{
				value = entry.GetValue();
				return true;
			}
		}

		public ICollection<TKey> Keys
		{
			get
			{
				// Copies, so the returned collection doesn't follow later changes.
				return new List<TKey>(m_Entries.Keys);
			}
		}

		public ICollection<TValue> Values
		{
			get
			{
				List<TValue> lst = new List<TValue>();
				foreach (MruEntry<TKey,TValue> entry in new List<MruEntry<TKey,TValue>>(m_Entries.Values))
				{
					lst.Add(entry.GetValue());
				}
				return lst;
			}
		}

		public bool IsReadOnly
		{
			get { return ((ICollection<KeyValuePair<TKey, MruEntry<TKey,TValue>>>)m_Entries).IsReadOnly; }
		}

		#endregion

		#region Implementation of ICollection
		public void CopyTo(Array array, int index)
		{
			throw new NotSupportedException();
		}

		public int Count
		{
			get { return m_Entries.Count; }
		}

		public object SyncRoot
		{
			get { return m_SyncRoot; }
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region IDictionary Indexers

		public TValue this[TKey key]
		{
			get
			{
				MruEntry<TKey,TValue> entry = m_Entries[key]; // throws if it doesn't exist
				TouchEntry(entry);
				return entry.GetValue();
			}
			set
			{
				// Replacing removes the old entry and adds a fresh one at the front. No flush
				// event is raised for the replaced value.
				if (m_Entries.ContainsKey(key))
				{
					Remove(key);
				}
				Add(key, value);
			}
		}

		#endregion

		#region Implementation of IEnumerable

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// Represents a single entry in an <see cref="MruDictionary{TKey,TValue}"/>, 
	/// wrapping a reference to a value of type TValue.
	/// </summary>
	/// <typeparam name="TKey">Type of key for <see cref="MruDictionary{TKey,TValue}"/> we're wrapping</typeparam>
	/// <typeparam name="TValue">Type of value for <see cref="MruDictionary{TKey,TValue}"/> we're wrapping</typeparam>
	[Serializable]
	public class MruEntry<TKey,TValue>
	{
		#region Private Types

		[Flags]
		protected enum CacheEntryFlags : byte
		{
			None = 0x0,
			IsNull = 0x01
		}	
		#endregion
		#region Private Fields

		private TKey m_Key;
		private TValue m_Value;
		private CacheEntryFlags m_Flags;
		/// <summary>
		/// Number of slots in the owner's m_InMemory list that hold this entry.
		/// </summary>
		private int m_ReferenceCount;
		#endregion
		#region Constructors

		internal MruEntry(TKey key, TValue value)
		{
			m_Key = key;
			m_Value = value;
			if (m_Value == null)
			{
				m_Flags |= CacheEntryFlags.IsNull;
			}
		}

		#endregion

		#region Protected methods
		protected bool IsNull
		{
			get
			{
				return (m_Flags & CacheEntryFlags.IsNull) == CacheEntryFlags.IsNull;
			}
		}
		#endregion

		#region Internal methods
		internal int Retain()
		{
			return ++m_ReferenceCount;
		}

		internal int Release()
		{
			return --m_ReferenceCount;
		}
		#endregion

		#region Properties
		internal int GetReferenceCount()
		{
			return m_ReferenceCount;
		}
		internal TKey GetKey()
		{
			return m_Key;
		}
		internal TValue GetValue()
		{
			return m_Value;
		}
		#endregion
	}
}
