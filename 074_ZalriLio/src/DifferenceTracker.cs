/*
 * Supports a table data comparison: DifferenceTracker keeps per-row-type tallies for one
 * TableDifference and raises RowChanged after each change, while the other types are general
 * collections defined alongside it. SparseList stores objects at arbitrary integer indexes in a
 * Hashtable. UniqueList pairs a List with a Dictionary so insertion order is kept while duplicates
 * are rejected. MultiValueMap hands out one ValueList per key, and each ValueList is backed by a
 * UniqueList. TableDifferenceHandler is the signature of the tracker's events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;

class DifferenceTracker
{
    private readonly TableDifference td;
    private readonly RowResultTally tdSummary;

    public DifferenceTracker(TableDifference tableDifference) {
        td = tableDifference;
        tdSummary = new RowResultTally(tableDifference.DifferencesSummary.Different, tableDifference.DifferencesSummary.In1, tableDifference.DifferencesSummary.In2);
    }

    public event TableDifferenceHandler RowChanged;

    public event TableDifferenceHandler StatusChanged;

    /// <summary>
    /// Passes 1 to the tally when includeRowType is true and 3 otherwise, ignores the returned
    /// bool, then notifies RowChanged listeners for that row type.
    /// </summary>
    public void RecordResult(bool includeRowType, Row.RowType rowType) {
        tdSummary.IsCounted(rowType, includeRowType ? 1 : 3);
        RaiseChangedEvent(rowType);
    }

    public int GetCount(Row.RowType rowType) {
        return tdSummary.CountRows(rowType);
    }

    public bool HasDifference(int rowId, Row.RowType rowType) {
        return tdSummary.IsCounted(rowType, rowId);
    }

    /// <summary>
    /// The tally is updated before the event is raised, so a handler that calls GetCount or
    /// HasDifference already sees the new state.
    /// </summary>
    public void AddRowResult(int rowOldId, bool includeRowType, Row.RowType rowType) {
        tdSummary.SetCounted(rowType, rowOldId, includeRowType);
        RaiseChangedEvent(rowType);
    }

    /// <summary>
    /// Handlers receive the wrapped TableDifference, not this tracker, as the first argument; with
    /// no subscribers nothing happens.
    /// </summary>
    private void RaiseChangedEvent(Row.RowType rowType) {
        if (RowChanged != null) {
            RowChanged(this.td, rowType);
        }
    }

    /// <summary>
    /// Merging a tracker into itself is rejected before the copy; only the tally is copied, and the
    /// other tracker's TableDifference and event subscribers stay with it.
    /// </summary>
    public void MergeFrom(DifferenceTracker other) {
        if (object.ReferenceEquals(other, this)) {
            throw new ArgumentException("other");
        }

        tdSummary.CopyFrom(other.tdSummary);
    }
}

/// <summary>
/// Behaves like a list with holes: any int, including negatives, can be an index, and only indexes
/// that were set take up space. Insert, Remove, IndexOf, Add and CopyTo throw
/// NotSupportedException.
/// </summary>
class SparseList : IList
{
    protected Hashtable entries;
    /// <summary>
    /// Both bounds start at 0 and only SetAt moves them, so lowestIndex changes only for negative
    /// indexes; RemoveAt and Clear never shrink them.
    /// </summary>
    protected int lowestIndex;
    protected int highestIndex;
    
    public SparseList()
    {
        this.entries = new Hashtable();
        this.lowestIndex = 0;
        this.highestIndex = 0;
    }

    public bool IsFixedSize => false;
    public bool IsReadOnly => false;
    public bool IsSynchronized => false;
    /// <summary>
    /// Counts stored entries, not the span of indexes: after SetAt(5, x) and SetAt(100, y), Count
    /// is 2.
    /// </summary>
    public int Count => entries.Count;

    public object SyncRoot => null;

    public void CopyTo(Array array, int index)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// A missing index returns null, which looks the same as an index explicitly set to null.
    /// </summary>
    public object GetAt(int index)
    {
        if (entries.Contains(index))
        {
            return entries[index];
        }
        return null;
    }

    /// <summary>
    /// The old entry is removed first because Hashtable.Add throws on an existing key, so this
    /// overwrites rather than fails.
    /// </summary>
    public void SetAt(int index, object value)
    {
        if (entries.ContainsKey(index))
        {
            entries.Remove(index);
        }
        entries.Add(index, value);
        if (lowestIndex > index)
        {
            lowestIndex = index;
        }
        if (highestIndex < index)
        {
            highestIndex = index;
        }
    }

    public IEnumerator GetEnumerator()
    {
        return new SparseListEnumerator(this);
    }

    public void RemoveAt(int index)
    {
        entries.Remove(index);
    }

    public void Insert(int index, object value)
    {
        throw new NotSupportedException();
    }

    public void Remove(object value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Scans every stored value, so the cost grows with Count.
    /// </summary>
    public bool Contains(object value)
    {
        return entries.ContainsValue(value);
    }

    public void Clear()
    {
        entries.Clear();
    }

    public int IndexOf(object value)
    {
        throw new NotSupportedException();
    }

    public int Add(object value)
    {
        throw new NotSupportedException();
    }

    public object this[int index]
    {
        get => GetAt(index);
        set => SetAt(index, value);
    }

    /// <summary>
    /// Yields only the stored values, in Hashtable order rather than ascending index order, and
    /// gives no way to see their indexes.
    /// </summary>
    private class SparseListEnumerator : IEnumerator
    {
        private IDictionaryEnumerator e;

        public SparseListEnumerator(SparseList array)
        {
            e = array.entries.GetEnumerator();
        }

        // IEnumerator
        public void Reset()
        {
            e.Reset();
        }

        public bool MoveNext()
        {
            return e.MoveNext();
        }

        public object Current => e.Value;
    }
}

/// <summary>
/// The list holds order and positions; the dictionary is used only as a set for constant-time
/// duplicate checks, so every mutator must change both to keep them holding the same items.
/// </summary>
class UniqueList<T0> : IUniqueList<T0>
{
    private readonly List<T0> backingList = new List<T0>();
    private readonly Dictionary<T0, bool> backingHashSet = new Dictionary<T0, bool>();

    internal static class Guard
    {
        public static void ValidateItem(T0 item) {
            ThrowIfNull(item, "item");
        }

        public static void ThrowIfNull(object item, string paramName) {
            if (!(item is ValueType) && item == null)
            {
                throw new ArgumentNullException(paramName);
            }
        }
    }

    #region IList<T0> Members

    public int IndexOf(T0 item)
    {
        Guard.ValidateItem(item);
        return backingList.IndexOf(item);
    }

    /// <summary>
    /// On a duplicate this returns false and leaves the list unchanged.
    /// </summary>
    public bool Insert(int index, T0 item)
    {
        Guard.ValidateItem(item);

        if (!backingHashSet.ContainsKey(item))
        {
            backingList.Insert(index, item);
            backingHashSet.Add(item, false);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reached through IList&lt;T0&gt;, whose void signature cannot report a rejection, so a
    /// duplicate throws InvalidOperationException instead.
    /// </summary>
    void IList<T0>.Insert(int index, T0 item)
    {
        Guard.ValidateItem(item);

        if (backingHashSet.ContainsKey(item))
            throw new InvalidOperationException();

        backingList.Insert(index, item);
        backingHashSet.Add(item, false);

    }

    /// <summary>
    /// The item at the index is looked up first; an out-of-range index throws there before either
    /// collection is changed.
    /// </summary>
    public void RemoveAt(int index)
    {
        backingHashSet.Remove(backingList[index]);
        backingList.RemoveAt(index);
    }

    public T0 this[int index]
    {
        get => backingList[index];
        // With [a, b], setting [0] = b throws because b already sits elsewhere; setting [0] = a
        // passes the check, removes a from the set and adds it back.
        set {
            if (backingHashSet.ContainsKey(value))
            { 
                if (!backingList[index].Equals(value))
                    throw new InvalidOperationException();
            }
            backingHashSet.Remove(backingList[index]); 
            backingList[index] = value;
            backingHashSet.Add(value, false);
        }
    }

    #endregion

    #region ICollection<T0> Members

    public bool Add(T0 item)
    {
        Guard.ValidateItem(item);

        if (!backingHashSet.ContainsKey(item))
        {
            backingList.Add(item);
            backingHashSet.Add(item, false);
            return true;
        }

        return false;
    }

    void ICollection<T0>.Add(T0 item)
    {
        Guard.ValidateItem(item);

        if (backingHashSet.ContainsKey(item))
            throw new InvalidOperationException();

        backingList.Add(item);
        backingHashSet.Add(item, false);

    }

    /// <summary>
    /// Goes through the bool Add, so duplicates are skipped silently: adding {a, b, b} to [a] gives
    /// [a, b].
    /// </summary>
    public void AddRange(IEnumerable<T0> items)
    {
        Guard.ThrowIfNull(items, "items");
        foreach (T0 item in items)
        {
            this.Add(item);
        }
    }

    public void Clear()
    {
        backingList.Clear();
        backingHashSet.Clear();
    }

    public bool Contains(T0 item)
    {
        return backingHashSet.ContainsKey(item);
    }

    public void CopyTo(T0[] array, int arrayIndex)
    {
        backingList.CopyTo(array, arrayIndex);
    }

    public int Count => backingList.Count;

    /// <summary>
    /// The result reflects whether the list held the item.
    /// </summary>
    public bool Remove(T0 item)
    {
        backingHashSet.Remove(item);
        return backingList.Remove(item);
    }

    /// <summary>
    /// Only the list order changes; set membership stays valid because the same items remain.
    /// </summary>
    public void Sort(IComparer<T0> comparer)
    {
        Guard.ThrowIfNull(comparer, "comparer");
        backingList.Sort(comparer);
    }

    bool ICollection<T0>.IsReadOnly => false;

    #endregion

    #region IEnumerable<T0> Members

    public IEnumerator<T0> GetEnumerator()
    {
        return (IEnumerator<T0>)backingList.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return (System.Collections.IEnumerator)backingList.GetEnumerator();
    }

    #endregion
}

[global::System.Reflection.DefaultMember("Item")]
class MultiValueMap<T0, T1> : MultiValueDictionary<T0, T1, MultiValueMap<T0, T1>.ValueList>
{
    /// <summary>
    /// Looks up the stored pair and returns its ValueList without creating a bucket; a missing key
    /// yields null and false.
    /// </summary>
    public bool TryGetBucket(T0 key, out ValueList value)
    {
        Guard.RequireKey(key);
        KeyValuePair<T0, ValueList> o;
        if (InnerDictionary.TryGetValue(key, out o)) {
            value = o.Value;
            return true;
        }
        value = null;
        return false;
    }

    /// <summary>
    /// Hides the base method: after the base call has made sure the key exists, the key's bucket is
    /// returned so callers can add values directly.
    /// </summary>
    public new ValueList EnsureKey(T0 key)
    {
        Guard.RequireKey(key);
        base.EnsureKey(key);
        return InnerDictionary[key].Value;
    }

    /// <summary>
    /// Every call is forwarded to a UniqueList, so the values under one key stay unique; the bool
    /// Add and Insert return false on a duplicate, while the interface versions throw
    /// InvalidOperationException.
    /// </summary>
    public sealed class ValueList : IUniqueList<T1>
    {
        private readonly UniqueList<T1> TheList = new UniqueList<T1>();

        public new IEnumerator<T1> GetEnumerator()
        {
            return TheList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return TheList.GetEnumerator();
        }

        #region ICollection<T1> Members

        public bool Add(T1 item)
        {
            return TheList.Add(item);
        }

        void ICollection<T1>.Add(T1 item)
        {
            ((ICollection<T1>)TheList).Add(item);
        }

        public void Clear()
        {
            TheList.Clear();
        }

        public bool Contains(T1 item)
        {
            return TheList.Contains(item);
        }

        public void CopyTo(T1[] array, int arrayIndex)
        {
            TheList.CopyTo(array, arrayIndex);
        }

        public new bool Remove(T1 item)
        {
            return TheList.Remove(item);
        }

        public int Count => TheList.Count;

        bool ICollection<T1>.IsReadOnly => false;

        #endregion

        #region IList<T1> Members

        public int IndexOf(T1 item)
        {
            return TheList.IndexOf(item);
        }

        public bool Insert(int index, T1 item)
        {
            return TheList.Insert(index, item);
        }

        void IList<T1>.Insert(int index, T1 item)
        {
            ((IList<T1>)TheList).Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            TheList.RemoveAt(index);
        }

        public T1 this[int index]
        {
            get => TheList[index];
            set => TheList[index] = value;
        }

        #endregion

        public void Sort(IComparer<T1> comparer)
        {
            TheList.Sort(comparer);
        }
    }
}

interface IMultiValueMap<TKey, TValue, TCollection>
 : ICollection<KeyValuePair<TKey, TCollection>>, IEnumerable<KeyValuePair<TKey, TCollection>>, IEnumerable
{
    void Add(TKey key, TValue value);

    void AddKey(TKey key);

    bool ContainsKey(TKey key);

    bool Remove(TKey key);

    bool TryGetValues(TKey key, out ICollection<TValue> value);

    ICollection<TKey> Keys { get; }

    ICollection<TValue> this[TKey key] { get; }
}

/// <summary>
/// Adds bool-returning Add and Insert beside the void IList and ICollection versions, so callers
/// can learn whether a duplicate was rejected.
/// </summary>
interface IUniqueList<TKey> : IList<TKey>, ICollection<TKey>, IEnumerable<TKey>, IEnumerable
{
    bool Add(TKey item);
    bool Insert(int index, TKey item);
}

/// <summary>
/// Signature of DifferenceTracker's events: the table whose results changed and the row type
/// affected.
/// </summary>
internal delegate void TableDifferenceHandler(TableDifference td, Row.RowType type);
