using System;
using System.Collections.Generic;

namespace ZalriLio.BackupReader
{
	/// <summary>
	/// Provides strongly-typed one-directional lookup from V to K, accessible via method Reverse().
	/// 
	/// Note: All the methods relating to keys and values, use the key and value of the inner, forward
	/// dictionary.
	/// </summary>
	internal sealed class BijectiveMap<K, V> : IDictionary<K, V>
	{
		/// <summary>
		/// Returns an IDictionary from V to K.
		/// </summary>
		/// <param name="dictionary">An IDictionary from K to V</param>
		/// <returns>An IDictionary from V to K.</returns>
		public static IDictionary<V, K> ReverseDictionary(IDictionary<K, V> dictionary)
		{
			// Throws if two keys share a value, since a value can then map back to only one key.
			Dictionary<V, K> reversed = new Dictionary<V, K>(dictionary.Count);
			foreach (K key in dictionary.Keys)
			{
				reversed.Add(dictionary[key], key);
			}
			return reversed;
		}

		/// <summary>
		/// Creates a BijectiveMap.
		/// </summary>
		public BijectiveMap()
		{
			m_Forward = new Dictionary<K, V>();
			m_Reverse = new Dictionary<V, K>();
		}

		/// <summary>
		/// Creates a BijectiveMap with a given initial capacity.
		/// </summary>
		/// <param name="capacity">The initial capacity of the dictionary.</param>
		public BijectiveMap(int capacity)
		{
			m_Forward = new Dictionary<K, V>(capacity);
			m_Reverse = new Dictionary<V, K>(capacity);
		}

		/// <summary>
		/// Creates a BijectiveMap from an existing dictionary.
		/// </summary>
		/// <param name="forwardMap">The dictionary to wrap.</param>
		public BijectiveMap(Dictionary<K,V> forwardMap)
		{
			// The forward map is copied, so later changes to the passed dictionary do not reach
			// this map.
			m_Forward = new Dictionary<K,V>((IDictionary<K,V>)forwardMap);
			m_Reverse = new Dictionary<V,K>(forwardMap.Count);
			foreach (K key in forwardMap.Keys)
			{
				// Add throws on a repeated value, so a source dictionary whose values are not
				// unique cannot be wrapped.
				m_Reverse.Add(forwardMap[key], key);
			}
		}

		/// <summary>
		/// Returns a BijectiveMap of the reverse type from this map (V->K).
		/// </summary>
		/// <returns>The reversed map.</returns>
		public BijectiveMap<V,K> Reverse()
		{
			// The new map is built from this map's reverse dictionary, so each of its values maps
			// back to exactly one key.
			return new BijectiveMap<V, K>(m_Reverse);
		}

		/// <summary>
		/// A dictionary of K->V
		/// </summary>
		private readonly Dictionary<K, V> m_Forward;
		/// <summary>
		/// A dictionary of V->K
		/// </summary>
		private readonly Dictionary<V, K> m_Reverse;

		#region IDictionary<K,V> Members

		/// <summary>
		/// Returns or sets the value associated with key. Will throw a KeyNotFoundException if
		/// the key is not present. This is analogous to the [] operator for regular dictionaries.
		/// </summary>
		/// <param name="key">The key to lookup.</param>
		/// <returns>The value associated with key.</returns>
		public V this[K key]
		{
			get
			{
				return m_Forward[key];
			}
			set
			{
				// Assigning a value already held by another key leaves that key's forward entry in
				// place, so the two dictionaries can then disagree.
				V oldValue;
				if (m_Forward.TryGetValue(key, out oldValue))
				{
					m_Reverse.Remove(oldValue);
				}
				m_Forward[key] = value;
				m_Reverse[value] = key;
			}
		}

		/// <summary>
		/// Returns the key associated with the given value. 
		/// </summary>
		/// <param name="value">The value searching.</param>
		/// <returns>The corresponding key.</returns>
		public K GetKey(V value)
		{
			return m_Reverse[value];
		}

		/// <summary>
		/// Returns the value associated with the given key.
		/// </summary>
		/// <param name="key">The key of searching.</param>
		/// <returns>The corresponding value.</returns>
		public V GetValue(K key)
		{
			return m_Forward[key];
		}

		/// <summary>
		/// Adds a key:value pair to the dictionary.
		/// </summary>
		/// <param name="key">The key of the pair.</param>
		/// <param name="value">The value of the pair.</param>
		public void Add(K key, V value)
		{
			// Forward is added first: if the value already exists, the forward entry is removed
			// again before the exception is rethrown.
			m_Forward.Add(key, value);
			try
			{
				m_Reverse.Add(value, key);
			}
			catch (ArgumentException)
			{
				m_Forward.Remove(key);
				throw;
			}
		}

		/// <summary>
		/// Does the dictionary contain a specific key?
		/// </summary>
		/// <param name="key">The key to lookup.</param>
		/// <returns>True of the key is present, false otherwise.</returns>
		public bool ContainsKey(K key)
		{
			return m_Forward.ContainsKey(key);
		}

		/// <summary>
		/// Does the dictionary contain a specific value?
		/// </summary>
		/// <param name="value">The value to lookup.</param>
		/// <returns>True of the value is present, false otherwise.</returns>
		public bool ContainsValue(V value)
		{
			return m_Reverse.ContainsKey(value);
		}

		/// <summary>
		/// The collection of keys in this dictionary.
		/// </summary>
		public ICollection<K> Keys
		{
			get { return m_Forward.Keys; }
		}

		/// <summary>
		/// Removes a key:value pair from the dictionary.
		/// </summary>
		/// <param name="key">The key to remove.</param>
		/// <returns>True if the key was found and removed.</returns>
		public bool Remove(K key)
		{
			if (m_Forward.ContainsKey(key))
			{
				V value = m_Forward[key];
				m_Forward.Remove(key);
				// The value is read before removal because it is the key needed to drop the
				// reverse entry.
				m_Reverse.Remove(value);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Attempts to find a key in the dictionary.
		/// </summary>
		/// <param name="key">The key to lookup.</param>
		/// <param name="value">The value associated with the key.</param>
		/// <returns>True if a value is found indexed by the key, false otherwise.</returns>
		public bool TryGetValue(K key, out V value)
		{
			return m_Forward.TryGetValue(key, out value);
		}

		/// <summary>
		/// The collection of values in this dictionary.
		/// </summary>
		public ICollection<V> Values
		{
			// Taken from the forward dictionary, so its order matches the order of Keys.
			get { return m_Forward.Values; }
		}

		#endregion

		#region ICollection<KeyValuePair<K,V>> Members

		/// <summary>
		/// Adds a key:value pair to the dictionary.
		/// </summary>
		/// <param name="item">The key:value pair to add.</param>
		public void Add(KeyValuePair<K, V> item)
		{
			// Same ordering as Add(K, V): a repeated value removes the forward entry again before
			// the exception is rethrown.
			m_Forward.Add(item.Key, item.Value);
			try
			{
				m_Reverse.Add(item.Value, item.Key);
			}
			catch (ArgumentException)
			{
				m_Forward.Remove(item.Key);
				throw;
			}
		}

		/// <summary>
		/// Clears all entries in the dictionary.
		/// </summary>
		public void Clear()
		{
			m_Forward.Clear();
			m_Reverse.Clear();
		}

		/// <summary>
		/// Checks for a specific key:value pair.
		/// </summary>
		/// <param name="item">The pair to lookup.</param>
		/// <returns>True if the pair is found, false otherwise.</returns>
		public bool Contains(KeyValuePair<K, V> item)
		{
			// Matches both key and value, not just the key.
			return ((ICollection<KeyValuePair<K, V>>)m_Forward).Contains(item);
		}

		/// <summary>
		/// Copies all the key:value pairs in the dictionary into the array.
		/// </summary>
		/// <param name="array">The array to copy into.</param>
		/// <param name="arrayIndex">The index to begin copying at.</param>
		public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<K, V>>)m_Forward).CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// The number of key:value pairs in the dictionary.
		/// </summary>
		public int Count
		{
			get { return m_Forward.Count; }
		}

		/// <summary>
		/// BijectiveMaps are mutable.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Removes a key:value pair from the dictionary.
		/// </summary>
		/// <param name="item">The key:value pair to remove.</param>
		/// <returns>True if the pair is found and removed, false otherwise.</returns>
		public bool Remove(KeyValuePair<K, V> item)
		{
			// Both removals run only when the key really maps to this value.
			if (!Contains(item))
			{
				return false;
			}
			bool removed = m_Forward.Remove(item.Key);
			m_Reverse.Remove(item.Value);
			return removed;

		}

		#endregion

		#region IEnumerable<KeyValuePair<K,V>> Members

		public IEnumerator<KeyValuePair<K,V>> GetEnumerator()
		{
			// Enumeration follows the forward dictionary only.
			return m_Forward.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
