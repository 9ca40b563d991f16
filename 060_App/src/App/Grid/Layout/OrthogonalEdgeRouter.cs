/*
 * Sets the endpoint offsets of edges on the node borders of a layered layout. RouteEdges splits
 * each same-layer edge through a temporary dummy node. Then, layer by layer, it sorts each node's
 * in-edges and out-edges with comparers built over shared per-edge side and position arrays, and
 * settles their order within side groups. It records a side for each edge, adds the edges without
 * a strong constraint to center, east or west slots, and spreads each side's ports along the
 * border. Each split edge is then rebuilt from its dummy's two edges and the dummies are deleted.
 * SetLayoutState and SetPortState must be called first, since RouteEdges uses both without null
 * checks.
 */
using System.Collections;
using GraphLayout;
using Collections;
using GraphAlgorithms;
using App.Maps;
namespace App.Grid.Layout
{
	internal class OrthogonalEdgeRouter : IRouteValidator
	{
		private SameLayerEdgeRouter sameLayerEdgeRouter;

		private EdgePortAssigner portAssigner;

		/// <summary>
		/// Fallback border gap ratio that GetNodeLayoutFactor returns when a node has no layout
		/// settings.
		/// </summary>
		private double defaultPortBorderGapRatio = 0.5;

		internal virtual void SetLayoutState(SameLayerEdgeRouter router)
		{
			sameLayerEdgeRouter = router;
		}

		internal virtual void SetPortState(EdgePortAssigner assigner)
		{
			portAssigner = assigner;
		}

		public virtual void RouteEdges(LayoutGraph graph, ILayerCollection layers, INodeLookup nodeLookup, IGraphEditor editor)
		{
			sameLayerEdgeRouter.ReinsertAllEdges(graph);
			IObjectList dummyNodes = new ObjectList(64);
			int sameLayerEdgeCount = 0;
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				sameLayerEdgeCount += nodeLookup.GetNodeInfo(nodeCursor.Node).CountSameLayerEdges();
				nodeCursor.Advance();
			}
			// Dummies are made only at the source end of each same-layer edge and the sum is
			// halved, so these arrays hold one slot per original node plus one per dummy.
			int[] layerIndices = new int[graph.NodeCount + sameLayerEdgeCount / 2];
			int[] positions = new int[graph.NodeCount + sameLayerEdgeCount / 2];
			int originalNodeCount = graph.NodeCount;
			// Indexed by dummy.Index minus originalNodeCount, so dummies must take node indices
			// counting up from originalNodeCount.
			Edge[] originalEdges = new Edge[sameLayerEdgeCount / 2];
			// Size of the edge buffer for the second pass; it must reach the largest in- or
			// out-degree of any node, dummy edges included, and never drops below 2.
			int maxDegree = 2;
			for (int layerIndex = 0; layerIndex < layers.GetLayerCount(); layerIndex++)
			{
				ILayerList layer = layers.GetLayer(layerIndex);
				int position = 0;
				for (ChainLink cell = layer.List.FirstCell; cell != null; )
				{
					Vertex node = (Vertex)cell.Info;
					layerIndices[node.Index] = layerIndex;
					positions[node.Index] = position;
					INodeDescriptor nodeInfo = nodeLookup.GetNodeInfo(node);
					if (nodeInfo.CountSameLayerEdges() > 0)
					{
						ChainLink edgeCell = nodeInfo.FirstSameLayerEdgeCell;
						while (edgeCell != null)
						{
							Edge edge = (Edge)edgeCell.Info;
							if (edge.Source == node)
							{
								// The edge is split into two edges through a new dummy: for an
								// upper edge the dummy is the source of both, otherwise the target
								// of both, and the restore loop at the end relies on this.
								Vertex dummy = graph.CreateNode();
								IEdgeDescriptor edgeInfo = nodeLookup.GetEdgeInfo(edge);
								dummyNodes.Add(dummy);
								if (edgeInfo.UpperSameLayerEdge)
								{
									editor.CreateSameLayerEdge(dummy, node, edge, false, true);
									editor.CreateEdge(dummy, edge.Target, edge, false, true);
									maxDegree = System.Math.Max(maxDegree, edge.Target.InDegree);
								}
								else
								{
									editor.CreateEdge(node, dummy, edge, true, false);
									editor.CreateSameLayerEdge(edge.Target, dummy, edge, true, false);
									maxDegree = System.Math.Max(maxDegree, edge.Target.OutDegree);
								}
								maxDegree = System.Math.Max(2, maxDegree);
								positions[dummy.Index] = -1;
								// Dummies get position -1 and layer code -(layerIndex + 1), so a
								// dummy in layer 0 gets -1 and one in layer 3 gets -4, never
								// clashing with a real layer index.
								layerIndices[dummy.Index] = -(layerIndex + 1);
								originalEdges[dummy.Index - originalNodeCount] = edge;
							}
							edgeCell = edgeCell.GetPrevious();
						}
					}
					maxDegree = System.Math.Max(maxDegree, System.Math.Max(node.InDegree, node.OutDegree));
					cell = cell.GetPrevious();
					position++;
				}
			}
			// Sized after the dummy edges exist; the comparer factories below receive these same
			// arrays, which the second pass fills in as each node is handled.
			sbyte[] outSides = new sbyte[graph.EdgeCount];
			sbyte[] inSides = new sbyte[graph.EdgeCount];
			int[] outPositions = new int[graph.EdgeCount];
			int[] inPositions = new int[graph.EdgeCount];
			EdgeComparers graphComparers = EdgeComparers.CreateFromGraph(graph, layers, nodeLookup, layerIndices, positions, outSides, outPositions, inSides, inPositions, 1, 0);
			IComparer outSourceOrder = graphComparers.CreateSourceOrder(true);
			IComparer inSourceOrder = graphComparers.CreateSourceOrder(false);
			IComparer outNodeOrder = graphComparers.CreateNodeOrder(true);
			IComparer inNodeOrder = graphComparers.CreateNodeOrder(false);
			EdgeComparers sideComparers = EdgeComparers.Create(layerIndices, positions, outSides, outPositions, inSides, inPositions, 3, 3);
			IComparer inSideOrder = sideComparers.CreateNodeOrder(true);
			IComparer outSideOrder = sideComparers.CreateNodeOrder(false);
			Edge[] edges = new Edge[maxDegree];
			// activeCells holds the current node's edges in order; surplus cells move to
			// spareCells and are reused for later nodes instead of being allocated again.
			ObjectLinkedList activeCells = new ObjectLinkedList();
			ObjectLinkedList spareCells = new ObjectLinkedList();
			for (int layerIndex = 0; layerIndex < layers.GetLayerCount(); layerIndex++)
			{
				ILayerList layer = layers.GetLayer(layerIndex);
				int position = 0;
				for (ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious(), position++)
				{
					Vertex node = (Vertex)cell.Info;
					IGraphView extraPorts = null;
					if (portAssigner.HasNodePorts(node))
					{
						extraPorts = portAssigner.GetNodePorts(graph, node);
					}
					// Only Normal, GroupBegin and GroupEnd nodes get ports; a node of any other
					// kind is left untouched by this pass.
					switch ((NodeKind)nodeLookup.GetNodeInfo(node).Type)
					{
						case NodeKind.Normal:
						case NodeKind.GroupBegin:
						case NodeKind.GroupEnd:
						{
							NodePorts ports = new NodePorts(graph.GetNodeLayout(node));
							// In-edge slots are column 0 for center, row 1 for east and cell 3 for
							// west; the out-edge slots below use column 2, cell 1 and row 3.
							IGeometryOptions inCenter = ports.GetColumn(0);
							IGeometryOptions inEast = ports.GetRow(1);
							IGeometryOptions inWest = ports.GetCell(3);
							int inCount = 0;
							Edge inEdge = node.FirstInEdge;
							while (inEdge != null)
							{
								edges[inCount++] = inEdge;
								inEdge = inEdge.NextInEdge;
							}
							if (inCount > 0)
							{
								// Both sorts run over the same slice with the node order last, so
								// it has the final say wherever it separates two edges.
								ArraySorter.Sort(edges, 0, inCount, inSourceOrder);
								ArraySorter.Sort(edges, 0, inCount, inNodeOrder);
								// Edges are written into active cells in order, taking a spare
								// cell or allocating one when short, and surplus cells then move
								// to spareCells: with 5 cells left from the last node and 3 edges
								// now, 2 go to spare.
								ChainLink listCell = activeCells.FirstCell;
								for (int i = 0; i < inCount; i++)
								{
									if (listCell == null)
									{
										if (spareCells.Empty)
										{
											listCell = activeCells.AddLast(null);
										}
										else
										{
											listCell = spareCells.FirstCell;
											spareCells.RemoveCell(listCell);
											activeCells.RelinkLast(listCell);
										}
									}
									listCell.Info = edges[i];
									listCell = listCell.GetPrevious();
								}
								while (listCell != null)
								{
									ChainLink nextCell = listCell.GetPrevious();
									activeCells.RemoveCell(listCell);
									spareCells.RelinkLast(listCell);
									listCell = nextCell;
								}
								// SortBySideGroups settles unplaced edges within each side group,
								// then InsertPendingEdges moves the leading side -2 edges into
								// place and gives each one a side.
								SortBySideGroups(activeCells, inSideOrder, inSides, inPositions);
								InsertPendingEdges(editor, activeCells, inSideOrder, inSides, inPositions, false);
								ChainLink orderedCell = activeCells.FirstCell;
								int inPosition = 0;
								while (orderedCell != null)
								{
									Edge edge = (Edge)orderedCell.Info;
									PortSide constraint = nodeLookup.GetEdgeInfo(edge).TargetPortConstraint;
									// No constraint, an any-side or a north constraint means
									// center and side 0; east and west mean side 1 or -1. A strong
									// constraint records the side but adds no point, so no port is
									// placed for it here; any other side leaves inSides unchanged.
									if (constraint != null && !constraint.AtAnySide && !constraint.AtNorth)
									{
										if (constraint.AtEast)
										{
											if (!constraint.Strong)
											{
												inEast.AddPoint(edge);
											}
											inSides[edge.Index] = 1;
										}
										else if (constraint.AtWest)
										{
											if (!constraint.Strong)
											{
												inWest.AddPoint(edge);
											}
											inSides[edge.Index] = -1;
										}
									}
									else
									{
										if (constraint == null || !constraint.Strong)
										{
											inCenter.AddPoint(edge);
										}
										inSides[edge.Index] = 0;
									}
									// Positions start at 1, so 0 still means unplaced: three
									// in-edges get 1, 2 and 3.
									inPositions[edge.Index] = ++inPosition;
									orderedCell = orderedCell.GetPrevious();
								}
							}
							IGeometryOptions outCenter = ports.GetColumn(2);
							IGeometryOptions outEast = ports.GetCell(1);
							IGeometryOptions outWest = ports.GetRow(3);
							int outCount = 0;
							Edge outEdge = node.FirstOutEdge;
							while (outEdge != null)
							{
								edges[outCount++] = outEdge;
								outEdge = outEdge.NextOutEdge;
							}
							if (outCount > 0)
							{
								ArraySorter.Sort(edges, 0, outCount, outSourceOrder);
								ArraySorter.Sort(edges, 0, outCount, outNodeOrder);
								ChainLink listCell = activeCells.FirstCell;
								for (int j = 0; j < outCount; j++)
								{
									if (listCell == null)
									{
										if (spareCells.Empty)
										{
											listCell = activeCells.AddLast(null);
										}
										else
										{
											listCell = spareCells.FirstCell;
											spareCells.RemoveCell(listCell);
											activeCells.RelinkLast(listCell);
										}
									}
									listCell.Info = edges[j];
									listCell = listCell.GetPrevious();
								}
								while (listCell != null)
								{
									ChainLink nextCell = listCell.GetPrevious();
									activeCells.RemoveCell(listCell);
									spareCells.RelinkLast(listCell);
									listCell = nextCell;
								}
								SortBySideGroups(activeCells, outSideOrder, outSides, outPositions);
								InsertPendingEdges(editor, activeCells, outSideOrder, outSides, outPositions, true);
								ChainLink orderedCell = activeCells.FirstCell;
								int outPosition = 0;
								while (orderedCell != null)
								{
									Edge edge = (Edge)orderedCell.Info;
									PortSide constraint = nodeLookup.GetEdgeInfo(edge).SourcePortConstraint;
									if (constraint != null && !constraint.AtAnySide && !constraint.AtSouth)
									{
										if (constraint.AtEast)
										{
											if (!constraint.Strong)
											{
												outEast.AddPoint(edge);
											}
											outSides[edge.Index] = 1;
										}
										else if (constraint.AtWest)
										{
											if (!constraint.Strong)
											{
												outWest.AddPoint(edge);
											}
											outSides[edge.Index] = -1;
										}
									}
									else
									{
										if (constraint == null || !constraint.Strong)
										{
											outCenter.AddPoint(edge);
										}
										outSides[edge.Index] = 0;
									}
									outPositions[edge.Index] = ++outPosition;
									orderedCell = orderedCell.GetPrevious();
									// outPosition is raised before and after each use, so three
									// out-edges get positions 1, 3 and 5.
									outPosition++;
								}
							}
							for (int side = 0; side < 4; side++)
							{
								IGeometryOptions row = ports.GetRow(side);
								IGeometryOptions column = ports.GetColumn(side);
								IGeometryOptions cellOptions = ports.GetCell(side);
								double sideLength = ports.GetRowHeight(side);
								// Ports of this side from the node's own slots and from any extra
								// ports share one spacing and one step, so the count covers both.
								int portCount = row.GetCount() + column.GetCount() + cellOptions.GetCount();
								IGeometryOptions extraRow = null;
								IGeometryOptions extraColumn = null;
								IGeometryOptions extraCell = null;
								if (extraPorts != null)
								{
									extraRow = extraPorts.GetRow(side);
									extraColumn = extraPorts.GetColumn(side);
									extraCell = extraPorts.GetCell(side);
									portCount += extraRow.GetCount() + extraColumn.GetCount() + extraCell.GetCount();
								}
								if (portCount <= 0)
								{
									continue;
								}
								double spacing = ComputeSegmentSpacing(graph, nodeLookup, node, side, sideLength, portCount);
								double step = ComputeSegmentStep(graph, nodeLookup, node, side, sideLength, portCount, spacing);
								row.SetY(step);
								column.SetY(step);
								cellOptions.SetY(step);
								if (extraPorts != null)
								{
									// With extra ports the widths chain: extraRow takes the
									// spacing, extraColumn takes the height extraRow then reports,
									// and row takes extraColumn's height; the cells chain the same
									// way.
									extraRow.SetY(step);
									extraRow.SetWidth(spacing);
									extraColumn.SetY(step);
									extraColumn.SetWidth(extraRow.GetHeight());
									row.SetWidth(extraColumn.GetHeight());
									extraCell.SetY(step);
									extraCell.SetWidth(spacing);
									cellOptions.SetWidth(extraCell.GetHeight());
								}
								else
								{
									row.SetWidth(spacing);
									cellOptions.SetWidth(spacing);
								}
								PlaceEdgePorts(graph, row, node);
								column.SetWidth(row.GetHeight());
								PlaceEdgePorts(graph, column, node);
								PlaceEdgePorts(graph, cellOptions, node);
							}
							break;
						}
					}
				}
			}
			for (int l = 0; l < dummyNodes.Count; l++)
			{
				Vertex dummy = (Vertex)dummyNodes.GetElementAt(l);
				// The original edge is taken out, its ends take port constraints and offsets from
				// the dummy's two edges, and it is added back.
				Edge edge = originalEdges[dummy.Index - originalNodeCount];
				graph.RemoveEdge(edge);
				IEdgeDescriptor edgeInfo = nodeLookup.GetEdgeInfo(edge);
				if (dummy.OutDegree > 0)
				{
					Edge firstOutEdge = dummy.FirstOutEdge;
					Edge lastOutEdge = dummy.LastOutEdge;
					IEdgeDescriptor firstOutInfo = nodeLookup.GetEdgeInfo(firstOutEdge);
					IEdgeDescriptor lastOutInfo = nodeLookup.GetEdgeInfo(lastOutEdge);
					// Upper case: the dummy is the source of both edges, so their target ends hold
					// the ports; the edge leading to the original source supplies the source end
					// and the other edge the target end.
					if (firstOutEdge.Target == edge.Source)
					{
						if (firstOutInfo.TargetPortConstraint != edgeInfo.SourcePortConstraint)
						{
							// edgeInfo is replaced by each new descriptor, so the next check
							// compares against it; a descriptor is created only when the
							// constraint differs.
							edgeInfo = editor.CreatePortEdgeDescriptor(edge, true, firstOutInfo.TargetPortConstraint);
						}
						if (lastOutInfo.TargetPortConstraint != edgeInfo.TargetPortConstraint)
						{
							edgeInfo = editor.CreatePortEdgeDescriptor(edge, false, lastOutInfo.TargetPortConstraint);
						}
						graph.SetSourcePointRel(edge, graph.GetTargetPointRel(firstOutEdge));
						graph.SetTargetPointRel(edge, graph.GetTargetPointRel(lastOutEdge));
					}
					else
					{
						if (lastOutInfo.TargetPortConstraint != edgeInfo.SourcePortConstraint)
						{
							edgeInfo = editor.CreatePortEdgeDescriptor(edge, true, lastOutInfo.TargetPortConstraint);
						}
						if (firstOutInfo.TargetPortConstraint != edgeInfo.TargetPortConstraint)
						{
							edgeInfo = editor.CreatePortEdgeDescriptor(edge, false, firstOutInfo.TargetPortConstraint);
						}
						graph.SetSourcePointRel(edge, graph.GetTargetPointRel(lastOutEdge));
						graph.SetTargetPointRel(edge, graph.GetTargetPointRel(firstOutEdge));
					}
				}
				else
				{
					// Lower case: the dummy is the target of both edges, so their source ends hold
					// the ports, chosen by which edge starts at the original source.
					Edge firstInEdge = dummy.FirstInEdge;
					Edge lastInEdge = dummy.LastInEdge;
					IEdgeDescriptor firstInInfo = nodeLookup.GetEdgeInfo(firstInEdge);
					IEdgeDescriptor lastInInfo = nodeLookup.GetEdgeInfo(lastInEdge);
					if (firstInEdge.Source == edge.Source)
					{
						if (firstInInfo.SourcePortConstraint != edgeInfo.SourcePortConstraint)
						{
							edgeInfo = editor.CreatePortEdgeDescriptor(edge, true, firstInInfo.SourcePortConstraint);
						}
						if (lastInInfo.SourcePortConstraint != edgeInfo.TargetPortConstraint)
						{
							edgeInfo = editor.CreatePortEdgeDescriptor(edge, false, lastInInfo.SourcePortConstraint);
						}
						graph.SetSourcePointRel(edge, graph.GetSourcePointRel(firstInEdge));
						graph.SetTargetPointRel(edge, graph.GetSourcePointRel(lastInEdge));
					}
					else
					{
						if (lastInInfo.SourcePortConstraint != edgeInfo.SourcePortConstraint)
						{
							edgeInfo = editor.CreatePortEdgeDescriptor(edge, true, lastInInfo.SourcePortConstraint);
						}
						if (firstInInfo.SourcePortConstraint != edgeInfo.TargetPortConstraint)
						{
							edgeInfo = editor.CreatePortEdgeDescriptor(edge, false, firstInInfo.SourcePortConstraint);
						}
						graph.SetSourcePointRel(edge, graph.GetSourcePointRel(lastInEdge));
						graph.SetTargetPointRel(edge, graph.GetSourcePointRel(firstInEdge));
					}
				}
				graph.AddEdge(edge);
			}
			// Dummies are deleted only after every edge is restored, since the loop above still
			// reads each dummy's index and edges.
			for (int m = 0; m < dummyNodes.Count; m++)
			{
				Vertex dummy = (Vertex)dummyNodes.GetElementAt(m);
				graph.RemoveNode(dummy);
			}
		}

		protected virtual double ComputeSegmentSpacing(LayoutGraph graph, INodeLookup nodeLookup, Vertex node, int side, double length, int count)
		{
			// A single port sits at the middle of the side: spacing is half the length and the
			// step is 0.
			if (count <= 1)
			{
				return length * 0.5;
			}
			double ratio = GetNodeLayoutFactor(graph, nodeLookup, node, side, length, count);
			// An infinite ratio also gives half the length, so the step becomes 0 and all ports
			// share the middle.
			if (ratio == double.PositiveInfinity)
			{
				return length * 0.5;
			}
			// Spacing is the border gap, equal to ratio times the step. For length 100, 3 ports
			// and ratio 0.5: 0.5 * 100 / 3 = 16.67, the step is (100 - 33.33) / 2 = 33.33, and two
			// gaps plus two steps give 100.
			return ratio * (length / (count - 1 + 2.0 * ratio));
		}

		protected virtual double ComputeSegmentStep(LayoutGraph graph, INodeLookup nodeLookup, Vertex node, int side, double length, int count, double spacing)
		{
			if (count <= 1)
			{
				return 0.0;
			}
			// The length left after both border gaps is split into count - 1 equal steps.
			return (length - 2.0 * spacing) / (double)(count - 1);
		}

		protected virtual double GetNodeLayoutFactor(LayoutGraph graph, INodeLookup nodeLookup, Vertex node, int side, double length, int count)
		{
			// Per-node settings give a ratio per side; without them the default ratio applies to
			// every side.
			LayeringSettings settings = nodeLookup.GetNodeInfo(node).NodeLayoutDescriptor;
			if (settings == null)
			{
				return defaultPortBorderGapRatio;
			}
			return settings.GetPortBorderGapRatio(side);
		}

		private static void PlaceEdgePorts(LayoutGraph graph, IGeometryOptions options, Vertex node)
		{
			if (options.GetCount() <= 0)
			{
				return;
			}
			// Every edge in these options gets the same relative point (GetMinY(), 0), set on its
			// source end when it leaves node and on its target end otherwise.
			for (ChainLink cell = options.GetPoints().FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Edge edge = (Edge)cell.Info;
				double x = options.GetMinY();
				double y = 0.0;
				if (edge.Source == node)
				{
					graph.SetSourcePointRel(edge, options.CreateSize(x, y));
				}
				else
				{
					graph.SetTargetPointRel(edge, options.CreateSize(x, y));
				}
			}
		}

		internal static int MapSideToIndex(sbyte side, int defaultIndex)
		{
			// Maps the single-bit side values 1, 2, 4 and 8 to indices 0, 2, 1 and 3; any other
			// value, combined bits included, gives defaultIndex.
			switch (side)
			{
				case 1:
					return 0;
				case 2:
					return 2;
				case 4:
					return 1;
				case 8:
					return 3;
				default:
					return defaultIndex;
			}
		}

		/// <summary>
		/// A null side gives defaultIndex; otherwise its side value is mapped as in MapSideToIndex.
		/// </summary>
		internal static int GetSideIndex(PortSide portSide, int defaultIndex)
		{
			if (portSide == null)
			{
				return defaultIndex;
			}
			return MapSideToIndex((sbyte)portSide.Side, defaultIndex);
		}

		/// <summary>
		/// Within each side group (-1, 0, 1 in list order), moves a run of unplaced edges (position
		/// 0) that comes before placed edges of the same side to where the comparer ranks the most
		/// placed edges before it as smaller.
		/// </summary>
		private void SortBySideGroups(ObjectLinkedList cells, IComparer comparer, sbyte[] sides, int[] positions)
		{
			if (cells.Count <= 1)
			{
				return;
			}
			ChainLink start = cells.FirstCell;
			for (sbyte side = -1; side <= 1; side++)
			{
				ChainLink groupStart;
				// Finds the first cell from start whose side is at least the current one; side
				// then jumps to that cell's value, so empty groups are skipped.
				for (groupStart = start; groupStart != null; groupStart = groupStart.GetPrevious())
				{
					if (sides[((Edge)groupStart.Info).Index] >= side)
					{
						break;
					}
				}
				if (groupStart == null)
				{
					break;
				}
				side = sides[((Edge)groupStart.Info).Index];
				// A group that begins with a placed edge has nothing to move, so the loop goes on
				// to the next side value from here.
				if (positions[((Edge)groupStart.Info).Index] > 0)
				{
					start = groupStart;
					continue;
				}
				ChainLink unplaced = groupStart;
				int unplacedCount = 1;
				ChainLink placed = unplaced.GetPrevious();
				// Counts the run of unplaced edges of this side; if the list ends or another side
				// follows, there are no placed edges to insert among.
				while (placed != null && sides[((Edge)placed.Info).Index] == side && positions[((Edge)placed.Info).Index] == 0)
				{
					unplacedCount++;
					placed = placed.GetPrevious();
				}
				if (placed == null)
				{
					break;
				}
				if (sides[((Edge)placed.Info).Index] != side)
				{
					start = placed;
					continue;
				}
				// start is moved past the placed edges of this side and bounds the scan below.
				start = placed.GetPrevious();
				while (start != null && sides[((Edge)start.Info).Index] == side && positions[((Edge)start.Info).Index] > 0)
				{
					start = start.GetPrevious();
				}
				while (true)
				{
					// balance falls for each placed edge ranked below the moved one and rises for
					// each ranked above, and target follows the lowest balance: for less, less,
					// greater it goes -1, -2, -1, so the edge lands after the second.
					int balance = 0;
					ChainLink target = placed;
					int minBalance = 0;
					Edge edge = (Edge)unplaced.Info;
					for (ChainLink current = placed; current != start; current = current.GetPrevious())
					{
						int result = comparer.Compare((Edge)current.Info, edge);
						if (result < 0)
						{
							balance--;
							if (balance < minBalance)
							{
								minBalance = balance;
								target = current.GetPrevious();
							}
						}
						else if (result > 0)
						{
							balance++;
						}
					}
					ChainLink moved = unplaced;
					unplaced = unplaced.GetPrevious();
					// If target is the moved cell's successor it is already in place; otherwise it
					// is linked next to target with LinkAfter, or at the end when target is null.
					if (target != unplaced)
					{
						cells.RemoveCell(moved);
						if (target == null)
						{
							cells.RelinkLast(moved);
						}
						else
						{
							cells.LinkAfter(moved, target);
						}
					}
					// The next unplaced edge searches from target on, so moved edges keep their
					// relative order.
					placed = target;
					if (--unplacedCount <= 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Pending edges are the leading cells with side -2; each in turn moves to the spot among
		/// the rest with the lowest comparer balance and takes a side and port descriptor from its
		/// new neighbours.
		/// </summary>
		private void InsertPendingEdges(IGraphEditor editor, ObjectLinkedList cells, IComparer comparer, sbyte[] sides, int[] positions, bool atSource)
		{
			if (cells.Count <= 1)
			{
				return;
			}
			ChainLink firstPlaced = cells.FirstCell;
			int pendingCount;
			for (pendingCount = 0; firstPlaced != null && sides[((Edge)firstPlaced.Info).Index] == -2; firstPlaced = firstPlaced.GetPrevious(), pendingCount++)
			{
			}
			if (pendingCount == 0 || pendingCount == cells.Count)
			{
				return;
			}
			ChainLink first = cells.FirstCell;
			ChainLink searchStart = firstPlaced;
			for (ChainLink pending = first; pendingCount > 0; pendingCount--)
			{
				int balance = 0;
				ChainLink target = searchStart;
				int minBalance = 0;
				Edge edge = (Edge)pending.Info;
				sbyte previousSide = -1;
				ChainLink current = searchStart;
				while (current != null)
				{
					Edge currentEdge = (Edge)current.Info;
					sbyte currentSide = sides[currentEdge.Index];
					int result = comparer.Compare(currentEdge, edge);
					if (result < 0)
					{
						balance--;
						if (balance < minBalance)
						{
							minBalance = balance;
							target = current.GetPrevious();
						}
					}
					else if (result > 0)
					{
						balance++;
					}
					else if (minBalance == balance && previousSide <= 0 && currentSide >= 0)
					{
						target = current;
					}
					previousSide = currentSide;
					current = current.GetPrevious();
				}
				ChainLink moved = pending;
				pending = pending.GetPrevious();
				// newSide stays 0 unless the cell from target.GetNext() has a positive side, which
				// it then takes; a negative side on target overrides that. When appended, only a
				// positive last side counts.
				sbyte newSide = 0;
				if (target != pending)
				{
					cells.RemoveCell(moved);
					if (target == null)
					{
						sbyte lastSide = sides[((Edge)cells.LastCell.Info).Index];
						if (lastSide > 0)
						{
							newSide = lastSide;
						}
						cells.RelinkLast(moved);
					}
					else
					{
						sbyte beforeSide = ((target.GetNext() == null) ? ((sbyte)(-1)) : sides[((Edge)target.GetNext().Info).Index]);
						sbyte targetSide = sides[((Edge)target.Info).Index];
						cells.LinkAfter(moved, target);
						if (beforeSide > 0)
						{
							newSide = beforeSide;
						}
						if (targetSide < 0)
						{
							newSide = targetSide;
						}
					}
				}
				else
				{
					sbyte targetSide = sides[((Edge)target.Info).Index];
					if (targetSide < 0)
					{
						newSide = targetSide;
					}
				}
				// Side 0 gives a south port at the source end or a north port at the target end;
				// otherwise west or east.
				editor.CreatePortEdgeDescriptor(edge, atSource, (newSide != 0) ? PortSide.ForSide((newSide < 0) ? SideKind.West : SideKind.East) : PortSide.ForSide(atSource ? SideKind.South : SideKind.North));
				sides[edge.Index] = newSide;
				searchStart = target;
			}
		}

		/// <summary>
		/// No range check is made; ComputeSegmentSpacing treats a positive infinite ratio as
		/// putting all ports at the middle.
		/// </summary>
		public virtual double DefaultPortBorderGapRatio
		{
			get
			{
				return defaultPortBorderGapRatio;
			}
			set
			{
				defaultPortBorderGapRatio = value;
			}
		}
	}
}
