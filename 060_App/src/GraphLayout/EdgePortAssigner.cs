/*
 * Handles self-loop edges in a layered orthogonal layout. RouteSelfLoops and AddSelfLoop hide each
 * self-loop and record it. AssignPorts registers every recorded loop with port candidates that are
 * created on demand for each node. ArrangePorts places the ports and lets SelfLoopCalculator route
 * the loops one node at a time. TranslateBends shifts the resulting bends into absolute
 * coordinates, and RestoreEdges reinserts the hidden loops. The recorded list and the
 * node-to-ports map are shared by these calls: a node has ports in ArrangePorts only after
 * AssignPorts, and GetSourceSide and GetTargetSide fill in a missing port constraint from the
 * opposite end.
 */
using App.Geometry;
using App.Grid.Layout;
using App.Maps;
using Algorithms;
using GraphAlgorithms;
using System;
using System.Collections;
using zaldaNia.yFiles.Util;

namespace GraphLayout
{
	internal class EdgePortAssigner
	{
		/// <summary>
		/// Orders one node's self-loops for ArrangePorts. Loops with turn 2 (target side index two
		/// steps from the source index) sort after all others. Two turn-2 loops are ordered by the
		/// smaller of their two side indices, larger first. All other pairs are ordered by
		/// ascending source side index.
		/// </summary>
		internal sealed class PortCandidateComparer : IComparer
		{
			internal LayoutGraph graph;

			internal App.Grid.Layout.INodeLookup nodeLookup;

			/// <summary>
			/// Indexed by turn (0..3): turn 2 maps to 1 and every other turn maps to 0, so only the
			/// turn-2 group ranks apart.
			/// </summary>
			internal static readonly int[] sideOrder = new int[]
			{
				0,
				0,
				1,
				0
			};

			internal PortCandidateComparer(LayoutGraph graph, App.Grid.Layout.INodeLookup nodeLookup)
			{
				this.graph = graph;
				this.nodeLookup = nodeLookup;
			}

			int IComparer.Compare(object x, object y)
			{
				PortSide sourceX = EdgePortAssigner.GetSourceSide(this.graph, this.nodeLookup, (Edge)x);
				PortSide sourceY = EdgePortAssigner.GetSourceSide(this.graph, this.nodeLookup, (Edge)y);
				PortSide targetX = EdgePortAssigner.GetTargetSide(this.graph, this.nodeLookup, (Edge)x);
				PortSide targetY = EdgePortAssigner.GetTargetSide(this.graph, this.nodeLookup, (Edge)y);
				int sourceIndexX = App.Grid.Layout.OrthogonalEdgeRouter.MapSideToIndex((sbyte)sourceX.Side, 2);
				int sourceIndexY = App.Grid.Layout.OrthogonalEdgeRouter.MapSideToIndex((sbyte)sourceY.Side, 2);
				int targetIndexX = App.Grid.Layout.OrthogonalEdgeRouter.MapSideToIndex((sbyte)targetX.Side, 0);
				int targetIndexY = App.Grid.Layout.OrthogonalEdgeRouter.MapSideToIndex((sbyte)targetY.Side, 0);
				// Here & binds looser than + and -, so this is (4 + target - source) & 3, a value
				// in 0..3. For example, source index 3 and target index 1 give (4+1-3)&3 = 2.
				int turnX = 4 + targetIndexX - sourceIndexX & 3;
				int turnY = 4 + targetIndexY - sourceIndexY & 3;
				if (turnX == 2 && turnY == 2)
				{
					// Example: X with indices 0 and 2 and Y with 1 and 3 give -0 + 1 = 1, so X
					// sorts after Y.
					return -Math.Min(sourceIndexX, targetIndexX) + Math.Min(sourceIndexY, targetIndexY);
				}
				turnX = EdgePortAssigner.PortCandidateComparer.sideOrder[turnX];
				turnY = EdgePortAssigner.PortCandidateComparer.sideOrder[turnY];
				int result;
				if (turnX == turnY)
				{
					// Same group: ascending source index, e.g. source indices 1 and 3 give -2, so
					// X comes first.
					result = sourceIndexX - sourceIndexY;
				}
				else
				{
					result = turnX - turnY;
				}
				return result;
			}
		}

		/// <summary>
		/// Exposes GetSourceSide as a per-edge data provider; ArrangePorts passes it, with the
		/// target-side provider, straight to CollectSelfLoopsFromCells.
		/// </summary>
		private sealed class SourceSideFunction : DataProviderBase2
		{
			private readonly LayoutGraph graph;

			private readonly App.Grid.Layout.INodeLookup nodeLookup;

			public SourceSideFunction(LayoutGraph graph, App.Grid.Layout.INodeLookup nodeLookup)
			{
				this.graph = graph;
				this.nodeLookup = nodeLookup;
			}

			public override object GetValue(object dataHolder)
			{
				return EdgePortAssigner.GetSourceSide(this.graph, this.nodeLookup, (Edge)dataHolder);
			}
		}

		private sealed class TargetSideFunction : DataProviderBase2
		{
			private readonly LayoutGraph graph;

			private readonly App.Grid.Layout.INodeLookup nodeLookup;

			public TargetSideFunction(LayoutGraph graph, App.Grid.Layout.INodeLookup nodeLookup)
			{
				this.graph = graph;
				this.nodeLookup = nodeLookup;
			}

			public override object GetValue(object dataHolder)
			{
				return EdgePortAssigner.GetTargetSide(this.graph, this.nodeLookup, (Edge)dataHolder);
			}
		}

		/// <summary>
		/// Per-edge minimum first segment length: the edge's own routing settings when present,
		/// else the owner's firstSegmentLength, read on each call so later
		/// DefaultFirstSegmentLength changes are seen.
		/// </summary>
		private sealed class FirstSegmentLengthFunction : DataProviderBase2
		{
			private readonly App.Grid.Layout.INodeLookup nodeLookup;

			private readonly EdgePortAssigner owner;

			public FirstSegmentLengthFunction(EdgePortAssigner owner, App.Grid.Layout.INodeLookup nodeLookup)
			{
				this.owner = owner;
				this.nodeLookup = nodeLookup;
			}

			public override double GetDoubleValue(object dataHolder)
			{
				OrthogonalRoutingSettings settings = this.nodeLookup.GetEdgeInfo((Edge)dataHolder).EdgeLayoutDescriptor;
				if (settings == null)
				{
					return this.owner.firstSegmentLength;
				}
				return settings.MinimumFirstSegmentLength;
			}
		}

		/// <summary>
		/// With no routing settings this also falls back to the owner's firstSegmentLength; the
		/// owner keeps no separate last-segment default.
		/// </summary>
		private sealed class LastSegmentLengthFunction : DataProviderBase2
		{
			private readonly App.Grid.Layout.INodeLookup nodeLookup;

			private readonly EdgePortAssigner owner;

			public LastSegmentLengthFunction(EdgePortAssigner owner, App.Grid.Layout.INodeLookup nodeLookup)
			{
				this.owner = owner;
				this.nodeLookup = nodeLookup;
			}

			public override double GetDoubleValue(object dataHolder)
			{
				OrthogonalRoutingSettings settings = this.nodeLookup.GetEdgeInfo((Edge)dataHolder).EdgeLayoutDescriptor;
				if (settings == null)
				{
					return this.owner.firstSegmentLength;
				}
				return settings.MinimumLastSegmentLength;
			}
		}

		/// <summary>
		/// Falls back to the owner's distance, 10 unless DefaultDistance was set.
		/// </summary>
		private sealed class MinimumDistanceFunction : DataProviderBase2
		{
			private readonly App.Grid.Layout.INodeLookup nodeLookup;

			private readonly EdgePortAssigner owner;

			public MinimumDistanceFunction(EdgePortAssigner owner, App.Grid.Layout.INodeLookup nodeLookup)
			{
				this.owner = owner;
				this.nodeLookup = nodeLookup;
			}

			public override double GetDoubleValue(object dataHolder)
			{
				OrthogonalRoutingSettings settings = this.nodeLookup.GetEdgeInfo((Edge)dataHolder).EdgeLayoutDescriptor;
				if (settings == null)
				{
					return this.owner.distance;
				}
				return settings.MinimumDistance;
			}
		}

		/// <summary>
		/// Per-node value taken from the node's layering settings; a node without them gets the
		/// owner's firstSegmentLength.
		/// </summary>
		private sealed class NodeMinimumDistanceFunction : DataProviderBase2
		{
			private readonly App.Grid.Layout.INodeLookup nodeLookup;

			private readonly EdgePortAssigner owner;

			public NodeMinimumDistanceFunction(EdgePortAssigner owner, App.Grid.Layout.INodeLookup nodeLookup)
			{
				this.owner = owner;
				this.nodeLookup = nodeLookup;
			}

			public override double GetDoubleValue(object dataHolder)
			{
				LayeringSettings settings = this.nodeLookup.GetNodeInfo((Vertex)dataHolder).NodeLayoutDescriptor;
				if (settings == null)
				{
					return this.owner.firstSegmentLength;
				}
				return settings.MinimumDistance;
			}
		}

		/// <summary>
		/// Self-loops recorded by AddSelfLoop; every later pass walks this list from FirstCell
		/// along GetPrevious links.
		/// </summary>
		private EdgeList2 selfLoops;

		/// <summary>
		/// Vertex to port wrapper, filled by GetNodePorts; HasNodePorts only tests membership and
		/// never creates an entry.
		/// </summary>
		private IMap nodePorts;

		/// <summary>
		/// Default first segment length, also the fallback for the last-segment and node-distance
		/// providers; only DefaultFirstSegmentLength can change it.
		/// </summary>
		private double firstSegmentLength = 15.0;

		/// <summary>
		/// Default minimum edge distance, passed with firstSegmentLength to each
		/// SelfLoopCalculator.
		/// </summary>
		private double distance = 10.0;

		public EdgePortAssigner()
		{
			this.nodePorts = new HashMap();
			this.selfLoops = new EdgeList2();
		}

		public virtual void RouteSelfLoops(LayoutGraph graph)
		{
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (edge.SelfLoop)
				{
					this.AddSelfLoop(graph, edge);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// The edge is recorded even when the graph no longer holds it; adding one edge twice
		/// records it twice, and later passes then handle it twice.
		/// </summary>
		public virtual void AddSelfLoop(LayoutGraph graph, Edge edge)
		{
			if (graph.Contains(edge))
			{
				graph.RemoveEdgeSilently(edge);
			}
			this.selfLoops.Add(edge);
		}

		/// <summary>
		/// Reinserts only when absent, so a repeated restore adds nothing.
		/// </summary>
		public virtual void RestoreEdge(LayoutGraph graph, Edge edge)
		{
			if (!graph.Contains(edge))
			{
				graph.AddEdgeSilently(edge);
			}
		}

		/// <summary>
		/// The list is not cleared, so the loops stay recorded for later passes.
		/// </summary>
		public virtual void RestoreEdges(LayoutGraph graph)
		{
			ChainLink cell = this.selfLoops.FirstCell;
			while (cell != null)
			{
				this.RestoreEdge(graph, (Edge)cell.Info);
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// Creates the wrapper on first request around the node's current layout rectangle; later
		/// calls return that same instance.
		/// </summary>
		public virtual ForwardingLayerWrapper GetNodePorts(LayoutGraph graph, Vertex node)
		{
			ForwardingLayerWrapper ports = (ForwardingLayerWrapper)this.nodePorts.Get(node);
			if (ports == null)
			{
				ports = new ForwardingLayerWrapper(new NodePorts(graph.GetNodeLayout(node)));
				this.nodePorts.Put(node, ports);
			}
			return ports;
		}

		public virtual bool HasNodePorts(Vertex node)
		{
			return this.nodePorts.ContainsKey(node);
		}

		/// <summary>
		/// For each recorded loop, adds it to its source node's edge list and puts each end whose
		/// side is not strong into one candidate of that side; strong ends get no candidate entry.
		/// </summary>
		public virtual void AssignPorts(LayoutGraph graph, App.Grid.Layout.INodeLookup nodeLookup)
		{
			ChainLink cell = this.selfLoops.FirstCell;
			while (cell != null)
			{
				Edge edge = (Edge)cell.Info;
				// A hidden loop is reinserted only for this step and removed again at its end, so
				// the graph's edge set is left as it was.
				bool wasVisible = graph.Contains(edge);
				if (!wasVisible)
				{
					graph.AddEdgeSilently(edge);
				}
				ForwardingLayerWrapper ports = this.GetNodePorts(graph, edge.Source);
				// Every loop joins the node's edge list, even with both ends strong, so
				// ArrangePorts still visits it.
				ports.SetOrigin(edge);
				PortSide sourceSide = EdgePortAssigner.GetSourceSide(graph, nodeLookup, edge);
				PortSide targetSide = EdgePortAssigner.GetTargetSide(graph, nodeLookup, edge);
				bool sourceFree = !sourceSide.Strong;
				bool targetFree = !targetSide.Strong;
				int sourceIndex = App.Grid.Layout.OrthogonalEdgeRouter.MapSideToIndex((sbyte)sourceSide.Side, 2);
				int targetIndex = App.Grid.Layout.OrthogonalEdgeRouter.MapSideToIndex((sbyte)targetSide.Side, 0);
				// Example: source index 0 and target index 3 give (4+3-0)&3 = 3, so a free source
				// goes to the row of side 0 and a free target to the cell of side 3.
				int turn = 4 + targetIndex - sourceIndex & 3;
				if (sourceFree || targetFree)
				{
					if (sourceFree)
					{
						// Row and column are a side's two unmirrored candidates and cell is the
						// mirrored one; ArrangePorts repeats this exact choice per turn and must
						// stay in step with it.
						switch (turn)
						{
						case 0:
							ports.GetColumn(sourceIndex).AddPoint(edge);
							break;
						case 1:
						case 2:
							ports.GetCell(sourceIndex).AddPoint(edge);
							break;
						case 3:
							ports.GetRow(sourceIndex).AddPoint(edge);
							break;
						}
					}
					if (targetFree)
					{
						switch (turn)
						{
						case 0:
							ports.GetColumn(targetIndex).AddPoint(edge);
							break;
						case 1:
						case 2:
							ports.GetRow(targetIndex).AddPoint(edge);
							break;
						case 3:
							ports.GetCell(targetIndex).AddPoint(edge);
							break;
						}
					}
				}
				if (!wasVisible)
				{
					graph.RemoveEdgeSilently(edge);
				}
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// Layer by layer, for each node with ports: sorts its loops, moves the node to (0,0),
		/// places the free port points, lets SelfLoopCalculator route the loops, widens the side
		/// borders by every resulting segment, then moves the node back. The four calculator data
		/// providers exist only for this call and are removed in finally even if routing throws.
		/// </summary>
		public virtual void ArrangePorts(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
			ITypedAccessor sourceSideFunction = new EdgePortAssigner.SourceSideFunction(graph, nodeLookup);
			ITypedAccessor targetSideFunction = new EdgePortAssigner.TargetSideFunction(graph, nodeLookup);
			ITypedAccessor firstSegmentFunction = new EdgePortAssigner.FirstSegmentLengthFunction(this, nodeLookup);
			ITypedAccessor lastSegmentFunction = new EdgePortAssigner.LastSegmentLengthFunction(this, nodeLookup);
			ITypedAccessor distanceFunction = new EdgePortAssigner.MinimumDistanceFunction(this, nodeLookup);
			ITypedAccessor nodeDistanceFunction = new EdgePortAssigner.NodeMinimumDistanceFunction(this, nodeLookup);
			graph.SetDataProvider(SelfLoopCalculator.MinimumEdgeDistanceKey, distanceFunction);
			graph.SetDataProvider(SelfLoopCalculator.MinimumLastSegmentLengthKey, lastSegmentFunction);
			graph.SetDataProvider(SelfLoopCalculator.MinimumNodeDistanceKey, nodeDistanceFunction);
			graph.SetDataProvider(SelfLoopCalculator.MinimumFirstSegmentLengthKey, firstSegmentFunction);
			try
			{
				// Reused for every node and refilled before each use.
				PiecewiseFunction[] borders = new PiecewiseFunction[4];
				// The defaults are copied now, so setter calls made later do not reach this
				// calculator.
				SelfLoopCalculator calculator = new SelfLoopCalculator(this.firstSegmentLength, this.distance);
				IComparer comparer = new EdgePortAssigner.PortCandidateComparer(graph, nodeLookup);
				for (int i = 0; i < layers.GetLayerCount(); i++)
				{
					ILayerList layer = layers.GetLayer(i);
					ChainLink nodeCell = layer.List.FirstCell;
					while (nodeCell != null)
					{
						Vertex node = (Vertex)nodeCell.Info;
						IRectangle nodeLayout = graph.GetNodeLayout(node);
						if (this.HasNodePorts(node))
						{
							ForwardingLayerWrapper ports = this.GetNodePorts(graph, node);
							// The comparer fixes the order in which the loops below, and
							// CollectSelfLoopsFromCells, see this node's edges.
							ports.GetBounds().SortWith(comparer);
							if (ports.GetBounds().Count >= 1)
							{
								double x = nodeLayout.X;
								double y = nodeLayout.Y;
								// With the node at the origin, port points, routed bends and
								// borders all share node-local coordinates; TranslateBends later
								// adds the node's X and Y back to the bends.
								nodeLayout.SetLocation(0.0, 0.0);
								INodeDescriptor descriptor = nodeLookup.GetNodeInfo(node);
								// Only normal nodes get side borders; for other kinds all four
								// stay null and UpdateBorders skips them.
								if (descriptor.Type == NodeKind.Normal)
								{
									for (int j = 0; j < 4; j++)
									{
										borders[j] = descriptor.CreateSideLine(j, nodeLayout);
									}
								}
								else
								{
									for (int k = 0; k < 4; k++)
									{
										borders[k] = null;
									}
								}
								ChainLink edgeCell = ports.GetSelection();
								while (edgeCell != null)
								{
									Edge edge = (Edge)edgeCell.Info;
									bool wasVisible = graph.Contains(edge);
									if (!wasVisible)
									{
										graph.AddEdgeSilently(edge);
									}
									PortSide sourceSide = EdgePortAssigner.GetSourceSide(graph, nodeLookup, edge);
									PortSide targetSide = EdgePortAssigner.GetTargetSide(graph, nodeLookup, edge);
									int sourceIndex = App.Grid.Layout.OrthogonalEdgeRouter.MapSideToIndex((sbyte)sourceSide.Side, 2);
									int targetIndex = App.Grid.Layout.OrthogonalEdgeRouter.MapSideToIndex((sbyte)targetSide.Side, 0);
									Point2 sourcePoint = null;
									Point2 targetPoint = null;
									int turn = 4 + targetIndex - sourceIndex & 3;
									// A strong source keeps the point it already has; a free one
									// is placed from the same candidate AssignPorts chose for this
									// turn.
									if (!sourceSide.Strong)
									{
										switch (turn)
										{
										case 0:
										{
											IGeometryOptions candidate = ports.GetColumn(sourceIndex);
											// Outward 0 puts the point on the node border, and the
											// candidate's GetMinY() value is the distance along
											// the side.
											sourcePoint = candidate.CreatePoint(candidate.GetMinY(), 0.0);
											break;
										}
										case 1:
										case 2:
										{
											IGeometryOptions candidate = ports.GetCell(sourceIndex);
											sourcePoint = candidate.CreatePoint(candidate.GetMinY(), 0.0);
											break;
										}
										case 3:
										{
											IGeometryOptions candidate = ports.GetRow(sourceIndex);
											sourcePoint = candidate.CreatePoint(candidate.GetMinY(), 0.0);
											break;
										}
										}
										graph.SetSourcePointRel(edge, sourcePoint);
									}
									// Same rule for the target end, with row and cell swapped
									// relative to the source.
									if (!targetSide.Strong)
									{
										switch (turn)
										{
										case 0:
										{
											IGeometryOptions candidate = ports.GetColumn(targetIndex);
											targetPoint = candidate.CreatePoint(candidate.GetMinY(), 0.0);
											break;
										}
										case 1:
										case 2:
										{
											IGeometryOptions candidate = ports.GetRow(targetIndex);
											targetPoint = candidate.CreatePoint(candidate.GetMinY(), 0.0);
											break;
										}
										case 3:
										{
											IGeometryOptions candidate = ports.GetCell(targetIndex);
											targetPoint = candidate.CreatePoint(candidate.GetMinY(), 0.0);
											break;
										}
										}
										graph.SetTargetPointRel(edge, targetPoint);
									}
									if (!wasVisible)
									{
										graph.RemoveEdgeSilently(edge);
									}
									edgeCell = edgeCell.GetPrevious();
								}
								// The path points read in the next loop are the ones present after
								// this call.
								calculator.CollectSelfLoopsFromCells(graph, node, ports.GetSelection(), sourceSideFunction, targetSideFunction, borders);
								edgeCell = ports.GetSelection();
								// Each loop's polyline, from its absolute source point through
								// every bend to its absolute target point, is folded into the
								// borders segment by segment.
								while (edgeCell != null)
								{
									Edge edge = (Edge)edgeCell.Info;
									IPathLayout path = graph.GetEdgeLayout(edge);
									Point2 point = graph.GetSourcePointAbs(edge);
									for (int l = 0; l < path.GetPointCount(); l++)
									{
										Point2 next = path.GetPoint(l);
										EdgePortAssigner.UpdateBorders(borders, point, next);
										point = next;
									}
									EdgePortAssigner.UpdateBorders(borders, point, graph.GetTargetPointAbs(edge));
									edgeCell = edgeCell.GetPrevious();
								}
								// Puts back the position saved before the shift.
								nodeLayout.SetLocation(x, y);
							}
						}
						nodeCell = nodeCell.GetPrevious();
					}
				}
			}
			finally
			{
				graph.RemoveDataProvider(SelfLoopCalculator.MinimumEdgeDistanceKey);
				graph.RemoveDataProvider(SelfLoopCalculator.MinimumLastSegmentLengthKey);
				graph.RemoveDataProvider(SelfLoopCalculator.MinimumNodeDistanceKey);
				graph.RemoveDataProvider(SelfLoopCalculator.MinimumFirstSegmentLengthKey);
			}
		}

		/// <summary>
		/// Classifies a segment by its larger extent: wider than tall goes to borders 0 and 2,
		/// otherwise to 3 and 1, so a zero-length or exactly diagonal segment takes the second
		/// branch. Example: (0,-20) to (40,-20) is 40 wide and 0 tall, so border 0 gets
		/// ApplyMinRange(0, 40, -20) and border 2 gets ApplyMaxRange(0, 40, -20).
		/// </summary>
		private static void UpdateBorders(PiecewiseFunction[] borders, Point2 start, Point2 end)
		{
			double minX = Math.Min(start.XCoord, end.XCoord);
			double maxX = Math.Max(start.XCoord, end.XCoord);
			double minY = Math.Min(start.YCoord, end.YCoord);
			double maxY = Math.Max(start.YCoord, end.YCoord);
			if (maxX - minX > maxY - minY)
			{
				if (borders[0] != null)
				{
					borders[0].ApplyMinRange(minX, maxX, minY);
				}
				if (borders[2] != null)
				{
					borders[2].ApplyMaxRange(minX, maxX, maxY);
				}
			}
			else
			{
				if (borders[3] != null)
				{
					borders[3].ApplyMinRange(minY, maxY, minX);
				}
				if (borders[1] != null)
				{
					borders[1].ApplyMaxRange(minY, maxY, maxX);
				}
			}
		}

		/// <summary>
		/// Adds the source node's current X and Y to every bend of each recorded loop, turning the
		/// node-local bends from ArrangePorts into absolute ones. Loops missing from the graph are
		/// skipped, so RestoreEdges must run first for hidden loops to move, and a second call
		/// shifts the bends again.
		/// </summary>
		public virtual void TranslateBends(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
			ChainLink cell = this.selfLoops.FirstCell;
			while (cell != null)
			{
				Edge edge = (Edge)cell.Info;
				if (graph.Contains(edge))
				{
					IPathLayout path = graph.GetEdgeLayout(edge);
					IRectangle nodeLayout = graph.GetNodeLayout(edge.Source);
					double x = nodeLayout.X;
					double y = nodeLayout.Y;
					for (int i = 0; i < path.GetPointCount(); i++)
					{
						Point2 point = path.GetPoint(i);
						path.SetPoint(i, point.XCoord + x, point.YCoord + y);
					}
				}
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// Returns the source constraint unless it is null or any-side. In that case the side comes
		/// from the target constraint: none or any-side gives North, North gives West, West gives
		/// North, South gives East, East gives South. A target constraint matching none of these
		/// falls through to the source constraint unchanged.
		/// </summary>
		internal static PortSide GetSourceSide(LayoutGraph graph, App.Grid.Layout.INodeLookup nodeLookup, Edge edge)
		{
			PortSide sourceConstraint = nodeLookup.GetEdgeInfo(edge).SourcePortConstraint;
			PortSide result;
			if (sourceConstraint == null || sourceConstraint.AtAnySide)
			{
				PortSide targetConstraint = nodeLookup.GetEdgeInfo(edge).TargetPortConstraint;
				if (targetConstraint == null || targetConstraint.AtAnySide)
				{
					result = PortSide.ForSide(SideKind.North);
					return result;
				}
				if (targetConstraint.AtNorth)
				{
					result = PortSide.ForSide(SideKind.West);
					return result;
				}
				if (targetConstraint.AtWest)
				{
					result = PortSide.ForSide(SideKind.North);
					return result;
				}
				if (targetConstraint.AtSouth)
				{
					result = PortSide.ForSide(SideKind.East);
					return result;
				}
				if (targetConstraint.AtEast)
				{
					result = PortSide.ForSide(SideKind.South);
					return result;
				}
			}
			result = sourceConstraint;
			return result;
		}

		/// <summary>
		/// A set, non-any target constraint is returned as is. Otherwise the side comes from the
		/// source constraint: none or any-side gives West, North gives West, West gives North,
		/// South gives East, East gives South. With no constraints at all, an edge leaves North and
		/// enters West.
		/// </summary>
		internal static PortSide GetTargetSide(LayoutGraph graph, App.Grid.Layout.INodeLookup nodeLookup, Edge edge)
		{
			PortSide targetConstraint = nodeLookup.GetEdgeInfo(edge).TargetPortConstraint;
			PortSide result;
			if (targetConstraint == null || targetConstraint.AtAnySide)
			{
				PortSide sourceConstraint = nodeLookup.GetEdgeInfo(edge).SourcePortConstraint;
				if (sourceConstraint == null || sourceConstraint.AtAnySide)
				{
					result = PortSide.ForSide(SideKind.West);
					return result;
				}
				if (sourceConstraint.AtNorth)
				{
					result = PortSide.ForSide(SideKind.West);
					return result;
				}
				if (sourceConstraint.AtWest)
				{
					result = PortSide.ForSide(SideKind.North);
					return result;
				}
				if (sourceConstraint.AtSouth)
				{
					result = PortSide.ForSide(SideKind.East);
					return result;
				}
				if (sourceConstraint.AtEast)
				{
					result = PortSide.ForSide(SideKind.South);
					return result;
				}
			}
			result = targetConstraint;
			return result;
		}

		/// <summary>
		/// Write-only; the value also serves as the last-segment and node-distance fallback.
		/// </summary>
		public virtual double DefaultFirstSegmentLength
		{
			set
			{
				this.firstSegmentLength = value;
			}
		}

		public virtual double DefaultDistance
		{
			get
			{
				return this.distance;
			}
			set
			{
				this.distance = value;
			}
		}
	}
}
