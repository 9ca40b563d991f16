/*
 * Base for read-only collections, where every mutator throws NotSupportedException and Count is
 * found by enumerating.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections {
  [Serializable]
  public abstract class ReadOnlyCollectionBase<T> : CollectionBase<T> {
    /// <summary>
    /// -1 means not counted yet; Count walks the enumerator once, caches the result and returns the
    /// cache afterwards, so a subclass whose contents change overrides Count, as ListChain does.
    /// </summary>
    protected int m_Count = -1;

    protected ReadOnlyCollectionBase() {
    }

    protected ReadOnlyCollectionBase(IEqualityComparer<T> comparer) :
      base(comparer) {
    }

    public override bool IsReadOnly {
      get { return true; }
    }

    public override int Count {
      get {
        if (m_Count < 0) {
          m_Count = 0;
          using (IEnumerator<T> e = GetEnumerator()) {
            while (e.MoveNext()) {
              T val = e.Current;
              ++m_Count;
            }
          }
        }
        return m_Count;
      }
    }

    public override void Add(T value) {
      throw new NotSupportedException();
    }

    public override void Clear() {
      throw new NotSupportedException();
    }

    public override bool Remove(T value) {
      throw new NotSupportedException();
    }
  }
}
