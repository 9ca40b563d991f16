using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace ZalriLio.SqlPrompt.Parser.GrammarProcessor
{
    /// <summary>
    /// A Set is simply a collection with O(1) Contains.
    /// </summary>
    [Serializable]
    public class Set<T> : ICollection<T>, IEquatable<Set<T>>, ISerializable
    {
        // Since .NET's Generic Collections don't contain a Set, 
        // we can use a Dictionary instead.  The Value (bool)
        // is simply never used.

        private Dictionary<T, bool> _set;

        /// <summary>
        /// Initializes a new instance of the <see cref="Set&lt;T&gt;"/> class.
        /// </summary>
        public Set()
        {
            this._set = new Dictionary<T, bool>();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Set&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="si">The si.</param>
        /// <param name="ctxt">The CTXT.</param>
        public Set(SerializationInfo si, StreamingContext ctxt) : this((IEnumerable<T>)si.GetValue("v", typeof(T[]))) { }

        #region Creation

        /// <summary>
        /// Returns the element that the dictionary enumerates first. On an empty set it returns
        /// default(T), which cannot be told apart from a stored default value.
        /// </summary>
        public T GetFirst()
        {
            foreach (T x in _set.Keys)
            {
                return x;
            }
            return default(T);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Set&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        public Set(T x)
            : this()
        {
            Add(x);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Set&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="coll">The coll.</param>
        public Set(IEnumerable<T> coll)
            : this()
        {
            foreach (T x in coll)
            {
                Add(x);
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Set&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="arr">The arr.</param>
        public Set(T[] arr)
            : this()
        {
            foreach (T x in arr)
            {
                Add(x);
            }
        }
        #endregion
        #region ICollection<T> Members

        /// <summary>
        /// Containses the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        public bool Contains(T x)
        {
            return _set.ContainsKey(x);
        }
        /// <summary>
        /// Adds the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        public void Add(T x)
        {
            // A duplicate is ignored rather than throwing, as Dictionary.Add would.
            if (!Contains(x))
                _set.Add(x, false);
        }

        /// <summary>
        /// Removes the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        public bool Remove(T x)
        {
            // Returns false if x was absent.
            return _set.Remove(x);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            _set.Clear();
        }
        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            // The key collection's enumerator already implements IEnumerator<T>, so this cast
            // cannot fail.
            return (IEnumerator<T>)(_set.Keys.GetEnumerator());
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return _set.Count; }
        }
        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="arr">The arr.</param>
        /// <param name="i">The i.</param>
        public void CopyTo(T[] arr, int i)
        {
            _set.Keys.CopyTo(arr, i);
        }

        #endregion
        #region Set-theoretic operations
        /// <summary>
        /// Determines whether the specified that is subset.
        /// </summary>
        /// <param name="that">The that.</param>
        /// <returns>
        /// 	<c>true</c> if the specified that is subset; otherwise, <c>false</c>.
        /// </returns>
        public bool Subset(Set<T> that)
        {
            // An empty set is a subset of every set.
            foreach (T x in this)
            {
                if (!that.Contains(x))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Intersections the specified that.
        /// </summary>
        /// <param name="that">The that.</param>
        public Set<T> Intersection(Set<T> that)
        {
            Set<T> z = new Set<T>();
            foreach (T x in this)
            {
                if (that.Contains(x))
                    z.Add(x);
            }
            return z;
        }
        /// <summary>
        /// Minuses the specified that.
        /// </summary>
        /// <param name="that">The that.</param>
        public Set<T> Minus(Set<T> that)
        {
            // intersect with that, to cut comparisons
            // since we iterate, compare (n) with contains (1)
            Set<T> inters = Intersection(that);
            // Builds a new set and leaves both operands unchanged. For example, {1,2,3} minus
            // {2,4} is {1,3}.
            Set<T> setxy = new Set<T>();
            foreach (T x in this)
            {
                if (!inters.Contains(x))
                    setxy.Add(x);
            }
            return setxy;
        }
        /// <summary>
        /// Unions the specified that.
        /// </summary>
        /// <param name="that">The that.</param>
        public Set<T> Union(Set<T> that)
        {
            // Starts from a copy of this set, so neither operand is modified.
            Set<T> setxy = new Set<T>((IEnumerable<T>)this);
            foreach (T x in that)
            {
                setxy.Add(x);
            }
            return setxy;
        }
        #endregion
        #region Hashing

        /// <summary>
        /// XOR ignores order, so equal sets hash alike. Distinct sets can collide: {1,2} and {3}
        /// both give 3.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;
            foreach (T x in this)
            {
                result ^= x.GetHashCode();
            }
            return result;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            T[] arr = new T[_set.Count];
            // The key order written here is the enumeration order, and the constructor above
            // re-adds keys in this order.
            _set.Keys.CopyTo(arr, 0);
            info.AddValue("v", arr);
        }
        #endregion
        #region Printing

        public override bool Equals(object that)
        {
            // The count check first lets sets of different sizes fail fast. Order is irrelevant.
            if (that is Set<T>)
                return ((Set<T>)that).Count == Count && ((Set<T>)that).Subset(this) && this.Subset((Set<T>)that);
            return false;
        }
        #endregion

        #region IEquatable<Set<T>> Members

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public bool Equals(Set<T> other)
        {
            // Throws if other is null. With equal counts, an empty difference means the two sets
            // hold the same elements.
            if (Count != other.Count)
                return false;
            return Minus(other).Count == 0;
        }

        #endregion

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // For {1,2} this gives "{ 1, 2 }", and an empty set gives "{  }". Element order
            // follows enumeration.
            sb.Append("{ ");
            bool first = true;
            foreach (T x in this)
            {
                if (!first)
                    sb.Append(", ");
                sb.Append(x);
                first = false;
            }
            sb.Append(" }");
            return sb.ToString();
        }
    }
}
