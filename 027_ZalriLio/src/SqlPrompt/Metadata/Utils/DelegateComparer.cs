/*
 * Adapts a Comparison<T> delegate to IComparer<T>; each Compare returns the delegate's result for
 * the same two arguments.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public class DelegateComparer<T> : IComparer<T>
    {
        private readonly Comparison<T> m_Comparison;

        public DelegateComparer(Comparison<T> comparison)
        {
            m_Comparison = comparison;
        }

        public int Compare(T x, T y)
        {
            return m_Comparison(x, y);
        }
    }
}
