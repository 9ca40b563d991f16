/*
 * Models a grid of rows and columns that nodes are assigned to, and reorders and positions those
 * rows and columns. CellSpan records a node's cells as row-column pairs, either one pair or the
 * cross product of a row list and a column list. PartitionGrid creates and indexes rows and
 * columns and builds spans from indexes. It finds the grid and each node's span through graph data
 * providers registered under its static keys. OptimizeOrder groups nodes by lane, lets a swimlane
 * optimizer pick positions for movable lanes and renumbers them, and ComputePositions maps lane
 * positions back through an orientation point mapper.
 */
using App.Geometry;
using App.Maps;
using Collections;
using GraphAlgorithms;
using GraphLayout;
using System;
using System.Collections;
using zaldaNia.yFiles.Util;

namespace App.Grid.Layout
{
	internal class CellSpan
	{
		/// <summary>
		/// True only for spans built from row and column lists, even when those lists hold one row
		/// and one column.
		/// </summary>
		private bool isCrossProduct;

		private IObjectCollection pairs;

		internal CellSpan(LayoutSlot row, LayoutColumn column)
		{
			pairs = new ObjectList();
			pairs.Add(new RowColumnPair(row, column));
			isCrossProduct = false;
		}

		internal CellSpan(IObjectCollection rows, IObjectCollection columns)
		{
			pairs = new ObjectList();
			IObjectIterator columnIterator = columns.GetIterator();
			// Columns form the outer loop, so pairs run column by column. Rows {r0, r1} and
			// columns {c0, c1} give (r0,c0), (r1,c0), (r0,c1), (r1,c1). An empty row or column
			// list yields no pairs.
			while (columnIterator.HasNext)
			{
				LayoutColumn column = (LayoutColumn)columnIterator.Next();
				IObjectIterator rowIterator = rows.GetIterator();
				while (rowIterator.HasNext)
				{
					LayoutSlot row = (LayoutSlot)rowIterator.Next();
					pairs.Add(new RowColumnPair(row, column));
				}
			}
			isCrossProduct = true;
		}

		internal virtual IObjectCollection GetPairs()
		{
			return pairs;
		}

		internal virtual bool IsCrossProduct()
		{
			return isCrossProduct;
		}

		/// <summary>
		/// Returns the row of the first pair, which for a cross product is the first row paired
		/// with the first column.
		/// </summary>
		internal virtual LayoutSlot GetRow()
		{
			RowColumnPair pair = (RowColumnPair)pairs.GetIterator().Next();
			return pair.row;
		}

		internal virtual LayoutColumn GetColumn()
		{
			RowColumnPair pair = (RowColumnPair)pairs.GetIterator().Next();
			return pair.column;
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			// Only the first pair's row and column are compared, so two spans with the same first
			// cell are equal whatever their other pairs are.
			if (obj != null && GetType() == obj.GetType())
			{
				CellSpan other = (CellSpan)obj;
				if (!GetColumn().Equals(other.GetColumn()))
				{
					return false;
				}
				if (!GetRow().Equals(other.GetRow()))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Combines the same first row and column that Equals checks, so equal spans get equal
			// hash codes.
			int hashCode = GetRow().GetHashCode();
			hashCode = 31 * hashCode + GetColumn().GetHashCode();
			return hashCode;
		}

		//================================
		// Nested types

		internal sealed class RowColumnPair
		{
			internal readonly LayoutSlot row;

			internal readonly LayoutColumn column;

			internal RowColumnPair(LayoutSlot row, LayoutColumn column)
			{
				this.row = row;
				this.column = column;
			}
		}
	}

	internal class PartitionGrid
	{
		/// <summary>
		/// These are the keys under which the graph exposes the grid itself and each node's
		/// CellSpan. GetPartitionGrid needs both providers to be present.
		/// </summary>
		public static readonly object partitionKey;

		public static readonly object partitionCellKey;

		/// <summary>
		/// Key for a provider that returns the orientation stage, read by GetColumnOrientation and
		/// GetOrientationFlag.
		/// </summary>
		private static readonly string orientationKey;

		private ObjectLinkedList rows;

		private ObjectLinkedList columns;

		private bool optimizeColumnOrder = true;

		private bool optimizeRowOrder = true;

		public PartitionGrid()
		{
			rows = new ObjectLinkedList();
			columns = new ObjectLinkedList();
		}

		public PartitionGrid(int rowCount, int columnCount) : this(rowCount, columnCount, 0.0, 0.0, 0.0, 0.0)
		{
		}

		/// <summary>
		/// Each row gets the same inset on top and bottom, and each column gets the same inset on
		/// left and right.
		/// </summary>
		public PartitionGrid(int rowCount, int columnCount, double rowInsets, double columnInsets, double minRowSize, double minColumnSize)
		{
			rows = new ObjectLinkedList();
			columns = new ObjectLinkedList();
			for (int i = 0; i < rowCount; i++)
			{
				LayoutSlot row = AddRow();
				row.MinimumHeight = minRowSize;
				row.BottomInset = rowInsets;
				row.TopInset = rowInsets;
			}
			for (int j = 0; j < columnCount; j++)
			{
				LayoutColumn column = AddColumn();
				column.MinimumWidth = minColumnSize;
				column.RightInset = columnInsets;
				column.LeftInset = columnInsets;
			}
		}

		public virtual bool OptimizeColumnOrder
		{
			get
			{
				return optimizeColumnOrder;
			}
			set
			{
				optimizeColumnOrder = value;
			}
		}

		public virtual bool OptimizeRowOrder
		{
			get
			{
				return optimizeRowOrder;
			}
			set
			{
				optimizeRowOrder = value;
			}
		}

		/// <summary>
		/// Returns the stage's orientation as an sbyte, or 0 when the graph has no orientation
		/// provider.
		/// </summary>
		internal virtual sbyte GetColumnOrientation(Graph2 graph)
		{
			ITypedAccessor provider = graph.GetDataProvider(orientationKey);
			if (provider != null)
			{
				PartitionOrientationStage stage = (PartitionOrientationStage)provider.GetValue(graph);
				return (sbyte)stage.Orientation;
			}
			return 0;
		}

		/// <summary>
		/// Returns false when no orientation provider exists. Otherwise it asks the stage whether
		/// its orientation carries the mirror flag.
		/// </summary>
		internal virtual bool GetOrientationFlag(Graph2 graph)
		{
			ITypedAccessor provider = graph.GetDataProvider(orientationKey);
			if (provider != null)
			{
				PartitionOrientationStage stage = (PartitionOrientationStage)provider.GetValue(graph);
				return stage.HasMirrorFlag((sbyte)stage.Orientation);
			}
			return false;
		}

		/// <summary>
		/// Pairs every row with the single column whose Index equals index.
		/// </summary>
		public virtual CellSpan GetRowCells(int index)
		{
			return new CellSpan(Rows, new ObjectList
			{
				FindColumn(index)
			});
		}

		/// <summary>
		/// Both ranges are inclusive and looked up by Index. For example, (0, 1, 1, 2) gives
		/// columns 1 and 2 with rows 0 and 1, four pairs. A start above its end yields no pairs.
		/// </summary>
		public virtual CellSpan GetRangeCells(int fromRow, int fromColumn, int toRow, int toColumn)
		{
			ObjectList columnList = new ObjectList();
			for (int i = fromColumn; i <= toColumn; i++)
			{
				columnList.Add(FindColumn(i));
			}
			ObjectList rowList = new ObjectList();
			for (int j = fromRow; j <= toRow; j++)
			{
				rowList.Add(FindRow(j));
			}
			return new CellSpan(rowList, columnList);
		}

		public virtual CellSpan CreateCells(IObjectCollection rowList, IObjectCollection columnList)
		{
			return new CellSpan(rowList, columnList);
		}

		public virtual CellSpan GetCellsBetween(LayoutSlot fromRow, LayoutColumn fromColumn, LayoutSlot toRow, LayoutColumn toColumn)
		{
			return GetRangeCells(fromRow.Index, fromColumn.Index, toRow.Index, toColumn.Index);
		}

		/// <summary>
		/// Pairs the single row whose Index equals index with every column.
		/// </summary>
		public virtual CellSpan GetColumnCells(int index)
		{
			return new CellSpan(new ObjectList
			{
				FindRow(index)
			}, Columns);
		}

		public static PartitionGrid GetPartitionGrid(Graph2 graph)
		{
			// The grid is returned only when the per-node cell provider also exists; otherwise the
			// result is null.
			ITypedAccessor provider = graph.GetDataProvider(partitionKey);
			if (provider != null && graph.GetDataProvider(partitionCellKey) != null)
			{
				return (PartitionGrid)provider.GetValue(graph);
			}
			return null;
		}

		/// <summary>
		/// A new row takes the current count as its Index, so a fresh grid numbers rows 0, 1, 2 in
		/// the order they are added. AddColumn does the same for columns.
		/// </summary>
		public virtual LayoutSlot AddRow()
		{
			LayoutSlot row = new LayoutSlot(rows.Count, this);
			rows.Add(row);
			return row;
		}

		public virtual LayoutColumn AddColumn()
		{
			LayoutColumn column = new LayoutColumn(columns.Count, this);
			columns.Add(column);
			return column;
		}

		public static bool HasMultipleSwimlanes(Graph2 graph)
		{
			PartitionGrid grid = GetPartitionGrid(graph);
			if (grid != null && grid.Rows.Count > 1)
			{
				// -2 marks that no node has been seen yet, and -1 stands for a node without a
				// cell, so unassigned nodes count as a lane of their own.
				int firstRowIndex = -2;
				ITypedAccessor cellProvider = graph.GetDataProvider(partitionCellKey);
				INodeCursor cursor = graph.GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					CellSpan cell = (CellSpan)cellProvider.GetValue(node);
					int rowIndex = (cell != null) ? cell.GetRow().Index : (-1);
					// Returns true at the first node, in cursor order, whose row differs from the
					// first node's row. Nodes in rows 0 and 0 followed by one unassigned node give
					// true at the unassigned node.
					if (firstRowIndex != -2)
					{
						if (firstRowIndex != rowIndex)
						{
							return true;
						}
					}
					else
					{
						firstRowIndex = rowIndex;
					}
					cursor.Advance();
				}
			}
			return false;
		}

		/// <summary>
		/// Scans by Index rather than by list position, because OptimizeOrder can renumber rows
		/// without moving them in the list. Returns null if no row has that index.
		/// </summary>
		public virtual LayoutSlot FindRow(int index)
		{
			GraphAlgorithms.ICursor cursor = rows.GetCursor();
			while (cursor.IsValid)
			{
				LayoutSlot row = (LayoutSlot)cursor.Current;
				if (row.Index == index)
				{
					return row;
				}
				cursor.Advance();
			}
			return null;
		}

		public virtual LayoutColumn FindColumn(int index)
		{
			GraphAlgorithms.ICursor cursor = columns.GetCursor();
			while (cursor.IsValid)
			{
				LayoutColumn column = (LayoutColumn)cursor.Current;
				if (column.Index == index)
				{
					return column;
				}
				cursor.Advance();
			}
			return null;
		}

		public virtual ObjectLinkedList Rows
		{
			get
			{
				return rows;
			}
		}

		public virtual ObjectLinkedList Columns
		{
			get
			{
				return columns;
			}
		}

		public virtual CellSpan CreateCellPair(LayoutSlot row, LayoutColumn column)
		{
			return new CellSpan(row, column);
		}

		public virtual CellSpan GetCell(int rowIndex, int columnIndex)
		{
			return new CellSpan(FindRow(rowIndex), FindColumn(columnIndex));
		}

		internal virtual void ApplyRowOrder(Graph2 graph)
		{
			// Skipped entirely when OptimizeRowOrder is false, which leaves row indexes as they
			// are.
			if (optimizeRowOrder)
			{
				OptimizeOrder(graph, true);
			}
		}

		internal virtual void ApplyColumnOrder(Graph2 graph)
		{
			if (optimizeColumnOrder)
			{
				OptimizeOrder(graph, false);
			}
		}

		public virtual void ComputePositions(PartitionOrientationStage orientationStage, PartitionOrientationStage.OrientationPointMapper pointMapper)
		{
			// Under horizontal orientation, a column's position goes into the point's Y and a
			// row's into X. After MapPointBack, the column takes X and the row takes Y.
			bool horizontalOrientation = orientationStage.HorizontalOrientation;
			GraphAlgorithms.ICursor columnCursor = Columns.GetCursor();
			while (columnCursor.IsValid)
			{
				LayoutColumn column = (LayoutColumn)columnCursor.Current;
				Point2 columnPoint = pointMapper.MapPointBack(GetColumnPoint(column, horizontalOrientation));
				column.SetComputedPosition(columnPoint.X);
				columnCursor.Advance();
			}
			GraphAlgorithms.ICursor rowCursor = Rows.GetCursor();
			while (rowCursor.IsValid)
			{
				LayoutSlot row = (LayoutSlot)rowCursor.Current;
				Point2 rowPoint = pointMapper.MapPointBack(GetRowPoint(row, horizontalOrientation));
				row.SetComputedPosition(rowPoint.Y);
				rowCursor.Advance();
			}
		}

		private Point2 GetColumnPoint(LayoutColumn column, bool horizontal)
		{
			if (horizontal)
			{
				return new Point2(0.0, column.ComputedPosition);
			}
			return new Point2(column.ComputedPosition, 0.0);
		}

		private Point2 GetRowPoint(LayoutSlot row, bool horizontal)
		{
			if (horizontal)
			{
				return new Point2(row.ComputedPosition, 0.0);
			}
			return new Point2(0.0, row.ComputedPosition);
		}

		private void OptimizeOrder(Graph2 graph, bool byRows)
		{
			// Without a cell provider, nothing is collected and no node map is created.
			ITypedAccessor cellProvider = graph.GetDataProvider(partitionCellKey);
			if (cellProvider != null)
			{
				IMutableStore swimlaneMap = graph.CreateNodeMap();
				IMap laneData = new HashMap();
				ObjectLinkedList lanes = new ObjectLinkedList();
				bool hasMovableLane = false;
				INodeCursor cursor = graph.GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					CellSpan cell = (CellSpan)cellProvider.GetValue(node);
					if (cell != null)
					{
						if (byRows)
						{
							LayoutSlot row = cell.GetRow();
							// The first node seen in a lane creates that lane's SwimlaneData,
							// which is movable unless the lane's index is fixed. Later nodes in
							// the same lane share that object.
							if (!laneData.ContainsKey(row))
							{
								lanes.Add(row);
								SwimlaneOrderer.SwimlaneData newRowData = new SwimlaneOrderer.SwimlaneData(0, !row.IndexFixed);
								swimlaneMap.SetObject(node, newRowData);
								laneData.Put(row, newRowData);
							}
							else
							{
								SwimlaneOrderer.SwimlaneData existingRowData = (SwimlaneOrderer.SwimlaneData)laneData.Get(row);
								swimlaneMap.SetObject(node, existingRowData);
							}
							// Records whether any occupied lane may move. If none can, the
							// optimizer is not run and all indexes stay unchanged.
							hasMovableLane = hasMovableLane || !row.IndexFixed;
						}
						else
						{
							LayoutColumn column = cell.GetColumn();
							if (!laneData.ContainsKey(column))
							{
								lanes.Add(column);
								SwimlaneOrderer.SwimlaneData newColumnData = new SwimlaneOrderer.SwimlaneData(0, !column.IndexFixed);
								swimlaneMap.SetObject(node, newColumnData);
								laneData.Put(column, newColumnData);
							}
							else
							{
								SwimlaneOrderer.SwimlaneData existingColumnData = (SwimlaneOrderer.SwimlaneData)laneData.Get(column);
								swimlaneMap.SetObject(node, existingColumnData);
							}
							hasMovableLane = hasMovableLane || !column.IndexFixed;
						}
					}
					cursor.Advance();
				}
				if (hasMovableLane)
				{
					IComparer comparer;
					if (byRows)
					{
						// The comparers place fixed lanes after movable ones. The loop below then
						// gives each lane its sorted position 0, 1, 2 as the optimizer's starting
						// order.
						comparer = new RowComparer();
						lanes.SortWith(comparer);
					}
					else
					{
						comparer = new ColumnComparer();
						lanes.SortWith(comparer);
					}
					int position = 0;
					GraphAlgorithms.ICursor laneCursor = lanes.GetCursor();
					while (laneCursor.IsValid)
					{
						SwimlaneOrderer.SwimlaneData laneInfo = (SwimlaneOrderer.SwimlaneData)laneData.Get(laneCursor.Current);
						laneInfo.SwimlanePos = position++;
						laneCursor.Advance();
					}
					// The new lane positions are read back from each lane's SwimlanePos after this
					// call.
					SwimlaneOrderer.OptimizeSwimlanes(graph, swimlaneMap, 5, Alignment.None);
					// Lanes with no nodes get indexes after the occupied ones, in list order. With
					// rows A, B and C and nodes only in A and C, row B gets index 2.
					int nextIndex = lanes.Count;
					if (byRows)
					{
						GraphAlgorithms.ICursor rowCursor = Rows.GetCursor();
						while (rowCursor.IsValid)
						{
							LayoutSlot currentRow = (LayoutSlot)rowCursor.Current;
							SwimlaneOrderer.SwimlaneData rowData = (SwimlaneOrderer.SwimlaneData)laneData.Get(currentRow);
							if (rowData != null)
							{
								currentRow.SetIndex(rowData.SwimlanePos);
							}
							else
							{
								currentRow.SetIndex(nextIndex++);
							}
							rowCursor.Advance();
						}
					}
					else
					{
						GraphAlgorithms.ICursor columnCursor = Columns.GetCursor();
						while (columnCursor.IsValid)
						{
							LayoutColumn currentColumn = (LayoutColumn)columnCursor.Current;
							SwimlaneOrderer.SwimlaneData columnData = (SwimlaneOrderer.SwimlaneData)laneData.Get(currentColumn);
							if (columnData != null)
							{
								currentColumn.SetIndex(columnData.SwimlanePos);
							}
							else
							{
								currentColumn.SetIndex(nextIndex++);
							}
							columnCursor.Advance();
						}
					}
				}
				// The swimlane map is handed back whenever a cell provider exists, whether or not
				// the lanes were reordered.
				graph.RegisterNodeMap(swimlaneMap);
			}
		}

		static PartitionGrid()
		{
			partitionKey = "y.layout.hierarchic.incremental.PartitionGrid.PARTITION_DPKEY";
			partitionCellKey = "y.layout.hierarchic.incremental.PartitionGrid.PARTITION_CELL_DPKEY";
			orientationKey = "PARTITION_ORIENTATION_DPKEY";
		}

		private sealed class RowComparer : IComparer
		{
			public RowComparer()
			{
			}

			/// <summary>
			/// Fixed rows sort after movable ones, and two fixed rows compare equal. Only two
			/// movable rows fall through to CompareTo.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				LayoutSlot first = (LayoutSlot)x;
				LayoutSlot second = (LayoutSlot)y;
				if (first.IndexFixed)
				{
					if (second.IndexFixed)
					{
						return 0;
					}
					return 1;
				}
				if (second.IndexFixed)
				{
					return -1;
				}
				return first.CompareTo(y);
			}
		}

		private sealed class ColumnComparer : IComparer
		{
			public ColumnComparer()
			{
			}

			/// <summary>
			/// Same ordering as RowComparer, applied to columns.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				LayoutColumn first = (LayoutColumn)x;
				LayoutColumn second = (LayoutColumn)y;
				if (first.IndexFixed)
				{
					if (second.IndexFixed)
					{
						return 0;
					}
					return 1;
				}
				if (second.IndexFixed)
				{
					return -1;
				}
				return first.CompareTo(y);
			}
		}
	}
}
