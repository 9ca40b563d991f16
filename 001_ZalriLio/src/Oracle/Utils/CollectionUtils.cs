using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// Non generic class to provide extension methods for collections
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class CollectionUtils
    {
        /// <summary>
        /// Returns the value of 'key' in 'dict'.
        /// If the key does not exist, a new instance of TValue is returned.
        /// </summary>
        public static TValue AddValueIfNotExists<TKey,TValue>(this IDictionary<TKey,TValue> dict, TKey key) where TValue : new()
        {
            // Dictionary get-or-add helpers, with a new TValue() used as the default factory.
            return AddValueIfNotExists(dict, key, () => new TValue());
        }

        /// <summary>
        /// Returns the value of 'key' in 'dict'.
        /// If the key does not exist, a new instance of TValue is returned.
        /// </summary>
        public static TValue AddValueIfNotExists<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> ctor)
        {
            // dict and ctor are checked up front; key is not checked, and a null key fails inside
            // the dictionary itself.
            if (dict == null)
            {
                throw new ArgumentNullException("dict");
            }
            if (ctor == null)
            {
                throw new ArgumentNullException("ctor");
            }

            TValue retVal;
            // ctor runs only when the key is missing, and the value it creates is stored, so the
            // caller can mutate the returned instance in place.
            if (!dict.TryGetValue(key, out retVal))
            {
                retVal = ctor();
                dict.Add(key, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Takes a list of items of one type and groups them by the first item of the tuple.
        /// i.e. [("key1","value1"),("key1","value2"),("key2","value3")] => ["key1":{"value1","value2"}, "key2" : {"value3"}]
        /// </summary>
        public static Dictionary<TLeft, Set<TRight>> FlattenIntoGraph<TLeft, TRight>(IEnumerable<Tuple<TLeft,TRight>> items)
        {
            // Duplicate pairs collapse, because each value goes into a Set per key.
            var retVal = new Dictionary<TLeft, Set<TRight>>();
            AddGraphEdges(retVal, items);
            return retVal;
        }

        /// <summary>
        /// adds the items to the graph
        /// </summary>
        public static void AddGraphEdges<TLeft, TRight>(Dictionary<TLeft, Set<TRight>> graph, IEnumerable<Tuple<TLeft,TRight>> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            foreach (Tuple<TLeft, TRight> item in items)
            {
                // Each (left, right) pair becomes an edge; the left node is created on first sight
                // and the right value is added only if not already present.
                AddValueIfNotExists(graph, item.Item1).AddIfNotExists(item.Item2);
            }
        }

        /// <summary>
        /// Concatenates the elements of two different enumerables, resulting in a single enumerable.
        /// </summary>
        public static IEnumerable<T> Concat<T, TEnum1, TEnum2>(IEnumerable<TEnum1> e1, IEnumerable<TEnum2> e2) where TEnum1 : T where TEnum2 : T
        {
            // Iteration is deferred: e1 and e2 are enumerated only when the result is enumerated,
            // and a null argument fails at that time, not at the call.
            foreach (TEnum1 t in e1)
            {
                yield return t;
            }

            foreach (TEnum2 t in e2)
            {
                yield return t;
            }
        }

        /// <summary>
        /// Concatenates the elements of three different enumerables, resulting in a single enumerable.
        /// </summary>
        public static IEnumerable<T> Concat<T, TEnum1, TEnum2, TEnum3>(IEnumerable<TEnum1> e1, IEnumerable<TEnum2> e2, IEnumerable<TEnum3> e3)
            where TEnum1 : T where TEnum2 : T where TEnum3 : T
        {
            foreach (TEnum1 t in e1)
            {
                yield return t;
            }

            foreach (TEnum2 t in e2)
            {
                yield return t;
            }

            foreach (TEnum3 t in e3)
            {
                yield return t;
            }
        }

        /// <summary>
        /// Concatenates the elements of any number of enumerables, resulting in a single enumerable.
        /// </summary>
        public static IEnumerable<T> Concat<T>(params IEnumerable<T>[] enums)
        {
            // The enums are walked in argument order when enumerated; a null entry throws during
            // enumeration.
            foreach (IEnumerable<T> e in enums)
            {
                foreach (T t in e)
                {
                    yield return t;
                }
            }
        }
    }
}
