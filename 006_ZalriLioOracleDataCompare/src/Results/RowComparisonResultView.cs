using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.DataCompare.Results.Store;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.DataCompare.Results
{
	/// <summary>
	/// Read-only window over one store view; disposing this disposes the underlying view, so each
	/// view should be wrapped once.
	/// </summary>
	public class RowComparisonResultView : DisposableBase, IEnumerable<RowComparisonResult>
	{
		private readonly ComparisonResultStoreView m_ResultStoreView;

		internal RowComparisonResultView( ComparisonResultStoreView resultStoreView )
		{
			m_ResultStoreView = resultStoreView;
		}

		public SortMode SortMode
		{
			get { return m_ResultStoreView.SortInfo.SortMode; }
		}

		public ReadOnlyCollection<ColumnSortInfo> ColumnSortInfos
		{
			get { return m_ResultStoreView.SortInfo.SortColumnInfos; }
		}

		public int RowCount
		{
			// Seem to have to do this belt and braces check to prove that it works when m_ResultStoreView is Null
			// Not sure why otherwise.
			get { return m_ResultStoreView == null ? 0 : m_ResultStoreView.RowCount; }
		}

		/// <summary>
		/// Rows are addressed by position in this view's filtered and sorted order, not by row ID.
		/// </summary>
		public List<RowComparisonResult> GetRows( int rowIndex, int count )
		{
			return m_ResultStoreView.GetRows( rowIndex, count );
		}

		/// <summary>
		/// Fetches a single row per call; the index must be below RowCount or the store's reader
		/// fails.
		/// </summary>
		public RowComparisonResult this[ int index ]
		{
			get { return GetRows( index, 1 )[ 0 ]; }
		}

		/// <summary>
		/// Find the next occurrence of a value in data, starting at the given position and working down and right
		/// </summary>
		/// <param name="value">Value to find in the data</param>
		/// <param name="startRowIndex">The row to start searching from</param>
		/// <param name="startColumnIndex">The column to start searching from</param>
		/// <param name="rowIndex">The first row number containing the value, or -1 if not found</param>
		/// <param name="columnIndex">The first column ordinal containing the value, or -1 if not found</param>
		public bool FindValue( string value, int startRowIndex, int startColumnIndex, out int rowIndex, out int columnIndex )
		{
			return m_ResultStoreView.FindValue( value, startRowIndex, startColumnIndex, out rowIndex, out columnIndex );
		}

		/// <summary>
		/// Only the managed view is released, and only on the first explicit dispose.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( !IsDisposed && disposing && m_ResultStoreView != null )
				m_ResultStoreView.Dispose();
			base.Dispose( disposing );
		}

		#region Implementation of IEnumerable

		public IEnumerator<RowComparisonResult> GetEnumerator()
		{
			return new Enumerator( this );
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator( this );
		}

		#endregion

		/// <summary>
		/// Pulls one row per MoveNext through the view, so large results are never loaded whole.
		/// </summary>
		public class Enumerator : EnumeratorBase<RowComparisonResult>
		{
			private readonly RowComparisonResultView m_View;
			private readonly int m_RowCount;
			private int m_CurrentIndex;
			private RowComparisonResult m_CurrentRow;

			internal Enumerator( RowComparisonResultView view )
			{
				m_View = view;
				// The row count is captured once; rows the view reports later are not enumerated.
				m_RowCount = view.RowCount;
			}

			#region Overrides of EnumeratorBase<RowComparisonResult>

			public override RowComparisonResult Current
			{
				get
				{
					// Current is null before the first MoveNext and after the last one returns
					// false.
					if( m_CurrentRow == null )
						throw new InvalidOperationException( "Reader not positioned on a row." );
					return m_CurrentRow;
				}
			}

			public override void Reset()
			{
				// Restarts from row zero; the captured row count is kept.
				m_CurrentIndex = 0;
				m_CurrentRow = null;
			}

			public override bool MoveNext()
			{
				if( m_CurrentIndex >= m_RowCount )
				{
					m_CurrentRow = null;
					return false;
				}
				m_CurrentRow = m_View.GetRows( m_CurrentIndex, 1 )[ 0 ];
				m_CurrentIndex++;
				return true;
			}

			#endregion
		}
	}
}
