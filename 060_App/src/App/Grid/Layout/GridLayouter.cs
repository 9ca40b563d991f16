/*
 * Runs a core layout over a graph whose nodes are placed in cells of a partition grid, then writes
 * the computed geometry back onto that grid's rows and columns. Apply first fills in missing cell
 * assignments when needed, builds a rotated or mirrored copy of the grid for the core run, and, in
 * grouped graphs, passes nodes spanning several cells to a graph mutator. Each column used by a
 * single-cell node becomes a fixed-order swimlane, and unused columns are folded into a
 * neighbouring lane's insets. After the core run, lane geometry becomes column geometry, spanning
 * nodes get the bounds of their cells, and the copy's geometry is mapped back before the grid and
 * cell providers are restored.
 */
using System;
using System.Collections.Generic;
using GraphLayout;
using Collections;
using GraphAlgorithms;
using App.Maps;
using Hierarchic.Layering;
using Algorithms;
using App.Grid.Layout;
using Ranking;

namespace App.Grid.Layout
{
	/// <summary>
	/// Layout stage that wraps CoreLayouter; the instance fields hold per-call state shared between
	/// Apply and its helpers, so one instance should not run two layouts at once.
	/// </summary>
	internal class GridLayouter : LayoutStageBase
	{
		/// <summary>
		/// Key under which the per-node swimlane map is installed for the core layouter; set in the
		/// constructor.
		/// </summary>
		private readonly Object laneDescriptorKey;

		/// <summary>
		/// Maps each grid column that holds at least one single-cell node to the swimlane built for
		/// it by ConfigureSwimlanes.
		/// </summary>
		private HashMap laneByColumn;

		/// <summary>
		/// Provider found under the lane key before ConfigureSwimlanes replaced it;
		/// ApplyLaneGeometry puts it back when it is not null.
		/// </summary>
		private ITypedAccessor previousLaneProvider;

		/// <summary>
		/// Maps each lane to the unused columns directly before its column; their minimum widths
		/// were added to the lane's left inset.
		/// </summary>
		private HashMap leadingColumnsByLane;

		/// <summary>
		/// Unused columns after the last used column, in sorted order, or null when there are none;
		/// ApplyLaneGeometry reverses this list in place.
		/// </summary>
		private ObjectLinkedList trailingColumns;

		/// <summary>
		/// Column of the most recently created lane; trailing columns are cut out of its right end.
		/// </summary>
		private LayoutColumn lastLaneColumn;

		/// <summary>
		/// Grid provider present when Apply started; TransferGridGeometry reads the original grid
		/// from it and Apply restores it at the end.
		/// </summary>
		private ITypedAccessor originalGridProvider;

		/// <summary>
		/// Cell provider present when Apply started; PlacementResolver consults it and Apply
		/// restores it at the end.
		/// </summary>
		private ITypedAccessor originalCellProvider;

		/// <summary>
		/// Orientation code read from the grid; only the values 0 to 3 have branches in
		/// CreateOrientedGrid and TransferGridGeometry.
		/// </summary>
		private SByte orientation;

		/// <summary>
		/// Mirroring flag read from the grid; it decides, per orientation, which index order and
		/// which edge of a cell become the position.
		/// </summary>
		private Boolean mirrored;

		/// <summary>
		/// Maps original rows to the rows (orientations 0 and 2) or columns (orientations 1 and 3)
		/// of the oriented grid.
		/// </summary>
		private HashMap rowMapping;

		/// <summary>
		/// Maps original columns to the columns (orientations 0 and 2) or rows (orientations 1 and
		/// 3) of the oriented grid.
		/// </summary>
		private HashMap columnMapping;

		/// <summary>
		/// Defers the check to the core layouter; with no core layouter set the stage reports that
		/// it can run.
		/// </summary>
		public override Boolean TryApply(LayoutGraph graph)
		{
			ILayoutStep coreLayouter = CoreLayouter;
			if (coreLayouter != null)
			{
				return coreLayouter.TryApply(graph);
			}
			return true;
		}

		public override void Apply(LayoutGraph graph)
		{
			// Without a partition grid the stage adds nothing and the core layouter runs on the
			// graph unchanged.
			PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
			if (grid == null)
			{
				CoreLayouter.Apply(graph);
				return;
			}
			// Both original providers are kept before anything replaces them, because
			// CreateOrientedGrid overwrites both keys and PlacementResolver reads the saved cell
			// provider.
			originalGridProvider = graph.GetDataProvider(PartitionGrid.partitionKey);
			originalCellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
			if (!graph.Empty)
			{
				if (grid.OptimizeColumnOrder)
				{
					grid.ApplyColumnOrder(graph);
				}
				if (grid.OptimizeRowOrder)
				{
					grid.ApplyRowOrder(graph);
				}
				// Default placement is installed only when no node already has a single-cell span,
				// including when there is no cell provider at all.
				if (HasNoSingleCellSpans(graph))
				{
					CellSpan defaultCell = grid.GetCell(0, 0);
					ITypedAccessor groupNodeFlags = graph.GetDataProvider(DataKeys.GroupDpKey);
					// The resolver must be in place before CreateOrientedGrid, which reads cell
					// spans through this key; its default cell belongs to the original grid, so
					// the row and column mappings can translate it.
					PlacementResolver resolver = new PlacementResolver(this, groupNodeFlags, defaultCell);
					graph.SetDataProvider(PartitionGrid.partitionCellKey, resolver);
				}
			}
			// From here on the graph's grid and cell providers refer to the oriented copy, which
			// is what ConfigureSwimlanes, the core layouter and ApplyLaneGeometry see.
			grid = CreateOrientedGrid(graph, grid);
			// Saved now because CollectSpanningNodes may install its own parent map under this
			// key.
			ITypedAccessor previousParentProvider = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
			NodeList spanningNodes = CollectSpanningNodes(graph);
			GraphMutator mutator = new GraphMutator(graph);
			mutator.AddVertices(spanningNodes);
			// The node count is checked after the mutator call; with no nodes the grid still gets
			// positions from minimum sizes.
			if (graph.NodeCount > 0)
			{
				ConfigureSwimlanes(grid, graph);
				CoreLayouter.Apply(graph);
				ApplyLaneGeometry(graph);
			}
			else
			{
				LayoutEmptyGrid(grid);
			}
			mutator.ProcessPending();
			// This is the oriented cell map, so the spanning node bounds below are measured in the
			// oriented grid's coordinates.
			ITypedAccessor cellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
			INodeCursor nodeCursor = spanningNodes.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				CellSpan span = (CellSpan)cellProvider.GetValue(node);
				// Bounding box of every cell the node spans; for example, a column at 100 with
				// width 50 and a column at 150 with width 80 give x from 100 to 230, so width 130.
				Double minX = Double.MaxValue;
				Double minY = Double.MaxValue;
				Double maxX = Double.MinValue;
				Double maxY = Double.MinValue;
				IObjectIterator pairs = span.GetPairs().GetIterator();
				while (pairs.HasNext)
				{
					CellSpan.RowColumnPair pair = (CellSpan.RowColumnPair)pairs.Next();
					LayoutColumn column = pair.column;
					minX = Math.Min(minX, column.ComputedPosition);
					maxX = Math.Max(maxX, column.ComputedPosition + column.ComputedWidth);
					LayoutSlot row = pair.row;
					minY = Math.Min(minY, row.ComputedPosition);
					maxY = Math.Max(maxY, row.ComputedPosition + row.ComputedHeight);
				}
				graph.SetSize(node, (maxX - minX), (maxY - minY));
				graph.SetLocation(node, minX, minY);
				nodeCursor.Advance();
			}
			// Incident edges of the resized spanning nodes have their routes reset, as the
			// computed routes no longer match the new bounds.
			INodeCursor edgeNodeCursor = spanningNodes.GetNodeCursor();
			while (edgeNodeCursor.IsValid)
			{
				IEdgeCursor edgeCursor = edgeNodeCursor.Node.EnumerateIncidentEdges();
				while (edgeCursor.IsValid)
				{
					LayoutUtilities.ResetEdgeRoute(graph, edgeCursor.Edge);
					edgeCursor.Advance();
				}
				edgeNodeCursor.Advance();
			}
			// Geometry is copied back only after all oriented grid positions are final, including
			// the lane adjustments.
			TransferGridGeometry(graph);
			// The parent provider is put back only when one existed before Apply.
			if (previousParentProvider != null)
			{
				graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, previousParentProvider);
			}
			graph.SetDataProvider(PartitionGrid.partitionCellKey, originalCellProvider);
			graph.SetDataProvider(PartitionGrid.partitionKey, originalGridProvider);
		}

		/// <summary>
		/// Returns false as soon as one node has a non-null span that is not a cross product;
		/// returns true with no cell provider, an empty graph, or only null or cross-product spans.
		/// </summary>
		private Boolean HasNoSingleCellSpans(LayoutGraph graph)
		{
			ITypedAccessor cellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
			if (cellProvider == null)
			{
				return true;
			}
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				CellSpan span = (CellSpan)cellProvider.GetValue(node);
				if (span != null && !span.IsCrossProduct())
				{
					return false;
				}
				nodeCursor.Advance();
			}
			return true;
		}

		/// <summary>
		/// Copies computed positions and sizes from the oriented grid back to the original grid
		/// through the two mappings, undoing the rotation or mirroring chosen in
		/// CreateOrientedGrid.
		/// </summary>
		private void TransferGridGeometry(LayoutGraph graph)
		{
			PartitionGrid grid = (PartitionGrid)this.originalGridProvider.GetValue(graph);
			if (this.orientation == 0)
			{
				GraphAlgorithms.ICursor columnCursor = grid.Columns.GetCursor();
				while (columnCursor.IsValid)
				{
					LayoutColumn column = (LayoutColumn)columnCursor.Current;
					LayoutColumn source = (LayoutColumn)this.columnMapping.Get(column);
					// When mirrored the original column gets the source's far edge; a source at
					// 100 with width 40 yields position 140.
					if (this.mirrored)
					{
						column.SetComputedPosition(source.ComputedPosition + source.ComputedWidth);
					}
					else
					{
						column.SetComputedPosition(source.ComputedPosition);
					}
					column.SetComputedWidth(source.ComputedWidth);
					columnCursor.Advance();
				}
				GraphAlgorithms.ICursor rowCursor = grid.Rows.GetCursor();
				while (rowCursor.IsValid)
				{
					LayoutSlot row = (LayoutSlot)rowCursor.Current;
					LayoutSlot source = (LayoutSlot)this.rowMapping.Get(row);
					row.SetComputedPosition(source.ComputedPosition);
					row.SetComputedHeight(source.ComputedHeight);
					rowCursor.Advance();
				}
				return;
			}
			// In orientations 1 and 3 original columns read from oriented rows (height becomes
			// width) and original rows read from oriented columns (width becomes height).
			if (this.orientation == 1)
			{
				GraphAlgorithms.ICursor columnCursor = grid.Columns.GetCursor();
				while (columnCursor.IsValid)
				{
					LayoutColumn column = (LayoutColumn)columnCursor.Current;
					LayoutSlot source = (LayoutSlot)this.columnMapping.Get(column);
					column.SetComputedPosition(source.ComputedPosition);
					column.SetComputedWidth(source.ComputedHeight);
					columnCursor.Advance();
				}
				GraphAlgorithms.ICursor rowCursor = grid.Rows.GetCursor();
				while (rowCursor.IsValid)
				{
					LayoutSlot row = (LayoutSlot)rowCursor.Current;
					LayoutColumn source = (LayoutColumn)this.rowMapping.Get(row);
					// Here the unmirrored case takes the far edge, the opposite of orientation 0.
					if (this.mirrored)
					{
						row.SetComputedPosition(source.ComputedPosition);
					}
					else
					{
						row.SetComputedPosition(source.ComputedPosition + source.ComputedWidth);
					}
					row.SetComputedHeight(source.ComputedWidth);
					rowCursor.Advance();
				}
				return;
			}
			if (this.orientation == 3)
			{
				GraphAlgorithms.ICursor columnCursor = grid.Columns.GetCursor();
				while (columnCursor.IsValid)
				{
					LayoutColumn column = (LayoutColumn)columnCursor.Current;
					LayoutSlot source = (LayoutSlot)this.columnMapping.Get(column);
					// Columns always take the far edge of their source row in this orientation.
					column.SetComputedPosition(source.ComputedPosition + source.ComputedHeight);
					column.SetComputedWidth(source.ComputedHeight);
					columnCursor.Advance();
				}
				GraphAlgorithms.ICursor rowCursor = grid.Rows.GetCursor();
				while (rowCursor.IsValid)
				{
					LayoutSlot row = (LayoutSlot)rowCursor.Current;
					LayoutColumn source = (LayoutColumn)this.rowMapping.Get(row);
					if (this.mirrored)
					{
						row.SetComputedPosition(source.ComputedPosition + source.ComputedWidth);
					}
					else
					{
						row.SetComputedPosition(source.ComputedPosition);
					}
					row.SetComputedHeight(source.ComputedWidth);
					rowCursor.Advance();
				}
				return;
			}
			// Orientation 2 keeps columns as columns and rows as rows, but rows always take the
			// far edge and columns do so only when not mirrored.
			if (this.orientation == 2)
			{
				GraphAlgorithms.ICursor columnCursor = grid.Columns.GetCursor();
				while (columnCursor.IsValid)
				{
					LayoutColumn column = (LayoutColumn)columnCursor.Current;
					LayoutColumn source = (LayoutColumn)this.columnMapping.Get(column);
					if (this.mirrored)
					{
						column.SetComputedPosition(source.ComputedPosition);
					}
					else
					{
						column.SetComputedPosition(source.ComputedPosition + source.ComputedWidth);
					}
					column.SetComputedWidth(source.ComputedWidth);
					columnCursor.Advance();
				}
				GraphAlgorithms.ICursor rowCursor = grid.Rows.GetCursor();
				while (rowCursor.IsValid)
				{
					LayoutSlot row = (LayoutSlot)rowCursor.Current;
					LayoutSlot source = (LayoutSlot)this.rowMapping.Get(row);
					row.SetComputedPosition(source.ComputedPosition + source.ComputedHeight);
					row.SetComputedHeight(source.ComputedHeight);
					rowCursor.Advance();
				}
			}
		}

		/// <summary>
		/// Turns lane results into column geometry for the grid currently installed, which is the
		/// oriented copy, and restores the lane provider that ConfigureSwimlanes replaced.
		/// </summary>
		private void ApplyLaneGeometry(LayoutGraph graph)
		{
			PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
			if (grid == null)
			{
				return;
			}
			graph.RemoveDataProvider(this.laneDescriptorKey);
			if (this.previousLaneProvider != null)
			{
				graph.SetDataProvider(this.laneDescriptorKey, this.previousLaneProvider);
			}
			ObjectLinkedList columns = grid.Columns;
			if (columns != null)
			{
				IObjectIterator columnIterator = columns.GetIterator();
				while (columnIterator.HasNext)
				{
					LayoutColumn column = (LayoutColumn)columnIterator.Next();
					SwimlaneLane lane = (SwimlaneLane)this.laneByColumn.Get(column);
					if (lane != null)
					{
						// Leading columns are laid out first at their minimum widths from the
						// lane's start, and the lane's column takes what is left; a lane at 0 with
						// width 300 and leading widths 20 and 30 puts them at 0 and 20 and the
						// column at 50 with width 250.
						Double position = lane.ComputedLanePosition;
						Double leadingWidth = 0.0;
						ObjectLinkedList leadingColumns = (ObjectLinkedList)this.leadingColumnsByLane.Get(lane);
						if (leadingColumns != null)
						{
							GraphAlgorithms.ICursor leadingCursor = leadingColumns.GetCursor();
							while (leadingCursor.IsValid)
							{
								LayoutColumn leadingColumn = (LayoutColumn)leadingCursor.Current;
								leadingColumn.SetComputedPosition(position);
								leadingColumn.SetComputedWidth(leadingColumn.MinimumWidth);
								leadingWidth += leadingColumn.ComputedWidth;
								position += leadingColumn.ComputedWidth;
								leadingCursor.Advance();
							}
						}
						column.SetComputedPosition(position);
						column.SetComputedWidth(lane.ComputedLaneWidth - leadingWidth);
					}
				}
				// Trailing columns are packed backwards from the right end of the last lane
				// column, so that column shrinks; for example, an end at 300 with trailing
				// minimums 40 then 60 places them at 200 and 240 and leaves the lane column ending
				// at 200.
				if (this.trailingColumns != null)
				{
					Double position = this.lastLaneColumn.ComputedPosition + this.lastLaneColumn.ComputedWidth;
					// Reversal lets the backward walk start with the rightmost trailing column; it
					// changes the stored list, so this block relies on being run once per
					// ConfigureSwimlanes.
					this.trailingColumns.Reverse();
					GraphAlgorithms.ICursor trailingCursor = this.trailingColumns.GetCursor();
					while (trailingCursor.IsValid)
					{
						LayoutColumn trailingColumn = (LayoutColumn)trailingCursor.Current;
						position -= trailingColumn.MinimumWidth;
						trailingColumn.SetComputedPosition(position);
						trailingColumn.SetComputedWidth(trailingColumn.MinimumWidth);
						trailingCursor.Advance();
					}
					this.lastLaneColumn.SetComputedWidth(position - this.lastLaneColumn.ComputedPosition);
				}
			}
		}

		/// <summary>
		/// With no nodes to lay out, columns and rows are stacked from 0 at their minimum sizes;
		/// column minimums of 30 and 50 give positions 0 and 30.
		/// </summary>
		private void LayoutEmptyGrid(PartitionGrid grid)
		{
			Double x = 0.0;
			for (Int32 i = 0; i < grid.Columns.Count; i++)
			{
				LayoutColumn column = grid.FindColumn(i);
				column.SetComputedPosition(x);
				column.SetComputedWidth(column.MinimumWidth);
				x += column.ComputedWidth;
			}
			Double y = 0.0;
			for (Int32 j = 0; j < grid.Rows.Count; j++)
			{
				LayoutSlot row = grid.FindRow(j);
				row.SetComputedPosition(y);
				row.SetComputedHeight(row.MinimumHeight);
				y += row.ComputedHeight;
			}
		}

		/// <summary>
		/// Only grouped graphs with a cell provider collect spanning nodes; otherwise the list is
		/// empty and no parent map is installed.
		/// </summary>
		private NodeList CollectSpanningNodes(LayoutGraph graph)
		{
			NodeList spanningNodes = new NodeList();
			if (GroupTree.IsGrouped(graph))
			{
				ITypedAccessor nodeIdProvider = graph.GetDataProvider(DataKeys.NodeIdDpKey);
				GroupTree groupTree = new GroupTree(graph);
				ITypedAccessor cellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
				if (cellProvider != null)
				{
					IMutableStore parentMap = MapFactory.CreateDefaultNodeMap();
					INodeCursor nodeCursor = graph.GetNodeCursor();
					while (nodeCursor.IsValid)
					{
						Vertex node = nodeCursor.Node;
						CellSpan span = (CellSpan)cellProvider.GetValue(node);
						// A node whose span is a cross product is collected and gets no parent
						// entry.
						if (span != null && span.IsCrossProduct())
						{
							spanningNodes.Add(node);
						}
						else
						{
							Vertex parent = groupTree.GetParent(node);
							CellSpan parentSpan = (CellSpan)cellProvider.GetValue(parent);
							// Each other node is re-parented to its nearest ancestor whose span is
							// null or single-cell, skipping group nodes that span several cells.
							while (parentSpan != null && parentSpan.IsCrossProduct())
							{
								parent = groupTree.GetParent(parent);
								parentSpan = (CellSpan)cellProvider.GetValue(parent);
							}
							// The ancestor's node id is stored when an id provider gives one,
							// otherwise the ancestor node itself.
							Object replacement = (nodeIdProvider == null || nodeIdProvider.GetValue(parent) == null) ? parent : nodeIdProvider.GetValue(parent);
							parentMap.SetObject(node, replacement);
						}
						nodeCursor.Advance();
					}
					graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, parentMap);
				}
			}
			return spanningNodes;
		}

		/// <summary>
		/// Builds one swimlane per used column in sorted column order and installs a node-to-lane
		/// map under the lane key for the core layouter.
		/// </summary>
		private void ConfigureSwimlanes(PartitionGrid grid, LayoutGraph graph)
		{
			this.laneByColumn = new HashMap();
			this.leadingColumnsByLane = new HashMap();
			LaneBuilder laneBuilder = new LaneBuilder(this);
			this.trailingColumns = null;
			HashSet usedColumns = new HashSet();
			// Null counts as used, so a single-cell span whose column is null does not make the
			// loop below treat null as an unused column.
			usedColumns.Add(null);
			ITypedAccessor cellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				CellSpan span = (CellSpan)cellProvider.GetValue(node);
				if (span != null && !span.IsCrossProduct())
				{
					usedColumns.Add(span.GetColumn());
				}
				nodeCursor.Advance();
			}
			ObjectLinkedList columns = grid.Columns;
			if (columns != null && !columns.Empty)
			{
				CollectionUtils.SortList(columns);
				IObjectIterator columnIterator = columns.GetIterator();
				while (columnIterator.HasNext)
				{
					ObjectLinkedList skippedColumns = new ObjectLinkedList();
					Double skippedWidth = 0.0;
					LayoutColumn column = (LayoutColumn)columnIterator.Next();
					// Collects a run of consecutive unused columns and their total minimum width
					// until a used column or the end of the list.
					while (!usedColumns.Contains(column))
					{
						skippedWidth += column.MinimumWidth;
						skippedColumns.Add(column);
						if (!columnIterator.HasNext)
						{
							break;
						}
						column = (LayoutColumn)columnIterator.Next();
					}
					// For columns A (unused, 10), B (used), C (unused, 5), D (unused, 7): B's lane
					// gets A as leading with 10 added to its left inset, and C and D become
					// trailing with 12 added to B's lane's right inset.
					if (usedColumns.Contains(column))
					{
						SwimlaneLane lane = laneBuilder.CreateLane(column);
						lane.LeftLaneInset += skippedWidth;
						lane.MinimumLaneWidth += skippedWidth;
						this.leadingColumnsByLane.Put(lane, skippedColumns);
						this.laneByColumn.Put(column, lane);
						this.lastLaneColumn = column;
					}
					else
					{
						// Reaching this branch means the run ended without a used column, so it is
						// attached to the lane created most recently.
						this.trailingColumns = skippedColumns;
						SwimlaneLane lastLane = (SwimlaneLane)this.laneByColumn.Get(this.lastLaneColumn);
						lastLane.RightLaneInset += skippedWidth;
						lastLane.MinimumLaneWidth += skippedWidth;
					}
				}
				IMutableStore laneMap = MapFactory.CreateDefaultNodeMap();
				INodeCursor laneCursor = graph.GetNodeCursor();
				while (laneCursor.IsValid)
				{
					Vertex node = laneCursor.Node;
					CellSpan span = (CellSpan)cellProvider.GetValue(node);
					// Nodes with cross-product or null spans get no lane entry.
					if (span != null && !span.IsCrossProduct())
					{
						SwimlaneLane lane = (SwimlaneLane)this.laneByColumn.Get(span.GetColumn());
						laneMap.SetObject(node, lane);
					}
					laneCursor.Advance();
				}
				this.previousLaneProvider = graph.GetDataProvider(laneDescriptorKey);
				graph.SetDataProvider(laneDescriptorKey, laneMap);
			}
		}

		/// <summary>
		/// Builds a new grid whose rows and columns are the original ones rotated or reversed
		/// according to the orientation and mirroring flag, recording each correspondence in
		/// rowMapping and columnMapping, and re-expresses every node's span in the new grid.
		/// </summary>
		private PartitionGrid CreateOrientedGrid(LayoutGraph graph, PartitionGrid grid)
		{
			this.orientation = grid.GetColumnOrientation(graph);
			this.mirrored = grid.GetOrientationFlag(graph);
			this.rowMapping = new HashMap();
			this.columnMapping = new HashMap();
			ITypedAccessor cellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
			PartitionGrid result = null;
			IMutableStore cellMap = MapFactory.CreateDefaultNodeMap();
			if (this.orientation == 0)
			{
				// In orientation 0 the grid keeps its shape; mirroring reverses column indices and
				// swaps left and right insets, so with 4 columns index 0 maps to 3.
				Int32 lastColumn = grid.Columns.Count - 1;
				result = new PartitionGrid(grid.Rows.Count, grid.Columns.Count);
				GraphAlgorithms.ICursor columnCursor = grid.Columns.GetCursor();
				while (columnCursor.IsValid)
				{
					LayoutColumn column = (LayoutColumn)columnCursor.Current;
					LayoutColumn newColumn;
					if (this.mirrored)
					{
						newColumn = result.FindColumn(lastColumn - column.Index);
						newColumn.RightInset = column.LeftInset;
						newColumn.LeftInset = column.RightInset;
					}
					else
					{
						newColumn = result.FindColumn(column.Index);
						newColumn.RightInset = column.RightInset;
						newColumn.LeftInset = column.LeftInset;
					}
					newColumn.IndexFixed = column.IndexFixed;
					newColumn.MinimumWidth = column.MinimumWidth;
					newColumn.Tightness = column.Tightness;
					this.columnMapping.Put(column, newColumn);
					columnCursor.Advance();
				}
				GraphAlgorithms.ICursor rowCursor = grid.Rows.GetCursor();
				while (rowCursor.IsValid)
				{
					LayoutSlot row = (LayoutSlot)rowCursor.Current;
					LayoutSlot newRow = result.FindRow(row.Index);
					newRow.IndexFixed = row.IndexFixed;
					newRow.MinimumHeight = row.MinimumHeight;
					newRow.TopInset = row.TopInset;
					newRow.BottomInset = row.BottomInset;
					newRow.Tightness = row.Tightness;
					this.rowMapping.Put(row, newRow);
					rowCursor.Advance();
				}
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					CellSpan span = (CellSpan)cellProvider.GetValue(node);
					// Nodes with a null span get no entry in the new cell map.
					if (span != null)
					{
						if (span.IsCrossProduct())
						{
							ObjectLinkedList newColumns = new ObjectLinkedList();
							ObjectLinkedList newRows = new ObjectLinkedList();
							IObjectIterator pairs = span.GetPairs().GetIterator();
							while (pairs.HasNext)
							{
								CellSpan.RowColumnPair pair = (CellSpan.RowColumnPair)pairs.Next();
								LayoutSlot newRow = (LayoutSlot)this.rowMapping.Get(pair.row);
								newRows.Add(newRow);
								LayoutColumn newColumn = (LayoutColumn)this.columnMapping.Get(pair.column);
								newColumns.Add(newColumn);
							}
							// Each cell pair contributes its mapped row and column, so a
							// cross-product span stays a cross product of the mapped rows and
							// columns.
							CellSpan newSpan = result.CreateCells(newRows, newColumns);
							cellMap.SetObject(node, newSpan);
						}
						else
						{
							LayoutSlot newRow = (LayoutSlot)this.rowMapping.Get(span.GetRow());
							LayoutColumn newColumn = (LayoutColumn)this.columnMapping.Get(span.GetColumn());
							CellSpan newSpan = result.CreateCellPair(newRow, newColumn);
							cellMap.SetObject(node, newSpan);
						}
					}
					nodeCursor.Advance();
				}
			}
			else if (this.orientation == 1)
			{
				// Orientations 1 and 3 swap the dimensions: original columns become rows and
				// original rows become columns.
				result = new PartitionGrid(grid.Columns.Count, grid.Rows.Count);
				GraphAlgorithms.ICursor columnCursor = grid.Columns.GetCursor();
				while (columnCursor.IsValid)
				{
					LayoutColumn column = (LayoutColumn)columnCursor.Current;
					// Column index is kept as row index, with left inset becoming top inset and
					// minimum width becoming minimum height.
					LayoutSlot newRow = result.FindRow(column.Index);
					newRow.IndexFixed = column.IndexFixed;
					newRow.MinimumHeight = column.MinimumWidth;
					newRow.TopInset = column.LeftInset;
					newRow.BottomInset = column.RightInset;
					newRow.Tightness = column.Tightness;
					this.columnMapping.Put(column, newRow);
					columnCursor.Advance();
				}
				Int32 lastRow = grid.Rows.Count - 1;
				GraphAlgorithms.ICursor rowCursor = grid.Rows.GetCursor();
				while (rowCursor.IsValid)
				{
					LayoutSlot row = (LayoutSlot)rowCursor.Current;
					LayoutColumn newColumn = null;
					if (this.mirrored)
					{
						// Mirroring keeps row indices for the new columns; the unmirrored case
						// reverses them and takes insets from the opposite edges.
						newColumn = result.FindColumn(row.Index);
						newColumn.RightInset = row.BottomInset;
						newColumn.LeftInset = row.TopInset;
					}
					else
					{
						newColumn = result.FindColumn(lastRow - row.Index);
						newColumn.RightInset = row.TopInset;
						newColumn.LeftInset = row.BottomInset;
					}
					newColumn.IndexFixed = row.IndexFixed;
					newColumn.MinimumWidth = row.MinimumHeight;
					newColumn.Tightness = row.Tightness;
					this.rowMapping.Put(row, newColumn);
					rowCursor.Advance();
				}
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					CellSpan span = (CellSpan)cellProvider.GetValue(node);
					if (span != null)
					{
						if (span.IsCrossProduct())
						{
							ObjectLinkedList newColumns = new ObjectLinkedList();
							ObjectLinkedList newRows = new ObjectLinkedList();
							IObjectIterator pairs = span.GetPairs().GetIterator();
							while (pairs.HasNext)
							{
								CellSpan.RowColumnPair pair = (CellSpan.RowColumnPair)pairs.Next();
								LayoutSlot newRow = (LayoutSlot)this.columnMapping.Get(pair.column);
								newRows.Add(newRow);
								LayoutColumn newColumn = (LayoutColumn)this.rowMapping.Get(pair.row);
								newColumns.Add(newColumn);
							}
							CellSpan newSpan = result.CreateCells(newRows, newColumns);
							cellMap.SetObject(node, newSpan);
						}
						else
						{
							LayoutSlot newRow = (LayoutSlot)this.columnMapping.Get(span.GetColumn());
							LayoutColumn newColumn = (LayoutColumn)this.rowMapping.Get(span.GetRow());
							CellSpan newSpan = result.CreateCellPair(newRow, newColumn);
							cellMap.SetObject(node, newSpan);
						}
					}
					nodeCursor.Advance();
				}
			}
			else if (this.orientation == 3)
			{
				result = new PartitionGrid(grid.Columns.Count, grid.Rows.Count);
				Int32 lastColumn = grid.Columns.Count - 1;
				GraphAlgorithms.ICursor columnCursor = grid.Columns.GetCursor();
				while (columnCursor.IsValid)
				{
					LayoutColumn column = (LayoutColumn)columnCursor.Current;
					// In orientation 3 column indices are reversed into rows, with the right inset
					// becoming the top inset.
					LayoutSlot newRow = result.FindRow(lastColumn - column.Index);
					newRow.IndexFixed = column.IndexFixed;
					newRow.MinimumHeight = column.MinimumWidth;
					newRow.TopInset = column.RightInset;
					newRow.BottomInset = column.LeftInset;
					newRow.Tightness = column.Tightness;
					this.columnMapping.Put(column, newRow);
					columnCursor.Advance();
				}
				Int32 lastRow = grid.Rows.Count - 1;
				GraphAlgorithms.ICursor rowCursor = grid.Rows.GetCursor();
				while (rowCursor.IsValid)
				{
					LayoutSlot row = (LayoutSlot)rowCursor.Current;
					LayoutColumn newColumn;
					if (this.mirrored)
					{
						newColumn = result.FindColumn(lastRow - row.Index);
						newColumn.RightInset = row.TopInset;
						newColumn.LeftInset = row.BottomInset;
					}
					else
					{
						newColumn = result.FindColumn(row.Index);
						newColumn.RightInset = row.BottomInset;
						newColumn.LeftInset = row.TopInset;
					}
					newColumn.IndexFixed = row.IndexFixed;
					newColumn.MinimumWidth = row.MinimumHeight;
					newColumn.Tightness = row.Tightness;
					this.rowMapping.Put(row, newColumn);
					rowCursor.Advance();
				}
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					CellSpan span = (CellSpan)cellProvider.GetValue(node);
					if (span != null)
					{
						if (span.IsCrossProduct())
						{
							ObjectLinkedList newColumns = new ObjectLinkedList();
							ObjectLinkedList newRows = new ObjectLinkedList();
							IObjectIterator pairs = span.GetPairs().GetIterator();
							while (pairs.HasNext)
							{
								CellSpan.RowColumnPair pair = (CellSpan.RowColumnPair)pairs.Next();
								LayoutSlot newRow = (LayoutSlot)this.columnMapping.Get(pair.column);
								newRows.Add(newRow);
								LayoutColumn newColumn = (LayoutColumn)this.rowMapping.Get(pair.row);
								newColumns.Add(newColumn);
							}
							CellSpan newSpan = result.CreateCells(newRows, newColumns);
							cellMap.SetObject(node, newSpan);
						}
						else
						{
							LayoutSlot newRow = (LayoutSlot)this.columnMapping.Get(span.GetColumn());
							LayoutColumn newColumn = (LayoutColumn)this.rowMapping.Get(span.GetRow());
							CellSpan newSpan = result.CreateCellPair(newRow, newColumn);
							cellMap.SetObject(node, newSpan);
						}
					}
					nodeCursor.Advance();
				}
			}
			else if (this.orientation == 2)
			{
				// Orientation 2 keeps the dimensions but always reverses rows with top and bottom
				// swapped, and reverses columns only when not mirrored.
				result = new PartitionGrid(grid.Rows.Count, grid.Columns.Count);
				Int32 lastColumn = grid.Columns.Count - 1;
				GraphAlgorithms.ICursor columnCursor = grid.Columns.GetCursor();
				while (columnCursor.IsValid)
				{
					LayoutColumn column = (LayoutColumn)columnCursor.Current;
					LayoutColumn newColumn = null;
					if (this.mirrored)
					{
						newColumn = result.FindColumn(column.Index);
						newColumn.RightInset = column.RightInset;
						newColumn.LeftInset = column.LeftInset;
					}
					else
					{
						newColumn = result.FindColumn(lastColumn - column.Index);
						newColumn.RightInset = column.LeftInset;
						newColumn.LeftInset = column.RightInset;
					}
					newColumn.IndexFixed = column.IndexFixed;
					newColumn.MinimumWidth = column.MinimumWidth;
					newColumn.Tightness = column.Tightness;
					this.columnMapping.Put(column, newColumn);
					columnCursor.Advance();
				}
				Int32 lastRow = grid.Rows.Count - 1;
				GraphAlgorithms.ICursor rowCursor = grid.Rows.GetCursor();
				while (rowCursor.IsValid)
				{
					LayoutSlot row = (LayoutSlot)rowCursor.Current;
					LayoutSlot newRow = result.FindRow(lastRow - row.Index);
					newRow.IndexFixed = row.IndexFixed;
					newRow.MinimumHeight = row.MinimumHeight;
					newRow.TopInset = row.BottomInset;
					newRow.BottomInset = row.TopInset;
					newRow.Tightness = row.Tightness;
					this.rowMapping.Put(row, newRow);
					rowCursor.Advance();
				}
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					CellSpan span = (CellSpan)cellProvider.GetValue(node);
					if (span != null)
					{
						if (span.IsCrossProduct())
						{
							ObjectLinkedList newColumns = new ObjectLinkedList();
							ObjectLinkedList newRows = new ObjectLinkedList();
							IObjectIterator pairs = span.GetPairs().GetIterator();
							while (pairs.HasNext)
							{
								CellSpan.RowColumnPair pair = (CellSpan.RowColumnPair)pairs.Next();
								LayoutSlot newRow = (LayoutSlot)this.rowMapping.Get(pair.row);
								newRows.Add(newRow);
								LayoutColumn newColumn = (LayoutColumn)this.columnMapping.Get(pair.column);
								newColumns.Add(newColumn);
							}
							CellSpan newSpan = result.CreateCells(newRows, newColumns);
							cellMap.SetObject(node, newSpan);
						}
						else
						{
							LayoutSlot newRow = (LayoutSlot)this.rowMapping.Get(span.GetRow());
							LayoutColumn newColumn = (LayoutColumn)this.columnMapping.Get(span.GetColumn());
							CellSpan newSpan = result.CreateCellPair(newRow, newColumn);
							cellMap.SetObject(node, newSpan);
						}
					}
					nodeCursor.Advance();
				}
			}
			// Both keys now point at the oriented copy; Apply restores the saved originals at the
			// end.
			graph.SetDataProvider(PartitionGrid.partitionCellKey, cellMap);
			graph.SetDataProvider(PartitionGrid.partitionKey, ProviderFactory.Constant(result));
			return result;
		}

		/// <summary>
		/// Uses the incremental layouter's swimlane descriptor key for the per-node lane map.
		/// </summary>
		public GridLayouter()
		{
			this.laneDescriptorKey = IncrementalLayouter.SwimlaneDescriptorKey;
		}

		/// <summary>
		/// Cell provider used while no node has a single-cell span: it answers with a node's
		/// original span when it has one, with the grid's cell (0, 0) for other nodes, and with
		/// null for nodes the group flags mark as groups.
		/// </summary>
		private sealed class PlacementResolver : DataProviderBase2
		{
			private readonly ITypedAccessor groupNodeFlags;

			private readonly CellSpan defaultCell;

			private readonly GridLayouter owner;

			public PlacementResolver(GridLayouter owner, ITypedAccessor groupNodeFlags, CellSpan defaultCell)
			{
				this.owner = owner;
				this.groupNodeFlags = groupNodeFlags;
				this.defaultCell = defaultCell;
			}

			public override Object GetValue(Object item)
			{
				// Reads the saved original provider through the owner rather than the graph, since
				// the graph's key now points at this resolver.
				if (this.owner.originalCellProvider != null && this.owner.originalCellProvider.GetValue(item) != null)
				{
					return this.owner.originalCellProvider.GetValue(item);
				}
				if (this.groupNodeFlags == null || !this.groupNodeFlags.GetBoolValue(item))
				{
					return this.defaultCell;
				}
				return null;
			}
		}

		/// <summary>
		/// Creates lanes whose ids are their creation index, so ids 0, 1, 2 follow the sorted
		/// column order and, being index-fixed, keep that order.
		/// </summary>
		private sealed class LaneBuilder
		{
			private readonly ObjectList lanes;

			private readonly IObjectCollection laneView;

			private readonly GridLayouter owner;

			internal LaneBuilder(GridLayouter owner)
			{
				this.owner = owner;
				this.lanes = new ObjectList();
				this.laneView = CollectionUtils.WrapReadOnlyCollection(this.lanes);
			}

			internal SwimlaneLane CreateLane(LayoutColumn column)
			{
				// The id is the count before adding, so the first lane gets 0.
				SwimlaneLane lane = new SwimlaneLane((IComparable)this.lanes.Count);
				this.lanes.Add(lane);
				lane.IndexFixed = true;
				// Starts from the column's own minimum width, insets and tightness;
				// ConfigureSwimlanes then widens it by the unused columns around it.
				lane.MinimumLaneWidth = column.MinimumWidth;
				lane.LeftLaneInset = column.LeftInset;
				lane.RightLaneInset = column.RightInset;
				lane.LaneTightness = column.Tightness;
				return lane;
			}

			/// <summary>
			/// Read-only view over the lanes created so far; it reflects lanes added later.
			/// </summary>
			internal IObjectCollection GetLaneView()
			{
				return this.laneView;
			}
		}
	}
}
