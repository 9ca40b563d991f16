/*
 * Keeps running statistics for a set of row comparison results, while concrete subclasses store
 * the rows themselves and hand out views over them. Subclasses call UpdateCounts from each Add. It
 * tallies rows per result type, records the overall position of every row with invalid data, and
 * counts unequal cells per column for rows of type Different. InvalidDataRows later turns those
 * positions back into rows through an unfiltered, unsorted view.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

#endregion

namespace ZalriLio.Oracle.DataCompare.Results.Store
{
	/// <summary>
	/// Represents a store for comparison results which presents a view on that result
	/// </summary>
	public abstract class ComparisonResultStore : Shared.Utils.DisposableBase
	{
		/// <summary>
		/// Per-type row totals; the Undefined key is incremented for every row, so it holds the
		/// total across all types.
		/// </summary>
		private readonly Dictionary<RowComparisonResultType, int> m_RowCounts = new Dictionary<RowComparisonResultType, int>();
		private readonly Dictionary<int, int> m_ColumnDifferenceCounts = new Dictionary<int, int>();
		/// <summary>
		/// Zero-based positions of invalid rows in insertion order, which line up with row indexes
		/// in the unfiltered view.
		/// </summary>
		private readonly List<int> m_InvalidDataRows = new List<int>();
		public abstract long NextID { get; }
		public bool HasInvalidData { get; set; }

		public IEnumerable<RowComparisonResult> InvalidDataRows
		{
			get
			{
				ComparisonResultStoreView view = GetView();
				// A new view is obtained each time the property is read, but the Select is
				// deferred, so rows are only read when the sequence is enumerated.
				return m_InvalidDataRows.Select( invalidDataRow => view.GetRows( invalidDataRow, 1 )[ 0 ] );
			}
		}

		public int InvalidDataRowsCount => m_InvalidDataRows.Count;

		public abstract void Add(RowComparisonResult rowResult, ComparisonSettings settings = null, bool staticData = false);

		public abstract ComparisonResultStoreView GetView( RowComparisonResultType rowType = RowComparisonResultType.Undefined,
		                                                   SortInfo sortInfo = new SortInfo() );

		protected void UpdateCounts( RowComparisonResult rowResult )
		{
			if( rowResult.ComparisonResultType != RowComparisonResultType.Undefined )
				IncrementRowCount( rowResult.ComparisonResultType );
			IncrementRowCount( RowComparisonResultType.Undefined );
			if( rowResult.HasInvalidData )
			{
				if( !HasInvalidData )
					HasInvalidData = true;
				// The Undefined count was just incremented, so subtracting one gives this row's
				// zero-based position; for example, the third row added yields index 2.
				m_InvalidDataRows.Add( m_RowCounts[ RowComparisonResultType.Undefined ] - 1 );
			}
			if( rowResult.ComparisonResultType == RowComparisonResultType.Different )
			{
				int columnIndex = 0;
				// A cell's position in CellResults is the column index key, so counts assume every
				// row lists its cells in the same column order.
				foreach( CellComparisonResult cellResult in rowResult.CellResults )
				{
					if( !cellResult.Equal )
						IncrementColumnDifferenceCount( columnIndex );
					columnIndex++;
				}
			}
		}

		public int GetRowCount( RowComparisonResultType rowType = RowComparisonResultType.Undefined )
		{
			int rowCount;
			// TryGetValue leaves zero when the type has never been counted, so a type with no rows
			// reports 0.
			m_RowCounts.TryGetValue( rowType, out rowCount );
			return rowCount;
		}

		public int GetColumnDifferenceCount(int columnIndex)
		{
			int differenceCount;
			m_ColumnDifferenceCounts.TryGetValue(columnIndex, out differenceCount);
			return differenceCount;
		}

		private void IncrementRowCount( RowComparisonResultType rowType )
		{
			if( m_RowCounts.ContainsKey( rowType ) )
				m_RowCounts[ rowType ]++;
			else
				m_RowCounts[ rowType ] = 1;
		}

		private void IncrementColumnDifferenceCount(int columnIndex)
		{
			if (m_ColumnDifferenceCounts.ContainsKey(columnIndex))
				m_ColumnDifferenceCounts[columnIndex]++;
			else
				m_ColumnDifferenceCounts[columnIndex] = 1;
		}

		public virtual void Close()
		{
		}
	}
}
