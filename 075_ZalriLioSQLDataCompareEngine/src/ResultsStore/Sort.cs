using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
    /// <summary>
    /// Class to provide sorting functionality for the Store classes
    /// </summary>
    public sealed class Sort : IComparer<Reader.SortKey>
    {
        /// <summary>
        /// Gets the columns to sort on (the last one is the major, etc)
        /// </summary>
        /// <value>The columns to sort on.</value>
        public ColumnSorts ColumnSorts
        {
            get
            {
                return m_Columns;
            }
        }

        internal Sort()
        {
            m_Columns = new ColumnSorts(this);
        }

        /// <summary>
        /// internal compare routine
        /// </summary>
        /// <param name="sortKeyX">The first object to compare.</param>
        /// <param name="sortKeyY">The second object to compare.</param>
        /// <returns></returns>
        int IComparer<Reader.SortKey>.Compare(Reader.SortKey sortKeyX, Reader.SortKey sortKeyY)
        {
            bool ascending = true;
            if (m_ColumnCount > 0)
            {
                int v = Sort.Compare(m_FirstSort, sortKeyX.Values[0], sortKeyY.Values[0]);
                if (v != 0)
                {
                    // Column 0 is read from m_FirstSort, which ColumnSorts keeps equal to index 0,
                    // so the list is not indexed for the commonest case.
                    return v * (m_FirstSort.Ascending ? 1 : -1);
                }
                ascending = m_FirstSort.Ascending;
                for (int i = 1; i < m_ColumnCount; ++i)
                {
                    ColumnSort sort = m_Columns[i];
                    v = Compare(sort, sortKeyX.Values[i], sortKeyY.Values[i]);
                    if (v != 0)
                    {
                        return v * (sort.Ascending ? 1 : -1);
                    }
                    // The direction of the last tied column is remembered so that the bookmark
                    // tie-break follows it.
                    ascending = sort.Ascending;
                }
            }
            // With no columns set, rows are ordered by ascending bookmark.
            return sortKeyX.Bookmark.CompareTo(sortKeyY.Bookmark) * (ascending ? 1 : -1);
        }

        /// <summary>
        /// compares the values
        /// </summary>
        /// <param name="sort"></param>
        /// <param name="valx"></param>
        /// <param name="valy"></param>
        /// <returns></returns>
        static private int Compare(ColumnSort sort, object valx, object valy)
        {
            // Type sorts store the row category as a single byte, so the values are unboxed as
            // byte and never go through field comparison.
            if (sort.SortByType)
                return ((byte)valx).CompareTo((byte)valy);

            // Missing values always sort after present ones in ascending order and equal each
            // other; the caller's sign flip then puts them first when descending.
            if (valx == Reader.Missing)
            {
                if (valy == Reader.Missing)
                {
                    return 0;
                }
                return (1);
            }
            if (valy == Reader.Missing)
            {
                return (-1);
            }
            return ZalriLio.SQLDataCompare.Engine.Compare.CompareValues(valx, valy, sort.FieldPair);
        }

        internal int m_ColumnCount;
        readonly ColumnSorts m_Columns;
        internal ColumnSort m_FirstSort;
    }

}
