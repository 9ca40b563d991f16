/*
 * Equality comparer that counts two references equal only when they are the same object, ignoring
 * any Equals or GetHashCode overrides on T.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZalriLio.Oracle.Utils
{
    public class ReferenceComparer<T> : IEqualityComparer<T> where T : class
    {
        /// <summary>
        /// One shared instance per T, exposed as Default.
        /// </summary>
        private static IEqualityComparer<T> _defaultComparer = new ReferenceComparer<T>();
        public static IEqualityComparer<T> Default => _defaultComparer;

        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
