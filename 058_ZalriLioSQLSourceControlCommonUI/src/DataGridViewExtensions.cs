/*
 * Selection and scrolling helpers for DataGridView rows. The index overloads look up the row and
 * call the row overloads, which wrap it in a one-element array and call the private multi-row
 * versions that do the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	static class DataGridViewExtensions
	{
		internal static void Select(this DataGridView dataGridView, int rowIndex)
		{
			Select(dataGridView, dataGridView.Rows[rowIndex]);
		}

		internal static void ScrollTo(this DataGridView dataGridView, int rowIndex)
		{
			ScrollTo(dataGridView, dataGridView.Rows[rowIndex]);
		}

		internal static void Select(this DataGridView dataGridView, DataGridViewRow row)
		{
			if (dataGridView == null) throw new ArgumentNullException("dataGridView");
			if (row == null) throw new ArgumentNullException("row");
			Select(dataGridView, new[] {row});
		}

		/// <summary>
		/// Clears any earlier selection, marks each given row, then makes the first row's first
		/// cell current so keyboard focus follows. Throws if the grid does not end up with that row
		/// as CurrentRow, for instance when it has no columns.
		/// </summary>
		static void Select(this DataGridView dataGridView, IEnumerable<DataGridViewRow> rows)
		{
			if (rows == null) throw new ArgumentNullException("rows");
			if (!rows.Any()) throw new InvalidOperationException("rows");
			
			dataGridView.ClearSelection();
			foreach (var row in rows)
			{
				row.Selected = true;
			}
			dataGridView.CurrentCell = rows.First().Cells[0];

			if (dataGridView.CurrentRow != rows.First())
				throw new InvalidOperationException("Trying to move focus to the selected row");
		}

		internal static void ScrollTo(this DataGridView dataGridView, DataGridViewRow row)
		{
			if (dataGridView == null) throw new NullReferenceException();
			if (row == null) throw new ArgumentNullException("row");
			ScrollTo(dataGridView, new[] {row});
		}

		/// <summary>
		/// Scrolls only when the middle of the given rows lies outside the displayed range, and
		/// then puts that middle row about halfway down the view.
		/// </summary>
		static void ScrollTo(this DataGridView dataGridView, IEnumerable<DataGridViewRow> rows)
		{
			if (rows == null) throw new ArgumentNullException("rows");
			if (!rows.Any()) throw new ArgumentOutOfRangeException("rows", "This parameter cannot be empty");

			int firstVisibleRow = dataGridView.FirstDisplayedScrollingRowIndex;
			int displayedRowCount = dataGridView.DisplayedRowCount(false);
			// Counts only fully displayed rows, because DisplayedRowCount is passed false.
			int displayedRowCountDiv2 = displayedRowCount/2;

			int min = rows.Min(r => r.Index);
			int max = rows.Max(r => r.Index);
			// For rows 10 to 20, the middle row is 10 + 10 / 2 = 15; integer division rounds down.
			int middleRowIndex = min + (max - min)/2;

			// Example: first visible row 0, 20 rows shown, middle row 50 is outside, so the new
			// first row is 50 - 10 = 40.
			if (middleRowIndex < firstVisibleRow || middleRowIndex > firstVisibleRow + displayedRowCount)
			{
				var newFirstVisibleRow = middleRowIndex - displayedRowCountDiv2;
				// Near the top the row would come out negative, for example middle row 3 with 20
				// rows shown gives -7, so it is held at 0.
				if (newFirstVisibleRow < 0)
					newFirstVisibleRow = 0;
				dataGridView.FirstDisplayedScrollingRowIndex = newFirstVisibleRow;
			}
		}
	}
}
