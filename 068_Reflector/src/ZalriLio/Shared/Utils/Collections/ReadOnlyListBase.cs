/*
 * Read-only list whose indexer and IndexOf enumerate from the start on every call, so each access
 * takes time linear in the position. Insert, RemoveAt and element assignment throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using App.Resources;

namespace ZalriLio.Shared.Utils.Collections {
  [Serializable]
  public abstract class ReadOnlyListBase<T> : ReadOnlyCollectionBase<T>, IList<T> {
    protected ReadOnlyListBase() {
    }

    protected ReadOnlyListBase(IEqualityComparer<T> comparer) :
      base(comparer) {
    }

    public void Insert(int index, T value) {
      throw new NotSupportedException();
    }

    public void RemoveAt(int index) {
      throw new NotSupportedException();
    }

    public virtual T this[int index] {
      get {
        // Rejected up front because the scan below never matches a negative index and would only
        // report it as past the end.
        if (index < 0)
          throw new ArgumentOutOfRangeException("index", StringTable2.TextAt172922Len48());

        int i = 0;
        using (IEnumerator<T> e = GetEnumerator()) {
          while (e.MoveNext()) {
            T val = e.Current;
            if (i++ == index)
              return val;
          }
        }
        // Reached when index is at or past the end; i then holds the element count, e.g. 3
        // elements gives "must be lower than 3".
        throw new ArgumentOutOfRangeException("index", index,
          i == 0 ? "there are no elements" : "must be lower than " + i);
      }
      set {
        throw new NotSupportedException("can't assign to elements");
      }
    }

    public virtual int IndexOf(T value) {
      int i = 0;
      using (IEnumerator<T> e = GetEnumerator()) {
        while (e.MoveNext()) {
          // Matches use the inherited Comparer rather than Equals on T, and the position of the
          // first match is returned.
          if (Comparer.Equals(e.Current, value)) {
            return i;
          }
          ++i;
        }
      }
      return -1;
    }
  }
}
