/*
 * Compares key/value pairs by checking the key with one comparer and the value with another; two
 * pairs are equal only when both halves are equal. A constructor that omits a comparer uses
 * EqualityComparer<T>.Default for that half.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections {
  [Serializable]
  public class KVPEqualityComparer<TKey, TValue> : IEqualityComparer<KeyValuePair<TKey, TValue>> {
    private readonly IEqualityComparer<TKey> m_KeyComparer;
    private readonly IEqualityComparer<TValue> m_ValueComparer;

    public KVPEqualityComparer() : this(EqualityComparer<TKey>.Default, EqualityComparer<TValue>.Default) {
    }

    public KVPEqualityComparer(IEqualityComparer<TKey> comparer) : this(comparer, EqualityComparer<TValue>.Default) {
    }

    public KVPEqualityComparer(IEqualityComparer<TValue> comparer) : this(EqualityComparer<TKey>.Default, comparer) {
    }

    public KVPEqualityComparer(IEqualityComparer<TKey> keyComparer, IEqualityComparer<TValue> valueComparer) {
      m_KeyComparer = keyComparer;
      m_ValueComparer = valueComparer;
    }

    public bool Equals(KeyValuePair<TKey, TValue> x, KeyValuePair<TKey, TValue> y) {
      return m_KeyComparer.Equals(x.Key, y.Key) && m_ValueComparer.Equals(x.Value, y.Value);
    }

    public int GetHashCode(KeyValuePair<TKey, TValue> obj) {
      // XOR of the two hashes stays consistent with Equals, because equal pairs have equal key
      // hashes and equal value hashes.
      return m_KeyComparer.GetHashCode(obj.Key) ^ m_ValueComparer.GetHashCode(obj.Value);
    }
  }
}
