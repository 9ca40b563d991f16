using System;
using System.Collections.Generic;

namespace ZalriLio.BackupReader
{
	// Allows a List to appear reversed, without actually having to copy the whole thing.
	// Takes a mapping which maps the index of element n to the n-1th element (or the last element in case of n=0),
	// building a two-way map from this which maps the nth element to the n+1th element.
	// The enumerators returned map from the n+1th element to the nth, thus appear reversed.
	internal sealed class MappedList<T> : IList<T>
	{
		private BijectiveMap<int, int> m_Mapping;
		private IDictionary<int, int> m_ReverseMapping;

		private IList<T> m_Collection;
		private int[] m_SortedKeys;
		private bool m_ReversedMap;

		/// <summary>
		/// The reversedMap argument is ignored; the list always behaves as reversed.
		/// </summary>
		public MappedList(BijectiveMap<int, int> columnMap, bool reversedMap, IList<T> collection)
		{
			m_Mapping = columnMap;
			m_Collection = collection;
			m_ReversedMap = true; // Reversed map is the only case in the reader which is supported
		}

		private void BuildReverseMapping()
		{
			m_ReverseMapping = m_Mapping.Reverse();
		}

		/// <summary>
		/// Collects the mapping's values in reversed mode (keys otherwise) and sorts them, giving
		/// the order the enumerator walks in.
		/// </summary>
		private void BuildSortedKeyset()
		{
			m_SortedKeys = new int[m_Mapping.Count];
			int index = 0;

			foreach (int i in m_ReversedMap ? m_Mapping.Values : m_Mapping.Keys)
			{
				m_SortedKeys[index++] = i;
			}

			// Uses IntroSort - quicksort switching to heapsort for large data sets, insertion sort for very small ones
			Array.Sort(m_SortedKeys);
		}

		public int IndexOf(T item)
		{
			if (m_ReverseMapping == null)
			{
				BuildReverseMapping();
			}

			// Throws if the item is missing, since IndexOf then returns -1 and -1 is looked up in
			// the reverse map.
			return m_ReverseMapping[m_Collection.IndexOf(item)];
		}

		public void Insert(int index, T item)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public void RemoveAt(int index)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public T this[int index]
		{
			get
			{
				if (m_ReversedMap)
				{
					// Adding Count before the modulo wraps a key of -1 to the last element; for
					// example with 10 items a key of -1 gives index 9.
					return m_Collection[((m_Mapping.GetKey(index) + m_Collection.Count) % m_Collection.Count)];
				}
				else
				{
					return m_Collection[m_Mapping.GetValue(index)];
				}
			}
			set
			{
				throw new NotImplementedException("The method or operation is not implemented.");
			}
		}

		public void Add(T item)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public void Clear()
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public bool Contains(T item)
		{
			// Membership does not depend on the mapping, so the underlying list answers directly.
			return m_Collection.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public int Count
		{
			get { return m_Collection.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public bool Remove(T item)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		/// <summary>
		/// The sorted key set is built on first enumeration and reused after that.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			if (m_SortedKeys == null)
			{
				BuildSortedKeyset();
			}

			foreach (int index in m_SortedKeys)
			{
				// Each sorted index is passed through the mapping, so the underlying list is read
				// in mapped order.
				yield return m_Collection[m_Mapping[index]];
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}
	}
}
