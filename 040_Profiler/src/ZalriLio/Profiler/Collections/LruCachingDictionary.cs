using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// <para>Provides a dictionary with an LRU caching feature. Recently 
	/// accessed items will stay cached in the dictionary.</para>
	/// This class also implements <see cref="IDisposable"/> and, as such,
	/// it should be <see cref="IDisposable.Dispose">explicitly disposed</see> when
	/// the caller is finished with it.
	/// </summary>
	[Serializable]
	public class LruCachingDictionary : AbstractLruCache, IDictionary
	{
		/// <summary>
		/// Maps each key to the LruCacheEntry wrapping its value. Keys stay here even after their
		/// values have been spilled from memory.
		/// </summary>
		Hashtable m_Dictionary;

		/// <summary>
		/// This is a monitor used to implement thread safety around the LRU
		/// cache. It is a private field, the public accessors to it are provided
		/// through the SyncRoot property.
		/// </summary>
		private readonly object m_MonitorLock = new object();

		/// <summary>
		/// Constructs a new empty dictionary using the given cache provider.
		/// </summary>
		/// <param name="provider">Use this provider for cache providing.</param>
		public LruCachingDictionary(LruCacheProvider provider) : base(provider)
		{
			m_Dictionary = new Hashtable();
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
			CheckNotDisposed();
			return m_Dictionary.Contains(key);
		}

		/// <summary>
		/// Adds an entry to this dictionary.
		/// </summary>
		/// <param name="key">Dictionary key.</param>
		/// <param name="value">Dictionary value.</param>
		public void Add(object key, object value)
		{
			CheckNotDisposed();
			// Hashtable.Add throws on a duplicate key. The new entry does not join the in-memory
			// list until its first read through the indexer.
			m_Dictionary.Add(key, Provider.CreateEntry(value));
		}

		/// <summary>
		/// Clears this dictionary.
		/// </summary>
		public void Clear()
		{
			CheckNotDisposed();
			m_Dictionary.Clear();
			// Dictionary storage is cleared first, then the provider's in-memory tracking.
			Provider.ClearInMemory();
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
		/// Returns a dictionary enumerator.
		/// </summary>
		/// <returns>A dictionary enumerator.</returns>
		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return new LruCachingDictionaryEnumerator(this);
		}

		/// <summary>
		/// Encapsulates a dictionary enumerator.
		/// </summary>
		private class LruCachingDictionaryEnumerator : IDictionaryEnumerator
		{
			private LruCachingDictionary m_Parent;
			IEnumerator m_EnumeratorOverKeys;

			internal LruCachingDictionaryEnumerator(LruCachingDictionary parent)
			{
				m_Parent = parent;
				// Enumerates the Hashtable's keys, so adding or removing a key during enumeration
				// makes the enumerator throw. Reading Value only changes the provider's list, so
				// enumeration continues.
				m_EnumeratorOverKeys = parent.m_Dictionary.Keys.GetEnumerator();
			}

			public bool MoveNext()
			{
				return m_EnumeratorOverKeys.MoveNext();
			}

			public void Reset()
			{
				m_EnumeratorOverKeys.Reset();
			}

			public object Key
			{
				get
				{
					// Reading the key retrieves no value and leaves the LRU order unchanged.
					return Current;
				}
			}

			public object Value
			{
				get
				{
					// Goes through the indexer, so each Value read counts as an access and can
					// spill other entries.
					return m_Parent[m_EnumeratorOverKeys.Current];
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
					return m_EnumeratorOverKeys.Current;
				}
			}
		}

		/// <summary>
		/// Removes an entry from this dictionary.
		/// </summary>
		/// <param name="key">key.</param>
		public void Remove(object key)
		{
			CheckNotDisposed();
			// A missing key gives null, and the call then does nothing. The key is removed before
			// the provider drops the entry's in-memory slots.
			LruCacheEntry cacheData = m_Dictionary[key] as LruCacheEntry;
			m_Dictionary.Remove(key);

			if (cacheData != null) 
				Provider.RemoveEntry(cacheData);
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
				CheckNotDisposed();
				// A live view of the Hashtable's keys; reading it does not touch the LRU order.
				return m_Dictionary.Keys;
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
			// Not supported because it would hydrate all the objects inside the dictionary and
			// that might take up a lot of memory.
			get { throw new NotSupportedException(); }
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
				CheckNotDisposed();
				return m_Dictionary.IsReadOnly;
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
				CheckNotDisposed();
				return m_Dictionary.IsFixedSize;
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
				CheckNotDisposed();
				return m_Dictionary.Count;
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
				CheckNotDisposed();
				// The dictionary never locks this itself. Callers lock on it to make sequences of
				// calls atomic.
				return m_MonitorLock;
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
				CheckNotDisposed();
				return m_Dictionary.IsSynchronized;
			}
		}

		#endregion

		#region IDictionary Members

		/// <summary>
		/// Gets or sets the <see cref="LruCachingDictionary"/> with a specified <paramref name="key"/>.
		/// </summary>
		public object this[object key]
		{
			get
			{
				CheckNotDisposed();
				// A missing key returns null, the same as a stored null; use Contains to tell them
				// apart. A miss does not touch the LRU list.
				LruCacheEntry cacheData = m_Dictionary[key] as LruCacheEntry;
				if (cacheData == null)
					return null;
				// The entry is promoted, and the trim run, before its value is retrieved. At
				// position 0 it is not released by that trim unless the limit is below 1.
				Provider.AddEntry(cacheData);
				return cacheData.RetrieveValue;
			}
			set
			{
				CheckNotDisposed();
				// Replacement is Remove then Add, so the old entry's in-memory slots are dropped
				// and the new entry starts outside the list.
				if (m_Dictionary.ContainsKey(key))
					Remove(key);
				Add(key, value);
			}
		}

		#endregion
	}
}
