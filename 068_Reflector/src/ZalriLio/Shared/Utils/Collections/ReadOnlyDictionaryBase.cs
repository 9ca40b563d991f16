/*
 * Read-only dictionary over the key/value pairs yielded by a subclass's GetEnumerator. The
 * indexer, ContainsKey and TryGetValue each scan those pairs linearly, matching keys with the key
 * comparer, and Keys and Values build new collections on every access. Every mutating member
 * throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections {
  [Serializable]
  public abstract class ReadOnlyDictionaryBase<TKey, TValue> : ReadOnlyCollectionBase<KeyValuePair<TKey, TValue>>, IDictionary<TKey, TValue> {
    /// <summary>
    /// Used for key lookups; the inherited Comparer, which the property below hides, works on whole
    /// pairs.
    /// </summary>
    private readonly IEqualityComparer<TKey> m_KeyComparer = EqualityComparer<TKey>.Default;

    protected new IEqualityComparer<TKey> Comparer {
      get { return m_KeyComparer; }
    }

    protected ReadOnlyDictionaryBase() {
    }

    protected ReadOnlyDictionaryBase(IEqualityComparer<TKey> keyComparer) :
      base(new KVPEqualityComparer<TKey, TValue>(keyComparer)) {
      this.m_KeyComparer = keyComparer;
    }

    public void Add(TKey key, TValue value) {
      throw new NotSupportedException();
    }

    public bool Remove(TKey key) {
      throw new NotSupportedException();
    }

    public virtual TValue this[TKey key] {
      get {
        // Null is rejected only for reference-type keys; if the enumeration holds duplicate keys,
        // the first matching pair wins.
        if (typeof(TKey).IsValueType == false && (object)key == null)
          throw new ArgumentNullException("key");
        using (IEnumerator<KeyValuePair<TKey, TValue>> e = GetEnumerator()) {
          while (e.MoveNext()) {
            KeyValuePair<TKey, TValue> pair = e.Current;
            if (m_KeyComparer.Equals(key, pair.Key))
              return pair.Value;
          }
        }
        throw new KeyNotFoundException(String.Format("key: {0}", key));
      }
      set {
        throw new NotSupportedException("can't assign to values");
      }
    }

    public virtual ICollection<TKey> Keys {
      get {
        // A Set<TKey> built with its default comparer, not m_KeyComparer, so keys equal by default
        // equality appear once even when m_KeyComparer tells them apart.
        ICollection<TKey> keys = new Set<TKey>();
        using (IEnumerator<KeyValuePair<TKey, TValue>> e = GetEnumerator()) {
          while (e.MoveNext()) {
            KeyValuePair<TKey, TValue> pair = e.Current;
            keys.Add(pair.Key);
          }
        }
        return keys;
      }
    }

    public virtual ICollection<TValue> Values {
      get {
        // A list, so equal values from different keys each appear and Values has as many items as
        // Count.
        ICollection<TValue> values = new List<TValue>();
        using (IEnumerator<KeyValuePair<TKey, TValue>> e = GetEnumerator()) {
          while (e.MoveNext()) {
            KeyValuePair<TKey, TValue> pair = e.Current;
            values.Add(pair.Value);
          }
        }
        return values;
      }
    }

    public virtual bool ContainsKey(TKey key) {
      if (typeof(TKey).IsValueType == false && (object)key == null)
        throw new ArgumentNullException("key");

      using (IEnumerator<KeyValuePair<TKey, TValue>> e = GetEnumerator()) {
        while (e.MoveNext()) {
          KeyValuePair<TKey, TValue> pair = e.Current;
          if (m_KeyComparer.Equals(key, pair.Key)) {
            return true;
          }
        }
      }
      return false;
    }

    public bool TryGetValue(TKey key, out TValue value) {
      if (typeof(TKey).IsValueType == false && (object)key == null)
        throw new ArgumentNullException("key");

      // A present key is scanned for twice, once in ContainsKey and again in the indexer.
      if (ContainsKey(key)) {
        value = this[key];
        return true;
      }

      value = default(TValue);
      return false;
    }
  }
}
