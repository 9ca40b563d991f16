using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// Base of a set: subclasses supply Add, Contains, Remove and the enumerator; counting,
    /// clearing, copying and the set operations are built on them.
    /// </summary>
    [Serializable]
    public abstract class SetBase<T> : EnumerableBase<T>, ISet<T>
    {
        public abstract void Add(T item);
        public abstract bool Contains(T item);
        public abstract bool Remove(T item);

        /// <summary>
        /// Counting walks the whole set.
        /// </summary>
        public virtual int Count => this.Count<T>();

        public virtual bool IsReadOnly => false;

        public virtual void Clear()
        {
            foreach (T item in this.ToList())
                Remove(item);
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            foreach (T item in this)
                array[arrayIndex++] = item;
        }

        /// <summary>
        /// The results are lazy sequences: items of this set first, then the other's that are new here.
        /// </summary>
        public IEnumerable<T> Union(ISet<T> other)
        {
            return this.Concat(other.Where(item => !Contains(item)));
        }

        public IEnumerable<T> Intersection(ISet<T> other)
        {
            return this.Where(other.Contains);
        }

        public IEnumerable<T> Difference(ISet<T> other)
        {
            return this.Where(item => !other.Contains(item));
        }
    }
}
