using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    public class DmvResultMergeException : System.Exception
    {
        public DmvResultMergeException()
        {
        }

        public DmvResultMergeException(string message)
            : base(message)
        {
        }

        public DmvResultMergeException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        public DmvResultMergeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
    
    /// <summary>
    /// Guards the merge, which walks the sequences in one pass and is only correct when keys never
    /// decrease.
    /// </summary>
    internal static class DmvMonotonicEnumerable
    {
        /// <summary>
        /// Validates that the input enumerable returns items that have monotonically increasing
        /// keys - while they do, it yields the items of the input enumerable, otherwise it throws a
        /// DmvResultMergeException
        /// </summary>
        public static IEnumerable<T> AssertMonotonic<T>(this IEnumerable<T> enumerable)
            where T : ICacheableQueryResult
        {
            // Starting at int.MinValue lets any first key pass.
            var last = int.MinValue;
            foreach (var x in enumerable)
            {
                // Equal keys are allowed, since several rows can share one key. Only a decrease
                // throws, and it throws while the sequence is being enumerated, not when this
                // method is called.
                if (last > x.CacheKey)
                    throw new DmvResultMergeException(string.Format("DMV query results are not monotonically increasing: key {0} appeared after {1}", x.CacheKey, last));
                yield return x;
                last = x.CacheKey;
            }
        }

        /// <summary>
        /// Validates that the input enumerable returns items that have monotonically increasing
        /// keys - while they do, it yields the items of the input enumerable, otherwise it throws a
        /// DmvResultMergeException
        /// </summary>
        public static IEnumerable<int> AssertMonotonic(this IEnumerable<int> enumerable)
        {
            var last = int.MinValue;
            foreach (var x in enumerable)
            {
                if (last > x)
                    throw new DmvResultMergeException(string.Format("DMV query results are not monotonically increasing: key {0} appeared after {1}", x, last));
                yield return x;
                last = x;
            }
        }
    }
}
