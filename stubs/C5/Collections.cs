// Stands in for the C5 generic collection library: ICollection/IList/IDictionary, ArrayList,
// LinkedList, HashSet, HashDictionary and KeyValuePair, with the members the callers use.
using System;
using SCG = System.Collections.Generic;

namespace C5
{
	public interface ICollection<T> : SCG.ICollection<T>
	{
		bool IsEmpty { get; }
		void AddAll(SCG.IEnumerable<T> items);
	}

	public interface IList<T> : ICollection<T>, SCG.IList<T>
	{
		T Last { get; }
	}

	[Serializable]
	public struct KeyValuePair<K, V>
	{
		public K Key;
		public V Value;

		public KeyValuePair(K key, V value)
		{
			Key = key;
			Value = value;
		}
	}

	public interface IDictionary<K, V> : SCG.IEnumerable<KeyValuePair<K, V>>
	{
		V this[K key] { get; set; }
		int Count { get; }
		SCG.IEnumerable<V> Values { get; }
		bool Find(K key, out V value);
		bool Contains(K key);
		bool Remove(K key);
	}

	/// <summary>A list kept in an array; equality for Contains/IndexOf/Remove uses the given comparer.</summary>
	[Serializable]
	public class ArrayList<T> : SCG.List<T>, IList<T>
	{
		private readonly SCG.IEqualityComparer<T> _itemEquality;

		public ArrayList() : this(SCG.EqualityComparer<T>.Default) { }

		public ArrayList(SCG.IEqualityComparer<T> itemEquality)
		{
			_itemEquality = itemEquality ?? SCG.EqualityComparer<T>.Default;
		}

		public bool IsEmpty { get { return Count == 0; } }

		public T Last
		{
			get
			{
				if (Count == 0) throw new InvalidOperationException("Collection is empty");
				return this[Count - 1];
			}
		}

		public void AddAll(SCG.IEnumerable<T> items) { AddRange(items); }

		public new int IndexOf(T item)
		{
			for (int i = 0; i < Count; i++)
				if (_itemEquality.Equals(this[i], item)) return i;
			return -1;
		}

		public new bool Contains(T item) { return IndexOf(item) >= 0; }

		public new bool Remove(T item)
		{
			int i = IndexOf(item);
			if (i < 0) return false;
			RemoveAt(i);
			return true;
		}
	}

	/// <summary>A list that is also a FIFO queue (Enqueue at the end, Dequeue from the front).</summary>
	[Serializable]
	public class LinkedList<T> : ArrayList<T>
	{
		public void Enqueue(T item) { Add(item); }

		public T Dequeue()
		{
			if (Count == 0) throw new InvalidOperationException("Collection is empty");
			T first = this[0];
			RemoveAt(0);
			return first;
		}
	}

	[Serializable]
	public class HashSet<T> : SCG.HashSet<T>, ICollection<T>
	{
		public bool IsEmpty { get { return Count == 0; } }
		public void AddAll(SCG.IEnumerable<T> items) { UnionWith(items); }
	}

	[Serializable]
	public class HashDictionary<K, V> : IDictionary<K, V>
	{
		private readonly SCG.Dictionary<K, V> _dictionary = new SCG.Dictionary<K, V>();

		public V this[K key]
		{
			get
			{
				V value;
				if (!_dictionary.TryGetValue(key, out value))
					throw new SCG.KeyNotFoundException(Convert.ToString(key));
				return value;
			}
			set { _dictionary[key] = value; }
		}

		public int Count { get { return _dictionary.Count; } }
		public SCG.IEnumerable<V> Values { get { return _dictionary.Values; } }
		public bool Find(K key, out V value) { return _dictionary.TryGetValue(key, out value); }
		public bool Contains(K key) { return _dictionary.ContainsKey(key); }
		public bool Remove(K key) { return _dictionary.Remove(key); }

		public SCG.IEnumerator<KeyValuePair<K, V>> GetEnumerator()
		{
			foreach (SCG.KeyValuePair<K, V> pair in _dictionary)
				yield return new KeyValuePair<K, V>(pair.Key, pair.Value);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
