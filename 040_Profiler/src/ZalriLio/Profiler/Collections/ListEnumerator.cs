using System;
using System.Collections;

namespace ZalriLio.Profiler.Collections
{
    /// <summary>
    /// A simple read-only enumerator class capable of wrapping a list with straightforward
    /// sequential iteration.
    /// </summary>
    public class ListEnumerator : IEnumerator
    {
        /// <summary>
        /// -1 places the enumerator before the first element, so the first MoveNext moves to index
        /// 0.
        /// </summary>
        private int indexIterator = -1;
        private int count;
        private IList items;

        internal ListEnumerator(IList list)
        {
            items = list;
            // The count is snapshotted. Any later add or remove makes MoveNext and Reset throw,
            // but replacing an item keeps the count the same and goes undetected.
            count = items.Count;
        }

        #region Implementation of IEnumerator
        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>
        /// True if the enumerator was successfully advanced to the
        /// next element, false if iteration should halt.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown if the underlying collection has been modified.
        /// </exception>
        public bool MoveNext()
        {
            if (count != items.Count)
            {
                throw new InvalidOperationException();
            }
            else
                return (++indexIterator) < count;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            if (count != items.Count)
            {
                throw new InvalidOperationException();
            }
            else
                indexIterator = -1;
        }

        /// <summary>
        /// Gets the current object from the list referenced by this enumerator.
        /// </summary>
        public object Current
        {
            get
            {
                // Reading Current before the first MoveNext, or after MoveNext has returned false,
                // throws. Values are read through the list's indexer, so over an LruCachingList
                // each read of Current counts as an access and can spill other entries.
                if (indexIterator < 0 || indexIterator >= count)
                {
                    throw new InvalidOperationException();
                }
                else
                    return items[indexIterator];
            }
        }
        #endregion
    }
}
