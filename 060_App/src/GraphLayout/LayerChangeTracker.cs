/*
 * Reorders the nodes within each layer of a layered graph to reduce edge crossings between
 * neighbouring layers, then writes the order back to the layer collection. Sequence sets up shared
 * state (positions, layer lists, edge side and order arrays, comparers) and replaces each
 * same-layer edge by a proxy node with two edges. It seeds an order by a depth-first walk and runs
 * alternating top-down and bottom-up sweeps that sort layers by barycenter or median keys and swap
 * neighbours. It repeats from random starts while rounds and time remain, keeps the order with the
 * fewest counted crossings, and clears the shared state in its finally block.
 */
using System;
using System.Collections;
using Algorithms;
using App.Grid.Layout;
using App.Maps;
using Collections;
using GraphAlgorithms;
using Hierarchic.Layering;
using zaldaNia.yFiles.Algorithms;
using zaldaNia.yFiles.Util;

namespace GraphLayout 
{
	/// <summary>
	/// Sequence is the entry point. Every other member is a helper that reads the per-run fields
	/// Sequence sets up, and those fields are null outside a Sequence call. Incremental nodes, a
	/// constraint path finder and swim lane indices each restrict which nodes may move or how a
	/// layer may be ordered.
	/// </summary>
	internal class SubgraphLayerSequencer : IRouteFinisher
	{
		/// <summary>
		/// Orders edges by the node value of their target, cast to int. RandomizeEdgeOrder fills
		/// those values with random integers and passes this comparer in the out-edge slot, so
		/// sorting by it shuffles each node's out-edge list.
		/// </summary>
		private sealed class TargetValueComparer : IComparer 
		{ 
			int IComparer.Compare(object x, object y) => (int)this.owner.nodeValues[((Edge)x).Target.Index] - (int)this.owner.nodeValues[((Edge)y).Target.Index]; 
			public TargetValueComparer(SubgraphLayerSequencer owner) 
			{
				this.owner = owner;
			} 
			private readonly SubgraphLayerSequencer owner;  
		} 

		/// <summary>
		/// Same as TargetValueComparer but keyed on the source node, so RandomizeEdgeOrder passes
		/// it in the in-edge slot to shuffle in-edge lists.
		/// </summary>
		private sealed class SourceValueComparer : IComparer 
		{ 
			int IComparer.Compare(object x, object y) => (int)this.owner.nodeValues[((Edge)x).Source.Index] - (int)this.owner.nodeValues[((Edge)y).Source.Index]; 
			public SourceValueComparer(SubgraphLayerSequencer owner) 
			{
				this.owner = owner;
			} 
			private readonly SubgraphLayerSequencer owner;  
		}        
		/// <summary>
		/// Ranks two in-edges of one node by a chain of keys: target side mark, then target order,
		/// then the position of the source node, then source side mark, then source order. Each key
		/// is consulted only when all earlier ones tie, and a result of 0 means the two edges are
		/// interchangeable.
		/// </summary>
		internal class InEdgeOrderComparer : IComparer 
		{ 
			int IComparer.Compare(object x, object y) 
			{ 
				Edge edge = (Edge)x;
				Edge otherEdge = (Edge)y;
				int index;
				int otherIndex;
				int side = (int)this.targetSides[index = edge.Index];
				int otherSide = (int)this.targetSides[otherIndex = otherEdge.Index];
				int sideDifference = side - otherSide;
				if (sideDifference != 0)
				{ 
					return sideDifference;
				} 
				int order = this.targetOrders[index];
				int otherOrder = this.targetOrders[otherIndex];
				// Edges with a positive order come before those without one and sort ascending
				// among themselves, so orders 3, 0 and 1 end up as 1, 3, 0. Zero or negative
				// orders never separate two edges at this step.
				if (order > 0)
				{ 
					if (otherOrder > 0)
					{ 
						return order - otherOrder;
					} 
					return -1;
				} 
				if (otherOrder > 0)
				{ 
					return 1;
				} 
				// Only when neither edge has a positive target order do the current positions of
				// the two source nodes in the other layer decide.
				int positionDifference = this.positions[edge.Source.Index] - this.positions[otherEdge.Source.Index];
				if (positionDifference != 0)
				{ 
					return positionDifference;
				} 
				int sourceSideDifference = (int)(this.sourceSides[index] - this.sourceSides[otherIndex]);
				if (sourceSideDifference != 0)
				{ 
					return sourceSideDifference;
				} 
				int sourceOrder = this.sourceOrders[index];
				int otherSourceOrder = this.sourceOrders[otherIndex];
				if (sourceOrder > 0)
				{ 
					if (otherSourceOrder > 0)
					{ 
						return sourceOrder - otherSourceOrder;
					} 
					return -1;
				} 
				if (otherSourceOrder > 0)
				{ 
					return 1;
				} 
				return 0; 
			} 
			internal InEdgeOrderComparer(int[] positions, sbyte[] sourceSides, int[] sourceOrders, sbyte[] targetSides, int[] targetOrders) 
			{
				this.positions = positions;
				this.sourceSides = sourceSides;
				this.targetSides = targetSides;
				this.sourceOrders = sourceOrders;
				this.targetOrders = targetOrders;
			} 
			internal readonly sbyte[] sourceSides;
			internal readonly sbyte[] targetSides;
			internal readonly int[] sourceOrders;
			internal readonly int[] targetOrders;
			internal readonly int[] positions;  
		} 
	
		/// <summary>
		/// Mirror of InEdgeOrderComparer for out-edges: source side and source order come first,
		/// then the target's position, then target side and target order, with the same
		/// positive-order-first rule.
		/// </summary>
		internal sealed class OutEdgeOrderComparer : IComparer 
		{ 
			int IComparer.Compare(object x, object y) 
			{ 
				Edge edge = (Edge)x;
				Edge otherEdge = (Edge)y;
				int index;
				int otherIndex;
				int side = (int)this.sourceSides[index = edge.Index];
				int otherSide = (int)this.sourceSides[otherIndex = otherEdge.Index];
				int sideDifference = side - otherSide;
				if (sideDifference != 0)
				{ 
					return sideDifference;
				} 
				int order = this.sourceOrders[index];
				int otherOrder = this.sourceOrders[otherIndex];
				if (order > 0)
				{ 
					if (otherOrder > 0)
					{ 
						return order - otherOrder;
					} 
					return -1;
				} 
				if (otherOrder > 0)
				{ 
					return 1;
				} 
				int positionDifference = this.positions[edge.Target.Index] - this.positions[otherEdge.Target.Index];
				if (positionDifference != 0)
				{ 
					return positionDifference;
				} 
				int targetSideDifference = (int)(this.targetSides[index] - this.targetSides[otherIndex]);
				if (targetSideDifference != 0)
				{ 
					return targetSideDifference;
				} 
				int targetOrder = this.targetOrders[index];
				int otherTargetOrder = this.targetOrders[otherIndex];
				if (targetOrder > 0)
				{ 
					if (otherTargetOrder > 0)
					{ 
						return targetOrder - otherTargetOrder;
					} 
					return -1;
				} 
				if (otherTargetOrder > 0)
				{ 
					return 1;
				} 
				return 0; 
			} 
			internal OutEdgeOrderComparer(int[] positions, sbyte[] sourceSides, int[] sourceOrders, sbyte[] targetSides, int[] targetOrders) 
			{
				this.positions = positions;
				this.sourceSides = sourceSides;
				this.targetSides = targetSides;
				this.sourceOrders = sourceOrders;
				this.targetOrders = targetOrders;
			} 
			internal readonly sbyte[] sourceSides;
			internal readonly sbyte[] targetSides;
			internal readonly int[] sourceOrders;
			internal readonly int[] targetOrders;
			internal readonly int[] positions;  
		}

		/// <summary>
		/// Sorts vertices ascending by one float per vertex index. The array is read at compare
		/// time, so refilling it between sorts changes the order without a new comparer. A NaN
		/// difference fails both tests and counts as equal.
		/// </summary>
		internal sealed class FloatValueComparer : IComparer 
		{ 
			int IComparer.Compare(object x, object y) 
			{ 
				float difference = this.values[((Vertex)x).Index] - this.values[((Vertex)y).Index];
				if (difference > 0f)
				{ 
					return 1;
				} 
				if (difference < 0f)
				{ 
					return -1;
				} 
				return 0; 
			} 
			internal FloatValueComparer(float[] values) 
			{
				this.values = values;
			} 
			internal readonly float[] values;  
		} 
	

		/// <summary>
		/// Depth-first visitor that rebuilds the layer lists in visiting order. Each node it enters
		/// is cut out of its layer list and relinked at the end, so after a full run the moved
		/// nodes of each layer appear in the order the walk reached them.
		/// </summary>
		private sealed class LayerChangeTracker : DepthFirstVisitor
		{ 
			protected override void OnNodeEntered(Vertex node, int depth) 
			{ 
				ChainLink cell = this.cells[node.Index];
				// layerNumbers holds layer + 1, so 0 marks a node that was never put in a list
				// (the proxy nodes). Such nodes give -1 here and are left alone.
				int layer = this.layerNumbers[node.Index] - 1;
				if (layer >= 0)
				{ 
					ObjectLinkedList list = this.layers[layer];
					// With no incremental nodes every node moves; otherwise only incremental ones
					// do, and fixed ones keep their relative places.
					if (this.owner.incrementalNodeCount == 0 || this.owner.IsIncremental(node))
					{ 
						list.RemoveCell(cell);
						list.RelinkLast(cell);
					} 
				} 
			} 
			public LayerChangeTracker(SubgraphLayerSequencer owner, ChainLink[] cells, int[] layerNumbers, ObjectLinkedList[] layers)
			{ 
				this.owner = owner;
				this.cells = cells;
				this.layerNumbers = layerNumbers;
				this.layers = layers;
			} 
			private readonly ChainLink[] cells;
			private readonly int[] layerNumbers;
			private readonly ObjectLinkedList[] layers;
			private readonly SubgraphLayerSequencer owner;  
		}

		/// <summary>
		/// Side marks stored per edge end in sourceSides and targetSides. UnsetMark is the fill
		/// value for ends never given a side. Adding 2 maps the four marks onto EdgeOrderCounts
		/// slots 0 to 3.
		/// </summary>
		internal const sbyte DownwardMark = -1;
		internal const sbyte NoneMark = 0;
		internal const sbyte UpwardMark = 1;
		internal const sbyte UnsetMark = -2;
		/// <summary>
		/// Bit flags in the sbyte returned by the transposition methods: 1 when a swapped node has
		/// out-edges, 2 when one has in-edges, 4 when any swap happened. Callers OR the results of
		/// several passes together.
		/// </summary>
		private const sbyte BothEdgesChangedFlags = 3;
		private const sbyte OutEdgesChangedFlag = 1;
		private const sbyte InEdgesChangedFlag = 2;
		private const sbyte SwappedFlag = 4;

		private IComparer nodeValueComparer;
		private sbyte weightHeuristic;
		/// <summary>
		/// Per node index scratch keys: random integers for edge shuffling, barycenter or median
		/// keys in sweeps, random keys in restart rounds, slot values in PlaceIncrementalNodes.
		/// nodeValueComparer reads this same array.
		/// </summary>
		private float[] nodeValues;
		/// <summary>
		/// Holds one float per edge end for GetMedian; Sequence sizes it to the highest degree seen
		/// plus 2.
		/// </summary>
		private float[] edgeValueBuffer;
		private Vertex[] nodeBuffer;
		private int[] constraintWidths;
		private int[] constraintOffsets;
		/// <summary>
		/// One list cell per edge index. A null Info means the edge is not open in the current
		/// crossing count; a cell holding an edge sits in one of the four work lists below.
		/// </summary>
		private ChainLink[] edgeCells;
		/// <summary>
		/// Crossing-count work lists. The open lists hold edges waiting for their end in that
		/// layer, and the same-layer lists hold proxy edges whose other same-layer node is still
		/// ahead. CountCrossingsBetween clears all four before each layer pair.
		/// </summary>
		private ObjectLinkedList upperOpenEdges;
		private ObjectLinkedList lowerOpenEdges;
		private ObjectLinkedList upperSameLayerEdges;
		private ObjectLinkedList lowerSameLayerEdges;
		private sbyte[] sourceSides;
		private sbyte[] targetSides;
		private int[] sourceOrders;
		private int[] targetOrders;
		/// <summary>
		/// Edge comparers built in Sequence. The target pair sorts in-edges and out-edges before
		/// transposition and incremental placement; the source pair re-sorts neighbour layers in
		/// the sweeps and, through the crossing fields, before crossing counts.
		/// </summary>
		private IComparer sourceComparer;
		private IComparer reverseSourceComparer;
		private IComparer reverseTargetComparer;
		private IComparer targetComparer;
		private IComparer crossingInComparer;
		private IComparer crossingOutComparer;
		/// <summary>
		/// Set only while Sequence runs; RestoreEdgeOrder relinks edges in this graph and the path
		/// finder checks receive it.
		/// </summary>
		private LayoutGraph currentGraph;
		private ObjectLinkedList[] layers;
		/// <summary>
		/// Layer number per node index, or -(layer + 1) for a proxy node. Any negative value tells
		/// the helpers that an edge end is a proxy standing in for a same-layer edge.
		/// </summary>
		private int[] layerIndices;
		/// <summary>
		/// Current index of each node in its layer list, with -1 for proxies. Most helpers receive
		/// this same array again as their order parameter and update it together with the lists.
		/// </summary>
		private int[] positions;
		/// <summary>
		/// Per layer, the incremental nodes of that layer or null when it has none; fixedNodes
		/// holds the other nodes of those same layers. Both stay null outside incremental mode.
		/// </summary>
		private Vertex[][] incrementalNodes;
		private Vertex[][] fixedNodes;
		/// <summary>
		/// First and last layer holding an incremental node; SweepOnce limits incremental passes to
		/// this range.
		/// </summary>
		private int firstIncrementalLayer;
		private int lastIncrementalLayer;
		/// <summary>
		/// Number of incremental nodes; 0 means every node may move. IsIncremental relies on those
		/// nodes owning the lowest indices.
		/// </summary>
		private int incrementalNodeCount;
		/// <summary>
		/// Lane index per node index, -1 for nodes without a lane, or null when lanes are not in
		/// use. LayerLaneLimit holds the highest lane index for each layer.
		/// </summary>
		internal int[] SwimLaneIndex;
		internal int[] LayerLaneLimit;
		internal IComparer LaneComparer;
		private IPathFinder pathFinder;
		private IComparer constraintComparer;
		private SwimLaneLayouter swimLaneLayouter;
		/// <summary>
		/// Counts of edges opened at the current node, one slot per side mark (mark + 2). Each call
		/// of CountUpperCrossings or CountLowerCrossings resets all four slots before use.
		/// </summary>
		internal readonly int[] EdgeOrderCounts;

		/// <summary>
		/// Defaults: 250 random restart rounds, adjacent-node transposition on, and a restart
		/// budget of 10000 milliseconds, measured against GetUnixTimeMilliseconds.
		/// </summary>
		private int randomizationRounds = 250;
		private bool transpositionEnabled = true;
		private long maximalDuration = 10000L;

		public SubgraphLayerSequencer()
		{
			this.EdgeOrderCounts = new int[4];
		}

		/// <summary>
		/// Reads four optional keys from the map. A value of the wrong type is ignored and the
		/// current setting stays; the transposition key must be a bool, the others any
		/// IConvertible. A heuristic value other than the two accepted modes still reaches
		/// SetWeightHeuristic, which throws.
		/// </summary>
		internal virtual void ApplyOptions(IMap options)
		{
			object weightHeuristicOption = options.Get("SubgraphLayerSequencer.weightHeuristic");
			if (weightHeuristicOption is IConvertible)
			{
				this.SetWeightHeuristic((PlacementMode)UtilityHelpers.ConvertToSByte((IConvertible)weightHeuristicOption));
			}
			object maximalDurationOption = options.Get("SubgraphLayerSequencer.maximalDuration");
			if (maximalDurationOption is IConvertible)
			{
				this.SetMaximalDuration(UtilityHelpers.ConvertToInt64((IConvertible)maximalDurationOption));
			}
			object transpositionOption = options.Get("SubgraphLayerSequencer.transpositionEnabled");
			if (transpositionOption is bool)
			{
				this.SetTranspositionEnabled(UtilityHelpers.ConvertToBoolean((IConvertible)transpositionOption));
			}
			object roundsOption = options.Get("SubgraphLayerSequencer.randomizationRounds");
			if (roundsOption is IConvertible)
			{
				this.SetRandomizationRounds(UtilityHelpers.ConvertToInt32((IConvertible)roundsOption));
			}
		}

		public virtual bool GetTranspositionEnabled() => this.transpositionEnabled;

		public virtual void SetTranspositionEnabled(bool enabled)
		{
			this.transpositionEnabled = enabled;
		}

		public virtual PlacementMode GetWeightHeuristic() => (PlacementMode)this.weightHeuristic;

		/// <summary>
		/// Only Disabled and Enabled are accepted; anything else throws ArgumentException and keeps
		/// the old value. In the sweeps Disabled selects the barycenter key and Enabled the median
		/// key.
		/// </summary>
		public virtual void SetWeightHeuristic(PlacementMode mode)
		{
			switch (mode)
			{
				case PlacementMode.Disabled:
				case PlacementMode.Enabled:
					this.weightHeuristic = (sbyte)mode;
					return;
			}
			throw new ArgumentException();
		}

		public virtual long GetMaximalDuration() => this.maximalDuration;

		/// <summary>
		/// Budget in milliseconds for the random restart phase. The deadline is taken once before
		/// the first sweep, so a zero or negative budget leaves only the first sweep and the final
		/// transposition.
		/// </summary>
		public virtual void SetMaximalDuration(long duration)
		{
			this.maximalDuration = duration;
		}

		public virtual int GetRandomizationRounds() => this.randomizationRounds;

		/// <summary>
		/// Upper bound on restart rounds; Sequence lowers it to 50 when a constraint path finder is
		/// present, and zero or negative skips the restart loop.
		/// </summary>
		public virtual void SetRandomizationRounds(int rounds)
		{
			this.randomizationRounds = rounds;
		}

		/// <summary>
		/// Allocates one side mark and one order per edge, sides filled with UnsetMark and orders
		/// left at 0, and hands them with positions and layer indices to
		/// EdgeComparers.CreateFromGraph. The arrays stay in fields because the crossing counters
		/// and GetEdgeEndValue read them directly, not only through the comparers.
		/// </summary>
		private EdgeComparers CreateEdgeComparers(LayoutGraph graph, ILayerCollection layerCollection, App.Grid.Layout.INodeLookup nodeLookup, int[] nodePositions, int[] nodeLayers)
		{
			this.sourceSides = new sbyte[graph.EdgeCount];
			ArraySorter.Fill(this.sourceSides, UnsetMark);
			this.sourceOrders = new int[graph.EdgeCount];
			this.targetSides = new sbyte[graph.EdgeCount];
			ArraySorter.Fill(this.targetSides, UnsetMark);
			this.targetOrders = new int[graph.EdgeCount];
			return EdgeComparers.CreateFromGraph(graph, layerCollection, nodeLookup, nodeLayers, nodePositions, this.sourceSides, this.sourceOrders, this.targetSides, this.targetOrders, 1, 0);
		}

		/// <summary>
		/// Gives each node a random integer and re-sorts every node's edge lists by the values at
		/// the edges' other ends, which shuffles the edge order the following depth-first walk
		/// sees.
		/// </summary>
		private void RandomizeEdgeOrder(Graph2 graph, RandomSampler sampler)
		{
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				this.nodeValues[cursor.Node.Index] = sampler.NextInt();
			}
			graph.SortNodesAndEdges(new SourceValueComparer(this), new TargetValueComparer(this));
		}

		/// <summary>
		/// Total crossings between all neighbouring layer pairs under the current order. Edge lists
		/// are sorted with the crossing comparers first because the per-pair count reads edges in
		/// list order. In incremental mode a pair with no incremental node on either side is
		/// skipped, so the total covers only pairs that can change.
		/// </summary>
		private int CountCrossings()
		{
			this.SortGraphEdges(this.currentGraph, this.crossingInComparer, this.crossingOutComparer);
			int crossings = 0;
			for (int layer = this.layers.Length - 1; layer > 0; layer--)
			{
				if (this.incrementalNodeCount == 0 || this.incrementalNodes[layer] != null || this.incrementalNodes[layer - 1] != null)
				{
					crossings += this.CountCrossingsBetween(this.layers[layer - 1], this.layers[layer]);
				}
			}
			return crossings;
		}

		/// <summary>
		/// Walks both layers from their first cells in step, handling upper node i and then lower
		/// node i, then whatever remains of the longer layer. Each edge is opened when its first
		/// end is met and closed at its second; the two per-node counters add the crossings found
		/// when opening and closing.
		/// </summary>
		private int CountCrossingsBetween(ObjectLinkedList upperLayer, ObjectLinkedList lowerLayer)
		{
			ChainLink upperCell = upperLayer.FirstCell;
			ChainLink lowerCell = lowerLayer.FirstCell;
			this.upperOpenEdges.Clear();
			this.lowerOpenEdges.Clear();
			this.upperSameLayerEdges.Clear();
			this.lowerSameLayerEdges.Clear();
			int crossings = 0;
			while (upperCell != null && lowerCell != null)
			{
				crossings += this.CountUpperCrossings((Vertex)upperCell.Info, this.upperOpenEdges, this.upperSameLayerEdges, this.lowerOpenEdges);
				crossings += this.CountLowerCrossings((Vertex)lowerCell.Info, this.lowerOpenEdges, this.lowerSameLayerEdges, this.upperOpenEdges);
				upperCell = upperCell.GetPrevious();
				lowerCell = lowerCell.GetPrevious();
			}
			while (upperCell != null)
			{
				crossings += this.CountUpperCrossings((Vertex)upperCell.Info, this.upperOpenEdges, this.upperSameLayerEdges, this.lowerOpenEdges);
				upperCell = upperCell.GetPrevious();
			}
			for (; lowerCell != null; lowerCell = lowerCell.GetPrevious())
			{
				crossings += this.CountLowerCrossings((Vertex)lowerCell.Info, this.lowerOpenEdges, this.lowerSameLayerEdges, this.upperOpenEdges);
			}
			return crossings;
		}

		/// <summary>
		/// Processes the out-edges of one upper-layer node in list order. An edge not yet open is
		/// opened into otherOpenEdges, or, if it leads to a proxy, the proxy's partner edge is
		/// opened as a same-layer edge. An edge already open is closed and charged with the edges
		/// it must cross.
		/// </summary>
		private int CountUpperCrossings(Vertex node, ObjectLinkedList openEdges, ObjectLinkedList sameLayerEdges, ObjectLinkedList otherOpenEdges)
		{
			int position = this.positions[node.Index];
			this.EdgeOrderCounts[3] = 0;
			this.EdgeOrderCounts[2] = 0;
			this.EdgeOrderCounts[1] = 0;
			// Clears the per-side counts so they hold only edges opened at this node.
			this.EdgeOrderCounts[0] = 0;
			int crossings = 0;
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				int edgeIndex = edge.Index;
				ChainLink cell = this.edgeCells[edgeIndex];
				// Info null: the edge's other end has not been visited, so this node opens it.
				if (cell.Info == null)
				{
					// The target is a proxy whose two in-edges come from this node and from the
					// other node of a same-layer edge in this layer. The partner in-edge is marked
					// open and is closed when that other node reaches it.
					if (this.layerIndices[edge.Target.Index] < 0)
					{
						// A proxy has exactly two in-edges, so the partner is whichever neighbour
						// in its in-list exists.
						Edge partner = edge.NextInEdge == null ? edge.PrevInEdge : edge.NextInEdge;
						ChainLink partnerCell = this.edgeCells[partner.Index];
						sameLayerEdges.RelinkLast(partnerCell);
						partnerCell.Info = partner;
					}
					else
					{
						// An ordinary edge starting here crosses every same-layer edge still
						// spanning this node.
						crossings += sameLayerEdges.Count;
						otherOpenEdges.RelinkLast(cell);
						cell.Info = edge;
					}
					// Counts this node's newly opened edges per source side, so a later close at
					// this same node can take them back off.
					this.EdgeOrderCounts[this.sourceSides[edgeIndex] + 2]++;
				}
				else if (this.layerIndices[edge.Target.Index] < 0)
				{
					// The partner of a same-layer edge reaches its second node here and is closed.
					sameLayerEdges.RemoveCell(cell);
					cell.Info = null;
					for (ChainLink other = cell.GetPrevious(); other != null; other = other.GetPrevious())
					{
						crossings++;
					}
				}
				else
				{
					// Closing an edge whose lower end was visited earlier. Cells reached through
					// GetNext were opened earlier and are still waiting, so their upper ends lie
					// beyond this node and they cross this edge.
					openEdges.RemoveCell(cell);
					cell.Info = null;
					// An edge with a positive source order is charged with every earlier open edge
					// and every pending edge, without position or side checks.
					if (this.sourceOrders[edgeIndex] > 0)
					{
						for (ChainLink other = cell.GetNext(); other != null; other = other.GetNext())
						{
							crossings++;
						}
						crossings += otherOpenEdges.Count;
						crossings += sameLayerEdges.Count;
					}
					else
					{
						// Without a positive order, an earlier open edge counts only if its upper
						// end lies right of this node, or, when this edge has a side, if it leaves
						// on a higher side mark.
						int side = this.sourceSides[edgeIndex];
						for (ChainLink other = cell.GetNext(); other != null; other = other.GetNext())
						{
							Edge otherEdge = (Edge)other.Info;
							if (this.positions[otherEdge.Source.Index] > position || (side != UnsetMark && this.sourceSides[otherEdge.Index] > side))
							{
								crossings++;
							}
						}
						// Edges still waiting for their lower end started at or before this node
						// and end beyond this edge's lower end, so each crosses this one, as does
						// each open same-layer edge.
						crossings += otherOpenEdges.Count + sameLayerEdges.Count;
						// Edges opened at this same node on the same side were counted in the
						// pending total but share this end, so they are subtracted again.
						switch (side)
						{
							case DownwardMark:
								crossings -= this.EdgeOrderCounts[1];
								break;
							case NoneMark:
								crossings -= this.EdgeOrderCounts[2];
								break;
							case UpwardMark:
								crossings -= this.EdgeOrderCounts[3];
								break;
						}
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Mirror of CountUpperCrossings for the in-edges of a lower-layer node, using target sides
		/// and orders and the proxies that feed both ends of an upper same-layer edge.
		/// </summary>
		private int CountLowerCrossings(Vertex node, ObjectLinkedList openEdges, ObjectLinkedList sameLayerEdges, ObjectLinkedList otherOpenEdges)
		{
			int position = this.positions[node.Index];
			this.EdgeOrderCounts[3] = 0;
			this.EdgeOrderCounts[2] = 0;
			this.EdgeOrderCounts[1] = 0;
			this.EdgeOrderCounts[0] = 0;
			int crossings = 0;
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				int edgeIndex = edge.Index;
				ChainLink cell = this.edgeCells[edgeIndex];
				if (cell.Info == null)
				{
					if (this.layerIndices[edge.Source.Index] < 0)
					{
						// Such a proxy has exactly two out-edges; the partner is the one leading
						// to the other same-layer node.
						Edge partner = edge.NextOutEdge == null ? edge.PrevOutEdge : edge.NextOutEdge;
						ChainLink partnerCell = this.edgeCells[partner.Index];
						sameLayerEdges.RelinkLast(partnerCell);
						partnerCell.Info = partner;
					}
					else
					{
						crossings += sameLayerEdges.Count;
						otherOpenEdges.RelinkLast(cell);
						cell.Info = edge;
					}
					this.EdgeOrderCounts[this.targetSides[edgeIndex] + 2]++;
				}
				else if (this.layerIndices[edge.Source.Index] < 0)
				{
					sameLayerEdges.RemoveCell(cell);
					cell.Info = null;
					for (ChainLink other = cell.GetPrevious(); other != null; other = other.GetPrevious())
					{
						crossings++;
					}
				}
				else
				{
					openEdges.RemoveCell(cell);
					cell.Info = null;
					if (this.targetOrders[edgeIndex] > 0)
					{
						for (ChainLink other = cell.GetNext(); other != null; other = other.GetNext())
						{
							crossings++;
						}
						crossings += otherOpenEdges.Count + sameLayerEdges.Count;
					}
					else
					{
						int side = this.targetSides[edgeIndex];
						for (ChainLink other = cell.GetNext(); other != null; other = other.GetNext())
						{
							Edge otherEdge = (Edge)other.Info;
							if (this.positions[otherEdge.Target.Index] > position || (side != UnsetMark && this.targetSides[otherEdge.Index] > side))
							{
								crossings++;
							}
						}
						crossings += otherOpenEdges.Count + sameLayerEdges.Count;
						switch (side)
						{
							case DownwardMark:
								crossings -= this.EdgeOrderCounts[1];
								break;
							case NoneMark:
								crossings -= this.EdgeOrderCounts[2];
								break;
							case UpwardMark:
								crossings -= this.EdgeOrderCounts[3];
								break;
						}
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Runs repeated adjacent-swap passes over every layer from top to bottom; both callers
		/// shown here discard the returned flags.
		/// </summary>
		private sbyte Transpose(int[] order) => this.TransposeLayers(0, this.layers.Length - 1, order);

		/// <summary>
		/// When from &lt;= to, passes run over layers from..to; otherwise from down to to, visiting
		/// only layers that hold incremental nodes, which needs incrementalNodes set. Each layer's
		/// in-edges are re-sorted before transposing. Pre-decrementing 20 allows at most 19 passes,
		/// and the loop ends early when the last layer visited in a pass made no swap.
		/// </summary>
		private sbyte TransposeLayers(int from, int to, int[] order)
		{
			sbyte result = 0;
			if (from <= to)
			{
				bool changed = true;
				int remainingRounds = 20;
				while (changed && --remainingRounds > 0)
				{
					changed = false;
					for (int layer = from; layer <= to; layer++)
					{
						if (this.incrementalNodeCount == 0 || this.incrementalNodes[layer] != null)
						{
							ObjectLinkedList list = this.layers[layer];
							this.SortLayerEdges(list, this.targetComparer, this.reverseTargetComparer);
							sbyte flags = this.TransposeLayer(layer, list, true, true, order);
							changed = (flags & SwappedFlag) != 0;
							result |= flags;
						}
					}
				}
				return result;
			}
			bool backwardChanged = true;
			int backwardRounds = 20;
			while (backwardChanged && --backwardRounds > 0)
			{
				backwardChanged = false;
				for (int layer = from; layer >= to; layer--)
				{
					if (this.incrementalNodes[layer] != null)
					{
						ObjectLinkedList list = this.layers[layer];
						this.SortLayerEdges(list, this.targetComparer, this.reverseTargetComparer);
						sbyte flags = this.TransposeLayer(layer, list, true, true, order);
						backwardChanged = (flags & SwappedFlag) != 0;
						result |= flags;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// In incremental mode a layer without incremental nodes is skipped; otherwise a
		/// left-to-right and a right-to-left pass run and their flags are merged.
		/// </summary>
		private sbyte TransposeLayer(int layer, ObjectLinkedList list, bool useInEdges, bool useOutEdges, int[] order)
		{
			if (this.incrementalNodeCount > 0 && this.incrementalNodes[layer] == null)
			{
				return 0;
			}
			sbyte forward = this.TransposeForward(list, useInEdges, useOutEdges, order);
			sbyte backward = this.TransposeBackward(list, useInEdges, useOutEdges, order);
			return (sbyte)(forward | backward);
		}

		/// <summary>
		/// One left-to-right pass over adjacent pairs. A pair swaps when crossings on the chosen
		/// edge sides would strictly drop, or on a tie when the same-layer balance would drop.
		/// Positions and list cells are swapped together, and RestoreEdgeOrder repairs both nodes'
		/// edge lists so later counts in the pass see consistent edge order.
		/// </summary>
		private sbyte TransposeForward(ObjectLinkedList list, bool useInEdges, bool useOutEdges, int[] order)
		{
			bool swapped = false;
			bool outChanged = false;
			bool inChanged = false;
			ChainLink next = list.FirstCell;
			for (int i = 0; i < list.Count - 1; i++)
			{
				ChainLink current = next;
				next = current.GetPrevious();
				Vertex left = (Vertex)current.Info;
				Vertex right = (Vertex)next.Info;
				// In incremental mode two fixed neighbours never swap.
				if (this.incrementalNodeCount > 0 && !this.IsIncremental(left) && !this.IsIncremental(right))
				{
					continue;
				}
				// Nodes the constraint path finder reports as connected keep their order. With
				// lanes, two nodes in different lanes never trade places, while a node without a
				// lane (-1) may swap with anyone.
				if (this.pathFinder != null)
				{
					if (this.pathFinder.IsConnected(this.currentGraph, left, right))
					{
						continue;
					}
				}
				else if (this.SwimLaneIndex != null)
				{
					int leftLane = this.SwimLaneIndex[left.Index];
					int rightLane = this.SwimLaneIndex[right.Index];
					if (leftLane >= 0 && rightLane >= 0 && leftLane != rightLane)
					{
						continue;
					}
				}
				int currentCrossings = 0;
				int swappedCrossings = 0;
				// With only one side in use, the swapped count is skipped when the current count
				// is 0, since no swap can beat zero; swappedCrossings stays 0 and the tie branch
				// decides.
				if (useInEdges)
				{
					currentCrossings = this.CountInCrossings(left, right, order);
					if (useOutEdges || currentCrossings > 0)
					{
						swappedCrossings = this.CountInCrossings(right, left, order);
					}
				}
				if (useOutEdges)
				{
					currentCrossings += this.CountOutCrossings(left, right, order);
					if (useInEdges || currentCrossings > 0)
					{
						swappedCrossings += this.CountOutCrossings(right, left, order);
					}
				}
				if (currentCrossings > swappedCrossings)
				{
					swapped = true;
					int position = order[left.Index];
					order[left.Index] = order[right.Index];
					order[right.Index] = position;
					next.Info = left;
					current.Info = right;
					outChanged |= left.OutDegree > 0 || right.OutDegree > 0;
					inChanged |= left.InDegree > 0 || right.InDegree > 0;
					this.RestoreEdgeOrder(left, useInEdges ? this.targetComparer : null, useOutEdges ? this.reverseTargetComparer : null, true);
					this.RestoreEdgeOrder(right, useInEdges ? this.targetComparer : null, useOutEdges ? this.reverseTargetComparer : null, false);
				}
				else if (currentCrossings == swappedCrossings)
				{
					// Crossings between layers tie: the pair swaps only if the same-layer balance
					// with right placed first is smaller than the current one.
					int currentSameLayer = this.CountSameLayerCrossings(left, right, true, true, order);
					int swappedSameLayer = this.CountSameLayerCrossings(right, left, true, true, order);
					if (swappedSameLayer < currentSameLayer)
					{
						int position = order[left.Index];
						order[left.Index] = order[right.Index];
						order[right.Index] = position;
						next.Info = left;
						current.Info = right;
						outChanged |= left.OutDegree > 0 || right.OutDegree > 0;
						inChanged |= left.InDegree > 0 || right.InDegree > 0;
						this.RestoreEdgeOrder(left, useInEdges ? this.targetComparer : null, useOutEdges ? this.reverseTargetComparer : null, true);
						this.RestoreEdgeOrder(right, useInEdges ? this.targetComparer : null, useOutEdges ? this.reverseTargetComparer : null, false);
					}
				}
			}
			return (sbyte)((swapped ? SwappedFlag : 0) | (inChanged ? InEdgesChangedFlag : 0) | (outChanged ? OutEdgesChangedFlag : 0));
		}

		/// <summary>
		/// Right-to-left counterpart of TransposeForward, starting at the last cell and stepping
		/// with GetNext. It differs on a full tie: when both edge sides are in use and the
		/// same-layer balance is also equal, it still swaps.
		/// </summary>
		private sbyte TransposeBackward(ObjectLinkedList list, bool useInEdges, bool useOutEdges, int[] order)
		{
			bool swapped = false;
			bool outChanged = false;
			bool inChanged = false;
			ChainLink previous = list.LastCell;
			for (int i = list.Count - 2; i >= 0; i--)
			{
				ChainLink current = previous;
				previous = previous.GetNext();
				Vertex left = (Vertex)previous.Info;
				Vertex right = (Vertex)current.Info;
				if (this.incrementalNodeCount > 0 && !this.IsIncremental(left) && !this.IsIncremental(right))
				{
					continue;
				}
				if (this.pathFinder != null)
				{
					if (this.pathFinder.IsConnected(this.currentGraph, left, right))
					{
						continue;
					}
				}
				else if (this.SwimLaneIndex != null)
				{
					int leftLane = this.SwimLaneIndex[left.Index];
					int rightLane = this.SwimLaneIndex[right.Index];
					if (leftLane >= 0 && rightLane >= 0 && leftLane != rightLane)
					{
						continue;
					}
				}
				int currentCrossings = 0;
				int swappedCrossings = 0;
				if (useInEdges)
				{
					currentCrossings = this.CountInCrossings(left, right, order);
					if (useOutEdges || currentCrossings > 0)
					{
						swappedCrossings = this.CountInCrossings(right, left, order);
					}
				}
				if (useOutEdges)
				{
					currentCrossings += this.CountOutCrossings(left, right, order);
					if (useInEdges || currentCrossings > 0)
					{
						swappedCrossings += this.CountOutCrossings(right, left, order);
					}
				}
				if (currentCrossings > swappedCrossings)
				{
					swapped = true;
					int position = order[left.Index];
					order[left.Index] = order[right.Index];
					order[right.Index] = position;
					current.Info = left;
					previous.Info = right;
					outChanged |= left.OutDegree > 0 || right.OutDegree > 0;
					inChanged |= left.InDegree > 0 || right.InDegree > 0;
					this.RestoreEdgeOrder(left, useInEdges ? this.targetComparer : null, useOutEdges ? this.reverseTargetComparer : null, true);
					this.RestoreEdgeOrder(right, useInEdges ? this.targetComparer : null, useOutEdges ? this.reverseTargetComparer : null, false);
				}
				else if (currentCrossings == swappedCrossings)
				{
					int currentSameLayer = this.CountSameLayerCrossings(left, right, true, true, order);
					int swappedSameLayer = this.CountSameLayerCrossings(right, left, true, true, order);
					if (swappedSameLayer < currentSameLayer || (swappedSameLayer == currentSameLayer && useInEdges && useOutEdges))
					{
						int position = order[left.Index];
						order[left.Index] = order[right.Index];
						order[right.Index] = position;
						current.Info = left;
						previous.Info = right;
						outChanged |= left.OutDegree > 0 || right.OutDegree > 0;
						inChanged |= left.InDegree > 0 || right.InDegree > 0;
						this.RestoreEdgeOrder(left, useInEdges ? this.targetComparer : null, useOutEdges ? this.reverseTargetComparer : null, true);
						this.RestoreEdgeOrder(right, useInEdges ? this.targetComparer : null, useOutEdges ? this.reverseTargetComparer : null, false);
					}
				}
			}
			return (sbyte)((swapped ? SwappedFlag : 0) | (inChanged ? InEdgesChangedFlag : 0) | (outChanged ? OutEdgesChangedFlag : 0));
		}

		/// <summary>
		/// Repairs one node's edge lists after the node moved by one slot, without a full sort.
		/// While the first and last edges are out of comparer order, the edge at one end is moved:
		/// toFront moves tail edges in front of the original first edge, otherwise head edges go
		/// after the original last one. It only fixes disorder at the ends, so it expects the rest
		/// of each list to be in order already; a null comparer or degree below 2 skips that list.
		/// </summary>
		private void RestoreEdgeOrder(Vertex node, IComparer inComparer, IComparer outComparer, bool toFront)
		{
			if (toFront)
			{
				if (inComparer != null && node.InDegree > 1)
				{
					Edge first = node.FirstInEdge;
					// Each ReassignEdge anchors the edge next to its current neighbour in the
					// source's out-edge list, so only its place among this node's in-edges
					// changes.
					for (Edge last = node.LastInEdge; inComparer.Compare(first, last) > 0; last = node.LastInEdge)
					{
						if (last.NextOutEdge != null)
						{
							this.currentGraph.ReassignEdge(last, last.NextOutEdge, first, Toggle.Before, Toggle.Before);
						}
						else
						{
							this.currentGraph.ReassignEdge(last, last.PrevOutEdge, first, Toggle.After, Toggle.Before);
						}
					}
				}
				if (outComparer == null || node.OutDegree <= 1)
				{
					return;
				}
				Edge firstOut = node.FirstOutEdge;
				for (Edge lastOut = node.LastOutEdge; outComparer.Compare(firstOut, lastOut) > 0; lastOut = node.LastOutEdge)
				{
					if (lastOut.NextInEdge != null)
					{
						this.currentGraph.ReassignEdge(lastOut, firstOut, lastOut.NextInEdge, Toggle.Before, Toggle.Before);
					}
					else
					{
						this.currentGraph.ReassignEdge(lastOut, firstOut, lastOut.PrevInEdge, Toggle.Before, Toggle.After);
					}
				}
				return;
			}
			// Same repair in the other direction: head edges that sort after the original last
			// edge are moved behind it.
			if (inComparer != null && node.InDegree > 1)
			{
				Edge last = node.LastInEdge;
				for (Edge first = node.FirstInEdge; inComparer.Compare(first, last) > 0; first = node.FirstInEdge)
				{
					if (first.NextOutEdge != null)
					{
						this.currentGraph.ReassignEdge(first, first.NextOutEdge, last, Toggle.Before, Toggle.After);
					}
					else
					{
						this.currentGraph.ReassignEdge(first, first.PrevOutEdge, last, Toggle.After, Toggle.After);
					}
				}
			}
			if (outComparer != null && node.OutDegree > 1)
			{
				Edge lastOut = node.LastOutEdge;
				for (Edge firstOut = node.FirstOutEdge; outComparer.Compare(firstOut, lastOut) > 0; firstOut = node.FirstOutEdge)
				{
					if (firstOut.NextInEdge != null)
					{
						this.currentGraph.ReassignEdge(firstOut, lastOut, firstOut.NextInEdge, Toggle.After, Toggle.Before);
					}
					else
					{
						this.currentGraph.ReassignEdge(firstOut, lastOut, firstOut.PrevInEdge, Toggle.After, Toggle.After);
					}
				}
			}
		}

		/// <summary>
		/// Sum of the upper and lower same-layer balances of node with other left out; the
		/// transposition passes compare this value for a pair in both orders.
		/// </summary>
		private int CountSameLayerCrossings(Vertex node, Vertex other, bool useUpper, bool useLower, int[] order)
		{
			int crossings = 0;
			if (useUpper)
			{
				crossings = this.CountUpperSameLayerBalance(node, other, order);
			}
			if (useLower)
			{
				crossings += this.CountLowerSameLayerBalance(node, other, order);
			}
			return crossings;
		}

		/// <summary>
		/// For each proxy feeding node, adds the sign of the opposite same-layer node's position
		/// minus node's position, +1 when it lies right and -1 when left. Example: opposites at 1
		/// and 6 around a node at 4 give -1 + 1 = 0. Edges to the pair partner are left out.
		/// </summary>
		private int CountUpperSameLayerBalance(Vertex node, Vertex other, int[] order)
		{
			int balance = 0;
			int position = order[node.Index];
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				if (this.layerIndices[edge.Source.Index] < 0)
				{
					Vertex opposite = edge.NextOutEdge == null ? edge.PrevOutEdge.Target : edge.NextOutEdge.Target;
					if (opposite != other)
					{
						balance += Math.Sign(order[opposite.Index] - position);
					}
				}
			}
			return balance;
		}

		/// <summary>
		/// Same as CountUpperSameLayerBalance over the proxies reached through out-edges.
		/// </summary>
		private int CountLowerSameLayerBalance(Vertex node, Vertex other, int[] order)
		{
			int balance = 0;
			int position = order[node.Index];
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				if (this.layerIndices[edge.Target.Index] < 0)
				{
					Vertex opposite = edge.NextInEdge == null ? edge.PrevInEdge.Source : edge.NextInEdge.Source;
					if (opposite != other)
					{
						balance += Math.Sign(order[opposite.Index] - position);
					}
				}
			}
			return balance;
		}

		/// <summary>
		/// Counts crossings among the out-edges of first and second when first stands left of
		/// second. Both lists must already be sorted by target, and the method merges them: passed
		/// counts second's edges that come before first's current edge, and each later first edge
		/// crosses all of them. Proxy edges compare by the side of their opposite same-layer node,
		/// and edges joining first and second directly are skipped.
		/// </summary>
		private int CountOutCrossings(Vertex first, Vertex second, int[] order)
		{
			Edge firstEdge = first.FirstOutEdge;
			Edge secondEdge = second.FirstOutEdge;
			int passed = 0;
			int crossings = 0;
			while (firstEdge != null && secondEdge != null)
			{
				bool firstBefore = true;
				if (this.layerIndices[firstEdge.Target.Index] < 0)
				{
					Edge firstPartner = firstEdge.NextInEdge == null ? firstEdge.PrevInEdge : firstEdge.NextInEdge;
					Vertex firstOpposite = firstPartner.Source;
					if (firstOpposite == second)
					{
						firstEdge = firstEdge.NextOutEdge;
						continue;
					}
					// For a proxy edge, firstLeft says whether the opposite same-layer node lies
					// left of first; an arc to the left is placed before every ordinary edge of
					// second.
					bool firstLeft = order[firstOpposite.Index] < order[first.Index];
					if (this.layerIndices[secondEdge.Target.Index] < 0)
					{
						Edge secondPartner = secondEdge.NextInEdge == null ? secondEdge.PrevInEdge : secondEdge.NextInEdge;
						Vertex secondOpposite = secondPartner.Source;
						if (secondOpposite == first)
						{
							secondEdge = secondEdge.NextOutEdge;
							continue;
						}
						bool secondLeft = order[secondOpposite.Index] < order[second.Index];
						if (secondLeft == firstLeft)
						{
							int distance = order[firstOpposite.Index] - order[secondOpposite.Index];
							// Both arcs reach the same opposite node: the partner edges' source
							// sides and orders break the tie, and an unset side leaves first
							// before.
							if (distance == 0)
							{
								int firstIndex = firstPartner.Index;
								int secondIndex = secondPartner.Index;
								sbyte firstSide = this.sourceSides[firstIndex];
								sbyte secondSide = this.sourceSides[secondIndex];
								if (firstSide != UnsetMark && secondSide != UnsetMark)
								{
									if (firstSide < secondSide)
									{
										firstBefore = false;
									}
									else if (firstSide == secondSide)
									{
										int firstOrder = this.sourceOrders[firstIndex];
										int secondOrder = this.sourceOrders[secondIndex];
										if (firstOrder != 0 && secondOrder != 0 && firstOrder < secondOrder)
										{
											firstBefore = false;
										}
									}
								}
							}
							else
							{
								firstBefore = distance > 0;
							}
						}
						else
						{
							firstBefore = firstLeft;
						}
					}
					else
					{
						firstBefore = firstLeft;
					}
				}
				else if (this.layerIndices[secondEdge.Target.Index] < 0)
				{
					Vertex secondOpposite = secondEdge.NextInEdge == null ? secondEdge.PrevInEdge.Source : secondEdge.NextInEdge.Source;
					if (secondOpposite == first)
					{
						secondEdge = secondEdge.NextOutEdge;
						continue;
					}
					// Only second's edge is a proxy arc: first's ordinary edge comes first unless
					// that arc goes to a node left of first.
					firstBefore = order[secondOpposite.Index] >= order[first.Index];
				}
				else
				{
					// Ordinary edges compare by target position; on the same target, target sides
					// and orders decide, and an unset side leaves first before.
					int firstTarget = order[firstEdge.Target.Index];
					int secondTarget = order[secondEdge.Target.Index];
					if (firstTarget == secondTarget)
					{
						int firstIndex = firstEdge.Index;
						int secondIndex = secondEdge.Index;
						sbyte firstSide = this.targetSides[firstIndex];
						sbyte secondSide = this.targetSides[secondIndex];
						if (firstSide != UnsetMark && secondSide != UnsetMark)
						{
							if (firstSide > secondSide)
							{
								firstBefore = false;
							}
							else if (firstSide == secondSide)
							{
								int firstOrder = this.targetOrders[firstIndex];
								int secondOrder = this.targetOrders[secondIndex];
								if (firstOrder != 0 && secondOrder != 0 && firstOrder > secondOrder)
								{
									firstBefore = false;
								}
							}
						}
					}
					else
					{
						firstBefore = firstTarget < secondTarget;
					}
				}
				// Advancing first adds every second edge already passed, since each ends before
				// it; advancing second only grows passed.
				if (firstBefore)
				{
					crossings += passed;
					firstEdge = firstEdge.NextOutEdge;
				}
				else
				{
					passed++;
					secondEdge = secondEdge.NextOutEdge;
				}
			}
			// First edges left over after second's list ends each cross all passed edges, except
			// arcs to second.
			if (passed > 0)
			{
				for (; firstEdge != null; firstEdge = firstEdge.NextOutEdge)
				{
					if (this.layerIndices[firstEdge.Target.Index] < 0)
					{
						Vertex opposite = firstEdge.NextInEdge == null ? firstEdge.PrevInEdge.Source : firstEdge.NextInEdge.Source;
						if (opposite != second)
						{
							crossings += passed;
						}
					}
					else
					{
						crossings += passed;
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// In-edge counterpart of CountOutCrossings, with both in-edge lists sorted by source.
		/// Example: first's sources at 2 and 5, second's at 1 and 3. Source 1 is passed (passed 1),
		/// 2 adds 1, 3 is passed (passed 2), and the leftover 5 adds 2, giving 3, matching the
		/// pairs 2-1, 5-1 and 5-3.
		/// </summary>
		private int CountInCrossings(Vertex first, Vertex second, int[] order)
		{
			Edge firstEdge = first.FirstInEdge;
			Edge secondEdge = second.FirstInEdge;
			int passed = 0;
			int crossings = 0;
			while (firstEdge != null && secondEdge != null)
			{
				bool firstBefore = true;
				if (this.layerIndices[firstEdge.Source.Index] < 0)
				{
					Edge firstPartner = firstEdge.NextOutEdge == null ? firstEdge.PrevOutEdge : firstEdge.NextOutEdge;
					Vertex firstOpposite = firstPartner.Target;
					if (firstOpposite == second)
					{
						firstEdge = firstEdge.NextInEdge;
						continue;
					}
					bool firstLeft = order[firstOpposite.Index] < order[first.Index];
					if (this.layerIndices[secondEdge.Source.Index] < 0)
					{
						Edge secondPartner = secondEdge.NextOutEdge == null ? secondEdge.PrevOutEdge : secondEdge.NextOutEdge;
						Vertex secondOpposite = secondPartner.Target;
						if (secondOpposite == first)
						{
							secondEdge = secondEdge.NextInEdge;
							continue;
						}
						bool secondLeft = order[secondOpposite.Index] < order[second.Index];
						if (secondLeft == firstLeft)
						{
							int distance = order[firstOpposite.Index] - order[secondOpposite.Index];
							if (distance == 0)
							{
								int firstIndex = firstPartner.Index;
								int secondIndex = secondPartner.Index;
								sbyte firstSide = this.targetSides[firstIndex];
								sbyte secondSide = this.targetSides[secondIndex];
								if (firstSide != UnsetMark && secondSide != UnsetMark)
								{
									if (firstSide < secondSide)
									{
										firstBefore = false;
									}
									else if (firstSide == secondSide)
									{
										int firstOrder = this.targetOrders[firstIndex];
										int secondOrder = this.targetOrders[secondIndex];
										if (firstOrder != 0 && secondOrder != 0 && firstOrder < secondOrder)
										{
											firstBefore = false;
										}
									}
								}
							}
							else
							{
								firstBefore = distance > 0;
							}
						}
						else
						{
							firstBefore = firstLeft;
						}
					}
					else
					{
						firstBefore = firstLeft;
					}
				}
				else if (this.layerIndices[secondEdge.Source.Index] < 0)
				{
					Vertex secondOpposite = secondEdge.NextOutEdge == null ? secondEdge.PrevOutEdge.Target : secondEdge.NextOutEdge.Target;
					if (secondOpposite == first)
					{
						secondEdge = secondEdge.NextInEdge;
						continue;
					}
					firstBefore = order[secondOpposite.Index] >= order[first.Index];
				}
				else
				{
					int firstSource = order[firstEdge.Source.Index];
					int secondSource = order[secondEdge.Source.Index];
					if (firstSource == secondSource)
					{
						int firstIndex = firstEdge.Index;
						int secondIndex = secondEdge.Index;
						sbyte firstSide = this.sourceSides[firstIndex];
						sbyte secondSide = this.sourceSides[secondIndex];
						if (firstSide != UnsetMark && secondSide != UnsetMark)
						{
							if (firstSide > secondSide)
							{
								firstBefore = false;
							}
							else if (firstSide == secondSide)
							{
								int firstOrder = this.sourceOrders[firstIndex];
								int secondOrder = this.sourceOrders[secondIndex];
								if (firstOrder != 0 && secondOrder != 0 && firstOrder > secondOrder)
								{
									firstBefore = false;
								}
							}
						}
					}
					else
					{
						firstBefore = firstSource < secondSource;
					}
				}
				if (firstBefore)
				{
					crossings += passed;
					firstEdge = firstEdge.NextInEdge;
				}
				else
				{
					passed++;
					secondEdge = secondEdge.NextInEdge;
				}
			}
			if (passed > 0)
			{
				for (; firstEdge != null; firstEdge = firstEdge.NextInEdge)
				{
					if (this.layerIndices[firstEdge.Source.Index] < 0)
					{
						Vertex opposite = firstEdge.NextOutEdge == null ? firstEdge.PrevOutEdge.Target : firstEdge.NextOutEdge.Target;
						if (opposite != second)
						{
							crossings += passed;
						}
					}
					else
					{
						crossings += passed;
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Splits each layer into incremental and fixed nodes by the flag, storing per-layer arrays
		/// only for layers holding an incremental node, and records the first and last such layer
		/// and the total. Each incremental node is moved to the front of the graph, which
		/// IsIncremental depends on. Both outcomes return true; with no flagged node the
		/// incremental fields are reset.
		/// </summary>
		private bool CollectIncrementalNodes(LayoutGraph graph, ILayerCollection layerCollection, ITypedAccessor incrementalFlags)
		{
			Vertex[][] incremental = new Vertex[layerCollection.GetLayerCount()][];
			Vertex[][] fixedInLayers = new Vertex[layerCollection.GetLayerCount()][];
			int first = int.MaxValue;
			int last = 0;
			int count = 0;
			IObjectList incrementalList = new ObjectList(120);
			IObjectList fixedList = new ObjectList(120);
			for (int layer = 0; layer < layerCollection.GetLayerCount(); layer++)
			{
				incrementalList.Clear();
				fixedList.Clear();
				for (ChainLink cell = layerCollection.GetLayer(layer).List.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					if (incrementalFlags.GetBoolValue(node))
					{
						incrementalList.Add(node);
						graph.MoveNodeToFront(node);
					}
					else
					{
						fixedList.Add(node);
					}
				}
				if (incrementalList.Count > 0)
				{
					if (fixedList.Count > 0)
					{
						// Fixed nodes are kept only for layers that also hold incremental nodes,
						// the only layers PlaceIncrementalNodes visits.
						fixedInLayers[layer] = (Vertex[])fixedList.CopyToTypedArray(new Vertex[fixedList.Count]);
					}
					if (layer < first)
					{
						first = layer;
					}
					last = layer;
					Vertex[] nodes = (Vertex[])incrementalList.CopyToTypedArray(new Vertex[incrementalList.Count]);
					incremental[layer] = nodes;
					count += nodes.Length;
				}
			}
			if (count > 0)
			{
				this.incrementalNodes = incremental;
				this.incrementalNodeCount = count;
				this.firstIncrementalLayer = first;
				this.lastIncrementalLayer = last;
				this.fixedNodes = fixedInLayers;
				return true;
			}
			this.incrementalNodeCount = 0;
			this.incrementalNodes = null;
			this.fixedNodes = null;
			return true;
		}

		/// <summary>
		/// True for the first incrementalNodeCount indices; this holds only after
		/// CollectIncrementalNodes moved the incremental nodes to the front, and it is always false
		/// when the count is 0.
		/// </summary>
		private bool IsIncremental(Vertex node) => node.Index < this.incrementalNodeCount;

		/// <summary>
		/// True when either end of the edge is incremental.
		/// </summary>
		private bool IsIncrementalEdge(Edge edge)
		{
			if (edge.Source.Index >= this.incrementalNodeCount)
			{
				return edge.Target.Index < this.incrementalNodeCount;
			}
			return true;
		}

		/// <summary>
		/// Orders every layer of layerCollection in place. It reads the grouping, constraint and
		/// incremental providers, builds layer lists, positions and proxy nodes, seeds an order and
		/// sweeps, and runs restart rounds until rounds, time or zero crossings stop it. It
		/// restores the best order and optionally transposes; the finally block then re-applies
		/// constraint or lane order, removes proxies and clears the per-run fields before the order
		/// is written back.
		/// </summary>
		public virtual void Sequence(LayoutGraph graph, ILayerCollection layerCollection, App.Grid.Layout.INodeLookup nodeLookup, App.Grid.Layout.IGraphEditor graphEditor)
		{
			this.swimLaneLayouter = (SwimLaneLayouter)graph.GetDataProvider(HierarchicLayouter.GroupingSupportDpKey).GetValue(graph);
			this.pathFinder = (IPathFinder)graph.GetDataProvider(HierarchicLayouter.ConstraintSupportDpKey).GetValue(graph);
			int rounds = this.randomizationRounds;
			// Constraint runs allow at most 50 restart rounds.
			if (this.pathFinder != null)
			{
				rounds = Math.Min(this.randomizationRounds, 50);
			}
			ITypedAccessor incrementalFlags = graph.GetDataProvider(HierarchicLayouter.IncrementalNodesDpKey);
			bool incrementalMode = incrementalFlags != null && this.CollectIncrementalNodes(graph, layerCollection, incrementalFlags);
			// With incremental flags present but no node flagged, nothing may move, so the layer
			// order is left untouched.
			if (incrementalMode && this.incrementalNodeCount == 0)
			{
				return;
			}
			this.layers = new ObjectLinkedList[layerCollection.GetLayerCount()];
			int maxDegree = 0;
			IObjectList proxyNodes = new ObjectList();
			int sameLayerEdgeCount = 0;
			// Same-layer edges are counted first so the index arrays have room for the proxy nodes
			// created below.
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				sameLayerEdgeCount += nodeLookup.GetNodeInfo(cursor.Node).CountSameLayerEdges();
			}
			// Sized for the current nodes plus one slot per proxy; the per-node sum is halved,
			// matching the single proxy created per same-layer edge.
			this.layerIndices = new int[graph.NodeTally + sameLayerEdgeCount / 2];
			this.positions = new int[graph.NodeTally + sameLayerEdgeCount / 2];
			for (int layer = 0; layer < layerCollection.GetLayerCount(); layer++)
			{
				this.layers[layer] = new ObjectLinkedList();
				int position = 0;
				for (ChainLink cell = layerCollection.GetLayer(layer).List.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					INodeDescriptor descriptor = nodeLookup.GetNodeInfo(node);
					if (descriptor.CountSameLayerEdges() > 0)
					{
						for (ChainLink edgeCell = descriptor.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
						{
							Edge edge = (Edge)edgeCell.Info;
							IEdgeDescriptor edgeDescriptor = nodeLookup.GetEdgeInfo(edge);
							// Only the source end of a same-layer edge creates its proxy, so each
							// such edge gets exactly one.
							if (edge.Source == node)
							{
								Vertex proxy = graph.CreateNode();
								proxyNodes.Add(proxy);
								// An upper same-layer edge becomes proxy -> node and proxy ->
								// target, a proxy with two out-edges; otherwise node -> proxy and
								// target -> proxy, a proxy with two in-edges. The crossing and
								// weight code finds the partner edge beside the one it holds in
								// these two-edge lists.
								if (edgeDescriptor.UpperSameLayerEdge)
								{
									graphEditor.CreateSameLayerEdge(proxy, node, edge, false, true);
									graphEditor.CreateEdge(proxy, edge.Target, edge, false, true);
									maxDegree = Math.Max(maxDegree, edge.Target.InDegree);
								}
								else
								{
									graphEditor.CreateEdge(node, proxy, edge, true, false);
									graphEditor.CreateSameLayerEdge(edge.Target, proxy, edge, true, false);
									maxDegree = Math.Max(maxDegree, edge.Target.OutDegree);
								}
								maxDegree = Math.Max(2, maxDegree);
								// Proxies get position -1 and layer -(layer + 1) and are never
								// added to a layer list, so sweeps never move them.
								this.positions[proxy.Index] = -1;
								this.layerIndices[proxy.Index] = -(layer + 1);
							}
						}
					}
					maxDegree = Math.Max(maxDegree, Math.Max(node.InDegree, node.OutDegree));
					this.layers[layer].AddLast(node);
					this.positions[node.Index] = position;
					this.layerIndices[node.Index] = layer;
					position++;
				}
			}
			this.upperOpenEdges = new ObjectLinkedList();
			this.lowerOpenEdges = new ObjectLinkedList();
			this.upperSameLayerEdges = new ObjectLinkedList();
			this.lowerSameLayerEdges = new ObjectLinkedList();
			this.nodeBuffer = new Vertex[graph.NodeCount];
			this.nodeValues = new float[graph.NodeCount];
			this.edgeCells = new ChainLink[graph.EdgeTally];
			ObjectLinkedList cellSource = new ObjectLinkedList();
			// Builds one cell per edge index, each created through a scratch list and popped off
			// again with Info null, which the crossing counter reads as not open.
			for (int edgeIndex = graph.EdgeTally - 1; edgeIndex >= 0; edgeIndex--)
			{
				this.edgeCells[edgeIndex] = cellSource.AddFirst(null);
				cellSource.PopFirst();
			}
			// Sized to the largest degree seen plus 2, including the neighbours of each proxy, for
			// GetMedian's per-edge values.
			this.edgeValueBuffer = new float[maxDegree + 2];
			this.nodeValueComparer = new FloatValueComparer(this.nodeValues);
			// With a constraint path finder, node offsets and widths are collected and every layer
			// is sorted by the constraint comparer first; otherwise, if AssignSwimLanes finds
			// lanes, every layer is sorted by lane.
			if (this.pathFinder != null)
			{
				this.constraintWidths = new int[graph.NodeCount];
				this.constraintOffsets = new int[graph.NodeCount];
				this.pathFinder.SetVisible(graph, nodeLookup, true);
				this.pathFinder.Collect(graph, this.constraintOffsets, this.constraintWidths);
				this.constraintComparer = this.pathFinder.GetComparer(graph, this.layers, this.positions);
				for (int layer = 0; layer < this.layers.Length; layer++)
				{
					this.SortLayer(this.layers[layer], this.positions, this.constraintComparer);
				}
			}
			else if (this.AssignSwimLanes(graph, this.layers, nodeLookup))
			{
				this.LaneComparer = new EdgeComparers.SourceOrderComparer(this.SwimLaneIndex);
				for (int layer = 0; layer < this.layers.Length; layer++)
				{
					this.SortLayer(this.layers[layer], this.positions, this.LaneComparer);
				}
			}
			// The helpers reach the graph through currentGraph; everything from here runs inside
			// try so the finally block removes the proxies and clears the shared fields even when
			// a step throws.
			this.currentGraph = graph;
			try
			{
				EdgeComparers edgeComparers = this.CreateEdgeComparers(graph, layerCollection, nodeLookup, this.positions, this.layerIndices);
				this.sourceComparer = edgeComparers.CreateSourceOrder(false);
				this.reverseSourceComparer = edgeComparers.CreateSourceOrder(true);
				this.reverseTargetComparer = edgeComparers.CreateTargetOrder(true);
				this.targetComparer = edgeComparers.CreateTargetOrder(false);
				this.crossingInComparer = this.sourceComparer;
				this.crossingOutComparer = this.reverseSourceComparer;
				// The deadline is fixed once here; the first sweep always runs, the restart rounds
				// only while the clock is before it.
				long deadline = UtilityHelpers.GetUnixTimeMilliseconds() + this.GetMaximalDuration();
				RandomSampler sampler = new RandomSampler(666L);
				// Seeds the order with a depth-first walk from the first node of the first
				// non-empty layer, without shuffling.
				this.OptimizeEdgeOrder(graph, this.layers, this.positions, null);
				this.swimLaneLayouter.ApplyLayerOrder(this.layers, this.positions, true);
				int[] bestPositions = new int[this.positions.Length];
				// bestPositions holds the positions with the fewest crossings so far; Sweep
				// returns the best count of its own run and leaves an order with that count in
				// place.
				int bestCrossings = this.Sweep(sampler);
				this.CopyPositions(this.positions, bestPositions);
				if (UtilityHelpers.GetUnixTimeMilliseconds() < deadline && bestCrossings > 0)
				{
					for (int round = 0; round < rounds; round++)
					{
						if (bestCrossings <= 0 || UtilityHelpers.GetUnixTimeMilliseconds() >= deadline)
						{
							break;
						}
						// Rounds alternate in pairs: rounds 0 and 1 of every four restart the
						// depth-first seeding from a random node with shuffled edges, rounds 2 and
						// 3 give every layer random sort keys instead.
						if ((round & 3) < 2)
						{
							this.OptimizeEdgeOrder(graph, this.layers, this.positions, sampler);
						}
						else
						{
							for (int layer = 0; layer < this.layers.Length; layer++)
							{
								if (this.incrementalNodeCount == 0)
								{
									if (this.SwimLaneIndex == null && this.pathFinder == null)
									{
										// The key fill runs once per layer here, so each layer is
										// sorted with fresh keys; in the plain case they are
										// uniform random values.
										for (int i = 0; i < this.nodeValues.Length; i++)
										{
											this.nodeValues[i] = sampler.NextFloat();
										}
									}
									else if (this.SwimLaneIndex != null)
									{
										for (int i = 0; i < this.nodeValues.Length; i++)
										{
											int lane = this.SwimLaneIndex[i];
											if (lane < 0)
											{
												// Nodes without a lane spread over the whole lane
												// range, (limit + 1) * 2 wide, while lane nodes get
												// a random fraction on top of 2 * (lane + 1), so
												// lane 1 starts at 4 and lane 2 at 6.
												this.nodeValues[i] = sampler.NextFloat() * (this.LayerLaneLimit[layer] + 1) * 2f;
											}
											else
											{
												this.nodeValues[i] = sampler.NextFloat() + (lane + 1) * 2;
											}
										}
									}
									else
									{
										for (int i = 0; i < this.nodeValues.Length; i++)
										{
											// With constraints each random key is scaled into the
											// node's own width and shifted by its offset from the
											// path finder.
											this.nodeValues[i] = sampler.NextFloat() * this.constraintWidths[i] + this.constraintOffsets[i];
										}
									}
									this.SortLayer(this.layers[layer], this.positions, this.nodeValueComparer);
								}
								else
								{
									// Incremental mode: fixed nodes get evenly spaced keys step *
									// rank in list order and incremental nodes random ones, so
									// only incremental nodes move among fixed ones that keep their
									// relative order. Example: a layer of 4 with 1 incremental
									// node gives step 1 / 4 and fixed keys 0.25, 0.5, 0.75.
									int rank = 0;
									if (this.incrementalNodes[layer] != null && this.incrementalNodes[layer].Length > 0)
									{
										float step = 1f / (1 + this.layers[layer].Count - this.incrementalNodes[layer].Length);
										for (ChainLink cell = this.layers[layer].FirstCell; cell != null; cell = cell.GetPrevious())
										{
											int index = ((Vertex)cell.Info).Index;
											if (index < this.incrementalNodeCount)
											{
												this.nodeValues[index] = sampler.NextFloat();
											}
											else
											{
												this.nodeValues[index] = step * ++rank;
											}
										}
										this.SortLayer(this.layers[layer], this.positions, this.nodeValueComparer);
										// With lanes, a lane sort follows and puts the layer back
										// into lane blocks.
										if (this.SwimLaneIndex != null)
										{
											this.SortLayer(this.layers[layer], this.positions, this.LaneComparer);
										}
									}
								}
							}
							// In incremental mode with constraints, the constraint comparer is
							// rebuilt from the new positions and the layers holding incremental
							// nodes are re-sorted by it.
							if (this.incrementalNodeCount != 0 && this.pathFinder != null)
							{
								this.constraintComparer = this.pathFinder.GetComparer(graph, this.layers, this.positions);
								for (int layer = 0; layer < this.layers.Length; layer++)
								{
									if (this.incrementalNodes[layer] != null && this.incrementalNodes[layer].Length > 0)
									{
										this.SortLayer(this.layers[layer], this.positions, this.constraintComparer);
									}
								}
							}
						}
						// Each round ends with a full Sweep; only a strictly lower count replaces
						// the saved best.
						this.swimLaneLayouter.ApplyLayerOrder(this.layers, this.positions, true);
						int crossings = this.Sweep(sampler);
						if (crossings < bestCrossings)
						{
							this.CopyPositions(this.positions, bestPositions);
							bestCrossings = crossings;
						}
					}
					// Puts back the best order found, which may be the one from before any
					// restart.
					this.RestorePositions(bestPositions);
				}
				// Transposition is skipped whenever the lane layouter is active, as in the sweeps.
				if (this.transpositionEnabled && !this.swimLaneLayouter.Active)
				{
					this.Transpose(this.positions);
				}
			}
			finally
			{
				// Runs even when a sweep throws, for instance on abort: constraint or lane order
				// is re-applied to the final positions, proxy nodes are removed and the per-run
				// fields are nulled.
				if (this.pathFinder != null)
				{
					this.constraintComparer = this.pathFinder.GetComparer(graph, this.layers, this.positions);
					for (int layer = 0; layer < this.layers.Length; layer++)
					{
						this.SortLayer(this.layers[layer], this.positions, this.constraintComparer);
					}
					this.pathFinder.SetEnabled(graph, nodeLookup, false);
				}
				else if (this.LaneComparer != null)
				{
					for (int layer = 0; layer < this.layers.Length; layer++)
					{
						this.SortLayer(this.layers[layer], this.positions, this.LaneComparer);
					}
				}
				for (int i = 0; i < proxyNodes.Count; i++)
				{
					graph.RemoveNode((Vertex)proxyNodes.GetElementAt(i));
				}
				this.currentGraph = null;
				this.positions = null;
				this.upperSameLayerEdges = null;
				this.lowerSameLayerEdges = null;
				this.upperOpenEdges = null;
				this.lowerOpenEdges = null;
				this.nodeValues = null;
				this.edgeCells = null;
				this.edgeValueBuffer = null;
				this.nodeBuffer = null;
				this.sourceSides = null;
				this.targetSides = null;
				this.nodeValueComparer = null;
				this.sourceOrders = null;
				this.targetOrders = null;
				this.sourceComparer = null;
				this.reverseSourceComparer = null;
				this.reverseTargetComparer = null;
				this.targetComparer = null;
				this.crossingInComparer = null;
				this.crossingOutComparer = null;
				this.LaneComparer = null;
				this.SwimLaneIndex = null;
			}
			// Writes each layer's final order back to layerCollection and lets the lane layouter
			// compute layer coordinates; layers is cleared afterwards.
			if (this.layers != null)
			{
				for (int layer = 0; layer < layerCollection.GetLayerCount(); layer++)
				{
					layerCollection.GetLayer(layer).ReorderTo(this.layers[layer]);
				}
				this.swimLaneLayouter.ApplyLayerCoordinates(layerCollection);
			}
			this.layers = null;
		}

		/// <summary>
		/// Collects lane indices from the node descriptors into an array indexed by node, -1 for
		/// nodes without a lane. Lanes are used only if some node has one and the highest index is
		/// above 0; then every layer's limit is set to that highest index and an active lane
		/// layouter computes its edge order. Otherwise the lane fields are nulled and false is
		/// returned.
		/// </summary>
		internal virtual bool AssignSwimLanes(Graph2 graph, ObjectLinkedList[] layerLists, App.Grid.Layout.INodeLookup nodeLookup)
		{
			int[] lanes = new int[graph.NodeTally];
			for (int i = 0; i < lanes.Length; i++)
			{
				lanes[i] = -1;
			}
			int laneNodeCount = 0;
			int maxLane = -1;
			for (int layer = 0; layer < layerLists.Length; layer++)
			{
				ObjectLinkedList list = layerLists[layer];
				for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					SwimlaneLane lane = nodeLookup.GetNodeInfo(node).SwimLaneDescriptor;
					if (lane != null)
					{
						laneNodeCount++;
						int laneIndex = lane.ComputedLaneIndex;
						lanes[node.Index] = laneIndex;
						maxLane = Math.Max(maxLane, laneIndex);
					}
				}
			}
			if (laneNodeCount > 0 && maxLane > 0)
			{
				this.SwimLaneIndex = lanes;
				this.LayerLaneLimit = new int[layerLists.Length];
				for (int i = 0; i < this.LayerLaneLimit.Length; i++)
				{
					this.LayerLaneLimit[i] = maxLane;
				}
				if (this.swimLaneLayouter != null && this.swimLaneLayouter.Active)
				{
					this.swimLaneLayouter.ComputeEdgeOrder(layerLists, lanes, this.LayerLaneLimit);
				}
				return true;
			}
			this.SwimLaneIndex = null;
			this.LayerLaneLimit = null;
			return false;
		}

		/// <summary>
		/// Seeds an order by an undirected depth-first walk through LayerChangeTracker. Without a
		/// sampler the walk starts at the first node of the first non-empty layer; with one, a
		/// random node is chosen, edge lists are shuffled and order is zeroed first. Edge lists are
		/// sorted by the side-mark comparers before the walk. Afterwards the constraint or lane
		/// comparer sorts each layer, or plain positions follow list order.
		/// </summary>
		internal virtual void OptimizeEdgeOrder(Graph2 graph, ObjectLinkedList[] layerLists, int[] order, RandomSampler sampler)
		{
			Vertex start = null;
			ChainLink[] cells = new ChainLink[graph.NodeTally];
			int[] layerNumbers = new int[graph.NodeTally];
			for (int layer = 0; layer < layerLists.Length; layer++)
			{
				ObjectLinkedList list = layerLists[layer];
				if (start == null)
				{
					start = (Vertex)list.First;
				}
				for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					cells[node.Index] = cell;
					layerNumbers[node.Index] = layer + 1;
				}
			}
			if (sampler != null)
			{
				// Counts skip down while walking the node cursor; the node where it reaches 0
				// becomes the start.
				int skip = sampler.NextInt(graph.NodeTally);
				for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance(), skip--)
				{
					if (skip == 0)
					{
						start = cursor.Node;
						break;
					}
				}
				this.RandomizeEdgeOrder(graph, sampler);
				// Every branch after the walk rewrites the positions of all listed nodes.
				ArraySorter.Fill(order, 0);
			}
			graph.SortNodesAndEdges(new EdgeComparers.UnsetNegatedComparer(this.targetSides), new EdgeComparers.UnsetNegatedComparer(this.sourceSides));
			DepthFirstVisitor visitor = new LayerChangeTracker(this, cells, layerNumbers, layerLists);
			visitor.DirectedMode = false;
			visitor.LookFurtherMode = true;
			// Undirected DFS moves each visited incremental node (every node when none is
			// incremental) to the end of its layer, so those nodes end up in traversal order;
			// fixed nodes keep their places.
			visitor.RunFrom(graph, start);
			if (this.pathFinder != null)
			{
				this.constraintComparer = this.pathFinder.GetComparer(graph, layerLists, order);
				for (int layer = 0; layer < layerLists.Length; layer++)
				{
					this.SortLayer(layerLists[layer], order, this.constraintComparer);
				}
				return;
			}
			if (this.LaneComparer != null)
			{
				for (int layer = 0; layer < layerLists.Length; layer++)
				{
					this.SortLayer(layerLists[layer], order, this.LaneComparer);
				}
				return;
			}
			// Plain case: positions follow the list order the walk produced.
			for (int layer = 0; layer < layerLists.Length; layer++)
			{
				this.AssignPositions(layerLists[layer], order);
			}
		}

		/// <summary>
		/// Repeats single sweeps in alternating direction, starting from a random one, and stops
		/// after 2 sweeps worse than the best, 6 that only match it, or a count of 0. The best
		/// sweep's positions are saved and put back if the last sweep ended worse. Checks for abort
		/// once on entry and returns the best count.
		/// </summary>
		private int Sweep(RandomSampler sampler)
		{
			AlgorithmAbortedException.ThrowIfAborted();
			bool improved = false;
			int best = int.MaxValue;
			int crossings = int.MaxValue;
			int[] bestOrder = new int[this.positions.Length];
			bool fromTop = sampler.NextBoolean();
			int stalls = 0;
			int worse = 0;
			while (worse < 2 && stalls < 6 && best > 0)
			{
				crossings = this.SweepOnce(fromTop);
				if (crossings < best)
				{
					best = crossings;
					improved = true;
					this.CopyPositions(this.positions, bestOrder);
				}
				else if (crossings > best)
				{
					worse++;
				}
				else
				{
					stalls++;
				}
				fromTop = !fromTop;
			}
			// A last sweep that only tied the best keeps its own order, which has the same count.
			if (improved && crossings > best)
			{
				this.RestorePositions(bestOrder);
			}
			return best;
		}

		/// <summary>
		/// Sorts the in- and out-edge lists of every node in one layer; a null comparer leaves that
		/// side alone.
		/// </summary>
		private void SortLayerEdges(ObjectLinkedList list, IComparer inComparer, IComparer outComparer)
		{
			if (inComparer != null || outComparer != null)
			{
				for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					if (inComparer != null)
					{
						node.SortInEdges(inComparer);
					}
					if (outComparer != null)
					{
						node.SortOutEdges(outComparer);
					}
				}
			}
		}

		/// <summary>
		/// Sorts the edge lists of all nodes through SortNodesAndEdges; with both comparers null
		/// nothing happens.
		/// </summary>
		private void SortGraphEdges(Graph2 graph, IComparer inComparer, IComparer outComparer)
		{
			if (inComparer != null || outComparer != null)
			{
				graph.SortNodesAndEdges(inComparer, outComparer);
			}
		}

		/// <summary>
		/// One pass through the layers, then optional transposition and a full crossing count.
		/// Top-down passes order each layer from the one above, bottom-up passes from the one
		/// below, and the lane layouter is told the reference layer first. In incremental mode only
		/// layers between the first and last incremental layer are processed, through
		/// PlaceIncrementalNodes.
		/// </summary>
		private int SweepOnce(bool fromTop)
		{
			if (this.incrementalNodeCount > 0)
			{
				if (fromTop)
				{
					// Layer 0 has no layer above, so a top-down pass starts at layer 1 at the
					// earliest, with the layer just above the first incremental one as reference.
					this.swimLaneLayouter.UpdateLayer(Math.Max(1, this.firstIncrementalLayer) - 1);
					for (int layer = Math.Max(1, this.firstIncrementalLayer); layer <= this.lastIncrementalLayer; layer++)
					{
						if (this.incrementalNodes[layer] != null)
						{
							this.PlaceIncrementalNodes(true, false, layer, this.layers[layer], this.layers[layer - 1], null, this.nodeValues, this.positions);
						}
					}
				}
				else
				{
					// Bottom-up, the reference is the layer just below the last incremental one,
					// clamped to the last layer, and processing starts one layer above it.
					this.swimLaneLayouter.UpdateLayer(Math.Min(this.layers.Length - 1, this.lastIncrementalLayer + 1));
					for (int layer = Math.Min(this.layers.Length - 1, this.lastIncrementalLayer + 1) - 1; layer >= this.firstIncrementalLayer; layer--)
					{
						if (this.incrementalNodes[layer] != null)
						{
							this.PlaceIncrementalNodes(false, true, layer, this.layers[layer], null, this.layers[layer + 1], this.nodeValues, this.positions);
						}
					}
				}
			}
			else if (fromTop)
			{
				this.swimLaneLayouter.UpdateLayer(0);
				for (int layer = 1; layer < this.layers.Length; layer++)
				{
					this.SweepLayerUpward(this.layers, layer, this.positions);
				}
			}
			else
			{
				this.swimLaneLayouter.UpdateLayer(this.layers.Length - 1);
				for (int layer = this.layers.Length - 2; layer >= 0; layer--)
				{
					this.SweepLayerDownward(this.layers, layer, this.positions);
				}
			}
			// This transposition uses both edge sides on all layers, after the one-sided
			// transposition already done inside each layer step.
			if (this.transpositionEnabled && !this.swimLaneLayouter.Active)
			{
				this.Transpose(this.positions);
			}
			return this.CountCrossings();
		}

		/// <summary>
		/// Places the incremental nodes of one layer among its fixed nodes. Existing nodes first
		/// get even slot keys 0, 2, 4 and odd positions 1, 3, 5, leaving a gap on each side of
		/// every node. Each incremental node gets a target from its neighbours' values, scans the
		/// fixed nodes left to right accumulating the crossing change of moving past each one, and
		/// takes the lowest running balance, ties broken by nearness to the target. Keys are then
		/// adjusted for constraints or lanes and the layer sorted.
		/// </summary>
		private void PlaceIncrementalNodes(bool useUpper, bool useLower, int layer, ObjectLinkedList list, ObjectLinkedList upperList, ObjectLinkedList lowerList, float[] values, int[] order)
		{
			int count = list.Count;
			int span = count * 2;
			float maxValue = 1f;
			int slot = 0;
			for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious(), slot += 2)
			{
				Vertex node = (Vertex)cell.Info;
				order[node.Index] = slot + 1;
				values[node.Index] = slot;
				if (maxValue < values[node.Index])
				{
					maxValue = values[node.Index];
				}
			}
			// Edge lists are sorted so the crossing counts below merge in- and out-edge lists in
			// order.
			if (useLower)
			{
				this.SortLayerEdges(list, null, this.reverseTargetComparer);
			}
			if (useUpper)
			{
				this.SortLayerEdges(list, this.targetComparer, null);
			}
			Vertex[] incremental = this.incrementalNodes[layer];
			Vertex[] fixedInLayer = this.fixedNodes[layer];
			int upperCount = useUpper ? upperList.Count : 0;
			int lowerCount = useLower ? lowerList.Count : 0;
			for (int i = 0; i < incremental.Length; i++)
			{
				Vertex node = incremental[i];
				int index = node.Index;
				int degree = 0;
				float weight = 0f;
				if (useUpper)
				{
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge, degree++)
					{
						weight += this.GetEdgeEndValue(true, edge, count, span, this.positions);
					}
					weight /= upperCount;
				}
				if (useLower)
				{
					float lowerWeight = 0f;
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge, degree++)
					{
						lowerWeight += this.GetEdgeEndValue(false, edge, count, span, this.positions);
					}
					weight += lowerWeight / lowerCount;
				}
				float target;
				// A node without neighbours on the used sides keeps its current position as
				// target.
				if (degree == 0)
				{
					target = this.positions[index];
				}
				else
				{
					weight = weight * span / degree;
					// Example for edges without side or order: upper layer of 4, neighbours at 1
					// and 3, this layer of 3 (span 6): (1 + 3) / 4 * 6 / 2 = 3, plus position /
					// 200 as a small tie-break.
					target = weight + this.positions[index] / 200f;
				}
				int balance = 0;
				int bestBalance = 0;
				int bestSlot = -1;
				if (fixedInLayer != null && fixedInLayer.Length > 0)
				{
					for (int j = 0; j < fixedInLayer.Length; j++)
					{
						Vertex other = fixedInLayer[j];
						// When the path finder connects other to node, the best slot jumps past
						// other without a crossing check; when it connects node to other, the scan
						// stops there.
						if (this.pathFinder != null)
						{
							if (this.pathFinder.IsConnected(node.Graph, other, node))
							{
								bestBalance = balance;
								bestSlot = this.positions[other.Index] + 1;
								continue;
							}
							if (this.pathFinder.IsConnected(node.Graph, node, other))
							{
								break;
							}
						}
						else if (this.SwimLaneIndex != null && this.SwimLaneIndex[index] >= 0 && this.SwimLaneIndex[other.Index] >= 0)
						{
							// Lanes work the same way: a fixed node in a lower lane is passed, one
							// in a higher lane ends the scan, and the same lane falls through to
							// the crossing check.
							if (this.SwimLaneIndex[index] > this.SwimLaneIndex[other.Index])
							{
								bestBalance = balance;
								bestSlot = this.positions[other.Index] + 1;
								continue;
							}
							if (this.SwimLaneIndex[index] < this.SwimLaneIndex[other.Index])
							{
								break;
							}
						}
						// Tries node just before other (candidate) and just after it (candidate +
						// 2) using the odd-even gaps, and the difference of the two crossing
						// counts is what moving past other adds or saves.
						int candidate = this.positions[other.Index] - 1;
						int delta = 0;
						if (useUpper)
						{
							order[index] = candidate;
							this.RestoreEdgeOrder(node, this.targetComparer, null, true);
							delta -= this.CountInCrossings(node, other, this.positions);
							order[index] += 2;
							this.RestoreEdgeOrder(node, this.targetComparer, null, true);
							delta += this.CountInCrossings(other, node, this.positions);
						}
						if (useLower)
						{
							order[index] = candidate;
							this.RestoreEdgeOrder(node, null, this.reverseTargetComparer, true);
							delta -= this.CountOutCrossings(node, other, this.positions);
							order[index] += 2;
							this.RestoreEdgeOrder(node, null, this.reverseTargetComparer, true);
							delta += this.CountOutCrossings(other, node, this.positions);
						}
						// balance is the running crossing change of moving the node past all fixed
						// nodes scanned so far; a new minimum makes candidate, which equals
						// other's slot key, the best, and a tie prefers the candidate closer to
						// target.
						balance += delta;
						if (balance < bestBalance)
						{
							bestSlot = candidate;
							bestBalance = balance;
						}
						else if (balance == bestBalance && Math.Abs(candidate - target) < Math.Abs(bestSlot - target))
						{
							bestSlot = candidate;
						}
					}
					// The key is the chosen fixed node's slot key plus target / span, which sorts
					// the node right after that fixed node and orders several nodes choosing the
					// same gap by target. With bestSlot -1 the node goes before the fixed nodes.
					values[index] = bestSlot + target / span;
				}
				else
				{
					values[index] = target;
				}
				if (maxValue < values[index])
				{
					maxValue = values[index];
				}
			}
			// Constraint mode rescales all keys of the layer by the largest key into each node's
			// width and offset.
			if (this.pathFinder != null)
			{
				for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					int index = ((Vertex)cell.Info).Index;
					values[index] = values[index] / maxValue * this.constraintWidths[index] + this.constraintOffsets[index];
				}
			}
			else if (this.SwimLaneIndex != null)
			{
				// Lane mode shifts lane nodes by (lane + 1) times 3 * layer size, spacing lanes
				// wider than the slot range 0 to 2 * layer size, and stretches laneless nodes
				// across the lane range.
				float laneSpan = list.Count * 3;
				for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					int index = ((Vertex)cell.Info).Index;
					int lane = this.SwimLaneIndex[index];
					if (lane >= 0)
					{
						values[index] = values[index] + (lane + 1) * laneSpan;
					}
					else
					{
						values[index] = values[index] / (span + 1) * (this.LayerLaneLimit[layer] + 1) * laneSpan;
					}
				}
			}
			// An active lane layouter places the layer from these keys itself; otherwise the layer
			// is sorted by key and positions renumbered from 0.
			if (this.swimLaneLayouter.Active)
			{
				this.swimLaneLayouter.ApplyLayerSlice(list, layer, this.nodeValues, this.positions);
			}
			else
			{
				this.SortLayer(list, this.positions, this.nodeValueComparer);
			}
			// Finishes with one-sided transposition against the reference layer.
			if (this.transpositionEnabled && !this.swimLaneLayouter.Active)
			{
				if (useUpper)
				{
					this.TransposeLayer(layer, list, true, false, this.positions);
				}
				if (useLower)
				{
					this.TransposeLayer(layer, list, false, true, this.positions);
				}
			}
		}

		/// <summary>
		/// Top-down step for one layer: each node's key is the barycenter or median of its in-edge
		/// neighbours above, plus order / (upperCount * 200) so ties keep the current order; then
		/// lane or constraint adjustments and a sort. Example: two nodes with barycenter 3 at
		/// positions 0 and 1 under a layer of 5 get 3.0 and 3.001. With transposition on, the layer
		/// is transposed on in-edges and the upper layer's out-edges re-sorted.
		/// </summary>
		internal virtual void SweepLayerUpward(ObjectLinkedList[] layerLists, int layer, int[] order)
		{
			ObjectLinkedList upper = layerLists[layer - 1];
			ObjectLinkedList current = layerLists[layer];
			int upperCount = upper.Count;
			int currentCount = current.Count;
			float maxValue = 1f;
			for (ChainLink cell = current.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Vertex node = (Vertex)cell.Info;
				int index = node.Index;
				switch ((PlacementMode)this.weightHeuristic)
				{
					case PlacementMode.Disabled:
						this.nodeValues[index] = this.GetBarycenter(node, currentCount, false, upperCount, order);
						break;
					case PlacementMode.Enabled:
						this.nodeValues[index] = this.GetMedian(node, currentCount, false, upperCount, order);
						break;
				}
				this.nodeValues[index] += (float)order[index] / (float)(upperCount * 200);
				// Lane nodes are lifted by (lane + 1) * (upperCount + 1) * 2, spacing lanes apart;
				// laneless nodes are scaled by 2 * (limit + 1) to spread over the lanes.
				if (this.SwimLaneIndex != null)
				{
					int lane = this.SwimLaneIndex[index];
					if (lane < 0)
					{
						this.nodeValues[index] = 2f * this.nodeValues[index] * (this.LayerLaneLimit[layer] + 1);
					}
					else
					{
						this.nodeValues[index] += (lane + 1) * ((upperCount + 1) * 2);
					}
				}
				if (maxValue < this.nodeValues[index])
				{
					maxValue = this.nodeValues[index];
				}
			}
			// Constraint mode rescales keys by the layer maximum into each node's width and
			// offset, as in PlaceIncrementalNodes.
			if (this.pathFinder != null)
			{
				for (ChainLink cell = current.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					int index = ((Vertex)cell.Info).Index;
					this.nodeValues[index] = this.nodeValues[index] / maxValue * this.constraintWidths[index] + this.constraintOffsets[index];
				}
			}
			if (this.swimLaneLayouter.Active)
			{
				this.swimLaneLayouter.ApplyLayerSlice(current, layer, this.nodeValues, order);
			}
			else
			{
				this.SortLayer(current, order, this.nodeValueComparer);
			}
			// Edge lists are sorted before transposing because the crossing counts merge them in
			// order; afterwards the upper layer's out-edges are re-sorted against the new
			// positions.
			if (this.transpositionEnabled && !this.swimLaneLayouter.Active)
			{
				this.SortLayerEdges(current, this.targetComparer, null);
				this.TransposeLayer(layer, current, true, false, order);
				this.SortLayerEdges(upper, null, this.reverseSourceComparer);
			}
		}

		/// <summary>
		/// Bottom-up mirror of SweepLayerUpward: keys come from out-edge neighbours in the layer
		/// below, the layer is transposed on out-edges, and the lower layer's in-edges are
		/// re-sorted.
		/// </summary>
		internal virtual void SweepLayerDownward(ObjectLinkedList[] layerLists, int layer, int[] order)
		{
			ObjectLinkedList lower = layerLists[layer + 1];
			ObjectLinkedList current = layerLists[layer];
			int lowerCount = lower.Count;
			int currentCount = current.Count;
			float maxValue = 1f;
			for (ChainLink cell = current.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Vertex node = (Vertex)cell.Info;
				int index = node.Index;
				switch ((PlacementMode)this.weightHeuristic)
				{
					case PlacementMode.Disabled:
						this.nodeValues[index] = this.GetBarycenter(node, currentCount, true, lowerCount, order);
						break;
					case PlacementMode.Enabled:
						this.nodeValues[index] = this.GetMedian(node, currentCount, true, lowerCount, order);
						break;
				}
				this.nodeValues[index] += (float)order[index] / (float)(lowerCount * 200);
				if (this.SwimLaneIndex != null)
				{
					int lane = this.SwimLaneIndex[index];
					if (lane < 0)
					{
						this.nodeValues[index] = 2f * this.nodeValues[index] * (this.LayerLaneLimit[layer] + 1);
					}
					else
					{
						this.nodeValues[index] += (lane + 1) * ((lowerCount + 1) * 2);
					}
				}
				if (maxValue < this.nodeValues[index])
				{
					maxValue = this.nodeValues[index];
				}
			}
			if (this.pathFinder != null)
			{
				for (ChainLink cell = current.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					int index = ((Vertex)cell.Info).Index;
					this.nodeValues[index] = this.nodeValues[index] / maxValue * this.constraintWidths[index] + this.constraintOffsets[index];
				}
			}
			if (this.swimLaneLayouter.Active)
			{
				this.swimLaneLayouter.ApplyLayerSlice(current, layer, this.nodeValues, order);
			}
			else
			{
				this.SortLayer(current, order, this.nodeValueComparer);
			}
			if (this.transpositionEnabled && !this.swimLaneLayouter.Active)
			{
				this.SortLayerEdges(current, null, this.reverseSourceComparer);
				this.TransposeLayer(layer, current, false, true, order);
				this.SortLayerEdges(lower, this.sourceComparer, null);
			}
		}

		/// <summary>
		/// Value of one neighbour end for barycenter, median and target keys. An ordinary neighbour
		/// gives its position, shifted by 0.3 per side mark and 0.01 per unit of edge order. A
		/// proxy neighbour gives the position of the opposite same-layer node rescaled from
		/// layerSize to otherLayerSize, with the side and order shifts mirrored. atSource selects
		/// the source end of an in-edge, otherwise the target end of an out-edge.
		/// </summary>
		private float GetEdgeEndValue(bool atSource, Edge edge, int layerSize, int otherLayerSize, int[] order)
		{
			float value;
			if (atSource)
			{
				int sourceIndex = edge.Source.Index;
				if (this.layerIndices[sourceIndex] < 0)
				{
					Edge partner = edge.NextOutEdge == null ? edge.PrevOutEdge : edge.NextOutEdge;
					Vertex opposite = partner.Target;
					// Rescaling example: position 2 in a layer of 5 against a size of 9 gives 8 *
					// 2 / 4 = 4.
					value = (float)((otherLayerSize - 1) * order[opposite.Index]) / (float)(layerSize - 1);
					if (this.targetSides != null)
					{
						int partnerIndex = partner.Index;
						switch (this.targetSides[partnerIndex])
						{
							case DownwardMark:
								value += 0.3f;
								break;
							case UpwardMark:
								value -= 0.3f;
								break;
						}
						value -= this.targetOrders[partnerIndex] * 0.01f;
					}
				}
				else
				{
					value = order[sourceIndex];
					if (this.sourceSides != null)
					{
						int edgeIndex = edge.Index;
						switch (this.sourceSides[edgeIndex])
						{
							case DownwardMark:
								value -= 0.3f;
								break;
							case UpwardMark:
								value += 0.3f;
								break;
						}
						value += this.sourceOrders[edgeIndex] * 0.01f;
					}
				}
			}
			else
			{
				int targetIndex = edge.Target.Index;
				if (this.layerIndices[targetIndex] < 0)
				{
					Edge partner = edge.NextInEdge == null ? edge.PrevInEdge : edge.NextInEdge;
					Vertex opposite = partner.Source;
					value = (float)((otherLayerSize - 1) * order[opposite.Index]) / (float)(layerSize - 1);
					if (this.sourceSides != null)
					{
						int partnerIndex = partner.Index;
						switch (this.sourceSides[partnerIndex])
						{
							case DownwardMark:
								value += 0.3f;
								break;
							case UpwardMark:
								value -= 0.3f;
								break;
						}
						value -= this.sourceOrders[partnerIndex] * 0.01f;
					}
				}
				else
				{
					value = order[targetIndex];
					if (this.targetSides != null)
					{
						int edgeIndex = edge.Index;
						switch (this.targetSides[edgeIndex])
						{
							case DownwardMark:
								value -= 0.3f;
								break;
							case UpwardMark:
								value += 0.3f;
								break;
						}
						value += this.targetOrders[edgeIndex] * 0.01f;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Median of the neighbour values through out-edges (fromLower) or in-edges. Odd counts
		/// take the middle value and two values their mean. Larger even counts interpolate between
		/// the two middle values, weighted toward the more tightly packed half: 0, 1, 4, 10 give
		/// left spread 1, right spread 6 and (1 * 6 + 4 * 1) / 7 ≈ 1.43. A node without edges falls
		/// back to its own position, scaled as in GetBarycenter.
		/// </summary>
		private float GetMedian(Vertex node, int layerSize, bool fromLower, int otherLayerSize, int[] order)
		{
			int count = 0;
			if (fromLower)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge, count++)
				{
					this.edgeValueBuffer[count] = this.GetEdgeEndValue(false, edge, layerSize, otherLayerSize, order);
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge, count++)
				{
					this.edgeValueBuffer[count] = this.GetEdgeEndValue(true, edge, layerSize, otherLayerSize, order);
				}
			}
			if (count == 0)
			{
				int position = order[node.Index];
				if (position == 0)
				{
					return -1f;
				}
				if (position >= layerSize - 1)
				{
					return otherLayerSize;
				}
				return (float)((otherLayerSize - 1) * order[node.Index]) / (float)(layerSize - 1);
			}
			// Only the first count entries are sorted; the rest of the buffer holds values from
			// earlier nodes.
			ArraySorter.Sort(this.edgeValueBuffer, 0, count, null);
			int middle = count >> 1;
			if (count % 2 == 1)
			{
				return this.edgeValueBuffer[middle];
			}
			if (count == 2)
			{
				return (this.edgeValueBuffer[0] + this.edgeValueBuffer[1]) * 0.5f;
			}
			// When both halves have zero spread the weights would be 0 / 0, so the plain mean of
			// the middle values is used.
			float left = this.edgeValueBuffer[middle - 1] - this.edgeValueBuffer[0];
			float right = this.edgeValueBuffer[count - 1] - this.edgeValueBuffer[middle];
			if (left == 0f && right == 0f)
			{
				return (this.edgeValueBuffer[middle - 1] + this.edgeValueBuffer[middle]) * 0.5f;
			}
			return (this.edgeValueBuffer[middle - 1] * right + this.edgeValueBuffer[middle] * left) / (left + right);
		}

		/// <summary>
		/// Mean of the neighbour values through out-edges (fromLower) or in-edges. Without such
		/// edges the node's own position decides: the first position gives -1, the last gives
		/// otherLayerSize, and others are rescaled, e.g. position 2 of 5 against 9 gives 4.
		/// </summary>
		private float GetBarycenter(Vertex node, int layerSize, bool fromLower, int otherLayerSize, int[] order)
		{
			float sum = 0f;
			int degree = fromLower ? node.OutDegree : node.InDegree;
			if (degree == 0)
			{
				int position = order[node.Index];
				if (position == 0)
				{
					return -1f;
				}
				if (position >= layerSize - 1)
				{
					return otherLayerSize;
				}
				return (float)((otherLayerSize - 1) * order[node.Index]) / (float)(layerSize - 1);
			}
			if (fromLower)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					sum += this.GetEdgeEndValue(false, edge, layerSize, otherLayerSize, order);
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					sum += this.GetEdgeEndValue(true, edge, layerSize, otherLayerSize, order);
				}
			}
			sum /= degree;
			return sum;
		}

		/// <summary>
		/// Numbers the nodes 0, 1, 2 in list order.
		/// </summary>
		private void AssignPositions(ObjectLinkedList list, int[] order)
		{
			int position = 0;
			for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				order[((Vertex)cell.Info).Index] = position++;
			}
		}

		/// <summary>
		/// Copies the whole source array; destination must be at least as long.
		/// </summary>
		private void CopyPositions(int[] source, int[] destination)
		{
			Array.Copy(source, 0, destination, 0, source.Length);
		}

		/// <summary>
		/// Puts a saved position array back and rebuilds each layer list to match it.
		/// </summary>
		private void RestorePositions(int[] saved)
		{
			this.CopyPositions(saved, this.positions);
			for (int layer = 0; layer < this.layers.Length; layer++)
			{
				this.ReorderLayer(this.layers[layer], this.positions);
			}
		}

		/// <summary>
		/// Requires the positions in a layer to be exactly 0 to count - 1: each node is dropped
		/// into nodeBuffer at its position and the cells are refilled from there. A duplicate
		/// position would overwrite one node and leave a stale slot.
		/// </summary>
		private void ReorderLayer(ObjectLinkedList list, int[] order)
		{
			for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Vertex node = (Vertex)cell.Info;
				this.nodeBuffer[order[node.Index]] = node;
			}
			int position = 0;
			for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious(), position++)
			{
				cell.Info = this.nodeBuffer[position];
			}
		}

		/// <summary>
		/// Copies the layer into nodeBuffer, sorts it with the comparer, writes the nodes back into
		/// the existing cells and renumbers positions from 0. Whether equal keys keep their order
		/// depends on ArraySorter.Sort.
		/// </summary>
		private void SortLayer(ObjectLinkedList list, int[] order, IComparer comparer)
		{
			int position = 0;
			for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious(), position++)
			{
				this.nodeBuffer[position] = (Vertex)cell.Info;
			}
			ArraySorter.Sort(this.nodeBuffer, 0, list.Count, comparer);
			position = 0;
			for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious(), position++)
			{
				Vertex node = this.nodeBuffer[position];
				cell.Info = node;
				order[node.Index] = position;
			}
		}
	} 
}
