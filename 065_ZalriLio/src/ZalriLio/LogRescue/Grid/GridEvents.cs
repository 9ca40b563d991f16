using System;
using System.Collections;

namespace ZalriLio.LogRescue.Grid
{
	// The lightweight grid's events and their arguments (in no file: written from the grid's users
	// in 065 and 067).

	public delegate void GetCellDelegate(object sender, GetCellEventArgs e);
	public delegate void GetCellCheckDelegate(object sender, CellCheckEventArgs e);
	public delegate void SetCellCheckDelegate(object sender, CellCheckEventArgs e);
	public delegate void GetCellCheckCountDelegate(object sender, CellCheckCountEventArgs e);
	public delegate void GetDataDelegate(object sender, GetDataEventArgs e);
	public delegate void RowEventDelegate(object sender, RowEventArgs e);
	public delegate void FilterDelegate(object sender, FilterEventArgs e);
	public delegate void DropDownDelegate(object sender, DropDownEventArgs e);
	public delegate void CellDelegate(object sender, CellEventArgs e);

	/// <summary>
	/// Asks for the value of one cell; the cell renderer draws it.
	/// </summary>
	public class GetCellEventArgs : EventArgs
	{
		private readonly Column column;
		private readonly int row;
		private object value;

		public GetCellEventArgs(Column column, int row)
		{
			this.column = column;
			this.row = row;
		}

		public Column Column { get { return column; } }

		/// <summary>
		/// The actual row (the data row, not its place on screen).
		/// </summary>
		public int Row { get { return row; } }

		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}

	/// <summary>
	/// Asks how one cell is shown: whether it carries a "..." button and is highlighted.
	/// </summary>
	public class GetCellInfoEventArgs : EventArgs
	{
		private readonly Column column;
		private readonly int row;
		private bool hasButton;
		private bool highlight;

		public GetCellInfoEventArgs(Column column, int row)
		{
			this.column = column;
			this.row = row;
		}

		public Column Column { get { return column; } }

		public int Row { get { return row; } }

		public bool HasButton
		{
			get { return hasButton; }
			set { hasButton = value; }
		}

		public bool Highlight
		{
			get { return highlight; }
			set { highlight = value; }
		}
	}

	/// <summary>
	/// The check box of an actual row: asked (GetCellCheck) or set (SetCellCheck).
	/// </summary>
	public class CellCheckEventArgs : EventArgs
	{
		private readonly int row;
		private bool value;

		public CellCheckEventArgs(int row, bool value)
		{
			this.row = row;
			this.value = value;
		}

		public int Row { get { return row; } }

		public bool Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}

	/// <summary>
	/// Asks how many of RowCount actual rows from FromRow are checked.
	/// </summary>
	public class CellCheckCountEventArgs : EventArgs
	{
		private readonly int fromRow;
		private readonly int rowCount;
		private int checkCount;

		public CellCheckCountEventArgs(int fromRow, int rowCount)
		{
			this.fromRow = fromRow;
			this.rowCount = rowCount;
		}

		public int FromRow { get { return fromRow; } }

		public int RowCount { get { return rowCount; } }

		public int CheckCount
		{
			get { return checkCount; }
			set { checkCount = value; }
		}
	}

	/// <summary>
	/// Asks for the grid's rows, as regions of consecutive actual rows.
	/// </summary>
	public class GetDataEventArgs : EventArgs
	{
		private GridRegions gridRegions = new GridRegions();
		private GridState gridState = new GridState(new GroupState(null), new SortState(null, false));

		/// <summary>
		/// How the grid groups and sorts the rows it asks for.
		/// </summary>
		public GridState GridState
		{
			get { return gridState; }
			set { gridState = value; }
		}

		public GridRegions GridRegions
		{
			get { return gridRegions; }
			set { gridRegions = value; }
		}
	}

	public class GridState
	{
		private readonly GroupState groupState;
		private readonly SortState sortState;

		public GridState(GroupState groupState, SortState sortState)
		{
			this.groupState = groupState;
			this.sortState = sortState;
		}

		public GroupState GroupState { get { return groupState; } }

		public SortState SortState { get { return sortState; } }
	}

	/// <summary>
	/// The column the rows are grouped by; null when they are not grouped.
	/// </summary>
	public class GroupState
	{
		private readonly Column column;

		public GroupState(Column column)
		{
			this.column = column;
		}

		public Column Column { get { return column; } }
	}

	/// <summary>
	/// The column the rows are sorted by (null: in the owner's order) and its direction.
	/// </summary>
	public class SortState
	{
		private readonly Column column;
		private readonly bool descending;

		public SortState(Column column, bool descending)
		{
			this.column = column;
			this.descending = descending;
		}

		public Column Column { get { return column; } }

		public bool Descending { get { return descending; } }
	}

	/// <summary>
	/// A region of the grid: RowCount actual rows, marked with an ID.
	/// </summary>
	public class GridRegion
	{
		private readonly int id;
		private readonly int rowCount;

		public GridRegion(int id, int rowCount)
		{
			this.id = id;
			this.rowCount = rowCount;
		}

		public int ID { get { return id; } }

		public int RowCount { get { return rowCount; } }
	}

	public class GridRegions : CollectionBase
	{
		public GridRegion this[int index] { get { return (GridRegion)InnerList[index]; } }

		public int Add(GridRegion region)
		{
			return InnerList.Add(region);
		}
	}

	/// <summary>
	/// An actual row that was selected or double-clicked; -1 when none is.
	/// </summary>
	public class RowEventArgs : EventArgs
	{
		private readonly int row;

		public RowEventArgs(int row)
		{
			this.row = row;
		}

		public int Row { get { return row; } }
	}

	/// <summary>
	/// A column's filter changed: the value chosen from its drop-down, null when cleared.
	/// </summary>
	public class FilterEventArgs : EventArgs
	{
		private readonly Column column;
		private readonly object value;

		public FilterEventArgs(Column column) : this(column, null)
		{
		}

		public FilterEventArgs(Column column, object value)
		{
			this.column = column;
			this.value = value;
		}

		public Column Column { get { return column; } }

		public object Value { get { return value; } }
	}

	/// <summary>
	/// A column's filter box was opened: the owner gives the values to choose from.
	/// </summary>
	public class DropDownEventArgs : EventArgs
	{
		private readonly Column column;
		private IList values;

		public DropDownEventArgs(Column column)
		{
			this.column = column;
		}

		public Column Column { get { return column; } }

		public IList Values
		{
			get { return values; }
			set { values = value; }
		}
	}

	/// <summary>
	/// A cell of an actual row whose "..." button was clicked.
	/// </summary>
	public class CellEventArgs : EventArgs
	{
		private readonly Column column;
		private readonly int row;

		public CellEventArgs(Column column, int row)
		{
			this.column = column;
			this.row = row;
		}

		public Column Column { get { return column; } }

		public int Row { get { return row; } }
	}
}
