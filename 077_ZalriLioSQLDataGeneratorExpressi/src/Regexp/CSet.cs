/*
 * Represents a set of characters as a sorted list of disjoint intervals, merging touching
 * intervals on insertion and trimming or splitting them on removal. Add and Remove each find the
 * affected span with two binary searches, one with CInterval.FirstComparer and one with
 * CInterval.LastComparer, then rewrite only that span. Every mutation clears the cached total and
 * offsets, which Count and the indexer rebuild lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    internal class CSet : ICollection<char>
    {
        private List<CInterval> m_Intervals = new List<CInterval>();
        /// <summary>
        /// Entry k counts the characters in intervals before interval k, so [a-c][x-z] gives {0,
        /// 3}; null means the offsets are stale.
        /// </summary>
        private int[] m_AccumulatedCounts;
        private int m_Count = 0;

        public CSet() { ResetCounts(); }

        public CSet(CSet cset)
        {
            foreach (CInterval interval in cset.m_Intervals)
            {
                AddInterval(interval.First, interval.Last);
            }
        }
        public CSet(IEnumerable<char> chars)
        {
            foreach (char chr in chars) Add(chr);
        }

        public char this[int i]
        {
            get
            {
                if (0 > i || i >= Count) throw new ArgumentOutOfRangeException();

                if (m_AccumulatedCounts == null) CalculateCounts();

                // A miss gives ~x - 1, the interval whose range starts below i: offsets {0, 3} and
                // i = 4 give x = 1, then i = 1, so the result is 'y'.
                int x = Array.BinarySearch<int>(m_AccumulatedCounts, i);
                x = x < 0 ? ~x - 1 : x;
                i -= m_AccumulatedCounts[x];
                return (char) (m_Intervals[x].First + i);
            }
        }

        private void ResetCounts()
        {
            m_Count = -1;
            m_AccumulatedCounts = null;
        }

        private void CalculateCounts()
        {
            m_AccumulatedCounts = new int[m_Intervals.Count];
            m_Count = 0;
            for (int i = 0; i < m_Intervals.Count; i++)
            {
                m_AccumulatedCounts[i] = m_Count;
                m_Count += m_Intervals[i].Count;
            }
        }

        public void AddInterval(char a, char b)
        {
            Add(new CInterval(a, b));
        }
        public void RemoveInterval(char a, char b)
        {
            Remove(new CInterval(a, b));
        }

        private void Add(char a, char b)
        {
            Add(new CInterval(a, b));
        }

        private void Add(CInterval interval)
        {
            char start = interval.First;
            char end = interval.Last;
            // Example: in [a-c][x-z], adding [d-w] makes i 0 and j 1; 'd' touches 'c' and 'x'
            // touches 'w', so start becomes 'a', end becomes 'z', j becomes 2, and both intervals
            // are replaced by [a-z].
            int i = m_Intervals.BinarySearch
                (interval, new CInterval.FirstComparer());
            int j = m_Intervals.BinarySearch
                (interval, new CInterval.LastComparer());

            // The + 1 is computed in int, so it cannot wrap at char.MaxValue, and it also merges
            // an interval ending right before start; otherwise i moves to the insertion point.
            if (i < 0) i = ~i - 1;
            if (0 <= i && start <= m_Intervals[i].Last + 1)
                start = m_Intervals[i].First;
            else
                i++;

            if (j < 0) j = ~j;
            if (j < m_Intervals.Count && m_Intervals[j].First <= end + 1)
            {
                end = m_Intervals[j].Last;
                j++;
            }

            // If no neighbour merged, j equals i and RemoveRange removes nothing before the
            // insert.
            if (i + 1 == j)
            {
                m_Intervals[i] = new CInterval(start, end);
            }
            else
            {
                m_Intervals.RemoveRange(i, j - i);
                m_Intervals.Insert(i, new CInterval(start, end));
            }
            ResetCounts();
        }

        private void Remove (CInterval interval)
        {
            char start = interval.First;
            char end = interval.Last;
            int i = m_Intervals.BinarySearch
                (interval, new CInterval.FirstComparer());
            int j = m_Intervals.BinarySearch
                (interval, new CInterval.LastComparer());

            // Both searches missing, with the start's insertion point one past the end's, means
            // the range lies strictly inside one interval, which is split: removing [m-p] from
            // [a-z] gives [a-l][q-z].
            if (i < 0 && j < 0 && i+1 == j && ~j< m_Intervals.Count) {
              i = ~j;
              CInterval replaced = m_Intervals[i];
              m_Intervals.Insert(i, new CInterval(replaced.First, (char)(start - 1)));
              m_Intervals[i + 1] = new CInterval((char)(end + 1), replaced.Last);
            } else {
              // A partly overlapped left interval is trimmed and i is stepped past it so it is
              // kept; an exact start match stays at i and is deleted.
              if (i < 0) {
            	i = ~i - 1;
            	if (i >= 0 && start <= m_Intervals[i].Last)
            	  m_Intervals[i] =
            		new CInterval(m_Intervals[i].First, (char)(start - 1));
            	i++;
              }
              // Likewise on the right: an overlapping interval is trimmed and kept, while an exact
              // end match is deleted by moving j past it.
              if (j < 0) {
            	j = ~j;
            	if (j < m_Intervals.Count && end >= m_Intervals[j].First)
            	  m_Intervals[j] = new CInterval((char)(end + 1),
            									 m_Intervals[j].Last);
              } else {
            	j++;
              }

              m_Intervals.RemoveRange(i, j - i);
            }
            ResetCounts();
        }

        #region ICollection<char> Members
        public void Add(char item)
        {
            Add(item, item);
        }

        public void Clear()
        {
            m_Intervals.Clear();
            ResetCounts();
        }

        public bool Contains(char item)
        {
            // j is the first interval ending at or after item; item belongs to the set only if
            // that interval also starts at or before it.
            int j = m_Intervals.BinarySearch
                (new CInterval(item), new CInterval.LastComparer());

            if (j < 0) j = ~j;
            return j < m_Intervals.Count && item >= m_Intervals[j].First;
        }

        public void CopyTo(char[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { 
                if (m_Count<0) CalculateCounts();
                return m_Count; 
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(char item)
        {
            // Checked first so the result tells whether the removal changed anything.
            bool result = Contains(item);
            RemoveInterval(item, item);
            return result;
        }

        public void Remove(CSet set)
        {
            foreach (CInterval interval in set.m_Intervals) Remove(interval);
        }

        public void Add(CSet set)
        {
            foreach (CInterval interval in set.m_Intervals) Add(interval);
        }

        public void Invert()
        {
            // Builds the complement: start from every char and cut out each old interval.
            List<CInterval> oldIntervals = m_Intervals;
            m_Intervals = new List<CInterval>();
            AddInterval(char.MinValue, char.MaxValue);
            foreach (CInterval interval in oldIntervals) Remove(interval);
        }
        #endregion

        #region IEnumerable<char> Members
        IEnumerator<char> IEnumerable<char>.GetEnumerator()
        {
            foreach (CInterval interval in m_Intervals)
                foreach (char c in interval) yield return c;
        }
        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<char>)this).GetEnumerator();
        }

        #endregion
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (CInterval interval in m_Intervals)
                sb.Append(interval);
            return sb.ToString();
        }
    }
}
