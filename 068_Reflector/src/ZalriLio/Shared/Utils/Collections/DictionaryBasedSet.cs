using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections {
  /// <summary>
  /// Stores members as dictionary keys with null values; the dictionary decides equality, ordering
  /// and null handling.
  /// </summary>
  [Serializable]
  public abstract class DictionaryBasedSet<T> : EnumerableBase<T>, ISet<T> {
    private readonly IDictionary<T, object> m_Items;

    protected DictionaryBasedSet(IDictionary<T, object> items) {
      m_Items = items;
    }

    public int Count {
      get {
        return m_Items.Count;
      }
    }

    public bool IsReadOnly {
      get {
        return m_Items.IsReadOnly;
      }
    }

    // adds item to this set. does nothing if the item is already present
    public void Add(T item) {
      // Indexer assignment overwrites instead of throwing, which is what makes duplicate adds
      // harmless.
      m_Items[item] = null;
    }

    public void Clear() {
      m_Items.Clear();
    }

    public bool Contains(T item) {
      return m_Items.ContainsKey(item);
    }

    public void CopyTo(T[] array, int arrayIndex) {
      m_Items.Keys.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Sealed so enumeration always matches the stored keys.
    /// </summary>
    public sealed override IEnumerator<T> GetEnumerator() {
      return m_Items.Keys.GetEnumerator();
    }

    public bool Remove(T item) {
      return m_Items.Remove(item);
    }

    // the results are lazy sequences: items of this set first, then the other's that are new here
    public IEnumerable<T> Union(ISet<T> other) {
      foreach (T t in this)
        yield return t;
      foreach (T t in other)
        if (!Contains(t))
          yield return t;
    }

    public IEnumerable<T> Intersection(ISet<T> other) {
      foreach (T t in this)
        if (other.Contains(t))
          yield return t;
    }

    public IEnumerable<T> Difference(ISet<T> other) {
      foreach (T t in this)
        if (!other.Contains(t))
          yield return t;
    }
  }
}
