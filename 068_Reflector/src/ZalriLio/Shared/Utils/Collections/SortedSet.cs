/*
 * A set backed by a SortedDictionary handed to its base, with lazy set operations that merge this
 * set against another in one linear pass. Union, Intersection and Except each walk both
 * enumerators in step, advancing whichever holds the smaller item, so both sets must be ordered by
 * the same comparer as this one. Results are produced only as the caller enumerates them.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
  [System.Serializable]
  public class SortedSet<T>: DictionaryBasedSet<T>
  {
    /// <summary>
    /// Used by the merge methods; constructors without a comparer keep the default, matching the
    /// ordering of a SortedDictionary built without one.
    /// </summary>
    private readonly IComparer<T> _comparer = Comparer<T>.Default;

    public SortedSet():
      base(new SortedDictionary<T, object>())
    {
    }

    public SortedSet(IComparer<T> comparer):
      base(new SortedDictionary<T, object>(comparer))
    {
      _comparer = comparer;
    }

    public SortedSet(IEnumerable<T> collection):
      base(new SortedDictionary<T, object>())
    {
      foreach (T temp in collection)
      {
        Add(temp);
      }
    }

    public SortedSet(IEnumerable<T> collection, IComparer<T> comparer):
      base(new SortedDictionary<T, object>(comparer))
    {
      _comparer = comparer;
      foreach (T temp in collection)
      {
        Add(temp);
      }
    }

    /// <summary>
    /// Returns the union of this set and the passed in set.
    /// </summary>
    public IEnumerable<T> Union(SortedSet<T> secondSet)
    {
      using (IEnumerator<T> firstEnumerator = GetEnumerator())
      using (IEnumerator<T> secondEnumerator = secondSet.GetEnumerator())
      {
        bool firstHasItem = firstEnumerator.MoveNext();
        bool secondHasItem = secondEnumerator.MoveNext();
        while (firstHasItem && secondHasItem )
        {
          // With sets {1,3,5} and {2,3,6}: 1 < 2 yields 1, 3 > 2 yields 2, the equal 3s yield this
          // set's 3 once and advance both, then 5 and the leftover 6 follow, giving 1,2,3,5,6.
          int comparison = _comparer.Compare(firstEnumerator.Current, secondEnumerator.Current);
          if (comparison < 0)
          {
            yield return firstEnumerator.Current;
            firstHasItem = firstEnumerator.MoveNext();
          }
          else if(comparison > 0)
          {
            yield return secondEnumerator.Current;
            secondHasItem = secondEnumerator.MoveNext();
          }
          else
          {
            yield return firstEnumerator.Current;
            firstHasItem = firstEnumerator.MoveNext();
            secondHasItem = secondEnumerator.MoveNext();
          }
        }
        // At most one side still has items; the do-while yields the already-positioned Current
        // before moving on, so no item is skipped.
        if(firstHasItem)
        {
          do yield return firstEnumerator.Current; while (firstEnumerator.MoveNext());
          yield break;
        }
        if (!secondHasItem)
        {
          yield break;
        }
        do yield return secondEnumerator.Current; while (secondEnumerator.MoveNext());
      }
    }
    /// <summary>
    /// Returns the intersection of this set and the passed in set.
    /// </summary>
    public IEnumerable<T> Intersection(SortedSet<T> secondSet)
    {
      using (IEnumerator<T> firstEnumerator = GetEnumerator())
      using (IEnumerator<T> secondEnumerator = secondSet.GetEnumerator())
      {
        bool firstHasItem = firstEnumerator.MoveNext();
        bool secondHasItem = secondEnumerator.MoveNext();
        while (firstHasItem && secondHasItem)
        {
          // Only equal items are yielded, so {1,3,5} and {2,3,6} give just 3; the loop stops once
          // either side runs out, as nothing further can match.
          int comparison = _comparer.Compare(firstEnumerator.Current, secondEnumerator.Current);
          if (comparison < 0)
          {
            firstHasItem = firstEnumerator.MoveNext();
          }
          else if (comparison > 0)
          {
            secondHasItem = secondEnumerator.MoveNext();
          }
          else
          {
            yield return firstEnumerator.Current;
            firstHasItem = firstEnumerator.MoveNext();
            secondHasItem = secondEnumerator.MoveNext();
          }
        }
      }
    }
    /// <summary>
    /// Returns the items of this set that are not in the passed in set.
    /// </summary>
    public IEnumerable<T> Except(SortedSet<T> secondSet)
    {
      using (IEnumerator<T> firstEnumerator = GetEnumerator())
      using (IEnumerator<T> secondEnumerator = secondSet.GetEnumerator())
      {
        bool firstHasItem = firstEnumerator.MoveNext();
        bool secondHasItem = secondEnumerator.MoveNext();
        while (firstHasItem && secondHasItem)
        {
          // Smaller items from this set have no partner and are yielded; equal items are dropped
          // from both sides, so {1,3,5} except {2,3,6} gives 1,5.
          int comparison = _comparer.Compare(firstEnumerator.Current, secondEnumerator.Current);
          if (comparison < 0)
          {
            yield return firstEnumerator.Current;
            firstHasItem = firstEnumerator.MoveNext();
          }
          else if (comparison > 0)
          {
            secondHasItem = secondEnumerator.MoveNext();
          }
          else
          {
            firstHasItem = firstEnumerator.MoveNext();
            secondHasItem = secondEnumerator.MoveNext();
          }
        }
        // Once the other set is exhausted, every remaining item of this set is kept.
        if (firstHasItem)
        {
          do yield return firstEnumerator.Current; while (firstEnumerator.MoveNext());
        }
      }
    }
  }
}
