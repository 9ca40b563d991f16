/*
 * Bundles a sort mode with an optional, ordered list of column sort rules into an immutable value
 * that result views and their comparer read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Results
{
    public struct SortInfo
    {
        private readonly SortMode m_SortMode;
        private readonly ReadOnlyCollection<ColumnSortInfo> m_ColumnSortInfos;

        public SortInfo(SortMode sortMode, IEnumerable<ColumnSortInfo> columnSortInfos = null)
        {
            m_SortMode = sortMode;
            // Copies the sequence so that later changes by the caller can't alter it; a null input
            // stays null, as it also is for a default SortInfo.
            m_ColumnSortInfos = columnSortInfos != null ? new List<ColumnSortInfo>(
                columnSortInfos).AsReadOnly() : null;
        }

        public SortMode SortMode
        {
            get { return m_SortMode; }
        }

        public ReadOnlyCollection<ColumnSortInfo> SortColumnInfos
        {
            get { return m_ColumnSortInfos; }
        }
    }
}
