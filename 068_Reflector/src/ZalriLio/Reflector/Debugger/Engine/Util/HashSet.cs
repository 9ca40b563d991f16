/*
 * Keeps a set of distinct items as the keys of a dictionary whose values go unused, so adding,
 * removing and checking membership each take one dictionary lookup. Enumeration and copying read
 * the dictionary's key collection, and equality follows the dictionary's comparer.
 */
namespace ZalriLio.Reflector.Debugger.Engine.Util
{
	using System;
	using System.Collections.Generic;
	using System.Collections;

	public class HashSet<T> : ICollection<T>, ICollection
	{
		#region Variables

		/// <summary>
		/// Keys are the members; each value is true and is never read.
		/// </summary>
		readonly Dictionary<T, bool> dictionary;

		#endregion
	
		#region Constructors

		public HashSet()
		{
			dictionary = new Dictionary<T, bool>();
		}

		public HashSet(IEnumerable<T> enumerable)
			: this()
		{
			foreach (var item in enumerable)
				Add(item);
		}

		/// <summary>
		/// Items that this comparer calls equal count as one member.
		/// </summary>
		public HashSet(IEqualityComparer<T> comparer)
		{
			dictionary = new Dictionary<T, bool>(comparer);
		}

	
		#endregion

		#region Implementation of IEnumerable

		public IEnumerator<T> GetEnumerator()
		{
			return dictionary.Keys.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return dictionary.Keys.GetEnumerator();
		}
		
		#endregion

		#region Implementation of ICollection<T>

		public void Add(T item)
		{
			// Indexer assignment replaces an existing entry instead of throwing, so adding a
			// duplicate leaves Count unchanged; a null item throws ArgumentNullException from the
			// dictionary.
			dictionary[item] = true;
		}

		public void AddRange(IEnumerable<T> enumerable)
		{
			foreach (var item in enumerable)
				Add(item);
		}

		public void Clear()
		{
			dictionary.Clear();
		}

		public bool Contains(T item)
		{
			return dictionary.ContainsKey(item);
		}
		
		public void CopyTo(T[] array, int index)
		{
			dictionary.Keys.CopyTo(array, index);
		}

		public bool Remove(T item)
		{
			return dictionary.Remove(item);
		}

		public void CopyTo(Array array, int arrayIndex)
		{
			((ICollection)dictionary.Keys).CopyTo(array, arrayIndex);
		}
	
		public int Count
		{
			get
			{
				return dictionary.Count;
			}
		}

		public object SyncRoot
		{
			get { return ((ICollection)dictionary).SyncRoot; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}
			
		public bool IsReadOnly
		{
			get { return false; }
		}

		#endregion
	
	}
}
