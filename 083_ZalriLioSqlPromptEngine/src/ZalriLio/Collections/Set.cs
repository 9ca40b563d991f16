/*
 * Implements a set of unique values by storing them as the keys of a dictionary whose values are
 * an empty placeholder struct. Membership, add and remove therefore cost what dictionary key
 * operations cost. The optional comparer decides what counts as a duplicate, and a null comparer
 * falls back to the default equality of T.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Collections
{
    [System.Serializable]
    public class Set<T> : ICollection<T>
    {
        readonly Dictionary<T, Placeholder> et;

        public Set() : this(null)
        { }

        public Set(IEqualityComparer<T> comparer)
        {
            et = new Dictionary<T, Placeholder>(comparer);
        }

        public IEqualityComparer<T> Comparer
        {
            get { return et.Comparer; }
        }

        /// <summary>
        /// Adding a value that is already present does nothing, whereas Dictionary.Add would throw
        /// on a duplicate key.
        /// </summary>
        public void Add(T value)
        {
            if (!et.ContainsKey(value))
                et.Add(value, default(Placeholder));
        }

        public void AddRange(IEnumerable<T> values)
        {
            foreach (var i in values)
                Add(i);
        }

        public bool Remove(T value)
        {
            return et.Remove(value);
        }

        public void RemoveRange(IEnumerable<T> values)
        {
            foreach (var i in values)
                Remove(i);
        }

        public int Count
        {
            get { return et.Count; }
        }

        /// <summary>
        /// Enumeration and CopyTo follow the dictionary's key order, and the dictionary does not
        /// promise that this matches insertion order.
        /// </summary>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            return et.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return et.Keys.GetEnumerator();
        }

        public bool Contains(T value)
        {
            return et.ContainsKey(value);
        }

        /// <summary>
        /// Builds the intersection by keeping each item of first that second contains, so matching
        /// uses second's comparer, while the result set uses the default comparer of T.
        /// </summary>
        public static Set<T> operator &(Set<T> first, Set<T> second)
        {
            var result = new Set<T>();

            foreach (var firstItem in first)
                if (second.Contains(firstItem))
                    result.Add(firstItem);

            return result;
        }

        // Members of ICollection

        public void Clear()
        {
            et.Clear();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            et.Keys.CopyTo(array, arrayIndex);
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Empty value type stored as every dictionary value, so only the keys carry data.
        /// </summary>
        [System.Serializable]
        private struct Placeholder
        { }
    }
}
