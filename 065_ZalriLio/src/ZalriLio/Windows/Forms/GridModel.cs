using System.Collections;
using System.Collections.Generic;
using ZalriLio.LogRescue.Grid;

namespace ZalriLio.Windows.Forms
{
	// The lightweight grid's model: its columns and the rows on display (in no file: written from
	// GridRenderer, GridCellPainter and ColumnHeaderRenderer, which read them).

	internal enum Sorting
	{
		None,
		Ascending,
		Descending
	}

	/// <summary>
	/// A column as the grid lays it out: the user's Column, its offset from the left edge and its
	/// sorting.
	/// </summary>
	internal class Column2
	{
		private readonly Column column;
		private int offset;
		private Sorting sorting = Sorting.None;
		private object filter;

		public Column2(Column column)
		{
			this.column = column;
		}

		public Column Column { get { return column; } }

		public string Text { get { return column.Text; } }

		public int Width { get { return column.Width; } }

		public bool CanFilter { get { return column.CanFilter; } }

		public bool CanSort { get { return column.CanSort; } }

		public int Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		public bool _IsFilterActive()
		{
			return filter != null;
		}

		public bool _IsSortable()
		{
			return true;
		}

		public object _GetFilter()
		{
			return filter;
		}

		public void _SetFilter(object value)
		{
			filter = value;
		}

		public Sorting _GetSorting()
		{
			return sorting;
		}

		public void _SetSorting(Sorting value)
		{
			sorting = value;
		}
	}

	internal class Columns : IEnumerable
	{
		private readonly List<Column2> list = new List<Column2>();

		public int Count { get { return list.Count; } }

		public Column2 this[int index] { get { return list[index]; } }

		public void Add(Column2 column)
		{
			list.Add(column);
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	internal class ColumnCollection
	{
		private readonly Columns columns = new Columns();

		public Columns Columns { get { return columns; } }

		/// <summary>
		/// Places each column right of the one before it.
		/// </summary>
		public void CalculateLayout()
		{
			int offset = 0;
			foreach (Column2 column in columns)
			{
				column.Offset = offset;
				offset += column.Width;
			}
		}
	}

	/// <summary>
	/// The rows on display (data rows, and group rows when grouped) and the questions the renderer
	/// asks of the grid's owner for each cell.
	/// </summary>
	internal class GridModel
	{
		private readonly LightweightGrid grid;
		private readonly ColumnCollection columnCollection = new ColumnCollection();
		private readonly List<RowInfo> rows = new List<RowInfo>();
		private int lastSelectedRowIndex = -1;

		public GridModel(LightweightGrid grid)
		{
			this.grid = grid;
		}

		public ColumnCollection ColumnCollection { get { return columnCollection; } }

		internal List<RowInfo> Rows { get { return rows; } }

		public RowInfo this[int index] { get { return rows[index]; } }

		public int DisplayRows { get { return rows.Count; } }

		/// <summary>
		/// The visible row last selected, or -1.
		/// </summary>
		public int LastSelectedRowIndex
		{
			get { return lastSelectedRowIndex; }
			set { lastSelectedRowIndex = value; }
		}

		/// <summary>
		/// The grid holds no check state of its own over its owner's: never overridden.
		/// </summary>
		public bool IsCheckStateOverriden(int index)
		{
			return false;
		}

		public bool IsCellValueOverridden(Column2 column, int row)
		{
			return false;
		}

		public void OnCheckRow(CellCheckEventArgs e)
		{
			grid.RaiseGetCellCheck(e);
		}

		public void OnGetCell(GetCellEventArgs e)
		{
			grid.RaiseGetCell(e);
		}

		public void OnGetCellInfo(GetCellInfoEventArgs e)
		{
			grid.RaiseGetCellInfo(e);
		}
	}
}
