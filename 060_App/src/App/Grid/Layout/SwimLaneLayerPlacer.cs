/*
 * Computes node coordinates for a layered drawing that may have swim lanes. ApplyLayout sets Y
 * coordinates layer by layer. It either stacks layer bands from the top, or, when nodes carry
 * vertical incremental hints, keeps those nodes where they are and fits the other nodes of each
 * layer around them. ComputeLayout sets X coordinates by turning layer order, lane borders, group
 * borders, ports and edge straightness into a weighted constraint graph, solving it with
 * FlowSolver within a time budget and scaling the integer result back. While ComputeLayout runs it
 * keeps the node lookup and cost model in fields; GetEdgeSeparation and the two comparers read
 * them, and they are cleared when the call ends.
 */
namespace App.Grid.Layout
{
	using System;
	using System.Collections;
	using GraphLayout;
	using Collections;
	using GraphAlgorithms;
	using App.Maps;
	using Algorithms;
	using zaldaNia.yFiles.Util;

	internal class SwimLaneLayerPlacer : IRouteLayerStep
	{
		private const int CoordinateScale = 0x9d8;

		/// <summary>
		/// Set at the start of ComputeLayout and cleared at its end; GetEdgeSeparation asks it for
		/// minimum distances.
		/// </summary>
		private IRouteCostModel activeCostModel;

		/// <summary>
		/// Node lookup of the running ComputeLayout call, read by GetEdgeSeparation and by both
		/// comparers, so those members rely on being called inside that call; it is null outside
		/// it.
		/// </summary>
		private INodeLookup activeNodeLookup;

		/// <summary>
		/// Cost of a segment between two zero-width bends, used in place of straightnessWeight when
		/// at least one node has a swim lane descriptor.
		/// </summary>
		private int laneStraightnessWeight = 0x320;

		private int straightnessWeight = 0x3e80;

		/// <summary>
		/// Weight of both helper edges that tie each horizontally fixed node to the shared anchor
		/// vertex; it decides how strongly such nodes resist moving away from their current X.
		/// </summary>
		private int incrementalAnchorWeight = 0x7d00;

		/// <summary>
		/// Starting cost of every graph edge in ComputeLayout, before the bend, centre-edge,
		/// degree, free-edge and lane factors are applied.
		/// </summary>
		private int baseEdgeWeight = 40;

		/// <summary>
		/// Multiplied by each lane's LaneTightness and rounded to give the weight of that lane's
		/// width constraint.
		/// </summary>
		private int laneTightnessWeight = 0x3e80;

		/// <summary>
		/// When set, ComputeLayout solves the constraint graph twice, once in each direction, and
		/// places nodes at the average of both results.
		/// </summary>
		private bool baryCenterMode;

		/// <summary>
		/// Used by GetLayerAlignment for nodes without a layout descriptor; 0.5 puts such a node
		/// midway between the top and bottom of its layer band.
		/// </summary>
		private double defaultLayerAlignment = 0.5d;

		/// <summary>
		/// Returned by GetLayerHeight when no node in the layer has a layout descriptor; callers
		/// then take the larger of it and the tallest node.
		/// </summary>
		private double defaultLayerHeight;

		/// <summary>
		/// Only when set does ComputeLayout create the anchor vertex, so it also decides whether
		/// EnforceExactPlacement runs.
		/// </summary>
		private bool compactionEnabled = true;

		/// <summary>
		/// When cleared, ApplyLayout stacks all layers with PlaceLayers and ignores vertical hints.
		/// </summary>
		private bool incrementalHintsEnabled = true;

		/// <summary>
		/// Besides switching EnforceExactPlacement on, it makes GetEdgeSeparation return 0 between
		/// two horizontally fixed nodes and frees the bend edges in layers that hold a fixed node.
		/// </summary>
		private bool exactPlacementEnforced = true;

		private bool horizontalCompaction;

		private bool breakLongSegments;

		/// <summary>
		/// Time budget in the same units as GetUnixTimeMilliseconds; each solver call receives the
		/// budget minus the time already spent since ComputeLayout began.
		/// </summary>
		private long maximalDuration = long.MaxValue;

		/// <summary>
		/// Factor in the range 0 to 1 applied to the cost of edges that join two different lanes; 0
		/// removes their pull entirely.
		/// </summary>
		private double swimLaneCrossingWeight;

		/// <summary>
		/// Holds the Pass value as an int; the value 1 makes group width constraints outweigh all
		/// other constraint edges.
		/// </summary>
		private int groupCompactionStrategy;

		public virtual bool HorizontalCompaction
		{
			get
			{
				return this.horizontalCompaction;
			}
			set
			{
				this.horizontalCompaction = value;
			}
		}

		public virtual Pass GroupCompactionStrategy
		{
			get
			{
				return (Pass)this.groupCompactionStrategy;
			}
			set
			{
				this.groupCompactionStrategy = (int)value;
			}
		}

		public virtual bool ExactPlacementEnforced
		{
			get
			{
				return this.exactPlacementEnforced;
			}
			set
			{
				this.exactPlacementEnforced = value;
			}
		}

		internal virtual bool IsCompactionEnabled()
		{
			return this.compactionEnabled;
		}

		internal virtual void SetCompactionEnabled(bool enabled)
		{
			this.compactionEnabled = enabled;
		}

		internal virtual bool IsIncrementalHintsEnabled()
		{
			return this.incrementalHintsEnabled;
		}

		internal virtual void SetIncrementalHintsEnabled(bool enabled)
		{
			this.incrementalHintsEnabled = enabled;
		}

		public virtual long MaximalDuration
		{
			get
			{
				return this.maximalDuration;
			}
			set
			{
				this.maximalDuration = value;
			}
		}

		public virtual double SwimLaneCrossingWeight
		{
			get
			{
				return this.swimLaneCrossingWeight;
			}
			set
			{
				// The range check also rejects NaN, because both comparisons fail for it and the
				// setter throws.
				if (value >= 0.0 && value <= 1.0)
				{
					this.swimLaneCrossingWeight = value;
					return;
				}
				throw new ArgumentException();
			}
		}

		public virtual bool BaryCenterMode
		{
			get
			{
				return this.baryCenterMode;
			}
			set
			{
				this.baryCenterMode = value;
			}
		}

		/// <summary>
		/// True for a Bend node of zero width. Chains of such bends mark long edges, which
		/// ComputeLayout can merge into one constraint vertex so the segment stays vertical.
		/// </summary>
		private static bool IsZeroWidthBend(INodeLookup nodeLookup, Vertex node)
		{
			if (((LayoutGraph)node.Graph).GetWidth(node) == 0.0 && nodeLookup.GetNodeInfo(node).Type == NodeKind.Bend)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for GroupBegin and GroupEnd nodes, the two border nodes that share a group's left
		/// or right constraint vertex across layers.
		/// </summary>
		private static bool IsGroupBorderNode(INodeLookup nodeLookup, Vertex node)
		{
			NodeKind type = nodeLookup.GetNodeInfo(node).Type;
			if (type != NodeKind.GroupBegin)
			{
				return type == NodeKind.GroupEnd;
			}
			return true;
		}

		/// <summary>
		/// Frees in-edges that would cross a chain of zero-width bends. Each layer is cut into
		/// segments that end at a bend whose single predecessor is also a zero-width bend. In-edges
		/// of a segment whose source lies left of the previous cut or right of this cut are marked
		/// free. Example: a chain predecessor at position 5 with an earlier cut at 2 frees an
		/// in-edge of that segment coming from position 7 or from position 1.
		/// </summary>
		private void MarkChainBreakingEdges(ILayerCollection layers, INodeLookup nodeLookup, IMutablePropertyStore freeEdges, int[] positionInLayer)
		{
			int layerCount = layers.GetLayerCount();
			// Starts at 1 because the source positions are compared with the layer above, i - 1.
			for (int i = 1; i < layerCount; i++)
			{
				// lastBound is the highest cut so far; -1 lets the first segment accept sources
				// from position 0 upward. flushed counts nodes already checked, and pending points
				// at the first node not yet checked.
				int lastBound = -1;
				int flushed = 0;
				int current = 0;
				ChainLink pending = layers.GetLayer(i).List.FirstCell;
				ChainLink cell = pending;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					Vertex predecessor = null;
					bool chained = false;
					if (node.InDegree == 1)
					{
						predecessor = node.FirstInEdge.Source;
						if (SwimLaneLayerPlacer.IsZeroWidthBend(nodeLookup, predecessor) && SwimLaneLayerPlacer.IsZeroWidthBend(nodeLookup, node))
						{
							chained = true;
						}
					}
					// A segment closes at a chained node or at the last node of the layer. The
					// last node uses the previous layer's node count as its cut, so there only
					// sources left of lastBound can be freed.
					if (current == layers.GetLayer(i).List.Count - 1 || chained)
					{
						int bound;
						if (chained)
						{
							bound = positionInLayer[predecessor.Index];
						}
						else
						{
							bound = layers.GetLayer(i - 1).List.Count;
						}
						// Checks every node from the first unchecked one up to and including the
						// current one. The chained node's own in-edge comes from the cut position
						// itself, so it is never freed here.
						while (flushed <= current)
						{
							Vertex pendingNode = (Vertex)pending.Info;
							Edge edge = pendingNode.FirstInEdge;
							while (edge != null)
							{
								int sourcePosition = positionInLayer[edge.Source.Index];
								if (sourcePosition < lastBound || sourcePosition > bound)
								{
									freeEdges.SetBool(edge, true);
								}
								edge = edge.NextInEdge;
							}
							pending = pending.GetPrevious();
							flushed++;
						}
						// Taking the maximum keeps the left bound from moving back when a later
						// chain starts further left in the layer above.
						lastBound = Math.Max(lastBound, bound);
					}
					current++;
					cell = cell.GetPrevious();
				}
			}
		}

		/// <summary>
		/// Same segment scan as MarkChainBreakingEdges, but a segment closes at a group border node
		/// with exactly one in-edge. Edges that would cross that border's link to the layer above
		/// get freed.
		/// </summary>
		private void MarkGroupBorderEdges(ILayerCollection layers, INodeLookup nodeLookup, IMutablePropertyStore freeEdges, int[] positionInLayer)
		{
			int layerCount = layers.GetLayerCount();
			for (int i = 1; i < layerCount; i++)
			{
				int lastBound = -1;
				int flushed = 0;
				int current = 0;
				ChainLink pending = layers.GetLayer(i).List.FirstCell;
				ChainLink cell = pending;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					nodeLookup.GetNodeInfo(node);
					Vertex predecessor = null;
					bool chained = false;
					if (node.InDegree == 1)
					{
						predecessor = node.FirstInEdge.Source;
						if (SwimLaneLayerPlacer.IsGroupBorderNode(nodeLookup, node))
						{
							chained = true;
						}
					}
					if (current == layers.GetLayer(i).List.Count - 1 || chained)
					{
						int bound;
						if (chained)
						{
							bound = positionInLayer[predecessor.Index];
						}
						else
						{
							bound = layers.GetLayer(i - 1).List.Count;
						}
						while (flushed <= current)
						{
							Vertex pendingNode = (Vertex)pending.Info;
							Edge edge = pendingNode.FirstInEdge;
							while (edge != null)
							{
								int sourcePosition = positionInLayer[edge.Source.Index];
								if (sourcePosition < lastBound || sourcePosition > bound)
								{
									freeEdges.SetBool(edge, true);
								}
								edge = edge.NextInEdge;
							}
							pending = pending.GetPrevious();
							flushed++;
						}
						lastBound = Math.Max(lastBound, bound);
					}
					current++;
					cell = cell.GetPrevious();
				}
			}
		}

		/// <summary>
		/// Sets Y coordinates. A single node with a vertical incremental hint switches the whole
		/// graph to incremental placement, and only when hints are enabled.
		/// </summary>
		public virtual void ApplyLayout(LayoutGraph graph, INodeLookup nodeLookup, ILayerCollection layers)
		{
			if (this.incrementalHintsEnabled)
			{
				bool hasIncrementalNodes = false;
				INodeCursor cursor = graph.GetNodeCursor();
				while (cursor.IsValid)
				{
					if (this.IsIncrementalNode(graph, nodeLookup, cursor.Node, true))
					{
						hasIncrementalNodes = true;
						break;
					}
					cursor.Advance();
				}
				if (hasIncrementalNodes)
				{
					this.PlaceLayersIncrementally(layers, graph, nodeLookup);
				}
				else
				{
					this.PlaceLayers(layers, graph, nodeLookup);
				}
			}
			else
			{
				this.PlaceLayers(layers, graph, nodeLookup);
			}
		}

		/// <summary>
		/// Stacks layers downward from 0. Each band is as tall as the larger of the descriptor
		/// height and the tallest node, so a band never clips a node. Example: heights 30 and 50
		/// give bands starting at 0 and 30, so the second layer ends at 80.
		/// </summary>
		private void PlaceLayers(ILayerCollection layers, LayoutGraph graph, INodeLookup nodeLookup)
		{
			double top = 0.0;
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				double height = this.GetLayerHeight(graph, nodeLookup, layer);
				height = Math.Max(height, this.GetMaxNodeHeight(graph, layer.List));
				this.PlaceNodesInLayer(graph, nodeLookup, i, layer.List, height, top);
				top += height;
			}
		}

		/// <summary>
		/// Returns 0 for an empty list, which lets GetLayerHeight alone decide the band height.
		/// </summary>
		private double GetMaxNodeHeight(LayoutGraph graph, ObjectLinkedList nodes)
		{
			double maxHeight = 0.0;
			ChainLink cell = nodes.FirstCell;
			while (cell != null)
			{
				double height = graph.GetHeight((Vertex)cell.Info);
				maxHeight = Math.Max(maxHeight, height);
				cell = cell.GetPrevious();
			}
			return maxHeight;
		}

		/// <summary>
		/// Places the node's top at alignment times the free space below it. Example: band top 100,
		/// band height 50, node height 30 and alignment 0.5 give top 110 and centre 125. X is kept
		/// unchanged.
		/// </summary>
		private void PlaceNodesInLayer(LayoutGraph graph, INodeLookup nodeLookup, int layerIndex, ObjectLinkedList nodes, double layerHeight, double layerTop)
		{
			ChainLink cell = nodes.FirstCell;
			while (cell != null)
			{
				Vertex node = (Vertex)cell.Info;
				double height = graph.GetHeight((Vertex)cell.Info);
				double alignment = this.GetLayerAlignment(graph, nodeLookup, node, layerIndex, layerHeight);
				double nodeTop = layerTop + alignment * (layerHeight - height);
				graph.SetCenter(node, graph.GetCenterX(node), nodeTop + height * 0.5);
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// Stacks layers as in PlaceLayers, except Level.Append layers that hold vertically fixed
		/// nodes. Those nodes keep their Y, moved by a running offset, and the layer band is fitted
		/// to them. Other nodes of such a layer are aligned in the band, or set between
		/// neighbouring fixed nodes when they are less than 1 tall.
		/// </summary>
		private void PlaceLayersIncrementally(ILayerCollection layers, LayoutGraph graph, INodeLookup nodeLookup)
		{
			double top = 0.0;
			// Starting as true makes the first Append layer with fixed nodes take its band
			// position from those nodes rather than from the stacked top.
			bool previousHadFixed = true;
			// offset is added to every fixed node's Y. It grows when an Append layer follows a
			// layer without fixed nodes, so such layers can be pulled to the stacked top.
			double offset = 0.0;
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				// Layers whose Type is not Level.Append are placed exactly as in PlaceLayers.
				if (layer.Type != Level.Append)
				{
					double height = this.GetLayerHeight(graph, nodeLookup, layer);
					height = Math.Max(height, this.GetMaxNodeHeight(graph, layer.List));
					this.PlaceNodesInLayer(graph, nodeLookup, i, layer.List, height, top);
					top += height;
					continue;
				}
				ChainLink first = layer.List.FirstCell;
				double minY = double.MaxValue;
				double maxY = double.MinValue;
				ChainLink nextFixed = null;
				ChainLink currentFixed = null;
				double layerHeight = this.GetLayerHeight(graph, nodeLookup, layer);
				layerHeight = Math.Max(this.GetMaxNodeHeight(graph, layer.List), layerHeight);
				ChainLink cell = first;
				// First pass: remembers the first fixed node in nextFixed and collects the
				// vertical extent minY to maxY of all fixed nodes in the layer.
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					double nodeHeight = graph.GetHeight(node);
					if (this.IsIncrementalNode(graph, nodeLookup, node, true))
					{
						if (nextFixed == null)
						{
							nextFixed = cell;
						}
						double nodeTop = graph.GetY(node);
						minY = Math.Min(minY, nodeTop);
						maxY = Math.Max(maxY, nodeTop + nodeHeight);
					}
					cell = cell.GetPrevious();
				}
				// minY still at double.MaxValue means the layer has no fixed node, so the band
				// stays at the stacked top.
				if (minY != double.MaxValue)
				{
					if (previousHadFixed)
					{
						// Example: a band needing 40 with fixed nodes spanning 100 to 120 pads 10
						// on each side, so the band is 90 to 130. If the fixed nodes span more
						// than the band needs, the band takes exactly their extent.
						if (layerHeight > maxY - minY)
						{
							double extra = (layerHeight - (maxY - minY)) * 0.5;
							minY -= extra;
							maxY += extra;
							layerHeight = maxY - minY;
						}
						else
						{
							layerHeight = maxY - minY;
						}
						top = minY + offset;
					}
					else
					{
						// After a layer without fixed nodes, the offset grows so this layer's
						// fixed nodes start at the stacked top instead of their old Y. Example:
						// top 200 and minY 150 add 50.
						offset += top - minY;
						if (maxY - minY > layerHeight)
						{
							layerHeight = maxY - minY;
						}
					}
					previousHadFixed = true;
				}
				else
				{
					previousHadFixed = false;
				}
				double fallbackY;
				// fallbackY is the Y given to nodes under 1 tall. It starts at the first fixed
				// node's centre, or at the band middle when the layer has none.
				if (nextFixed != null)
				{
					fallbackY = graph.GetCenterY((Vertex)nextFixed.Info) + offset;
				}
				else
				{
					fallbackY = top + layerHeight * 0.5;
				}
				ChainLink current = first;
				while (current != null)
				{
					// On reaching a fixed node, looks ahead to the next fixed node. Flat nodes
					// after this one then go midway between the two centres, or to this node's
					// centre when no fixed node follows.
					if (current == nextFixed)
					{
						currentFixed = current;
						nextFixed = nextFixed.GetPrevious();
						while (nextFixed != null && !this.IsIncrementalNode(graph, nodeLookup, (Vertex)nextFixed.Info, true))
						{
							nextFixed = nextFixed.GetPrevious();
						}
						fallbackY = ((nextFixed == null) ? (graph.GetCenterY((Vertex)currentFixed.Info) + offset) : (0.5 * (graph.GetCenterY((Vertex)nextFixed.Info) + graph.GetCenterY((Vertex)currentFixed.Info)) + offset));
					}
					Vertex node = (Vertex)current.Info;
					if (this.IsIncrementalNode(graph, nodeLookup, node, true))
					{
						// Fixed nodes keep their own Y, moved only by the running offset.
						graph.SetCenter(node, graph.GetCenterX(node), graph.GetCenterY(node) + offset);
					}
					else
					{
						double nodeHeight = graph.GetHeight((Vertex)current.Info);
						double alignment = this.GetLayerAlignment(graph, nodeLookup, node, i, layerHeight);
						double nodeTop;
						// Nodes less than 1 tall use fallbackY as their top, so they line up with
						// the neighbouring fixed nodes instead of the band alignment.
						if (nodeHeight < 1.0)
						{
							nodeTop = fallbackY;
						}
						else
						{
							nodeTop = top + alignment * (layerHeight - nodeHeight);
						}
						graph.SetCenter(node, graph.GetCenterX(node), nodeTop + nodeHeight * 0.5);
					}
					current = current.GetPrevious();
				}
				top += layerHeight;
			}
		}

		/// <summary>
		/// A node without a descriptor and any node whose type is not Normal never counts as fixed.
		/// The flag picks the Y rule of ApplyLayout or the X rule of ComputeLayout.
		/// </summary>
		protected virtual bool IsIncrementalNode(LayoutGraph graph, INodeLookup nodeLookup, Vertex node, bool verticalPlacement)
		{
			if (node == null)
			{
				return false;
			}
			INodeDescriptor info = nodeLookup.GetNodeInfo(node);
			if (verticalPlacement)
			{
				if (info != null && info.Type == NodeKind.Normal)
				{
					// For vertical placement both TerminationGreaterThan and TerminationSameOrigin
					// hints count as fixed; for horizontal placement TerminationLessThan and
					// TerminationSameOrigin.
					if (info.IncrementalHint.Type != Bend.TerminationGreaterThan)
					{
						return info.IncrementalHint.Type == Bend.TerminationSameOrigin;
					}
					return true;
				}
				return false;
			}
			if (info != null && info.Type == NodeKind.Normal)
			{
				if (info.IncrementalHint.Type != Bend.TerminationLessThan)
				{
					return info.IncrementalHint.Type == Bend.TerminationSameOrigin;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Takes the largest MinimumLayerHeight among the nodes that have a layout descriptor. Only
		/// when no node has one is defaultLayerHeight used, so descriptors of height 0 give 0
		/// rather than the default.
		/// </summary>
		protected virtual double GetLayerHeight(LayoutGraph graph, INodeLookup nodeLookup, ILayerList layer)
		{
			double height = 0.0;
			bool hasDescriptor = false;
			ChainLink cell = layer.List.FirstCell;
			while (cell != null)
			{
				Vertex node = (Vertex)cell.Info;
				LayeringSettings nodeLayoutDescriptor = nodeLookup.GetNodeInfo(node).NodeLayoutDescriptor;
				if (nodeLayoutDescriptor != null)
				{
					hasDescriptor = true;
					height = Math.Max(height, nodeLayoutDescriptor.MinimumLayerHeight);
				}
				cell = cell.GetPrevious();
			}
			if (!hasDescriptor)
			{
				return this.defaultLayerHeight;
			}
			return height;
		}

		/// <summary>
		/// Returns a fraction where 0 puts the node's top at the band top and 1 puts its bottom at
		/// the band bottom. Nodes without a descriptor get defaultLayerAlignment.
		/// </summary>
		protected virtual double GetLayerAlignment(LayoutGraph graph, INodeLookup nodeLookup, Vertex node, int layerIndex, double layerHeight)
		{
			LayeringSettings nodeLayoutDescriptor = nodeLookup.GetNodeInfo(node).NodeLayoutDescriptor;
			if (nodeLayoutDescriptor == null)
			{
				return this.defaultLayerAlignment;
			}
			return nodeLayoutDescriptor.LayerAlignment;
		}

		/// <summary>
		/// Sets X coordinates. Every node gets a constraint vertex. Constraint edges carry a
		/// minimum length, the node distance times 2520 rounded up, and a weight. Graph edges
		/// become helper pairs whose weights price any deviation from a straight line. FlowSolver
		/// returns integer positions per vertex, which are shifted and divided by 2520 back into
		/// coordinates, and swim lanes receive their computed positions and widths.
		/// </summary>
		public virtual void ComputeLayout(LayoutGraph graph, INodeLookup nodeLookup, ILayerCollection layers, IRouteCostModel costModel)
		{
			long startTime = UtilityHelpers.GetUnixTimeMilliseconds();
			this.activeNodeLookup = nodeLookup;
			this.activeCostModel = costModel;
			// positionInLayer and laneOf are indexed by node index. laneOf holds -1 for nodes
			// without a swim lane descriptor, and such nodes count as being in no lane.
			int[] positionInLayer = new int[graph.NodeTally];
			int[] laneOf = new int[graph.NodeTally];
			// With no lane descriptors maxLane stays -1, so laneCount is 0 and every lane
			// structure below stays null.
			int maxLane = -1;
			bool hasIncrementalNodes = false;
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				int position = 0;
				ChainLink cell = layers.GetLayer(i).List.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					if (this.IsIncrementalNode(graph, nodeLookup, node, false))
					{
						hasIncrementalNodes = true;
					}
					int index = node.Index;
					positionInLayer[index] = position++;
					SwimlaneLane lane = this.activeNodeLookup.GetNodeInfo(node).SwimLaneDescriptor;
					if (lane != null)
					{
						int laneIndex = lane.ComputedLaneIndex;
						laneOf[index] = laneIndex;
						maxLane = Math.Max(maxLane, laneIndex);
					}
					else
					{
						laneOf[index] = -1;
					}
					cell = cell.GetPrevious();
				}
			}
			// Free edges skip the strong straightness cost between bends, never cause bend
			// merging, and have their final cost halved.
			IMutablePropertyStore freeEdges = MapFactory.EdgeMapFromBools(new bool[graph.EdgeTally]);
			this.MarkChainBreakingEdges(layers, nodeLookup, freeEdges, positionInLayer);
			this.MarkGroupBorderEdges(layers, nodeLookup, freeEdges, positionInLayer);
			// Constraint graph: an edge u to v with length L and weight w asks the solver to keep
			// v at least L right of u, at a cost of w per unit of stretch.
			Graph2 constraintGraph = new Graph2();
			IMutablePropertyStore edgeWeights = constraintGraph.CreateEdgeMap();
			IMutablePropertyStore edgeLengths = constraintGraph.CreateEdgeMap();
			// Indexed by graph edge index; it keeps each edge's helper vertex so barycentre mode
			// can find and swap its two edges.
			Vertex[] edgeHelpers = new Vertex[graph.EdgeTally];
			Vertex[] nodeVertices = new Vertex[graph.NodeTally];
			// All rows hang between these two vertices, so their distance is the drawing width
			// that the border edge below puts a price on.
			Vertex leftBorder = constraintGraph.CreateNode();
			Vertex rightBorder = constraintGraph.CreateNode();
			Vertex anchor = null;
			int laneCount = maxLane + 1;
			double[] laneLeft = null;
			double[] laneRight = null;
			Vertex[] laneSeparators = null;
			if (laneCount > 0)
			{
				// Separator k is the boundary between lane k and lane k + 1, so there is one fewer
				// separator than lanes.
				laneSeparators = new Vertex[laneCount - 1];
				laneLeft = new double[laneCount];
				laneRight = new double[laneCount];
				double[] laneTightness = new double[laneCount];
				double[] laneMinWidth = new double[laneCount];
				// Collects per-lane maxima of the insets, minimum widths and tightness over every
				// node that declares the lane.
				for (int j = 0; j < layers.GetLayerCount(); j++)
				{
					int position = 0;
					ChainLink cell = layers.GetLayer(j).List.FirstCell;
					while (cell != null)
					{
						Vertex node = (Vertex)cell.Info;
						int index = node.Index;
						positionInLayer[index] = position++;
						SwimlaneLane lane = this.activeNodeLookup.GetNodeInfo(node).SwimLaneDescriptor;
						if (lane != null)
						{
							int laneIndex = lane.ComputedLaneIndex;
							laneLeft[laneIndex] = Math.Max(laneLeft[laneIndex], lane.LeftLaneInset);
							laneRight[laneIndex] = Math.Max(laneRight[laneIndex], lane.RightLaneInset);
							laneMinWidth[laneIndex] = Math.Max(laneMinWidth[laneIndex], lane.MinimumLaneWidth);
							laneTightness[laneIndex] = Math.Max(laneTightness[laneIndex], lane.LaneTightness);
						}
						cell = cell.GetPrevious();
					}
				}
				// Links consecutive separators with the inner lane's minimum width. Example: a
				// lane with minimum width 100 keeps separator k at least 100 right of separator k
				// - 1, with weight laneTightnessWeight times its tightness.
				for (int k = 0; k < laneCount - 1; k++)
				{
					laneSeparators[k] = constraintGraph.CreateNode();
					if (k > 0)
					{
						this.AddConstraintRounded(laneSeparators[k - 1], laneSeparators[k], laneMinWidth[k], (double)this.laneTightnessWeight * laneTightness[k], constraintGraph, edgeWeights, edgeLengths);
					}
				}
				// The outer lanes subtract their outer insets from the minimum width, because the
				// border vertices sit inside those insets. With one lane both insets come off one
				// border-to-border constraint.
				if (laneCount > 1)
				{
					this.AddConstraintRounded(leftBorder, laneSeparators[0], laneMinWidth[0] - laneLeft[0], (double)this.laneTightnessWeight * laneTightness[0], constraintGraph, edgeWeights, edgeLengths);
					this.AddConstraintRounded(laneSeparators[laneCount - 2], rightBorder, laneMinWidth[laneCount - 1] - laneRight[laneCount - 1], (double)this.laneTightnessWeight * laneTightness[laneCount - 1], constraintGraph, edgeWeights, edgeLengths);
				}
				else
				{
					this.AddConstraintRounded(leftBorder, rightBorder, laneMinWidth[0] - laneLeft[0] - laneRight[0], (double)this.laneTightnessWeight * laneTightness[0], constraintGraph, edgeWeights, edgeLengths);
				}
				if (laneSeparators != null)
				{
					IEdgeCursor laneEdgeCursor = graph.GetEdgeCursor();
					while (laneEdgeCursor.IsValid)
					{
						Edge edge = laneEdgeCursor.Edge;
						int sourceIndex = edge.Source.Index;
						int targetIndex = edge.Target.Index;
						// Edges that change lane or touch a node without a lane are freed, so lane
						// boundaries never have to bend to keep them straight.
						if (laneOf[sourceIndex] != laneOf[targetIndex] || laneOf[sourceIndex] == -1)
						{
							freeEdges.SetBool(edge, true);
						}
						laneEdgeCursor.Advance();
					}
				}
			}
			// In layers holding a horizontally fixed node, edges of zero-width bends are freed, so
			// their bends are not merged and can follow the fixed positions.
			if (this.exactPlacementEnforced)
			{
				if (hasIncrementalNodes)
				{
					for (int i = 0; i < layers.GetLayerCount(); i++)
					{
						ILayerList layer = layers.GetLayer(i);
						bool layerHasFixed = false;
						ChainLink cell = layer.List.FirstCell;
						while (cell != null)
						{
							Vertex node = (Vertex)cell.Info;
							if (this.IsIncrementalNode(graph, nodeLookup, node, false))
							{
								layerHasFixed = true;
								break;
							}
							cell = cell.GetPrevious();
						}
						if (layerHasFixed)
						{
							ChainLink bendCell = layer.List.FirstCell;
							while (bendCell != null)
							{
								Vertex bend = (Vertex)bendCell.Info;
								if (SwimLaneLayerPlacer.IsZeroWidthBend(nodeLookup, bend))
								{
									freeEdges.SetBool(bend.FirstInEdge, true);
									freeEdges.SetBool(bend.FirstOutEdge, true);
								}
								bendCell = bendCell.GetPrevious();
							}
						}
					}
				}
			}
			// Frees every edge; the free-edge step below then scales each cost by the layer span
			// of its original edge.
			if (this.BreakLongSegments)
			{
				IEdgeCursor longSegmentCursor = graph.GetEdgeCursor();
				while (longSegmentCursor.IsValid)
				{
					Edge edge = longSegmentCursor.Edge;
					freeEdges.SetBool(edge, true);
					longSegmentCursor.Advance();
				}
			}
			// The left-to-right border edge prices the drawing width. Horizontal compaction gives
			// it a far larger weight than the default 1, so width outweighs most other costs.
			int compactionWeight = (!this.HorizontalCompaction) ? 1 : 0x5f5e100;
			if (!this.baryCenterMode)
			{
				Edge borderEdge = constraintGraph.CreateEdge(leftBorder, rightBorder);
				edgeWeights.SetInt(borderEdge, compactionWeight);
			}
			else
			{
				// In barycentre mode without lanes the border edge is still created, but no weight
				// is set on it here.
				Edge borderEdge = constraintGraph.CreateEdge(leftBorder, rightBorder);
				if (laneCount != 0)
				{
					edgeWeights.SetInt(borderEdge, compactionWeight);
				}
			}
			int straightWeight = ((laneCount != 0) ? this.laneStraightnessWeight : this.straightnessWeight);
			// Keyed by the group node, so one left and one right vertex serve a group's border
			// nodes in all layers, keeping each group side on one X.
			IMap groupLeftVertices = new HashMap();
			IMap groupRightVertices = new HashMap();
			EdgeList2 groupEdges = new EdgeList2();
			int sameLayerConstraintCount = 0;
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				// Per-layer state. upper and lower hold the last side proxy above or below the row
				// and its owner, lastNode is the last node in row order, lastNormalNode the last
				// Normal node, and the Proxy and PortNode pairs track port proxies per side.
				double upperMaxY = double.MinValue;
				double lowerMinY = double.MaxValue;
				Vertex lowerNode = null;
				Vertex lowerVertex = null;
				INodeDescriptor lowerInfo = null;
				Vertex lowerOwner = null;
				Vertex upperNode = null;
				Vertex upperVertex = null;
				INodeDescriptor upperInfo = null;
				Vertex upperOwner = null;
				Vertex lastNormalNode = null;
				Vertex lastNormalVertex = null;
				Vertex lastNode = null;
				Vertex lastNodeVertex = null;
				IMap groupFirstNodes = new HashMap();
				Vertex lastUpperProxy = null;
				Vertex lastUpperPortNode = null;
				Vertex lastLowerProxy = null;
				Vertex lastLowerPortNode = null;
				// Stacks of groups whose GroupBegin has been seen but whose GroupEnd has not, one
				// per side, used for port proxies.
				IObjectList upperOpenGroups = new ObjectList(16);
				IObjectList lowerOpenGroups = new ObjectList(16);
				for (ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					int nodeIndex = node.Index;
					INodeDescriptor info = nodeLookup.GetNodeInfo(node);
					Vertex owner = null;
					Vertex vertex;
					// Group border nodes reuse their group's shared left or right vertex, creating
					// it when the first layer needs it.
					if (SwimLaneLayerPlacer.IsGroupBorderNode(nodeLookup, node))
					{
						INodeDescriptor borderInfo = nodeLookup.GetNodeInfo(node);
						if (borderInfo.Type == NodeKind.GroupBegin)
						{
							Vertex groupLeft = (Vertex)groupLeftVertices.Get(borderInfo.AssociatedNode);
							if (groupLeft == null)
							{
								groupLeft = constraintGraph.CreateNode();
								groupLeftVertices.Put(borderInfo.AssociatedNode, groupLeft);
							}
							nodeVertices[nodeIndex] = (vertex = groupLeft);
							groupFirstNodes.Put(borderInfo.AssociatedNode, node);
							upperOpenGroups.Add(borderInfo.AssociatedNode);
							lowerOpenGroups.Add(borderInfo.AssociatedNode);
						}
						else
						{
							Vertex groupRight = (Vertex)groupRightVertices.Get(borderInfo.AssociatedNode);
							if (groupRight == null)
							{
								groupRight = constraintGraph.CreateNode();
								groupRightVertices.Put(borderInfo.AssociatedNode, groupRight);
							}
							nodeVertices[nodeIndex] = (vertex = groupRight);
							// A port proxy belonging to this group that is still open on either
							// side must end at least one separation left of the group's right
							// border.
							if (lastUpperProxy != null && nodeLookup.GetNodeInfo(lastUpperProxy).AssociatedNode == borderInfo.AssociatedNode)
							{
								this.AddConstraint(nodeVertices[lastUpperProxy.Index], vertex, this.GetEdgeSeparation(graph, layer, lastUpperProxy, node), 0, constraintGraph, edgeWeights, edgeLengths);
							}
							if (lastLowerProxy != null && nodeLookup.GetNodeInfo(lastLowerProxy).AssociatedNode == borderInfo.AssociatedNode)
							{
								this.AddConstraint(nodeVertices[lastLowerProxy.Index], vertex, this.GetEdgeSeparation(graph, layer, lastLowerProxy, node), 0, constraintGraph, edgeWeights, edgeLengths);
							}
							// Pops only when the closing group is on top, so the stacks stay
							// nested.
							if (upperOpenGroups.Count > 0 && upperOpenGroups.GetElementAt(upperOpenGroups.Count - 1) == (object)borderInfo.AssociatedNode)
							{
								upperOpenGroups.Remove(upperOpenGroups.Count - 1);
							}
							if (lowerOpenGroups.Count > 0 && lowerOpenGroups.GetElementAt(lowerOpenGroups.Count - 1) == (object)borderInfo.AssociatedNode)
							{
								lowerOpenGroups.Remove(lowerOpenGroups.Count - 1);
							}
						}
					}
					else if (SwimLaneLayerPlacer.IsZeroWidthBend(nodeLookup, node) && SwimLaneLayerPlacer.IsZeroWidthBend(nodeLookup, node.FirstInEdge.Source) && !freeEdges.GetBoolValue(node.FirstInEdge))
					{
						Vertex chainVertex = nodeVertices[node.FirstInEdge.Source.Index];
						nodeVertices[nodeIndex] = (vertex = chainVertex);
					}
					else
					{
						nodeVertices[nodeIndex] = (vertex = constraintGraph.CreateNode());
					}
					// For non-proxy nodes, gathers the leftmost port X on each side: upper from
					// in-edge target points and upper same-layer edges, lower from out-edge source
					// points and the other same-layer edges. Double.MaxValue means the side has no
					// port.
					if (info.Type != NodeKind.ProxyNode)
					{
						double upperPortX = double.MaxValue;
						double lowerPortX = double.MaxValue;
						if (node.InDegree > 0)
						{
							Edge inEdge = node.FirstInEdge;
							while (inEdge != null)
							{
								upperPortX = Math.Min(upperPortX, graph.GetEdgeLayout(inEdge).TargetPoint.XCoord);
								inEdge = inEdge.NextInEdge;
							}
						}
						if (node.OutDegree > 0)
						{
							Edge outEdge = node.FirstOutEdge;
							while (outEdge != null)
							{
								lowerPortX = Math.Min(lowerPortX, graph.GetEdgeLayout(outEdge).SourcePoint.XCoord);
								outEdge = outEdge.NextOutEdge;
							}
						}
						ChainLink firstSameLayer = info.FirstSameLayerEdgeCell;
						if (firstSameLayer != null)
						{
							ChainLink sameLayerCell = firstSameLayer;
							while (sameLayerCell != null)
							{
								Edge sameLayerEdge = (Edge)sameLayerCell.Info;
								double portX;
								if (sameLayerEdge.Source == node)
								{
									portX = graph.GetEdgeLayout(sameLayerEdge).SourcePoint.XCoord;
								}
								else
								{
									portX = graph.GetEdgeLayout(sameLayerEdge).TargetPoint.XCoord;
								}
								IEdgeDescriptor edgeInfo = nodeLookup.GetEdgeInfo(sameLayerEdge);
								if (edgeInfo != null)
								{
									if (edgeInfo.UpperSameLayerEdge)
									{
										upperPortX = Math.Min(upperPortX, portX);
									}
									else
									{
										lowerPortX = Math.Min(lowerPortX, portX);
									}
								}
								sameLayerCell = sameLayerCell.GetPrevious();
							}
						}
						if (lowerPortX != double.MaxValue)
						{
							// A waiting lower port proxy must stay left of this node by the
							// separation minus the port offset, never less than 0. The proxy is
							// then consumed.
							if (lastLowerProxy != null)
							{
								this.AddConstraint(nodeVertices[lastLowerProxy.Index], vertex, Math.Max(0.0, this.GetEdgeSeparation(graph, layer, lastLowerProxy, null) - lowerPortX), 0, constraintGraph, edgeWeights, edgeLengths);
								lastLowerProxy = null;
							}
							lastLowerPortNode = node;
						}
						if (upperPortX != double.MaxValue)
						{
							if (lastUpperProxy != null)
							{
								this.AddConstraint(nodeVertices[lastUpperProxy.Index], vertex, Math.Max(0.0, this.GetEdgeSeparation(graph, layer, lastUpperProxy, null) - upperPortX), 0, constraintGraph, edgeWeights, edgeLengths);
								lastUpperProxy = null;
							}
							lastUpperPortNode = node;
						}
					}
					// Port proxies choose a side from their first same-layer edge when they have
					// no edges, defaulting to upper, and otherwise go upper when they have
					// in-edges.
					if (info.Type == NodeKind.ProxyNode)
					{
						bool upperSide;
						if (node.Degree == 0)
						{
							ChainLink firstSameLayer = info.FirstSameLayerEdgeCell;
							if (firstSameLayer != null)
							{
								Edge sameLayerEdge = (Edge)firstSameLayer.Info;
								IEdgeDescriptor edgeInfo = this.activeNodeLookup.GetEdgeInfo(sameLayerEdge);
								upperSide = edgeInfo.UpperSameLayerEdge;
							}
							else
							{
								upperSide = true;
							}
						}
						else
						{
							upperSide = node.InDegree > 0;
						}
						if (upperSide)
						{
							// The proxy must be right of the previous port node by its rightmost
							// port on this side plus one separation.
							if (lastUpperPortNode != null)
							{
								double maxPortX = double.MinValue;
								Edge inEdge = lastUpperPortNode.FirstInEdge;
								while (inEdge != null)
								{
									maxPortX = Math.Max(maxPortX, graph.GetEdgeLayout(inEdge).TargetPoint.XCoord);
									inEdge = inEdge.NextInEdge;
								}
								ChainLink sameLayerCell = nodeLookup.GetNodeInfo(lastUpperPortNode).FirstSameLayerEdgeCell;
								while (sameLayerCell != null)
								{
									Edge sameLayerEdge = (Edge)sameLayerCell.Info;
									double portX;
									if (sameLayerEdge.Source == lastUpperPortNode)
									{
										portX = graph.GetEdgeLayout(sameLayerEdge).SourcePoint.XCoord;
									}
									else
									{
										portX = graph.GetEdgeLayout(sameLayerEdge).TargetPoint.XCoord;
									}
									IEdgeDescriptor edgeInfo = nodeLookup.GetEdgeInfo(sameLayerEdge);
									if (edgeInfo != null && edgeInfo.UpperSameLayerEdge)
									{
										maxPortX = Math.Max(maxPortX, portX);
									}
									sameLayerCell = sameLayerCell.GetPrevious();
								}
								this.AddConstraint(nodeVertices[lastUpperPortNode.Index], vertex, Math.Max(0.0, maxPortX + this.GetEdgeSeparation(graph, layer, null, node)), 0, constraintGraph, edgeWeights, edgeLengths);
							}
							// The proxy stays at least half a separation right of the innermost
							// open group's left border. The stack is cleared so later proxies on
							// this side skip that constraint.
							if (upperOpenGroups.Count > 0)
							{
								Vertex group = (Vertex)upperOpenGroups.GetElementAt(upperOpenGroups.Count - 1);
								upperOpenGroups.Clear();
								Vertex groupLeft = (Vertex)groupLeftVertices.Get(group);
								this.AddConstraint(groupLeft, vertex, this.GetEdgeSeparation(graph, layer, null, node) * 0.5, 0, constraintGraph, edgeWeights, edgeLengths);
							}
							if (lastUpperProxy != null)
							{
								this.AddConstraint(nodeVertices[lastUpperProxy.Index], vertex, this.GetEdgeSeparation(graph, layer, lastUpperProxy, node), 0, constraintGraph, edgeWeights, edgeLengths);
							}
							lastUpperProxy = node;
							lastUpperPortNode = null;
						}
						else
						{
							if (lastLowerPortNode != null)
							{
								double maxPortX = double.MinValue;
								Edge outEdge = lastLowerPortNode.FirstOutEdge;
								while (outEdge != null)
								{
									maxPortX = Math.Max(maxPortX, graph.GetEdgeLayout(outEdge).SourcePoint.XCoord);
									outEdge = outEdge.NextOutEdge;
								}
								ChainLink sameLayerCell = nodeLookup.GetNodeInfo(lastLowerPortNode).FirstSameLayerEdgeCell;
								while (sameLayerCell != null)
								{
									Edge sameLayerEdge = (Edge)sameLayerCell.Info;
									double portX;
									if (sameLayerEdge.Source == lastLowerPortNode)
									{
										portX = graph.GetEdgeLayout(sameLayerEdge).SourcePoint.XCoord;
									}
									else
									{
										portX = graph.GetEdgeLayout(sameLayerEdge).TargetPoint.XCoord;
									}
									IEdgeDescriptor edgeInfo = nodeLookup.GetEdgeInfo(sameLayerEdge);
									if (edgeInfo != null && !edgeInfo.UpperSameLayerEdge)
									{
										maxPortX = Math.Max(maxPortX, portX);
									}
									sameLayerCell = sameLayerCell.GetPrevious();
								}
								this.AddConstraint(nodeVertices[lastLowerPortNode.Index], vertex, Math.Max(0.0, maxPortX + this.GetEdgeSeparation(graph, layer, null, node)), 0, constraintGraph, edgeWeights, edgeLengths);
							}
							if (lowerOpenGroups.Count > 0)
							{
								Vertex group = (Vertex)lowerOpenGroups.GetElementAt(lowerOpenGroups.Count - 1);
								lowerOpenGroups.Clear();
								Vertex groupLeft = (Vertex)groupLeftVertices.Get(group);
								this.AddConstraint(groupLeft, vertex, this.GetEdgeSeparation(graph, layer, null, node) * 0.5, 0, constraintGraph, edgeWeights, edgeLengths);
							}
							if (lastLowerProxy != null)
							{
								this.AddConstraint(nodeVertices[lastLowerProxy.Index], vertex, this.GetEdgeSeparation(graph, layer, lastLowerProxy, node), 0, constraintGraph, edgeWeights, edgeLengths);
							}
							lastLowerProxy = node;
							lastLowerPortNode = null;
						}
					}
					else if (lastNode == null)
					{
						if (laneOf[nodeIndex] > 0)
						{
							this.AddConstraint(laneSeparators[laneOf[nodeIndex] - 1], vertex, this.GetEdgeSeparation(graph, layer, null, node) + graph.GetWidth(node) * 0.5 + laneLeft[laneOf[nodeIndex]], 0, constraintGraph, edgeWeights, edgeLengths);
						}
						else
						{
							this.AddConstraint(leftBorder, vertex, this.GetEdgeSeparation(graph, layer, null, node) + graph.GetWidth(node) * 0.5, 0, constraintGraph, edgeWeights, edgeLengths);
						}
					}
					else
					{
						int lane = laneOf[node.Index];
						int lastLane = laneOf[lastNode.Index];
						// On a lane change the new node is pushed right of its lane's left
						// separator and the previous node left of its own lane's right separator,
						// each including that lane's inset. Nodes of lane -1 skip both checks.
						if (lastLane != lane)
						{
							if (lane > 0 && lane <= laneSeparators.Length)
							{
								this.AddConstraint(laneSeparators[lane - 1], vertex, this.GetEdgeSeparation(graph, layer, null, node) + laneLeft[lane] + graph.GetWidth(node) * 0.5, 0, constraintGraph, edgeWeights, edgeLengths);
							}
							if (lastLane >= 0 && lastLane < laneSeparators.Length)
							{
								this.AddConstraint(lastNodeVertex, laneSeparators[lastLane], this.GetEdgeSeparation(graph, layer, lastNode, null) + laneRight[lastLane] + graph.GetWidth(lastNode) * 0.5, 0, constraintGraph, edgeWeights, edgeLengths);
							}
						}
					}
					// Side proxies of either kind skip this branch; every other node takes part in
					// the left-to-right row order.
					if (info.Type != NodeKind.SideProxy && info.Type != NodeKind.SameLayerSideProxy)
					{
						if (info.Type != NodeKind.ProxyNode)
						{
							if (lowerVertex != null)
							{
								// Weight 1 instead of 0 applies when the pending side proxy
								// belongs to this node, so the solver pulls the two together.
								int adjacency = ((lowerInfo.Type != NodeKind.ProxyNode && lowerInfo.AssociatedNode == node) ? 1 : 0);
								this.AddConstraint(lowerVertex, vertex, graph.GetWidth(node) * 0.5 + this.GetEdgeSeparation(graph, layer, lowerNode, node), adjacency, constraintGraph, edgeWeights, edgeLengths);
								lowerMinY = double.MaxValue;
								lowerVertex = null;
								lowerInfo = null;
								lowerNode = null;
								lowerOwner = null;
							}
							if (upperVertex != null)
							{
								int adjacency = ((upperInfo.Type != NodeKind.ProxyNode && upperInfo.AssociatedNode == node) ? 1 : 0);
								this.AddConstraint(upperVertex, vertex, graph.GetWidth(node) * 0.5 + this.GetEdgeSeparation(graph, layer, upperNode, node), adjacency, constraintGraph, edgeWeights, edgeLengths);
								upperMaxY = double.MinValue;
								upperVertex = null;
								upperInfo = null;
								upperNode = null;
								upperOwner = null;
							}
							// Consecutive row nodes keep their half widths plus separation apart.
							// Example: widths 40 and 60 with separation 10 give 60.
							if (lastNodeVertex != null)
							{
								this.AddConstraint(lastNodeVertex, vertex, 0.5 * (graph.GetWidth(lastNode) + graph.GetWidth(node)) + this.GetEdgeSeparation(graph, layer, lastNode, node), 0, constraintGraph, edgeWeights, edgeLengths);
							}
							if (info.Type == NodeKind.Normal)
							{
								// When other nodes sit between two Normal nodes, the Normal nodes
								// also get a direct separation constraint.
								if (lastNormalVertex != null && lastNormalVertex != lastNodeVertex)
								{
									this.AddConstraint(lastNormalVertex, vertex, 0.5 * (graph.GetWidth(lastNormalNode) + graph.GetWidth(node)) + this.GetEdgeSeparation(graph, layer, lastNormalNode, node), 0, constraintGraph, edgeWeights, edgeLengths);
								}
								lastNormalVertex = vertex;
								lastNormalNode = node;
							}
							if (info.Type == NodeKind.GroupEnd)
							{
								Vertex group = info.AssociatedNode;
								Vertex groupLeft = (Vertex)groupLeftVertices.Get(group);
								Vertex groupRight = (Vertex)groupRightVertices.Get(group);
								// Each group gets only one width constraint. These are collected
								// in groupEdges so their weights can be set by the strategy later.
								if (!constraintGraph.HasEdge(groupLeft, groupRight))
								{
									groupEdges.Add(this.AddConstraint(groupLeft, groupRight, this.GetEdgeSeparation(graph, layer, (Vertex)groupFirstNodes.Get(group), node), 0, constraintGraph, edgeWeights, edgeLengths));
								}
							}
							lastNodeVertex = vertex;
							lastNode = node;
						}
					}
					else
					{
						// A side proxy's owner is its associated node; a proxy node takes the last
						// Normal node instead.
						if (info.Type != NodeKind.ProxyNode)
						{
							owner = info.AssociatedNode;
						}
						else
						{
							owner = lastNormalNode;
						}
						bool upperSide;
						if (info.Type != NodeKind.SideProxy && info.Type != NodeKind.ProxyNode)
						{
							IEdgeDescriptor edgeInfo = nodeLookup.GetEdgeInfo(info.AssociatedEdge);
							upperSide = edgeInfo.UpperSameLayerEdge;
						}
						else
						{
							upperSide = node.InDegree > 0;
						}
						if (upperSide)
						{
							if (upperVertex != null)
							{
								// Side proxies on one side stay in order. Weight 1 ties proxies
								// that share an owner, and the first proxy after a node is
								// measured from that node's half width.
								int adjacency = ((upperOwner == owner) ? 1 : 0);
								this.AddConstraint(upperVertex, vertex, this.GetEdgeSeparation(graph, layer, upperNode, node), adjacency, constraintGraph, edgeWeights, edgeLengths);
							}
							else if (lastNodeVertex != null)
							{
								int adjacency = ((lastNode == owner) ? 1 : 0);
								this.AddConstraint(lastNodeVertex, vertex, graph.GetWidth(lastNode) * 0.5 + this.GetEdgeSeparation(graph, layer, lastNode, node), adjacency, constraintGraph, edgeWeights, edgeLengths);
							}
							upperMaxY = Math.Max(upperMaxY, graph.GetCenterY(node));
							// When the last lower proxy of another owner lies at or above this
							// upper proxy's Y, they must not overlap horizontally either.
							// Resetting lowerMinY adds this constraint only once.
							if (lowerVertex != null && lowerOwner != owner && lowerMinY <= graph.GetCenterY(node))
							{
								this.AddConstraint(lowerVertex, vertex, this.GetEdgeSeparation(graph, layer, lowerNode, node), 0, constraintGraph, edgeWeights, edgeLengths);
								lowerMinY = double.MaxValue;
							}
							if (info.Type != NodeKind.ProxyNode)
							{
								upperOwner = owner;
							}
							upperNode = node;
							upperInfo = info;
							upperVertex = vertex;
						}
						else
						{
							if (lowerVertex != null)
							{
								int adjacency = ((lowerOwner == owner) ? 1 : 0);
								this.AddConstraint(lowerVertex, vertex, this.GetEdgeSeparation(graph, layer, lowerNode, node), adjacency, constraintGraph, edgeWeights, edgeLengths);
							}
							else if (lastNodeVertex != null)
							{
								int adjacency = ((lastNode == owner) ? 1 : 0);
								this.AddConstraint(lastNodeVertex, vertex, graph.GetWidth(lastNode) * 0.5 + this.GetEdgeSeparation(graph, layer, lastNode, node), adjacency, constraintGraph, edgeWeights, edgeLengths);
							}
							lowerMinY = Math.Min(lowerMinY, graph.GetCenterY(node));
							if (upperVertex != null && upperOwner != owner && upperMaxY >= graph.GetCenterY(node))
							{
								this.AddConstraint(upperVertex, vertex, this.GetEdgeSeparation(graph, layer, upperNode, node), 0, constraintGraph, edgeWeights, edgeLengths);
								upperMaxY = double.MinValue;
							}
							lowerNode = node;
							lowerVertex = vertex;
							lowerInfo = info;
							if (info.Type != NodeKind.ProxyNode)
							{
								lowerOwner = owner;
							}
						}
					}
					// Each same-layer edge adds a weight-1 separation constraint once both ends
					// have vertices, from the node met earlier in the row to the later one.
					if (info.CountSameLayerEdges() > 0)
					{
						for (ChainLink sameLayerCell = info.FirstSameLayerEdgeCell; sameLayerCell != null; sameLayerCell = sameLayerCell.GetPrevious())
						{
							Edge sameLayerEdge = (Edge)sameLayerCell.Info;
							Vertex other = sameLayerEdge.GetOpposite(node);
							Vertex nodeVertex = nodeVertices[node.Index];
							Vertex otherVertex = nodeVertices[other.Index];
							if (nodeVertex != null && otherVertex != null)
							{
								this.AddConstraint(otherVertex, nodeVertex, this.GetEdgeSeparation(graph, layer, other, node), 1, constraintGraph, edgeWeights, edgeLengths);
								sameLayerConstraintCount++;
							}
						}
					}
				}
				// The row's last node keeps half its width plus separation from the right border.
				// Inside a lane other than the last, it also stays left of its lane's right
				// separator.
				if (lastNode != null)
				{
					this.AddConstraint(lastNodeVertex, rightBorder, this.GetEdgeSeparation(graph, layer, lastNode, null) + graph.GetWidth(lastNode) * 0.5, 0, constraintGraph, edgeWeights, edgeLengths);
					int lastLane = laneOf[lastNode.Index];
					if (lastLane >= 0 && lastLane < laneSeparators.Length)
					{
						this.AddConstraint(lastNodeVertex, laneSeparators[lastLane], this.GetEdgeSeparation(graph, layer, lastNode, null) + laneRight[lastLane] + graph.GetWidth(lastNode) * 0.5, 0, constraintGraph, edgeWeights, edgeLengths);
					}
				}
			}
			// Edge costs: the straightness weight for non-free bend-to-bend segments, plus 1 for
			// edges leaving a bend. An edge in the middle of an odd fan also gains four times the
			// base weight.
			int[] edgeCosts = new int[graph.EdgeTally];
			IComparer targetComparer = new SwimLaneLayerPlacer.TargetPositionComparer(this);
			INodeCursor outCursor = graph.GetNodeCursor();
			while (outCursor.IsValid)
			{
				bool oddOutDegree;
				if (oddOutDegree = ((outCursor.Node.OutDegree & 1) == 1))
				{
					// Sorting by target Position puts the middle out-edge in the middle. Example:
					// out-degree 3 gives ranks -1, 0 and 1, so the second edge in target order
					// gets the bonus.
					outCursor.Node.SortOutEdges(targetComparer);
				}
				int rank = (outCursor.Node.OutDegree >> 1) * -1;
				for (Edge edge = outCursor.Node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					int edgeIndex = edge.Index;
					Vertex source = nodeVertices[edge.Source.Index];
					Vertex target = nodeVertices[edge.Target.Index];
					// Edges whose ends share one vertex, such as merged bend chains, get no cost
					// and later no helper.
					if (source != target)
					{
						int cost = this.baseEdgeWeight;
						if (!freeEdges.GetBoolValue(edge))
						{
							bool sourceIsBend = SwimLaneLayerPlacer.IsZeroWidthBend(nodeLookup, edge.Source);
							bool targetIsBend = SwimLaneLayerPlacer.IsZeroWidthBend(nodeLookup, edge.Target);
							if (sourceIsBend && targetIsBend)
							{
								cost = straightWeight;
							}
							else if (sourceIsBend)
							{
								cost++;
							}
						}
						if (oddOutDegree && rank == 0)
						{
							cost += this.baseEdgeWeight * 4;
						}
						edgeCosts[edgeIndex] = cost;
					}
					rank++;
				}
				outCursor.Advance();
			}
			IComparer sourceComparer = new SwimLaneLayerPlacer.SourcePositionComparer(this);
			INodeCursor inCursor = graph.GetNodeCursor();
			while (inCursor.IsValid)
			{
				bool oddInDegree;
				if (oddInDegree = ((inCursor.Node.InDegree & 1) == 1))
				{
					// The same middle-edge bonus for odd in-degree, with in-edges sorted by source
					// Position.
					inCursor.Node.SortInEdges(sourceComparer);
					int rank = (inCursor.Node.InDegree >> 1) * -1;
					for (Edge edge = inCursor.Node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						Vertex source = nodeVertices[edge.Source.Index];
						Vertex target = nodeVertices[edge.Target.Index];
						if (source != target && rank == 0)
						{
							int edgeIndex = edge.Index;
							edgeCosts[edgeIndex] += this.baseEdgeWeight * 4;
						}
						rank++;
					}
				}
				inCursor.Advance();
			}
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				int edgeIndex = edge.Index;
				double cost = edgeCosts[edgeIndex];
				double originalCost = cost;
				// Busy ends lower the cost by 10 percent per extra edge, capped at 80 percent.
				// Example: source out-degree 2 and target in-degree 3 give 1 - 0.1 * 3 = 0.7.
				cost *= 1.0 - 0.1 * (double)Math.Min(8, edge.Source.OutDegree + edge.Target.InDegree - 2);
				if (freeEdges.GetBoolValue(edge))
				{
					double span = 1.0;
					if (this.BreakLongSegments)
					{
						Edge originalEdge = this.activeNodeLookup.GetEdgeInfo(edge).AssociatedEdge;
						Vertex sourceNode;
						Vertex targetNode;
						if (originalEdge != null)
						{
							sourceNode = originalEdge.Source;
							targetNode = originalEdge.Target;
						}
						else
						{
							sourceNode = edge.Source;
							targetNode = edge.Target;
						}
						INodeDescriptor sourceInfo = this.activeNodeLookup.GetNodeInfo(sourceNode);
						INodeDescriptor targetInfo = this.activeNodeLookup.GetNodeInfo(targetNode);
						if (sourceInfo != null && targetInfo != null)
						{
							// Span is the original edge's layer distance over the layer count
							// minus one. Example: an edge across 3 of 10 layers gets 3 / 9, so its
							// cost is scaled by 0.5 * 3 / 9.
							span = (double)Math.Abs(targetInfo.Layer - sourceInfo.Layer) / (double)(layers.GetLayerCount() - 1);
						}
					}
					cost *= 0.5 * span;
				}
				if (SwimLaneLayerPlacer.IsZeroWidthBend(this.activeNodeLookup, edge.Source) && cost > 0.0)
				{
					cost += 2.0;
				}
				// Edges that started at 0 stay 0. All others are truncated to an int and kept at 1
				// or more, so scaling cannot drop them.
				edgeCosts[edgeIndex] = ((!(originalCost > 0.0)) ? 0 : ((int)Math.Max(1.0, cost)));
				edgeCursor.Advance();
			}
			if (laneSeparators != null)
			{
				edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					int sourceIndex = edge.Source.Index;
					int targetIndex = edge.Target.Index;
					if (laneOf[sourceIndex] != laneOf[targetIndex] && laneOf[sourceIndex] >= 0 && laneOf[targetIndex] >= 0)
					{
						// Only edges joining two real lanes are scaled here; a crossing weight of
						// 0 drops them to 0, and then they get no helper.
						edgeCosts[edge.Index] = (int)((double)edgeCosts[edge.Index] * this.swimLaneCrossingWeight);
					}
					edgeCursor.Advance();
				}
			}
			INodeCursor helperCursor = graph.GetNodeCursor();
			while (helperCursor.IsValid)
			{
				Edge edge = helperCursor.Node.FirstOutEdge;
				while (edge != null)
				{
					int edgeIndex = edge.Index;
					int cost = edgeCosts[edgeIndex];
					if (cost > 0)
					{
						Vertex source = nodeVertices[edge.Source.Index];
						Vertex target = nodeVertices[edge.Target.Index];
						// A helper vertex with weighted edges to both ends makes the solver pay
						// when the ends drift apart.
						if (source != target)
						{
							Vertex helper = constraintGraph.CreateNode();
							edgeHelpers[edgeIndex] = helper;
							Edge toSource = constraintGraph.CreateEdge(helper, source);
							Edge toTarget = constraintGraph.CreateEdge(helper, target);
							edgeWeights.SetInt(toSource, cost);
							edgeWeights.SetInt(toTarget, cost);
							// Port offsets are relative X values times 2520. The larger one is
							// written as a length on the other end's edge, so both helper edges
							// can be tight together when source X plus its offset equals target X
							// plus its offset.
							double sourceOffset = 2520.0 * graph.GetSourcePointRel(edge).X;
							double targetOffset = 2520.0 * graph.GetTargetPointRel(edge).X;
							if (sourceOffset > targetOffset)
							{
								int difference = (int)UtilityHelpers.RoundToEven(sourceOffset - targetOffset);
								edgeLengths.SetInt(toSource, 0);
								edgeLengths.SetInt(toTarget, difference);
							}
							else
							{
								int difference = (int)UtilityHelpers.RoundToEven(targetOffset - sourceOffset);
								edgeLengths.SetInt(toSource, difference);
								edgeLengths.SetInt(toTarget, 0);
							}
						}
					}
					edge = edge.NextOutEdge;
				}
				helperCursor.Advance();
			}
			edgeCosts = null;
			if (this.compactionEnabled)
			{
				if (hasIncrementalNodes)
				{
					// The anchor is a shared origin. Each fixed node is tied to it through a
					// helper whose lengths encode its current X times 2520, so keeping the node
					// where it is costs nothing.
					anchor = constraintGraph.CreateNode();
					int anchorWeight = this.incrementalAnchorWeight;
					INodeCursor anchorCursor = graph.GetNodeCursor();
					while (anchorCursor.IsValid)
					{
						Vertex node = anchorCursor.Node;
						if (this.IsIncrementalNode(graph, nodeLookup, node, false))
						{
							Vertex nodeVertex = nodeVertices[node.Index];
							Vertex helper = constraintGraph.CreateNode();
							Edge toAnchor = constraintGraph.CreateEdge(helper, anchor);
							Edge toNode = constraintGraph.CreateEdge(helper, nodeVertex);
							edgeWeights.SetInt(toAnchor, anchorWeight);
							edgeWeights.SetInt(toNode, anchorWeight);
							double fixedX = 2520.0 * graph.GetCenterX(node);
							double originX = 0.0;
							if (fixedX > originX)
							{
								int difference = (int)UtilityHelpers.RoundToEven(fixedX - originX);
								edgeLengths.SetInt(toAnchor, 0);
								edgeLengths.SetInt(toNode, difference);
							}
							else
							{
								int difference = (int)UtilityHelpers.RoundToEven(originX - fixedX);
								edgeLengths.SetInt(toAnchor, difference);
								edgeLengths.SetInt(toNode, 0);
							}
						}
						anchorCursor.Advance();
					}
				}
			}
			// Strategy 1 gives each group width edge twice the total of all constraint weights,
			// counting 0 as 1, so shrinking groups outweighs every other cost. Otherwise group
			// widths weigh 1.
			if (this.groupCompactionStrategy == 1)
			{
				int totalWeight = 0;
				IEdgeCursor constraintCursor = constraintGraph.GetEdgeCursor();
				while (constraintCursor.IsValid)
				{
					Edge edge = constraintCursor.Edge;
					int weight = edgeWeights.GetIntValue(edge);
					totalWeight += ((weight == 0) ? 1 : weight);
					constraintCursor.Advance();
				}
				IEdgeCursor groupCursor = groupEdges.GetCursor2();
				while (groupCursor.IsValid)
				{
					Edge edge = groupCursor.Edge;
					edgeWeights.SetInt(edge, 2 * totalWeight);
					groupCursor.Advance();
				}
			}
			else
			{
				IEdgeCursor groupCursor = groupEdges.GetCursor2();
				while (groupCursor.IsValid)
				{
					Edge edge = groupCursor.Edge;
					edgeWeights.SetInt(edge, 1);
					groupCursor.Advance();
				}
			}
			if (this.baryCenterMode)
			{
				int[] leftPositions = new int[constraintGraph.NodeTally];
				// The budget left is maximalDuration minus the time spent since startTime.
				long remaining = this.maximalDuration - UtilityHelpers.GetUnixTimeMilliseconds() + startTime;
				FlowSolver.ComputeMaxFlowWithLimit(constraintGraph, MapFactory.NodeMapFromInts(leftPositions), edgeWeights, edgeLengths, remaining);
				if (anchor != null)
				{
					// Positions are shifted so the anchor is at 0, making the fixed nodes' stored
					// X directly comparable.
					int anchorOffset = -leftPositions[anchor.Index];
					this.EnforceExactPlacement(graph, layers, nodeLookup, anchorOffset, leftPositions, nodeVertices);
				}
				int[] rightPositions = new int[constraintGraph.NodeTally];
				// Reversing every edge mirrors the problem, so the second solve leans the other
				// way; its results are negated below to return to left-to-right order.
				IEdgeCursor reverseCursor = constraintGraph.GetEdgeCursor();
				while (reverseCursor.IsValid)
				{
					Edge edge = reverseCursor.Edge;
					constraintGraph.ReverseEdge(edge);
					reverseCursor.Advance();
				}
				for (int i = 0; i < edgeHelpers.Length; i++)
				{
					Vertex helper = edgeHelpers[i];
					if (helper != null)
					{
						// After the global reversal both helper edges point into the helper. They
						// are turned back and their lengths swapped, so the port offsets read
						// correctly in mirrored coordinates.
						Edge firstEdge = helper.FirstInEdge;
						Edge secondEdge = firstEdge.NextInEdge;
						constraintGraph.ReverseEdge(firstEdge);
						constraintGraph.ReverseEdge(secondEdge);
						int firstLength = edgeLengths.GetIntValue(firstEdge);
						int secondLength = edgeLengths.GetIntValue(secondEdge);
						edgeLengths.SetInt(firstEdge, secondLength);
						edgeLengths.SetInt(secondEdge, firstLength);
					}
				}
				remaining = this.maximalDuration - UtilityHelpers.GetUnixTimeMilliseconds() + startTime;
				FlowSolver.ComputeMaxFlowWithLimit(constraintGraph, MapFactory.NodeMapFromInts(rightPositions), edgeWeights, edgeLengths, remaining);
				for (int i = 0; i < rightPositions.Length; i++)
				{
					int value = rightPositions[i];
					rightPositions[i] = -value;
				}
				if (anchor != null)
				{
					int anchorOffset = -rightPositions[anchor.Index];
					this.EnforceExactPlacement(graph, layers, nodeLookup, anchorOffset, rightPositions, nodeVertices);
				}
				int shift;
				// With an anchor, the shift makes the summed anchor position 0. Otherwise the
				// shift puts the leftmost extent to the left border at 0 in each solve.
				if (anchor != null)
				{
					shift = -(leftPositions[anchor.Index] + rightPositions[anchor.Index]);
				}
				else
				{
					int minLeft = int.MaxValue;
					int minRight = int.MaxValue;
					if (leftBorder.InDegree > 0)
					{
						Edge inEdge = leftBorder.FirstInEdge;
						while (inEdge != null)
						{
							int sourceIndex = inEdge.Source.Index;
							int length = edgeLengths.GetIntValue(inEdge);
							minLeft = Math.Min(minLeft, leftPositions[sourceIndex] - length);
							minRight = Math.Min(minRight, rightPositions[sourceIndex] - length);
							inEdge = inEdge.NextInEdge;
						}
						shift = -(minLeft + minRight);
					}
					else
					{
						shift = 0;
					}
				}
				// Equal to 1 / 5040. It halves the sum of the two solves and undoes the factor
				// 2520, giving the average position.
				double scale = 0.0001984126984126984;
				INodeCursor placeCursor = graph.GetNodeCursor();
				while (placeCursor.IsValid)
				{
					Vertex node = placeCursor.Node;
					int vertexIndex = nodeVertices[node.Index].Index;
					// With an anchor, fixed nodes keep their current X and only the others are
					// moved.
					if (anchor == null || !this.IsIncrementalNode(graph, nodeLookup, node, false))
					{
						graph.SetCenter(node, (double)(leftPositions[vertexIndex] + rightPositions[vertexIndex] + shift) * scale, graph.GetCenterY(node));
					}
					placeCursor.Advance();
				}
				// Lane bounds: lane 0 starts at the left border minus its left inset, inner bounds
				// are the separators, and the last lane ends at the right border plus its stored
				// right inset. Example: borders 0 and 250, a separator at 100, insets 10 and 5
				// give lanes from -10 to 100 and from 100 to 255.
				if (laneSeparators != null)
				{
					laneLeft[0] = (double)(leftPositions[leftBorder.Index] + rightPositions[leftBorder.Index] + shift) * scale - laneLeft[0];
					for (int i = 0; i < laneSeparators.Length; i++)
					{
						int separatorIndex = laneSeparators[i].Index;
						laneRight[i] = (double)(leftPositions[separatorIndex] + rightPositions[separatorIndex] + shift) * scale;
						if (i > 0)
						{
							laneLeft[i] = laneRight[i - 1];
						}
					}
					if (laneSeparators.Length > 0)
					{
						laneLeft[laneSeparators.Length] = laneRight[laneSeparators.Length - 1];
					}
					laneRight[laneSeparators.Length] += (double)(leftPositions[rightBorder.Index] + rightPositions[rightBorder.Index] + shift) * scale;
				}
			}
			else
			{
				int[] positions = new int[constraintGraph.NodeTally];
				long remaining = this.maximalDuration - UtilityHelpers.GetUnixTimeMilliseconds() + startTime;
				FlowSolver.ComputeMaxFlowWithLimit(constraintGraph, MapFactory.NodeMapFromInts(positions), edgeWeights, edgeLengths, remaining);
				// Equal to 1 / 2520, the inverse of the scaling used for lengths.
				double scale = 0.0003968253968253968;
				int shift;
				if (anchor != null)
				{
					shift = -positions[anchor.Index];
					this.EnforceExactPlacement(graph, layers, nodeLookup, shift, positions, nodeVertices);
				}
				else
				{
					int minPosition = int.MaxValue;
					// Without an anchor, the smallest target position minus its required length is
					// moved to 0, so the leftmost node's left extent lands at X = 0.
					if (leftBorder.OutDegree > 0)
					{
						Edge outEdge = leftBorder.FirstOutEdge;
						while (outEdge != null)
						{
							int targetIndex = outEdge.Target.Index;
							int length = edgeLengths.GetIntValue(outEdge);
							minPosition = Math.Min(minPosition, positions[targetIndex] - length);
							outEdge = outEdge.NextOutEdge;
						}
						shift = -minPosition;
					}
					else
					{
						shift = 0;
					}
				}
				INodeCursor placeCursor = graph.GetNodeCursor();
				while (placeCursor.IsValid)
				{
					Vertex node = placeCursor.Node;
					if (anchor == null || !this.IsIncrementalNode(graph, nodeLookup, node, false))
					{
						Vertex nodeVertex = nodeVertices[node.Index];
						int position = positions[nodeVertex.Index];
						graph.SetCenter(node, (double)(shift + position) * scale, graph.GetCenterY(node));
					}
					placeCursor.Advance();
				}
				if (laneSeparators != null)
				{
					laneLeft[0] = (double)(positions[leftBorder.Index] + shift) * scale - laneLeft[0];
					for (int i = 0; i < laneSeparators.Length; i++)
					{
						int separatorIndex = laneSeparators[i].Index;
						laneRight[i] = (double)(positions[separatorIndex] + shift) * scale;
						if (i > 0)
						{
							laneLeft[i] = laneRight[i - 1];
						}
					}
					if (laneSeparators.Length > 0)
					{
						laneLeft[laneSeparators.Length] = laneRight[laneSeparators.Length - 1];
					}
					laneRight[laneSeparators.Length] += (double)(positions[rightBorder.Index] + shift) * scale;
				}
			}
			// Hands each lane descriptor its computed left edge and width, computed from laneLeft
			// and laneRight just above.
			if (laneSeparators != null)
			{
				for (int i = 0; i < layers.GetLayerCount(); i++)
				{
					int position = 0;
					ChainLink cell = layers.GetLayer(i).List.FirstCell;
					while (cell != null)
					{
						Vertex node = (Vertex)cell.Info;
						int index = node.Index;
						positionInLayer[index] = position++;
						SwimlaneLane lane = this.activeNodeLookup.GetNodeInfo(node).SwimLaneDescriptor;
						if (lane != null)
						{
							int laneIndex = lane.ComputedLaneIndex;
							lane.SetComputedPosition(laneLeft[laneIndex]);
							lane.SetComputedWidth(laneRight[laneIndex] - laneLeft[laneIndex]);
						}
						cell = cell.GetPrevious();
					}
				}
			}
			// Clearing these ends the window in which GetEdgeSeparation and the comparers can use
			// them.
			this.activeNodeLookup = null;
			this.activeCostModel = null;
		}

		/// <summary>
		/// Corrects solved positions in place so fixed nodes land exactly on their current X,
		/// moving the nodes around them to keep the row order. Offset is the anchor shift that
		/// turns solver positions into scaled X.
		/// </summary>
		private void EnforceExactPlacement(LayoutGraph graph, ILayerCollection layers, INodeLookup nodeLookup, int offset, int[] positions, Vertex[] nodeVertices)
		{
			if (!this.exactPlacementEnforced)
			{
				return;
			}
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				ChainLink previousFixed = null;
				int previousDelta = 0;
				ChainLink cell = layer.List.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					if (this.IsIncrementalNode(graph, nodeLookup, node, false))
					{
						// delta is how far the solver moved the node from its wanted scaled X,
						// positive meaning it must move right.
						int delta = (int)UtilityHelpers.RoundToEven(graph.GetCenterX(node) * 2520.0) - (offset + positions[nodeVertices[node.Index].Index]);
						if (delta != 0 || previousDelta != 0)
						{
							if (previousFixed == null)
							{
								// Before the first fixed node, only a move to the left drags the
								// leading nodes along; a move to the right leaves them where they
								// are.
								if (delta < 0)
								{
									ChainLink before = layer.List.FirstCell;
									while (before != cell)
									{
										Vertex beforeNode = (Vertex)before.Info;
										positions[nodeVertices[beforeNode.Index].Index] += delta;
										before = before.GetPrevious();
									}
								}
							}
							else
							{
								// When the next fixed node moves left relative to the previous
								// one, nodes between them are spread proportionally. Example: old
								// span 0 to 100, previousDelta 10, delta -20 sends a node at 50 to
								// 10 + 0.5 * 70 = 45.
								int gap = delta - previousDelta;
								if (gap < 0)
								{
									int count = 1;
									int start = positions[nodeVertices[((Vertex)previousFixed.Info).Index].Index] - previousDelta;
									int end = positions[nodeVertices[node.Index].Index];
									ChainLink between = previousFixed.GetPrevious();
									while (between != cell)
									{
										Vertex betweenNode = (Vertex)between.Info;
										double ratio = (double)(positions[nodeVertices[betweenNode.Index].Index] - start) / (double)(end - start);
										positions[nodeVertices[betweenNode.Index].Index] = start + previousDelta + (int)UtilityHelpers.RoundToEven(ratio * (end + delta - (start + previousDelta)));
										between = between.GetPrevious();
										count++;
									}
								}
								else if (previousDelta > 0)
								{
									// When both move right and the gap widens, nodes between them
									// move by the previous delta plus half the extra. Example:
									// previousDelta 10 and delta 30 give 20.
									int shift = previousDelta + gap / 2;
									ChainLink between = previousFixed.GetPrevious();
									while (between != cell)
									{
										Vertex betweenNode = (Vertex)between.Info;
										positions[nodeVertices[betweenNode.Index].Index] += shift;
										between = between.GetPrevious();
									}
								}
							}
							positions[nodeVertices[node.Index].Index] += delta;
						}
						previousDelta = delta;
						previousFixed = cell;
					}
					cell = cell.GetPrevious();
				}
				// Nodes after the last fixed node follow it only when it moved right.
				if (previousDelta > 0 && previousFixed != null)
				{
					ChainLink after = previousFixed.GetPrevious();
					while (after != null)
					{
						Vertex afterNode = (Vertex)after.Info;
						positions[nodeVertices[afterNode.Index].Index] += previousDelta;
						after = after.GetPrevious();
					}
				}
			}
		}

		/// <summary>
		/// Rounds a fractional weight half to even before adding the constraint.
		/// </summary>
		private void AddConstraintRounded(Vertex source, Vertex target, double minimumLength, double weight, Graph2 constraintGraph, IMutablePropertyStore edgeWeights, IMutablePropertyStore edgeLengths)
		{
			this.AddConstraint(source, target, minimumLength, (int)UtilityHelpers.RoundToEven(weight), constraintGraph, edgeWeights, edgeLengths);
		}

		/// <summary>
		/// Adds a constraint edge whose length is the minimum distance times 2520, rounded up.
		/// Example: 10.5 becomes 26460, and lengths of 0 or less become 0. The edge is returned so
		/// group constraints can be reweighted later.
		/// </summary>
		private Edge AddConstraint(Vertex source, Vertex target, double minimumLength, int weight, Graph2 constraintGraph, IMutablePropertyStore edgeWeights, IMutablePropertyStore edgeLengths)
		{
			Edge edge = constraintGraph.CreateEdge(source, target);
			edgeWeights.SetInt(edge, weight);
			if (minimumLength > 0.0)
			{
				int value = (int)Math.Ceiling(2520.0 * minimumLength);
				edgeLengths.SetInt(edge, value);
			}
			else
			{
				edgeLengths.SetInt(edge, 0);
			}
			return edge;
		}

		protected virtual double GetEdgeSeparation(LayoutGraph graph, ILayerList layer, Vertex left, Vertex right)
		{
			// Two fixed nodes get no gap when exact placement is enforced, so their required
			// distance never blocks their stored positions.
			if (this.exactPlacementEnforced && left != null && right != null && this.IsIncrementalNode(graph, this.activeNodeLookup, left, false) && this.IsIncrementalNode(graph, this.activeNodeLookup, right, false))
			{
				return 0.0;
			}
			if (this.activeCostModel != null)
			{
				// A negative distance from the cost model is treated as no gap; a null model also
				// gives 0.
				double distance = this.activeCostModel.GetMinimumDistance(graph, layer, this.activeNodeLookup, left, right);
				if (distance >= 0.0)
				{
					return distance;
				}
			}
			return 0.0;
		}

		public virtual bool BreakLongSegments
		{
			get
			{
				return this.breakLongSegments;
			}
			set
			{
				this.breakLongSegments = value;
			}
		}

		/// <summary>
		/// Orders edges by their target's Position; it reads the active node lookup, so it is used
		/// only inside ComputeLayout.
		/// </summary>
		private sealed class TargetPositionComparer : IComparer
		{
			private readonly SwimLaneLayerPlacer placer;

			public TargetPositionComparer(SwimLaneLayerPlacer placer)
			{
				this.placer = placer;
			}

			int IComparer.Compare(object x, object y)
			{
				return this.placer.activeNodeLookup.GetNodeInfo(((Edge)x).Target).Position - this.placer.activeNodeLookup.GetNodeInfo(((Edge)y).Target).Position;
			}
		}

		/// <summary>
		/// Orders edges by their source's Position, with the same dependence on the active node
		/// lookup.
		/// </summary>
		private sealed class SourcePositionComparer : IComparer
		{
			private readonly SwimLaneLayerPlacer placer;

			public SourcePositionComparer(SwimLaneLayerPlacer placer)
			{
				this.placer = placer;
			}

			int IComparer.Compare(object x, object y)
			{
				return this.placer.activeNodeLookup.GetNodeInfo(((Edge)x).Source).Position - this.placer.activeNodeLookup.GetNodeInfo(((Edge)y).Source).Position;
			}
		}
	}
}
