/*
 * Orders database objects by Name using string.CompareTo, which is culture-sensitive. A null
 * object sorts before any non-null one, and two nulls are equal.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    internal sealed class DatabaseObjectNameComparer<T> : IComparer<T> where T : class, IDatabaseObject
    {
        public int Compare(T x, T y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            return x.Name.CompareTo(y.Name);
        }
    }
}
