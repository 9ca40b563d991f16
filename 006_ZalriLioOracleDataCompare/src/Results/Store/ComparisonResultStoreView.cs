/*
 * Defines the abstract read side of a result store: a row count, paged row access and a value
 * search, all under a SortInfo fixed at construction. It also supplies the comparer that orders
 * rows for a sorted view. The comparer first applies any result-type ordering chosen by the sort
 * mode, then each column rule in list order, and finally falls back to row ID, so two rows only
 * compare equal when their IDs do.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.Oracle.DataCompare.Results.Store
{
    public abstract class ComparisonResultStoreView : Shared.Utils.DisposableBase
    {
        protected ComparisonResultStoreView(SortInfo sortInfo)
        {
            m_SortInfo = sortInfo;
        }

        public abstract int RowCount { get; }
        public SortInfo SortInfo { get { return m_SortInfo; } }
        public abstract List<RowComparisonResult> GetRows( int rowIndex, int count );
        public abstract bool FindValue( string value, int startRowIndex, int startColumnIndex, out int rowIndex,
                                        out int columnIndex );

        private readonly SortInfo m_SortInfo;
    }

    internal sealed class RowComparisonResultComparer : IComparer<RowComparisonResult>
    {
        private readonly SortInfo m_SortInfo;

        public RowComparisonResultComparer(SortInfo sortInfo)
        {
            m_SortInfo = sortInfo;
        }

        public int Compare( RowComparisonResult x, RowComparisonResult y )
        {
            // Computed up front as the final tie-breaker for every path that doesn't return
            // earlier.
            int idOrdering = x.ID.CompareTo( y.ID );
            // Modes other than the two result-type modes skip this step and go straight to the
            // column rules.
            switch( m_SortInfo.SortMode )
            {
                case SortMode.ResultTypeAscending:
                {
                    int ordering = x.ComparisonResultType.CompareTo( y.ComparisonResultType );
                    if( ordering != 0 )
                        return ordering;
                    break;
                }
                case SortMode.ResultTypeDescending:
                {
                    // The arguments are swapped to reverse the enum order.
                    int ordering = y.ComparisonResultType.CompareTo( x.ComparisonResultType );
                    if( ordering != 0 )
                        return ordering;
                    break;
                }
            }

            // With no column rules, a tie on result type is broken by ID alone.
            if( m_SortInfo.SortColumnInfos == null )
                return idOrdering;

            foreach( ColumnSortInfo columnSortInfo in m_SortInfo.SortColumnInfos )
            {
                IComparable comparableX = null;
                IComparable comparableY = null;
                switch( columnSortInfo.Identifier )
                {
                    case ColumnSortInfo.SortIdentifier.Source:
                        comparableX = x.CellResults[ columnSortInfo.ColumnIndex ].SourceValue;
                        comparableY = y.CellResults[ columnSortInfo.ColumnIndex ].SourceValue;
                        break;
                    case ColumnSortInfo.SortIdentifier.Target:
                        comparableX = x.CellResults[ columnSortInfo.ColumnIndex ].TargetValue;
                        comparableY = y.CellResults[ columnSortInfo.ColumnIndex ].TargetValue;
                        break;
                    // Uses the target value when the source value is null, so a cell with no
                    // source value still sorts by its target value.
                    case ColumnSortInfo.SortIdentifier.Both:
                        comparableX = x.CellResults[ columnSortInfo.ColumnIndex ].SourceValue ??
                                      x.CellResults[ columnSortInfo.ColumnIndex ].TargetValue;
                        comparableY = y.CellResults[ columnSortInfo.ColumnIndex ].SourceValue ??
                                      y.CellResults[ columnSortInfo.ColumnIndex ].TargetValue;
                        break;
                }
                int ordering = DatatypeUtils.CompareValues( comparableX, comparableY );
                // The first column that differs decides the order; descending rules negate the
                // result, so 1 becomes -1.
                if( ordering != 0 )
                    return columnSortInfo.Direction == SortDirection.Ascending ? ordering : -ordering;
            }
            // Every rule tied, so ID order decides.
            return idOrdering;
        }
    }
}
