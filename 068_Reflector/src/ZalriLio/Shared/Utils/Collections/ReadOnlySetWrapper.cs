using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    
    /// <summary>
    /// A simple <see cref="ISet{T}"/> that implements all read-only (as in get, generally not change) elements of 
    /// an underlying <see cref="ISet{T}"/> but throws a <see cref="NotSupportedException"/> for modification methods.
    /// The purpose of this class is to provide a way to pass sets with the defensive guarantee they will not be modified.
    /// </summary>
    [Serializable]
    public class ReadOnlySetWrapper<T> : EnumerableBase<T>, ISet<T>
    {

        /// <summary>
        /// Holds a reference to the set, not a copy, so its owner's changes remain visible here.
        /// </summary>
        readonly ISet<T> _item;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlySetWrapper&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="item">The target collection.</param>
        public ReadOnlySetWrapper(ISet<T> item)
        {
            _item = item;
        }

        #region Implementation of ISet<T> of ICollection<T>
        /// <summary>
        /// Gets the number of elements contained in the <see cref="ISet{T}"/>.
        /// </summary>
        public int Count
        {
            get
            {
                return _item.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ISet{T}"/> is read-only. Always returns true.
        /// </summary>
        public bool IsReadOnly
        {
            // Fixed true because Add, Clear and Remove throw.
            get { return true; }
        }

        /// <summary>
        /// Determines whether the <see cref="ISet{T}"/> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="ISet{T}"/>.</param>
        /// <returns>
        /// true if item is found in the <see cref="ISet{T}"/>; otherwise, false.
        /// </returns>
        public bool Contains(T item)
        {
            return _item.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="ISet{T}"/> to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ISet{T}"/>. The <see cref="Array"/> must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            _item.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator to enumerate over the collection
        /// </summary>
        public override IEnumerator<T> GetEnumerator()
        {
            return _item.GetEnumerator();
        }

        /// <summary>
        /// Throws a <see cref="NotSupportedException"/>
        /// </summary>
        /// <exception cref="NotSupportedException" />
        public void Add(T item)
        {
            // Throws rather than returning false, so callers learn that a write was refused.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws a <see cref="NotSupportedException"/>.
        /// </summary>
        /// <exception cref="NotSupportedException" />
        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws a <see cref="NotSupportedException"/>
        /// </summary>
        /// <exception cref="NotSupportedException" />
        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Defers to the underlying set; the results are sequences, so nothing here can be changed.
        /// </summary>
        public IEnumerable<T> Union(ISet<T> other)
        {
            return _item.Union(other);
        }

        public IEnumerable<T> Intersection(ISet<T> other)
        {
            return _item.Intersection(other);
        }

        public IEnumerable<T> Difference(ISet<T> other)
        {
            return _item.Difference(other);
        }

        #endregion

    }
}
