/*
 * Filters an enumerator so that an item is skipped when its hash lands on an already-used bit of a
 * 2^21-bit table, giving probably-unique output. Two distinct values that map to the same bit are
 * also treated as a repeat. Enumeration stops when the inner enumerator ends or a retry budget
 * runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators
{
    class Uniquify<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> m_Iter;
        private readonly BitArray m_Used;
        private T m_Current;
        private int m_Tries;
        private const int m_UsedSizePOT = 21;
        private const int m_UsedSize = 1 << m_UsedSizePOT;
        public bool IgnoreCase { get; set; }

        public Uniquify(IEnumerator<T> iter)
        {
            m_Iter = iter;
            m_Used = new BitArray(m_UsedSize);
            // Each pulled item costs 1 from the budget and each accepted item adds 2. Starting
            // from 20, MoveNext returns false once rejections outnumber acceptances by 20.
            m_Tries = 20;
        }

        #region IEnumerator<T> Members
        T IEnumerator<T>.Current
        {
            get { return m_Current; }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            m_Iter.Dispose();
        }
        #endregion

        #region IEnumerator Members

        public bool MoveNext()
        {
            while (m_Tries > 0 && m_Iter.MoveNext())
            {
                --m_Tries;
                m_Current = m_Iter.Current;
                object ignoreketheck = (object)m_Current;
                if (IgnoreCase && m_Current is string)
                {
                    // Case folding uses ToUpper, so 'abc' and 'ABC' share a bit.
                    ignoreketheck = ((string)ignoreketheck).ToUpper();
                }
                int i = ignoreketheck.GetHashCode();
                // Folds higher hash bits into the low 21 and then masks them. The mask also turns
                // a negative hash into a valid index.
                i ^= i >> 10;
                i ^= i >> m_UsedSizePOT;
                i &= m_UsedSize - 1;
                if (!m_Used[i])
                {
                    m_Tries += 2;
                    m_Used[i] = true;
                    return true;
                }
            }
            return false;
        }

        public void Reset()
        {
            m_Iter.Reset();
            // Clears the table and restores the budget so a new pass starts from scratch.
            m_Used.SetAll(false);
            m_Tries = 20;
        }

        public object Current
        {
            get { return ((IEnumerator<T>)this).Current; }
        }

        #endregion
    }
}
