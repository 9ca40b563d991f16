using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    
    /// <summary>
    /// A simple <see cref="ICollection{T}"/> that implements all read-only (as in get, generally not change) elements of 
    /// an underlying <see cref="ICollection{T}"/> but throws a <see cref="NotSupportedException"/> for modification methods.
    /// The purpose of this class is to provide a way to pass collections with the defensive guarantee they will not be modified.
    /// </summary>
    [Serializable]
    public class ReadOnlyCollectionWrapper<T> : EnumerableBase<T>, ICollection<T>
    {

        /// <summary>
        /// Holds a reference, not a copy, so changes made through the original collection still
        /// show through this view.
        /// </summary>
        readonly ICollection<T> _item;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyCollectionWrapper&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="item">The target collection.</param>
        public ReadOnlyCollectionWrapper(ICollection<T> item)
        {
            _item = item;
        }

        #region Implementation of ICollection<T>
        /// <summary>
        /// Gets the number of elements contained in the <see cref="ICollection{T}"/>.
        /// </summary>
        public int Count
        {
            get
            {
                return _item.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ICollection{T}"/> is read-only. Always returns true.
        /// </summary>
        public bool IsReadOnly
        {
            // Always true, whatever the wrapped collection says, because every mutator below
            // throws.
            get { return true; }
        }

        /// <summary>
        /// Determines whether the <see cref="ICollection{T}"/> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="ICollection{T}"/>.</param>
        /// <returns>
        /// true if item is found in the <see cref="ICollection{T}"/>; otherwise, false.
        /// </returns>
        public bool Contains(T item)
        {
            return _item.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="ICollection{T}"/> to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ICollection{T}"/>. The <see cref="Array"/> must have zero-based indexing.</param>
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
            // Enumeration goes straight to the wrapped collection, so its own rules for changes
            // during enumeration apply.
            return _item.GetEnumerator();
        }

        /// <summary>
        /// Throws a <see cref="NotSupportedException"/>
        /// </summary>
        /// <exception cref="NotSupportedException" />
        public void Add(T item)
        {
            // Mutators throw instead of doing nothing, so a caller cannot mistake a lost change
            // for a stored one.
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

        #endregion
    }
}
