/*
 * Concrete set backed by a Dictionary<T, object>, with constructors that pass capacity and
 * comparer through to that dictionary.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections {
  [Serializable]
  public class Set<T> : DictionaryBasedSet<T> {
    // public as it allocates a dictionary
    public Set() : base(new Dictionary<T, object>()) { }

    public Set(IEnumerable<T> other) : base(new Dictionary<T, object>()) {
      // Add overwrites an existing key, so an item repeated in other ends up in the set once.
      foreach (T t in other)
        this.Add(t);
    }


    public Set(int capacity) : base(new Dictionary<T, object>(capacity)) { }

    public Set(IEqualityComparer<T> comparer) : base(new Dictionary<T, object>(comparer)) { }

    public Set(int capacity, IEqualityComparer<T> comparer) : base(new Dictionary<T, object>(capacity, comparer)) { }

    public Set(IEnumerable<T> other, IEqualityComparer<T> comparer) : base(new Dictionary<T, object>(comparer)) {
      foreach (T t in other)
        this.Add(t);
    }
  }
}
