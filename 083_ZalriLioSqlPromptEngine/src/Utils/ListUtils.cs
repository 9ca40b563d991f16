/*
 * Small sequence helpers: type conversions, flattening, picking a minimum or maximum, filtering,
 * and comparing or hashing whole sequences element by element. The iterator methods are lazy, so
 * they read their source only as the caller enumerates. The equality and hash helpers build a
 * private comparer that wraps an optional element comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    public static class ListUtils<T>
    {
        // Conversion functions

        public static IList<T> Cast<S>(ICollection<S> list) where S : T
        {
            // The capacity is set from Count. The foreach converts each S to T implicitly, which
            // the S : T constraint allows.
            List<T> res = new List<T>(list.Count);
            foreach (T item in list)
                res.Add(item);
            return res;
        }

        /// <summary>
        /// Lazy: the source is not touched until the result is enumerated, and it is read again on
        /// each enumeration.
        /// </summary>
        public static IEnumerable<T> Cast<S>(IEnumerable<S> enumerable) where S : T
        {
            foreach (S item in enumerable)
                yield return item;
        }

        /// <summary>
        /// Each element is cast with (T) only when it is reached. An element of the wrong type
        /// throws InvalidCastException during enumeration, not at this call.
        /// </summary>
        public static IEnumerable<T> ForceCast(IEnumerable enumerable)
        {
            foreach (object item in enumerable)
                yield return (T) item;
        }
    }
    public static class ListUtils
    {
        /// <summary>
        /// Yields every element of the first inner sequence, then the second, and so on, opening
        /// each inner sequence only when the consumer gets to it.
        /// </summary>
        public static IEnumerable<T> Concat<T>(IEnumerable<IEnumerable<T>> enumerables)
        {
            foreach (IEnumerable<T> list in enumerables)
                foreach (T item in list)
                    yield return item;
        }

        /// <summary>
        /// An empty input returns null. The strict &lt; 0 test keeps the earliest of several equal
        /// minimums. For example, comparing by length over "ab", "cd", "e" keeps "ab" over "cd",
        /// then replaces it with "e".
        /// </summary>
        public static T Min<T>(IEnumerable<T> list, Comparison<T> comparison) where T : class
        {
            T res = null;
            foreach (T item in list)
                if (res == null || comparison(item, res) < 0)
                    res = item;

            return res;
        }

        /// <summary>
        /// Mirror of Min: null for empty input, and ties keep the earliest element because the test
        /// is a strict &gt; 0.
        /// </summary>
        public static T Max<T>(IEnumerable<T> list, Comparison<T> comparison) where T : class
        {
            T res = null;
            foreach (T item in list)
                if (res == null || comparison(item, res) > 0)
                    res = item;

            return res;
        }

        public static T Min<T>(IEnumerable<T> list, IComparer<T> comparer) where T : class
        {
            T res = null;
            foreach (T item in list)
                if (res == null || comparer.Compare(item, res) < 0)
                    res = item;

            return res;
        }

        public static T Max<T>(IEnumerable<T> list, IComparer<T> comparer) where T : class
        {
            T res = null;
            foreach (T item in list)
                if (res == null || comparer.Compare(item, res) > 0)
                    res = item;

            return res;
        }

        /// <summary>
        /// Lazy: the condition runs on each element only as the result is enumerated.
        /// </summary>
        public static IEnumerable<T> Filter<T>(IEnumerable<T> list, Predicate<T> condition)
        {
            foreach (T item in list)
                if (condition(item))
                    yield return item;
        }

        /// <summary>
        /// A null comparer makes elements compare with their own Equals, with nulls handled by the
        /// wrapper.
        /// </summary>
        public static bool Equals<T>(IEnumerable<T> x, IEnumerable<T> y, IEqualityComparer<T> comparer)
        {
            return new EqualityComparer<T>(comparer).Equals(x, y);
        }

        public static int GetHashCode<T>(IEnumerable<T> obj, IEqualityComparer<T> comparer)
        {
            return new EqualityComparer<T>(comparer).GetHashCode(obj);
        }

        /// <summary>
        /// Implements both sequence and element equality. The sequence methods call the element
        /// overloads, so the optional comparer applies to each pair of items.
        /// </summary>
        private class EqualityComparer<T0> : IEqualityComparer<IEnumerable<T0>>, IEqualityComparer<T0>
        {
            public EqualityComparer() : this(null) { }
            public EqualityComparer(IEqualityComparer<T0> comparer)
            {
                this.comparer = comparer;
            }
            
            public static readonly EqualityComparer<T0> Default = new EqualityComparer<T0>();

            private readonly IEqualityComparer<T0> comparer;
            public IEqualityComparer<T0> Comparer
            {
                [DebuggerStepThrough]
                get { return comparer; }
            }

            #region IEqualityComparer<IEnumerable<T0>> Members

            public bool Equals(IEnumerable<T0> xx, IEnumerable<T0> yy)
            {
                // Reference equality, which also covers two nulls.
                if (xx == yy)
                    return true;
                if (xx == null || yy == null)
                    return false;
                // The length shortcut applies only when both sides are ICollection<T0>. Otherwise
                // a length mismatch is found during the walk.
                if (xx is ICollection<T0> && yy is ICollection<T0>)
                    if (((ICollection<T0>)xx).Count != ((ICollection<T0>)yy).Count)
                        return false;

                bool moveX, moveY;

                // The non-short-circuit & advances both enumerators on every step. After the loop,
                // moveX == moveY is true only if both ended together. For example, [1,2] against
                // [1,2,3] fails on the third step, where moveX is false and moveY is true.
                using (IEnumerator<T0> enumeratorX = xx.GetEnumerator())
                using(IEnumerator<T0> enumeratorY = yy.GetEnumerator())
                    while ((moveX = enumeratorX.MoveNext()) & (moveY = enumeratorY.MoveNext()))
                        if (!Equals(enumeratorX.Current, enumeratorY.Current))
                            return false;

                return moveX == moveY;
            }

            public int GetHashCode(IEnumerable<T0> obj)
            {
                if (obj == null) throw new ArgumentNullException("obj");

                // Order-sensitive hash: for each element, comp = (comp * 1664525 + 1) ^
                // elementHash. An empty sequence gives 0. For element hashes 5 then 7: 1 ^ 5 = 4,
                // then 6658101 ^ 7 = 6658098. A null element throws ArgumentNullException through
                // GetHashCode(T0).
                int comp = 0;
                foreach (T0 val in obj)
                {
                    comp *= 1664525;
                    comp += 1;
                    comp ^= GetHashCode(val);
                }
                return comp;
            }

            #endregion

            #region IEqualityComparer<T0> Members

            public bool Equals(T0 x, T0 y)
            {
                // Two nulls are equal, and exactly one null is unequal, before any comparer is
                // consulted.
                if (x == null || y == null)
                    return (x == null) == (y == null);
                if (Comparer != null)
                    return Comparer.Equals(x, y);
                return x.Equals(y);
            }

            public int GetHashCode(T0 obj)
            {
                // Null has no hash here, even though Equals accepts nulls.
                if (obj == null) throw new ArgumentNullException("obj");
                if (Comparer != null)
                    return Comparer.GetHashCode(obj);
                return obj.GetHashCode();
            }

            #endregion
        }
    }
}
