/*
 * Orders the nodes inside each layer of an already layered graph so that edges between
 * neighbouring layers cross as little as possible, and returns the layers as node lists.
 * GetSegments first builds an order from a depth-first walk. MinimizeCrossings then alternates
 * downward and upward sweeps that sort each layer by barycenter or median keys of its neighbours,
 * optionally followed by swapping adjacent nodes, and keeps the order with the fewest counted
 * crossings. Randomized restarts repeat this until the round limit, the time budget or zero
 * crossings is reached. All state lives in fields shared with the nested comparers: nodeOrder
 * holds each node's position, and side and group arrays built from port constraints refine both
 * sorting and counting. Optional group ids keep the nodes of one group contiguous in a layer, and
 * chain alignment straightens single-edge chains that fan out of, or into, one node.
 */
using System;
using System.Collections;
using Algorithms;
using App.Maps;
using Collections;
using GraphAlgorithms;
using GraphLayout;
using zaldaNia.yFiles.Algorithms;
namespace Hierarchic.Layering
{
	/// <summary>
	/// One instance keeps all per-run arrays in fields from Initialize until ReleaseAndGetLayers,
	/// and the nested comparers and visitor read them through their owner reference, so calls on
	/// one instance must not overlap.
	/// </summary>
	internal class LayerSequencer : ISegmentProvider
	{
		/// <summary>
		/// Orders vertices ascending by their entry in owner.nodeKeys; SortLayer uses it with keys
		/// set by the barycenter or median step or by random values.
		/// </summary>
		private class NodeKeyComparer : IComparer
		{
			private readonly LayerSequencer owner;

			public NodeKeyComparer(LayerSequencer owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				// The float difference is reduced to its sign instead of being cast, so keys that
				// differ only in their fractional part, such as 2.3 and 2.1, still compare as
				// different.
				float difference = owner.nodeKeys[((Vertex)x).Index] - owner.nodeKeys[((Vertex)y).Index];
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
		}

		/// <summary>
		/// Orders edges by the key of their source node, truncated to int; RandomizeNodeKeys fills
		/// the keys with random ints so this sort shuffles adjacency lists.
		/// </summary>
		private class SourceKeyComparer : IComparer
		{
			private readonly LayerSequencer owner;

			public SourceKeyComparer(LayerSequencer owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				return (int)owner.nodeKeys[((Edge)x).Source.Index] - (int)owner.nodeKeys[((Edge)y).Source.Index];
			}
		}

		/// <summary>
		/// Same as SourceKeyComparer but keyed on the target node; both are passed together to
		/// SortNodesAndEdges.
		/// </summary>
		private class TargetKeyComparer : IComparer
		{
			private readonly LayerSequencer owner;

			public TargetKeyComparer(LayerSequencer owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				return (int)owner.nodeKeys[((Edge)x).Target.Index] - (int)owner.nodeKeys[((Edge)y).Target.Index];
			}
		}

		/// <summary>
		/// Depth-first visitor that fills owner.layers: each node is appended to the list of its
		/// layer id when first entered, so within a layer the nodes appear in discovery order.
		/// </summary>
		private class LayerAssignmentVisitor : DepthFirstVisitor
		{
			private readonly LayerSequencer owner;

			public LayerAssignmentVisitor(LayerSequencer owner)
			{
				this.owner = owner;
			}

			protected override void OnNodeEntered(Vertex node, int number)
			{
				int layer = owner.layerIds.GetIntValue(node);
				owner.layers[layer].AddLast(node);
			}
		}

		/// <summary>
		/// Used as backwardOrderComparer for in-edge lists when out-port groups exist. Keys in
		/// order: source position, source port side (-2 opposite, -1 west, 0 none, 1 east), source
		/// port group, target position, target port side, target port group.
		/// </summary>
		internal class OutEdgeComparer : IComparer
		{
			private readonly LayerSequencer owner;

			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				int sourceDifference = owner.nodeOrder[first.Source.Index] - owner.nodeOrder[second.Source.Index];
				if (sourceDifference != 0)
				{
					return sourceDifference;
				}
				int firstIndex;
				int secondIndex;
				int sideDifference = owner.outEdgeSide[firstIndex = first.Index] - owner.outEdgeSide[secondIndex = second.Index];
				if (sideDifference != 0)
				{
					return sideDifference;
				}
				int firstGroup = owner.outEdgeGroup[firstIndex];
				int secondGroup = owner.outEdgeGroup[secondIndex];
				// Edges with a fixed port group (value above 0) sort by group number and always
				// before edges with group 0, which have no fixed port on that side.
				if (firstGroup > 0)
				{
					if (secondGroup > 0)
					{
						return firstGroup - secondGroup;
					}
					return -1;
				}
				if (secondGroup > 0)
				{
					return 1;
				}
				// Only reached for edges with equal source position, side and group, for example
				// two parallel edges from the same node; the target end then breaks the tie.
				int firstTarget = first.Target.Index;
				int firstTargetOrder = owner.nodeOrder[firstTarget];
				int secondTarget = second.Target.Index;
				int secondTargetOrder = owner.nodeOrder[secondTarget];
				int targetDifference = firstTargetOrder - secondTargetOrder;
				if (targetDifference != 0)
				{
					return targetDifference;
				}
				int inSideDifference = owner.inEdgeSide[firstIndex] - owner.inEdgeSide[secondIndex];
				if (inSideDifference != 0)
				{
					return inSideDifference;
				}
				int firstInGroup = owner.inEdgeGroup[firstIndex];
				int secondInGroup = owner.inEdgeGroup[secondIndex];
				if (firstInGroup > 0)
				{
					if (secondInGroup > 0)
					{
						return firstInGroup - secondInGroup;
					}
					return -1;
				}
				if (secondInGroup > 0)
				{
					return 1;
				}
				return 0;
			}

			internal OutEdgeComparer(LayerSequencer owner)
			{
				this.owner = owner;
			}
		}

		/// <summary>
		/// Mirror of OutEdgeComparer, used as forwardOrderComparer for out-edge lists when in-port
		/// groups exist: target position first, then target port side and group, then source
		/// position, source side and source group.
		/// </summary>
		internal class InEdgeComparer : IComparer
		{
			private readonly LayerSequencer owner;

			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				int targetDifference = owner.nodeOrder[first.Target.Index] - owner.nodeOrder[second.Target.Index];
				if (targetDifference != 0)
				{
					return targetDifference;
				}
				int firstIndex;
				int secondIndex;
				int sideDifference = owner.inEdgeSide[firstIndex = first.Index] - owner.inEdgeSide[secondIndex = second.Index];
				if (sideDifference != 0)
				{
					return sideDifference;
				}
				int firstGroup = owner.inEdgeGroup[firstIndex];
				int secondGroup = owner.inEdgeGroup[secondIndex];
				if (firstGroup > 0)
				{
					if (secondGroup > 0)
					{
						return firstGroup - secondGroup;
					}
					return -1;
				}
				if (secondGroup > 0)
				{
					return 1;
				}
				int firstSource = first.Source.Index;
				int firstSourceOrder = owner.nodeOrder[firstSource];
				int secondSource = second.Source.Index;
				int secondSourceOrder = owner.nodeOrder[secondSource];
				int sourceDifference = firstSourceOrder - secondSourceOrder;
				if (sourceDifference != 0)
				{
					return sourceDifference;
				}
				int outSideDifference = owner.outEdgeSide[firstIndex] - owner.outEdgeSide[secondIndex];
				if (outSideDifference != 0)
				{
					return outSideDifference;
				}
				int firstOutGroup = owner.outEdgeGroup[firstIndex];
				int secondOutGroup = owner.outEdgeGroup[secondIndex];
				if (firstOutGroup > 0)
				{
					if (secondOutGroup > 0)
					{
						return firstOutGroup - secondOutGroup;
					}
					return -1;
				}
				if (secondOutGroup > 0)
				{
					return 1;
				}
				return 0;
			}

			internal InEdgeComparer(LayerSequencer owner)
			{
				this.owner = owner;
			}
		}

		/// <summary>
		/// Like OutEdgeComparer but without the leading source-position key, so the out-edges of
		/// one node are grouped by port side first; CountPortCrossings sorts with it before
		/// counting.
		/// </summary>
		internal class OutEdgeSideComparer : IComparer
		{
			private readonly LayerSequencer owner;

			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				int firstIndex;
				int secondIndex;
				int sideDifference = owner.outEdgeSide[firstIndex = first.Index] - owner.outEdgeSide[secondIndex = second.Index];
				if (sideDifference != 0)
				{
					return sideDifference;
				}
				int firstGroup = owner.outEdgeGroup[firstIndex];
				int secondGroup = owner.outEdgeGroup[secondIndex];
				if (firstGroup > 0)
				{
					if (secondGroup > 0)
					{
						return firstGroup - secondGroup;
					}
					return -1;
				}
				if (secondGroup > 0)
				{
					return 1;
				}
				int firstTarget = first.Target.Index;
				int firstTargetOrder = owner.nodeOrder[firstTarget];
				int secondTarget = second.Target.Index;
				int secondTargetOrder = owner.nodeOrder[secondTarget];
				int targetDifference = firstTargetOrder - secondTargetOrder;
				if (targetDifference != 0)
				{
					return targetDifference;
				}
				int inSideDifference = owner.inEdgeSide[firstIndex] - owner.inEdgeSide[secondIndex];
				if (inSideDifference != 0)
				{
					return inSideDifference;
				}
				int firstInGroup = owner.inEdgeGroup[firstIndex];
				int secondInGroup = owner.inEdgeGroup[secondIndex];
				if (firstInGroup > 0)
				{
					if (secondInGroup > 0)
					{
						return firstInGroup - secondInGroup;
					}
					return -1;
				}
				if (secondInGroup > 0)
				{
					return 1;
				}
				return 0;
			}

			internal OutEdgeSideComparer(LayerSequencer owner)
			{
				this.owner = owner;
			}
		}

		/// <summary>
		/// Like InEdgeComparer without the leading target-position key; in-edges of one node are
		/// ordered by target port side, then group, then source position.
		/// </summary>
		internal class InEdgeSideComparer : IComparer
		{
			private readonly LayerSequencer owner;

			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				int firstIndex;
				int secondIndex;
				int sideDifference = owner.inEdgeSide[firstIndex = first.Index] - owner.inEdgeSide[secondIndex = second.Index];
				if (sideDifference != 0)
				{
					return sideDifference;
				}
				int firstGroup = owner.inEdgeGroup[firstIndex];
				int secondGroup = owner.inEdgeGroup[secondIndex];
				if (firstGroup > 0)
				{
					if (secondGroup > 0)
					{
						return firstGroup - secondGroup;
					}
					return -1;
				}
				if (secondGroup > 0)
				{
					return 1;
				}
				int firstSource = first.Source.Index;
				int firstSourceOrder = owner.nodeOrder[firstSource];
				int secondSource = second.Source.Index;
				int secondSourceOrder = owner.nodeOrder[secondSource];
				int sourceDifference = firstSourceOrder - secondSourceOrder;
				if (sourceDifference != 0)
				{
					return sourceDifference;
				}
				int outSideDifference = owner.outEdgeSide[firstIndex] - owner.outEdgeSide[secondIndex];
				if (outSideDifference != 0)
				{
					return outSideDifference;
				}
				int firstOutGroup = owner.outEdgeGroup[firstIndex];
				int secondOutGroup = owner.outEdgeGroup[secondIndex];
				if (firstOutGroup > 0)
				{
					if (secondOutGroup > 0)
					{
						return firstOutGroup - secondOutGroup;
					}
					return -1;
				}
				if (secondOutGroup > 0)
				{
					return 1;
				}
				return 0;
			}

			internal InEdgeSideComparer(LayerSequencer owner)
			{
				this.owner = owner;
			}
		}

		/// <summary>
		/// Compares edges by one coordinate of a port point relative to its node: outgoing selects
		/// the source point, otherwise the target point; primary selects X, otherwise Y.
		/// </summary>
		internal class EdgeWeightComparer : IComparer
		{
			internal bool outgoing;

			internal bool primary;

			private readonly LayerSequencer owner;

			internal EdgeWeightComparer(LayerSequencer owner, bool outgoing, bool primary)
			{
				this.owner = owner;
				this.outgoing = outgoing;
				this.primary = primary;
			}

			int IComparer.Compare(object x, object y)
			{
				// The operands are read swapped, so a sort with this comparer yields descending
				// coordinates; ComputePortConstraints relies on this when numbering groups.
				Edge first = (Edge)y;
				Edge second = (Edge)x;
				double difference;
				if (outgoing)
				{
					if (primary)
					{
						difference = owner.layeredGraph.GetSourcePointRel(first).X - owner.layeredGraph.GetSourcePointRel(second).X;
					}
					else
					{
						difference = owner.layeredGraph.GetSourcePointRel(first).Y - owner.layeredGraph.GetSourcePointRel(second).Y;
					}
				}
				else if (primary)
				{
					difference = owner.layeredGraph.GetTargetPointRel(first).X - owner.layeredGraph.GetTargetPointRel(second).X;
				}
				else
				{
					difference = owner.layeredGraph.GetTargetPointRel(first).Y - owner.layeredGraph.GetTargetPointRel(second).Y;
				}
				// A NaN difference is neither above nor below zero and so compares as equal.
				if (!(difference > 0.0))
				{
					if (!(difference < 0.0))
					{
						return 0;
					}
					return -1;
				}
				return 1;
			}
		}

		private const bool DebugOutput = false;

		/// <summary>
		/// Side codes stored in outEdgeSide and inEdgeSide; adding 2 maps them onto the indices 0
		/// to 3 of sideTally.
		/// </summary>
		internal const int SideOpposite = -2;

		internal const int SideWest = -1;

		internal const int SideNone = 0;

		internal const int SideEast = 1;

		/// <summary>
		/// Data-provider key under which the graph may carry a group id per node; Initialize turns
		/// group handling on exactly when a provider for it is registered.
		/// </summary>
		public static readonly object GroupKey = "y.layout.hierarchic.ClassicLayerSequencer.GROUP_KEY";

		private const int Forward = 1;

		private const int Backward = -1;

		/// <summary>
		/// Time budget in milliseconds, measured from the start of Initialize across the whole
		/// GetSegments call.
		/// </summary>
		private long maximalDuration = 1000L;

		private bool useTransposition = true;

		/// <summary>
		/// Layer id of each node, as passed to GetSegments; layers are indexed by these ids.
		/// </summary>
		private IMutableStore layerIds;

		/// <summary>
		/// Per node index, the last cell CountNodeCrossings appended for that node to an active
		/// list, or null once the node has been processed.
		/// </summary>
		private ChainLink[] pendingCells;

		/// <summary>
		/// Position of each node within its layer, indexed by node index; the working truth during
		/// sweeps, copied back into the layer lists by ApplyOrderToLayers.
		/// </summary>
		internal int[] nodeOrder;

		private Vertex[] nodeBuffer;

		/// <summary>
		/// Sort keys per node index, read by the key comparers.
		/// </summary>
		private float[] nodeKeys;

		/// <summary>
		/// Scratch array for MedianKey, sized in Initialize to the largest in- or out-degree plus
		/// two.
		/// </summary>
		private float[] positionBuffer;

		private IComparer keyComparer;

		private IComparer inSideComparer;

		private IComparer outSideComparer;

		internal LayoutGraph layeredGraph;

		internal int layerCount;

		internal NodeList[] layers;

		private RandomSampler random;

		private int recentCrossingNumber;

		private long startTime;

		/// <summary>
		/// Lists of open edge ends during crossing counting: upperActive holds ends waiting for an
		/// upper-layer node, lowerActive for a lower-layer node.
		/// </summary>
		private ObjectLinkedList upperActive;

		private ObjectLinkedList lowerActive;

		/// <summary>
		/// One reusable detached cell per edge for port-aware counting; Info null means the edge
		/// has not been opened in the current layer pair.
		/// </summary>
		private ChainLink[] edgeCells;

		/// <summary>
		/// 0 selects BarycenterKey and 1 MedianKey in the layer sorts.
		/// </summary>
		private sbyte weightHeuristic;

		private bool removeFalseCrossings;

		/// <summary>
		/// Side code of each edge's port at its source node; null when no source port constraints
		/// exist.
		/// </summary>
		internal int[] outEdgeSide;

		internal int[] inEdgeSide;

		/// <summary>
		/// Port group of each edge at its source (1 and up for strong constraints, 0 otherwise);
		/// null together with outEdgeSide.
		/// </summary>
		internal int[] outEdgeGroup;

		internal int[] inEdgeGroup;

		private bool unusedOption;

		private bool usingGroups;

		/// <summary>
		/// Per layer, the sorted ids of groups with two or more nodes in that layer, or null if the
		/// layer has none.
		/// </summary>
		private int[][] layerGroupIds;

		/// <summary>
		/// Group id per node index, or int.MinValue when the node's group has only one node in its
		/// layer and so needs no compaction.
		/// </summary>
		private int[] nodeGroupIds;

		/// <summary>
		/// Comparers for out-edge lists (forward) and in-edge lists (backward) by neighbour
		/// position; the crossing counters need these lists sorted.
		/// </summary>
		internal IComparer forwardOrderComparer;

		internal IComparer backwardOrderComparer;

		private IComparer initialOutComparer;

		private IComparer initialInComparer;

		internal int sweepCounter;

		/// <summary>
		/// -1 marks the group count as not yet computed.
		/// </summary>
		private int groupCount = -1;

		/// <summary>
		/// Upper bound on the restarts GetSegments runs after the first minimisation.
		/// </summary>
		private int randomizationRounds = 40;

		/// <summary>
		/// Per call of CountNodePortCrossings, how many edges the node has opened on each side,
		/// indexed by side code plus 2.
		/// </summary>
		internal readonly int[] sideTally;

		public LayerSequencer()
		{
			sideTally = new int[4];
		}

		public virtual bool UseTransposition
		{
			get
			{
				return useTransposition;
			}
			set
			{
				useTransposition = value;
			}
		}

		/// <summary>
		/// Stored as the enum's numeric value in an sbyte field.
		/// </summary>
		public virtual PlacementMode WeightHeuristic
		{
			get
			{
				return (PlacementMode)weightHeuristic;
			}
			set
			{
				weightHeuristic = (sbyte)value;
			}
		}

		public virtual bool RemoveFalseCrossings
		{
			get
			{
				return removeFalseCrossings;
			}
			set
			{
				removeFalseCrossings = value;
			}
		}

		/// <summary>
		/// Checked between sweeps and restarts, not inside one sweep, so a run can exceed it by the
		/// length of one sweep.
		/// </summary>
		public virtual long MaximalDuration
		{
			get
			{
				return maximalDuration;
			}
			set
			{
				maximalDuration = value;
			}
		}

		public virtual int RecentCrossingNumber => recentCrossingNumber;

		/// <summary>
		/// Initialize overwrites this with whether a GroupKey provider exists, so a value set here
		/// does not survive into GetSegments.
		/// </summary>
		public virtual bool UsingGroups
		{
			get
			{
				return usingGroups;
			}
			set
			{
				usingGroups = value;
			}
		}

		/// <summary>
		/// Setting zero skips the restarts, leaving the result of the first MinimizeCrossings.
		/// </summary>
		public virtual int RandomizationRounds
		{
			get
			{
				return randomizationRounds;
			}
			set
			{
				randomizationRounds = value;
			}
		}

		/// <summary>
		/// Copies the shown settings from another LayerSequencer; any other provider type leaves
		/// this instance unchanged.
		/// </summary>
		public virtual void CopyFrom(ISegmentProvider provider)
		{
			if (provider is LayerSequencer)
			{
				LayerSequencer other = (LayerSequencer)provider;
				RemoveFalseCrossings = other.RemoveFalseCrossings;
				UseTransposition = other.UseTransposition;
				UsingGroups = other.UsingGroups;
				MaximalDuration = other.MaximalDuration;
				WeightHeuristic = other.WeightHeuristic;
				RemoveFalseCrossings = other.RemoveFalseCrossings;
			}
		}

		/// <summary>
		/// Returns one node list per layer in crossing-reduced order; RecentCrossingNumber
		/// afterwards holds the crossing count that this call ended with.
		/// </summary>
		public virtual NodeList[] GetSegments(LayoutGraph graph, IMutableStore layerIdStore, int count)
		{
			Initialize(graph, layerIdStore, count);
			sweepCounter = 0;
			RebuildLayers(false);
			ComputeGroupIndices();
			// MinimizeCrossings already leaves its own best order in nodeOrder and in the layer
			// lists.
			int bestCrossings = MinimizeCrossings();
			if (HasTimeLeft() && bestCrossings > 0)
			{
				// bestOrder tracks the best order across all restarts, separately from the best
				// order inside each MinimizeCrossings call.
				int[] bestOrder = CopyOrder();
				for (int round = 0; round < randomizationRounds; round++)
				{
					if (bestCrossings <= 0 || !HasTimeLeft())
					{
						break;
					}
					// Rounds 0, 1, 4, 5, 8 and so on rebuild the layers from a depth-first walk
					// over shuffled adjacency lists; rounds 2, 3, 6, 7 and so on give every layer
					// a random order instead.
					if ((round & 3) < 2)
					{
						RebuildLayers(true);
					}
					else
					{
						// Random keys and SortLayer yield a random permutation per layer, and
						// SortLayer also rewrites nodeOrder.
						for (int j = 0; j < nodeKeys.Length; j++)
						{
							nodeKeys[j] = random.NextFloat();
						}
						for (int k = 0; k < layers.Length; k++)
						{
							SortLayer(layers[k], keyComparer);
						}
					}
					int crossings = MinimizeCrossings();
					if (crossings < bestCrossings)
					{
						SaveOrder(bestOrder);
						bestCrossings = crossings;
					}
				}
				// Both steps are needed: RestoreOrder only changes nodeOrder, and
				// ApplyOrderToLayers rebuilds the layer lists from it.
				RestoreOrder(bestOrder);
				ApplyOrderToLayers();
			}
			recentCrossingNumber = bestCrossings;
			return ReleaseAndGetLayers();
		}

		/// <summary>
		/// Builds layerGroupIds and nodeGroupIds from the GroupKey provider. Only groups with at
		/// least two nodes in a layer are tracked for that layer. Example: group ids 3, 3, 5, 7, 7
		/// in one layer give layerGroupIds [3, 7], and the node of group 5 gets int.MinValue.
		/// </summary>
		internal virtual void ComputeGroupIndices()
		{
			if (!usingGroups)
			{
				return;
			}
			nodeGroupIds = new int[layeredGraph.NodeCount];
			layerGroupIds = new int[layers.Length][];
			for (int i = 0; i < layers.Length; i++)
			{
				GraphLayout.HashSet seen = new GraphLayout.HashSet();
				GraphLayout.HashSet duplicates = new GraphLayout.HashSet();
				INodeCursor cursor = layers[i].GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					object groupId = GetGroupId(node);
					// Values that are not IConvertible are skipped; such nodes keep the array
					// default 0 in nodeGroupIds.
					if (groupId is IConvertible)
					{
						int? id = UtilityHelpers.ConvertToInt32((IConvertible)groupId);
						// A failed Add means the id was already seen in this layer, so the group
						// has at least two nodes here.
						if (!seen.Add(id))
						{
							duplicates.Add(id);
						}
					}
					cursor.Advance();
				}
				if (duplicates.Count <= 0)
				{
					continue;
				}
				// Sorting the ids allows the binary search below and makes CompactGroups handle
				// groups in ascending id order.
				ObjectList sortedIds = new ObjectList(duplicates);
				CollectionUtils.SortList(sortedIds);
				layerGroupIds[i] = new int[sortedIds.Count];
				for (int j = 0; j < sortedIds.Count; j++)
				{
					layerGroupIds[i][j] = UtilityHelpers.ConvertToInt32((IConvertible)sortedIds.GetElementAt(j));
				}
			}
			for (int k = 0; k < layers.Length; k++)
			{
				INodeCursor cursor = layers[k].GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					object groupId = GetGroupId(node);
					if (groupId is IConvertible)
					{
						if (layerGroupIds[k] != null && Array.BinarySearch(layerGroupIds[k], UtilityHelpers.ConvertToInt32((IConvertible)groupId)) >= 0)
						{
							nodeGroupIds[node.Index] = UtilityHelpers.ConvertToInt32((IConvertible)groupId);
						}
						else
						{
							nodeGroupIds[node.Index] = int.MinValue;
						}
					}
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// Builds the side and group arrays from the source and target port-constraint providers.
		/// Strong constraints also get group numbers that order edges sharing a side by their port
		/// coordinate; weak ones get only a side.
		/// </summary>
		private void ComputePortConstraints()
		{
			// Resetting first keeps arrays of an earlier run from surviving; null arrays tell
			// every comparer and counter to ignore ports on that end.
			inEdgeSide = null;
			outEdgeSide = null;
			inEdgeGroup = null;
			outEdgeGroup = null;
			ITypedAccessor sourceConstraints = layeredGraph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			ITypedAccessor targetConstraints = layeredGraph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			if (sourceConstraints == null && targetConstraints == null)
			{
				return;
			}
			// One buffer, sized to all edges, is reused for sorting each node's per-side lists.
			Edge[] buffer = new Edge[layeredGraph.EdgeCount];
			ObjectList eastEdges = new ObjectList(31);
			ObjectList westEdges = new ObjectList(31);
			ObjectList centerEdges = new ObjectList(31);
			ObjectList oppositeEdges = new ObjectList(31);
			inSideComparer = new InEdgeSideComparer(this);
			outSideComparer = new OutEdgeSideComparer(this);
			if (sourceConstraints != null)
			{
				IComparer outPrimaryComparer = new EdgeWeightComparer(this, true, true);
				IComparer outSecondaryComparer = new EdgeWeightComparer(this, true, false);
				outEdgeSide = new int[layeredGraph.EdgeCount];
				outEdgeGroup = new int[layeredGraph.EdgeCount];
				INodeCursor outCursor = layeredGraph.GetNodeCursor();
				while (outCursor.IsValid)
				{
					Vertex node = outCursor.Node;
					eastEdges.Clear();
					westEdges.Clear();
					centerEdges.Clear();
					oppositeEdges.Clear();
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						PortSide constraint = (PortSide)sourceConstraints.GetValue(edge);
						if (constraint != null)
						{
							// Weak constraint: the side is recorded but no group, so outEdgeGroup
							// stays 0 and the edge sorts after grouped edges on its side.
							if (!constraint.Strong)
							{
								if (constraint.AtEast)
								{
									outEdgeSide[edge.Index] = 1;
								}
								else if (constraint.AtWest)
								{
									outEdgeSide[edge.Index] = -1;
								}
								else if (constraint.AtNorth)
								{
									// For an outgoing edge a north port counts as the opposite
									// side (-2).
									outEdgeSide[edge.Index] = -2;
								}
								else
								{
									outEdgeSide[edge.Index] = 0;
								}
								continue;
							}
							if (constraint.AtEast)
							{
								outEdgeSide[edge.Index] = 1;
								eastEdges.Add(edge);
							}
							else if (constraint.AtWest)
							{
								outEdgeSide[edge.Index] = -1;
								westEdges.Add(edge);
							}
							else if (constraint.AtNorth)
							{
								outEdgeSide[edge.Index] = -2;
								oppositeEdges.Add(edge);
							}
							else
							{
								outEdgeSide[edge.Index] = 0;
								centerEdges.Add(edge);
							}
						}
						else
						{
							// Edges without a constraint act like center edges with no group.
							outEdgeSide[edge.Index] = 0;
						}
					}
					if (eastEdges.Count > 0)
					{
						eastEdges.CopyToTypedArray(buffer);
						ArraySorter.Sort(buffer, 0, eastEdges.Count, outSecondaryComparer);
						// Groups number distinct coordinates from 1 in the order the loop visits
						// them, and equal coordinates share a number. Because the sort is
						// descending, walking from the front numbers from the largest Y. Example:
						// Y values 5, 2, 5 sort to 5, 5, 2 and get groups 1, 1, 2.
						int group = 0;
						double lastValue = double.MinValue;
						for (int i = 0; i < eastEdges.Count; i++)
						{
							Edge edge = buffer[i];
							double value = layeredGraph.GetSourcePointRel(edge).Y;
							if (value != lastValue)
							{
								lastValue = value;
								group++;
							}
							outEdgeGroup[edge.Index] = group;
						}
					}
					if (westEdges.Count > 0)
					{
						westEdges.CopyToTypedArray(buffer);
						ArraySorter.Sort(buffer, 0, westEdges.Count, outSecondaryComparer);
						int group = 0;
						double lastValue = double.MinValue;
						// Walking backwards over the descending sort numbers west edges from the
						// smallest Y upward.
						for (int i = westEdges.Count - 1; i >= 0; i--)
						{
							Edge edge = buffer[i];
							double value = layeredGraph.GetSourcePointRel(edge).Y;
							if (value != lastValue)
							{
								lastValue = value;
								group++;
							}
							outEdgeGroup[edge.Index] = group;
						}
					}
					if (centerEdges.Count > 0)
					{
						centerEdges.CopyToTypedArray(buffer);
						ArraySorter.Sort(buffer, 0, centerEdges.Count, outPrimaryComparer);
						int group = 0;
						double lastValue = double.MinValue;
						// Center edges are numbered from the smallest X upward; opposite edges
						// below are numbered from the largest X.
						for (int i = centerEdges.Count - 1; i >= 0; i--)
						{
							Edge edge = buffer[i];
							double value = layeredGraph.GetSourcePointRel(edge).X;
							if (value != lastValue)
							{
								lastValue = value;
								group++;
							}
							outEdgeGroup[edge.Index] = group;
						}
					}
					if (oppositeEdges.Count > 0)
					{
						oppositeEdges.CopyToTypedArray(buffer);
						ArraySorter.Sort(buffer, 0, oppositeEdges.Count, outPrimaryComparer);
						int group = 0;
						double lastValue = double.MinValue;
						for (int i = 0; i < oppositeEdges.Count; i++)
						{
							Edge edge = buffer[i];
							double value = layeredGraph.GetSourcePointRel(edge).X;
							if (value != lastValue)
							{
								lastValue = value;
								group++;
							}
							outEdgeGroup[edge.Index] = group;
						}
					}
					outCursor.Advance();
				}
			}
			// Without target constraints inEdgeSide and inEdgeGroup stay null, while the out
			// arrays built above remain in use.
			if (targetConstraints == null)
			{
				return;
			}
			IComparer inPrimaryComparer = new EdgeWeightComparer(this, false, true);
			IComparer inSecondaryComparer = new EdgeWeightComparer(this, false, false);
			inEdgeSide = new int[layeredGraph.EdgeCount];
			inEdgeGroup = new int[layeredGraph.EdgeCount];
			INodeCursor inCursor = layeredGraph.GetNodeCursor();
			while (inCursor.IsValid)
			{
				Vertex node = inCursor.Node;
				eastEdges.Clear();
				westEdges.Clear();
				centerEdges.Clear();
				oppositeEdges.Clear();
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					PortSide constraint = (PortSide)targetConstraints.GetValue(edge);
					if (constraint != null)
					{
						if (!constraint.Strong)
						{
							if (constraint.AtEast)
							{
								inEdgeSide[edge.Index] = 1;
							}
							else if (constraint.AtWest)
							{
								inEdgeSide[edge.Index] = -1;
							}
							else if (constraint.AtSouth)
							{
								// For an incoming edge a south port counts as the opposite side
								// (-2).
								inEdgeSide[edge.Index] = -2;
							}
							else
							{
								inEdgeSide[edge.Index] = 0;
							}
							continue;
						}
						if (constraint.AtEast)
						{
							inEdgeSide[edge.Index] = 1;
							eastEdges.Add(edge);
						}
						else if (constraint.AtWest)
						{
							inEdgeSide[edge.Index] = -1;
							westEdges.Add(edge);
						}
						else if (constraint.AtSouth)
						{
							inEdgeSide[edge.Index] = -2;
							oppositeEdges.Add(edge);
						}
						else
						{
							inEdgeSide[edge.Index] = 0;
							centerEdges.Add(edge);
						}
					}
					else
					{
						inEdgeSide[edge.Index] = 0;
					}
				}
				if (eastEdges.Count > 0)
				{
					eastEdges.CopyToTypedArray(buffer);
					ArraySorter.Sort(buffer, 0, eastEdges.Count, inSecondaryComparer);
					int group = 0;
					double lastValue = double.MinValue;
					// For incoming edges east is numbered from the smallest Y and west from the
					// largest, the reverse of the outgoing case.
					for (int i = eastEdges.Count - 1; i >= 0; i--)
					{
						Edge edge = buffer[i];
						double value = layeredGraph.GetTargetPointRel(edge).Y;
						if (value != lastValue)
						{
							lastValue = value;
							group++;
						}
						inEdgeGroup[edge.Index] = group;
					}
				}
				if (westEdges.Count > 0)
				{
					westEdges.CopyToTypedArray(buffer);
					ArraySorter.Sort(buffer, 0, westEdges.Count, inSecondaryComparer);
					int group = 0;
					double lastValue = double.MinValue;
					for (int i = 0; i < westEdges.Count; i++)
					{
						Edge edge = buffer[i];
						double value = layeredGraph.GetTargetPointRel(edge).Y;
						if (value != lastValue)
						{
							lastValue = value;
							group++;
						}
						inEdgeGroup[edge.Index] = group;
					}
				}
				if (centerEdges.Count > 0)
				{
					centerEdges.CopyToTypedArray(buffer);
					ArraySorter.Sort(buffer, 0, centerEdges.Count, inPrimaryComparer);
					int group = 0;
					double lastValue = double.MinValue;
					for (int i = centerEdges.Count - 1; i >= 0; i--)
					{
						Edge edge = buffer[i];
						double value = layeredGraph.GetTargetPointRel(edge).X;
						if (value != lastValue)
						{
							lastValue = value;
							group++;
						}
						inEdgeGroup[edge.Index] = group;
					}
				}
				if (oppositeEdges.Count > 0)
				{
					oppositeEdges.CopyToTypedArray(buffer);
					ArraySorter.Sort(buffer, 0, oppositeEdges.Count, inPrimaryComparer);
					int group = 0;
					double lastValue = double.MinValue;
					for (int i = 0; i < oppositeEdges.Count; i++)
					{
						Edge edge = buffer[i];
						double value = layeredGraph.GetTargetPointRel(edge).X;
						if (value != lastValue)
						{
							lastValue = value;
							group++;
						}
						inEdgeGroup[edge.Index] = group;
					}
				}
				inCursor.Advance();
			}
		}

		/// <summary>
		/// Sets up all per-run state; must run before any sweep or count, and GetSegments calls it
		/// first. Starts the time budget.
		/// </summary>
		internal virtual void Initialize(LayoutGraph graph, IMutableStore layerIdStore, int count)
		{
			startTime = UtilityHelpers.GetUnixTimeMilliseconds();
			layeredGraph = graph;
			layerIds = layerIdStore;
			upperActive = new ObjectLinkedList();
			lowerActive = new ObjectLinkedList();
			layerCount = count;
			keyComparer = new NodeKeyComparer(this);
			// A fixed seed gives the same random sequence on every run.
			random = new RandomSampler(666L);
			layers = new NodeList[count];
			for (int i = 0; i < layers.Length; i++)
			{
				layers[i] = new NodeList();
			}
			nodeOrder = new int[layeredGraph.NodeCount];
			nodeBuffer = new Vertex[layeredGraph.NodeCount];
			nodeKeys = new float[layeredGraph.NodeCount + 1];
			int maxDegree = 0;
			INodeCursor nodeCursor = layeredGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				// The largest in- or out-degree bounds how many positions MedianKey stores at
				// once.
				maxDegree = Math.Max(maxDegree, Math.Max(node.InDegree, node.OutDegree));
				nodeCursor.Advance();
			}
			edgeCells = new ChainLink[layeredGraph.EdgeCount];
			ObjectLinkedList cellFactory = new ObjectLinkedList();
			IEdgeCursor edgeCursor = layeredGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				// Adding and immediately popping a cell yields a detached cell that carries no
				// list membership; its Info is set to null to mark the edge as not yet opened.
				ChainLink cell = cellFactory.AddFirst(edge);
				cell.Info = null;
				edgeCells[edge.Index] = cell;
				cellFactory.PopFirst();
				edgeCursor.Advance();
			}
			positionBuffer = new float[maxDegree + 2];
			pendingCells = new ChainLink[layeredGraph.NodeCount];
			initialOutComparer = new SequenceComparer(nodeOrder, 3);
			initialInComparer = new SequenceComparer(nodeOrder, 4);
			// Group handling follows the presence of the provider, replacing any value set through
			// UsingGroups.
			usingGroups = layeredGraph.GetDataProvider(GroupKey) != null;
			layeredGraph.SortNodesAndEdges(initialInComparer, initialOutComparer);
			ComputePortConstraints();
			// The port-aware comparers are needed only when group arrays exist on the matching
			// end; otherwise a plain SequenceComparer over nodeOrder is used.
			backwardOrderComparer = ((outEdgeGroup != null) ? ((IComparer)new OutEdgeComparer(this)) : ((IComparer)new SequenceComparer(nodeOrder, 1)));
			forwardOrderComparer = ((inEdgeGroup != null) ? ((IComparer)new InEdgeComparer(this)) : ((IComparer)new SequenceComparer(nodeOrder, 0)));
		}

		/// <summary>
		/// Drops references to the graph and working buffers and hands out the layer lists; the
		/// layers field is cleared so the lists now belong to the caller.
		/// </summary>
		internal virtual NodeList[] ReleaseAndGetLayers()
		{
			layerIds = null;
			pendingCells = null;
			nodeBuffer = null;
			nodeKeys = null;
			positionBuffer = null;
			keyComparer = null;
			backwardOrderComparer = null;
			forwardOrderComparer = null;
			layeredGraph = null;
			NodeList[] result = layers;
			layers = null;
			nodeGroupIds = null;
			upperActive = null;
			lowerActive = null;
			inSideComparer = null;
			outSideComparer = null;
			return result;
		}

		/// <summary>
		/// True while the milliseconds elapsed since Initialize do not exceed maximalDuration;
		/// equal counts as time left.
		/// </summary>
		private bool HasTimeLeft()
		{
			long elapsed = UtilityHelpers.GetUnixTimeMilliseconds() - startTime;
			if (elapsed > maximalDuration)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gives every node a random integer key and sorts all adjacency lists by the keys of their
		/// endpoints, which changes the order a later depth-first walk discovers nodes in.
		/// </summary>
		private void RandomizeNodeKeys()
		{
			INodeCursor cursor = layeredGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				nodeKeys[cursor.Node.Index] = random.NextInt();
				cursor.Advance();
			}
			layeredGraph.SortNodesAndEdges(new SourceKeyComparer(this), new TargetKeyComparer(this));
		}

		/// <summary>
		/// Refills the layer lists by a depth-first walk and sets nodeOrder from them. With
		/// randomize set, adjacency lists are shuffled first so the walk, and so the initial order,
		/// differs.
		/// </summary>
		internal virtual void RebuildLayers(bool randomize)
		{
			for (int i = 0; i < layers.Length; i++)
			{
				layers[i].Clear();
			}
			if (randomize)
			{
				RandomizeNodeKeys();
				// All positions are zeroed before sorting with initialOutComparer because the old
				// positions belong to the order being discarded.
				ArraySorter.Fill(nodeOrder, 0);
				layeredGraph.SortNodesAndEdges(null, initialOutComparer);
			}
			// The walk starts at a node with the smallest layer id; the scan stops at the first
			// node found on layer 0, as none can be lower.
			Vertex start = layeredGraph.FirstNode;
			INodeCursor cursor = layeredGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				if (layerIds.GetIntValue(start) > layerIds.GetIntValue(cursor.Node))
				{
					start = cursor.Node;
					if (layerIds.GetIntValue(start) == 0)
					{
						break;
					}
				}
				cursor.Advance();
			}
			DepthFirstVisitor visitor = new LayerAssignmentVisitor(this);
			// Undirected mode lets the walk follow edges in both directions, so nodes are reached
			// from above and below.
			visitor.DirectedMode = false;
			visitor.LookFurtherMode = true;
			visitor.RunFrom(layeredGraph, start);
			// The visitor only appends nodes to lists, so positions must be derived from the lists
			// afterwards.
			AssignOrderFromLayers();
		}

		private void SortEdgesByOrder()
		{
			layeredGraph.SortNodesAndEdges(backwardOrderComparer, forwardOrderComparer);
		}

		/// <summary>
		/// Counts crossings between every pair of adjacent layers for the current nodeOrder. With
		/// ports on both ends it delegates to CountPortCrossings; otherwise it uses plain counting
		/// and adds in-node port inversions.
		/// </summary>
		internal virtual int CountCrossings()
		{
			if (outEdgeSide != null && inEdgeSide != null)
			{
				return CountPortCrossings();
			}
			// The plain counter walks adjacency lists and needs them sorted by neighbour position.
			SortEdgesByOrder();
			int crossings = 0;
			for (int i = 1; i < layers.Length; i++)
			{
				int layerCrossings = CountLayerCrossings(layers[i - 1], layers[i]);
				crossings += layerCrossings;
			}
			int portCrossings = 0;
			INodeCursor cursor = layeredGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				// Only one end has port data here. Within each node's sorted edge list, a center
				// edge after an east edge, or a west or opposite edge after a center or east edge,
				// counts as one crossing per such pair. Example: sides in list order 1, 0, -1 add
				// 0, 1 and 2, giving 3.
				if (outEdgeSide != null)
				{
					int east = 0;
					int westOrOpposite = 0;
					int center = 0;
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						switch (outEdgeSide[edge.Index])
						{
						case -2:
						case -1:
							westOrOpposite++;
							portCrossings += center + east;
							break;
						case 1:
							east++;
							break;
						case 0:
							center++;
							portCrossings += east;
							break;
						}
					}
				}
				if (inEdgeSide != null)
				{
					int east = 0;
					int westOrOpposite = 0;
					int center = 0;
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						switch (inEdgeSide[edge.Index])
						{
						case -2:
						case -1:
							westOrOpposite++;
							portCrossings += center + east;
							break;
						case 1:
							east++;
							break;
						case 0:
							center++;
							portCrossings += east;
							break;
						}
					}
				}
				cursor.Advance();
			}
			crossings += portCrossings;
			return crossings;
		}

		/// <summary>
		/// Walks both layers in position order, alternating an upper node and the lower node at the
		/// same position, and sums the crossings each node closes; once one layer ends the rest of
		/// the other is processed alone.
		/// </summary>
		private int CountLayerCrossings(ObjectLinkedList upper, ObjectLinkedList lower)
		{
			ChainLink upperCell = upper.FirstCell;
			ChainLink lowerCell = lower.FirstCell;
			upperActive.Clear();
			lowerActive.Clear();
			int crossings = 0;
			while (upperCell != null)
			{
				if (lowerCell == null)
				{
					break;
				}
				crossings += CountNodeCrossings((Vertex)upperCell.Info, upperActive, lowerActive, true);
				crossings += CountNodeCrossings((Vertex)lowerCell.Info, lowerActive, upperActive, false);
				upperCell = upperCell.GetPrevious();
				lowerCell = lowerCell.GetPrevious();
			}
			while (upperCell != null)
			{
				crossings += CountNodeCrossings((Vertex)upperCell.Info, upperActive, lowerActive, true);
				upperCell = upperCell.GetPrevious();
			}
			while (lowerCell != null)
			{
				crossings += CountNodeCrossings((Vertex)lowerCell.Info, lowerActive, upperActive, false);
				lowerCell = lowerCell.GetPrevious();
			}
			return crossings;
		}

		/// <summary>
		/// Closes the edges waiting for this node in active and opens its edges toward
		/// not-yet-processed nodes in opposite. Example: upper A at 0 and B at 1, lower C at 0 and
		/// D at 1, edges A to D and B to C. A opens D, C opens B, then B closes its end and crosses
		/// the one open end in lowerActive, giving 1.
		/// </summary>
		private int CountNodeCrossings(Vertex node, ObjectLinkedList active, ObjectLinkedList opposite, bool downward)
		{
			int closed = 0;
			int passed = 0;
			int crossings = 0;
			int position = nodeOrder[node.Index];
			int index;
			// A pending cell means earlier nodes opened edges ending here; all of them lie in
			// active up to and including that cell.
			if (pendingCells[index = node.Index] != null)
			{
				ChainLink end = pendingCells[index].GetPrevious();
				for (ChainLink cell = active.FirstCell; cell != end; cell = cell.GetPrevious())
				{
					if (cell.Info == node)
					{
						closed++;
						// Each open end passed before a closing end belongs to an edge that
						// started earlier and ends further right, so the two cross.
						crossings += passed;
						active.RemoveCell(cell);
					}
					else
					{
						passed++;
					}
				}
				pendingCells[index] = null;
			}
			// Every closed edge also crosses every edge still open in opposite, since those
			// started left of it on this node's layer and end right of it on the other layer.
			int result = closed * opposite.Count + crossings;
			if (downward)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Vertex neighbor;
					int neighborIndex = (neighbor = edge.Target).Index;
					// The upper node of a position is processed before the lower one, so upper
					// nodes open edges to targets at the same or later position (>=) and lower
					// nodes only to sources strictly later (>); each edge is opened exactly once.
					if (nodeOrder[neighborIndex] >= position)
					{
						pendingCells[neighborIndex] = opposite.AddLast(neighbor);
					}
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					Vertex neighbor;
					int neighborIndex = (neighbor = edge.Source).Index;
					if (nodeOrder[neighborIndex] > position)
					{
						pendingCells[neighborIndex] = opposite.AddLast(neighbor);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Port-aware counting used when both ends carry port data: edge lists are first sorted by
		/// port side and group, then adjacent layer pairs are summed.
		/// </summary>
		private int CountPortCrossings()
		{
			layeredGraph.SortNodesAndEdges(inSideComparer, outSideComparer);
			int crossings = 0;
			for (int i = layers.Length - 1; i > 0; i--)
			{
				crossings += CountLayerPortCrossings(layers[i - 1], layers[i]);
			}
			return crossings;
		}

		/// <summary>
		/// Same interleaved walk as CountLayerCrossings, but the active lists hold edge cells
		/// rather than node entries.
		/// </summary>
		private int CountLayerPortCrossings(ObjectLinkedList upper, ObjectLinkedList lower)
		{
			ChainLink upperCell = upper.FirstCell;
			ChainLink lowerCell = lower.FirstCell;
			upperActive.Clear();
			lowerActive.Clear();
			int crossings = 0;
			while (upperCell != null)
			{
				if (lowerCell == null)
				{
					break;
				}
				crossings += CountNodePortCrossings((Vertex)upperCell.Info, upperActive, lowerActive, true);
				crossings += CountNodePortCrossings((Vertex)lowerCell.Info, lowerActive, upperActive, false);
				upperCell = upperCell.GetPrevious();
				lowerCell = lowerCell.GetPrevious();
			}
			while (upperCell != null)
			{
				crossings += CountNodePortCrossings((Vertex)upperCell.Info, upperActive, lowerActive, true);
				upperCell = upperCell.GetPrevious();
			}
			while (lowerCell != null)
			{
				crossings += CountNodePortCrossings((Vertex)lowerCell.Info, lowerActive, upperActive, false);
				lowerCell = lowerCell.GetPrevious();
			}
			return crossings;
		}

		/// <summary>
		/// Opens edges whose cell is unused and closes those already opened from the other layer,
		/// counting crossings with the still-open edges and with edges this node opened on other
		/// sides.
		/// </summary>
		private int CountNodePortCrossings(Vertex node, ObjectLinkedList active, ObjectLinkedList opposite, bool downward)
		{
			int position = nodeOrder[node.Index];
			sideTally[0] = 0;
			sideTally[1] = 0;
			sideTally[2] = 0;
			sideTally[3] = 0;
			int crossings = 0;
			if (downward)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					int edgeIndex;
					ChainLink cell = edgeCells[edgeIndex = edge.Index];
					// Info null marks an edge not yet seen in this layer pair; the cell is moved
					// into opposite and the edge's side is tallied.
					if (cell.Info == null)
					{
						opposite.RelinkLast(cell);
						cell.Info = edge;
						sideTally[outEdgeSide[edgeIndex] + 2]++;
						continue;
					}
					// Clearing Info after closing lets the same cell be reused when the next layer
					// pair is counted.
					active.RemoveCell(cell);
					cell.Info = null;
					int group = outEdgeGroup[edgeIndex];
					// An edge with a fixed port group crosses every open edge after it in active
					// and every edge open in opposite.
					if (group > 0)
					{
						ChainLink next = cell;
						while (next.GetNext() != null)
						{
							next = next.GetNext();
							crossings++;
						}
						crossings += opposite.Count;
						continue;
					}
					int side = outEdgeSide[edgeIndex];
					for (ChainLink other = cell.GetNext(); other != null; other = other.GetNext())
					{
						Edge otherEdge = (Edge)other.Info;
						// Among the open edges after this one, only those starting further right
						// or on a side with a higher code count as crossings.
						if (nodeOrder[otherEdge.Source.Index] > position || outEdgeSide[otherEdge.Index] > side)
						{
							crossings++;
						}
					}
					// Edges this node opened earlier on the same side do not cross this one; all
					// other edges open in opposite do.
					switch (side)
					{
					case -2:
						crossings += opposite.Count - sideTally[0];
						break;
					case -1:
						crossings += opposite.Count - sideTally[1];
						break;
					case 0:
						crossings += opposite.Count - sideTally[2];
						break;
					case 1:
						crossings += opposite.Count - sideTally[3];
						break;
					}
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					int edgeIndex;
					ChainLink cell = edgeCells[edgeIndex = edge.Index];
					if (cell.Info == null)
					{
						opposite.RelinkLast(cell);
						cell.Info = edge;
						sideTally[inEdgeSide[edgeIndex] + 2]++;
						continue;
					}
					active.RemoveCell(cell);
					cell.Info = null;
					int group = inEdgeGroup[edgeIndex];
					if (group > 0)
					{
						ChainLink next = cell;
						while (next.GetNext() != null)
						{
							next = next.GetNext();
							crossings++;
						}
						crossings += opposite.Count;
						continue;
					}
					int side = inEdgeSide[edgeIndex];
					for (ChainLink other = cell.GetNext(); other != null; other = other.GetNext())
					{
						Edge otherEdge = (Edge)other.Info;
						if (nodeOrder[otherEdge.Target.Index] > position || inEdgeSide[otherEdge.Index] > side)
						{
							crossings++;
						}
					}
					switch (side)
					{
					case -2:
						crossings += opposite.Count - sideTally[0];
						break;
					case -1:
						crossings += opposite.Count - sideTally[1];
						break;
					case 0:
						crossings += opposite.Count - sideTally[2];
						break;
					case 1:
						crossings += opposite.Count - sideTally[3];
						break;
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Runs alternating sweeps until four sweeps fail to improve, time runs out or no crossings
		/// remain, then restores the best order. Returns the last crossing count it computed.
		/// </summary>
		internal virtual int MinimizeCrossings()
		{
			// Without direction flags EvaluateMove returns 0, so this first compaction places
			// outsiders by position only.
			if (usingGroups)
			{
				CompactAllGroups();
			}
			// Lets a pending abort request stop the layout before the costly sweeps.
			AlgorithmAbortedException.ThrowIfAborted();
			int[] bestOrder = CopyOrder();
			int crossings = CountCrossings();
			bool downward = true;
			int failedSweeps = 0;
			// failedSweeps is never reset, so it counts all non-improving sweeps, not only
			// consecutive ones.
			while (failedSweeps < 4)
			{
				if (!HasTimeLeft() || crossings <= 0)
				{
					break;
				}
				int sweepCrossings = Sweep(downward);
				if (sweepCrossings < crossings)
				{
					SaveOrder(bestOrder);
					crossings = sweepCrossings;
				}
				else
				{
					failedSweeps++;
				}
				// Alternating direction lets each sweep use the layer order the previous sweep
				// produced on the other side.
				downward = !downward;
			}
			RestoreOrder(bestOrder);
			ApplyOrderToLayers();
			// Chain alignment runs only on the best sweep result and is kept round by round only
			// while it strictly lowers the count.
			if (removeFalseCrossings && crossings > 0)
			{
				int progress = 1;
				while (progress == 1 && crossings > 0)
				{
					AlignOutChains();
					AlignInChains();
					int alignedCrossings = CountCrossings();
					if (alignedCrossings < crossings)
					{
						progress = 1;
						SaveOrder(bestOrder);
					}
					else
					{
						progress = -1;
					}
					crossings = alignedCrossings;
				}
				RestoreOrder(bestOrder);
				ApplyOrderToLayers();
			}
			return crossings;
		}

		/// <summary>
		/// Aligns chains of pass-through nodes (one in-edge, one out-edge) that fan out of one
		/// root, so those chains keep one consistent relative order on every layer they pass.
		/// Positions are only exchanged among the chain nodes of the same root on a layer.
		/// </summary>
		private void AlignOutChains()
		{
			IMutablePropertyStore chainRoots = MapOutChains();
			int[] order = CopyOrder();
			ObjectLinkedList[][] chainsByRoot = new ObjectLinkedList[layeredGraph.NodeCount][];
			// Scans from the bottom layer up, so the first chain node met for a root is the
			// deepest; its distance plus one levels also leave room for the end edge one layer
			// further down.
			for (int layer = layers.Length - 1; layer >= 0; layer--)
			{
				GraphAlgorithms.ICursor cursor = layers[layer].GetCursor();
				while (cursor.IsValid)
				{
					Vertex node = (Vertex)cursor.Current;
					if (node.InDegree == 1 && node.OutDegree == 1 && (!usingGroups || nodeGroupIds[node.Index] == int.MinValue))
					{
						Vertex root = (Vertex)chainRoots.GetValue(node.FirstOutEdge);
						if (root != null && chainsByRoot[root.Index] == null)
						{
							int distance = LayerDistance(node, root);
							int rootIndex = root.Index;
							ObjectLinkedList[] chains = chainsByRoot[rootIndex] = new ObjectLinkedList[distance + 1];
							for (int i = chains.Length - 1; i >= 0; i--)
							{
								chains[i] = new ObjectLinkedList();
							}
						}
					}
					cursor.Advance();
				}
			}
			// Top-down, left-to-right scan: an edge whose target lies d layers below the root goes
			// into level d-1, so each level's list is ordered by target position.
			int layerIndex = 0;
			while (layerIndex < layers.Length)
			{
				GraphAlgorithms.ICursor cursor = layers[layerIndex].GetCursor();
				while (cursor.IsValid)
				{
					Vertex node = (Vertex)cursor.Current;
					if (node.InDegree == 1 && node.OutDegree == 1)
					{
						Vertex root = (Vertex)chainRoots.GetValue(node.FirstOutEdge);
						if (root != null)
						{
							int rootIndex = root.Index;
							int slot = LayerDistance(node, root) - 1;
							chainsByRoot[rootIndex][slot].AddLast(node.FirstInEdge);
						}
					}
					else
					{
						for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
						{
							Vertex root = (Vertex)chainRoots.GetValue(edge);
							if (root != null)
							{
								int rootIndex = root.Index;
								int slot = LayerDistance(node, root) - 1;
								chainsByRoot[rootIndex][slot].AddLast(edge);
							}
						}
					}
					cursor.Advance();
				}
				layerIndex++;
			}
			INodeCursor nodeCursor = layeredGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (chainsByRoot[node.Index] != null)
				{
					for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
					{
						Vertex root = (Vertex)chainRoots.GetValue(outEdge);
						if (root == null)
						{
							continue;
						}
						ObjectLinkedList[] chains = chainsByRoot[root.Index];
						// Each iteration places one chain: the leftmost edges are followed level
						// by level until one reaches a chain end, and that chain is then walked
						// upward via FirstInEdge.
						while (chains[0].Count > 0)
						{
							int level = 0;
							Edge edge = (Edge)chains[level].First;
							Vertex target = edge.Target;
							while (target.InDegree == 1 && target.OutDegree == 1)
							{
								level++;
								edge = (Edge)chains[level].First;
								target = edge.Target;
							}
							// Every chain uses one edge per level, so popping the leftmost
							// remaining edge per level hands out that layer's leftmost unused
							// chain position.
							chains[level].PopFirst();
							level--;
							Vertex current = edge.Source;
							edge = (Edge)chains[level].PopFirst();
							target = edge.Target;
							while (level >= 0)
							{
								// Positions come from the snapshot in order, so earlier
								// reassignments in this loop do not affect later lookups.
								if (order[current.Index] != order[target.Index])
								{
									nodeOrder[current.Index] = order[target.Index];
								}
								current = current.FirstInEdge.Source;
								if (--level >= 0)
								{
									edge = (Edge)chains[level].PopFirst();
									target = edge.Target;
								}
							}
						}
					}
				}
				nodeCursor.Advance();
			}
			ApplyOrderToLayers();
			layeredGraph.RegisterEdgeMap(chainRoots);
		}

		/// <summary>
		/// Mirror of AlignOutChains for chains converging into one node of in-degree above one:
		/// roots come from MapInChains, levels count upward from the root, and chains are walked
		/// downward via FirstOutEdge.
		/// </summary>
		private void AlignInChains()
		{
			IMutablePropertyStore chainRoots = MapInChains();
			int[] order = CopyOrder();
			ObjectLinkedList[][] chainsByRoot = new ObjectLinkedList[layeredGraph.NodeCount][];
			for (int layer = 0; layer < layers.Length; layer++)
			{
				GraphAlgorithms.ICursor cursor = layers[layer].GetCursor();
				while (cursor.IsValid)
				{
					Vertex node = (Vertex)cursor.Current;
					if (node.InDegree == 1 && node.OutDegree == 1 && (!usingGroups || nodeGroupIds[node.Index] == int.MinValue))
					{
						Vertex root = (Vertex)chainRoots.GetValue(node.FirstInEdge);
						if (root != null && chainsByRoot[root.Index] == null)
						{
							int distance = LayerDistance(root, node);
							int rootIndex = root.Index;
							ObjectLinkedList[] chains = chainsByRoot[rootIndex] = new ObjectLinkedList[distance + 1];
							for (int i = chains.Length - 1; i >= 0; i--)
							{
								chains[i] = new ObjectLinkedList();
							}
						}
					}
					cursor.Advance();
				}
			}
			for (int layer = layers.Length - 1; layer >= 0; layer--)
			{
				GraphAlgorithms.ICursor cursor = layers[layer].GetCursor();
				while (cursor.IsValid)
				{
					Vertex node = (Vertex)cursor.Current;
					if (node.InDegree == 1 && node.OutDegree == 1)
					{
						Vertex root = (Vertex)chainRoots.GetValue(node.FirstInEdge);
						if (root != null)
						{
							int rootIndex = root.Index;
							int slot = LayerDistance(root, node) - 1;
							chainsByRoot[rootIndex][slot].AddLast(node.FirstOutEdge);
						}
					}
					else
					{
						for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
						{
							Vertex root = (Vertex)chainRoots.GetValue(edge);
							if (root != null)
							{
								int rootIndex = root.Index;
								int slot = LayerDistance(root, node) - 1;
								chainsByRoot[rootIndex][slot].AddLast(edge);
							}
						}
					}
					cursor.Advance();
				}
			}
			INodeCursor nodeCursor = layeredGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (chainsByRoot[node.Index] != null)
				{
					for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
					{
						Vertex root = (Vertex)chainRoots.GetValue(inEdge);
						if (root == null)
						{
							continue;
						}
						ObjectLinkedList[] chains = chainsByRoot[root.Index];
						while (chains[0].Count > 0)
						{
							int level = 0;
							Edge edge = (Edge)chains[level].First;
							Vertex source = edge.Source;
							while (source.InDegree == 1 && source.OutDegree == 1)
							{
								level++;
								edge = (Edge)chains[level].First;
								source = edge.Source;
							}
							chains[level].PopFirst();
							level--;
							Vertex current = edge.Target;
							edge = (Edge)chains[level].PopFirst();
							source = edge.Source;
							while (level >= 0)
							{
								if (order[current.Index] != order[source.Index])
								{
									nodeOrder[current.Index] = order[source.Index];
								}
								current = current.FirstOutEdge.Target;
								if (--level >= 0)
								{
									edge = (Edge)chains[level].PopFirst();
									source = edge.Source;
								}
							}
						}
					}
				}
				nodeCursor.Advance();
			}
			ApplyOrderToLayers();
		}

		/// <summary>
		/// Layer id of the first node minus that of the second; positive when the first lies
		/// further down.
		/// </summary>
		private int LayerDistance(Vertex lower, Vertex upper)
		{
			return layerIds.GetIntValue(lower) - layerIds.GetIntValue(upper);
		}

		/// <summary>
		/// Returns an edge map from each edge on a fan-out chain to its root. A node is a root only
		/// if at least two of its out-neighbours are pass-through nodes outside a compacted group.
		/// </summary>
		private IMutablePropertyStore MapOutChains()
		{
			IMutablePropertyStore chainRoots = MapFactory.EdgeMapFromObjects(new Vertex[layeredGraph.EdgeCount]);
			INodeCursor cursor = layeredGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (node.OutDegree > 1)
				{
					int chainCount = 0;
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						Vertex target = edge.Target;
						if (target.InDegree == 1 && target.OutDegree == 1 && (!usingGroups || nodeGroupIds[target.Index] == int.MinValue))
						{
							chainCount++;
						}
					}
					if (chainCount > 1)
					{
						for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
						{
							Edge chainEdge = edge;
							Vertex chainNode = chainEdge.Target;
							if (chainNode.InDegree != 1 || chainNode.OutDegree != 1)
							{
								continue;
							}
							// Walks down through pass-through nodes, marking each edge with the
							// root, and stops at the first node that has more than one in- or
							// out-edge.
							while (chainNode.InDegree == 1)
							{
								if (chainNode.OutDegree != 1)
								{
									break;
								}
								chainRoots.SetObject(chainEdge, node);
								chainEdge = chainNode.FirstOutEdge;
								chainNode = chainEdge.Target;
							}
							// The edge into the chain's end node is marked as well, so
							// AlignOutChains can find where each chain stops.
							chainRoots.SetObject(chainEdge, node);
						}
					}
				}
				cursor.Advance();
			}
			return chainRoots;
		}

		/// <summary>
		/// Mirror of MapOutChains for nodes with more than one in-edge, walking chains upward
		/// through pass-through sources.
		/// </summary>
		private IMutablePropertyStore MapInChains()
		{
			IMutablePropertyStore chainRoots = MapFactory.EdgeMapFromObjects(new Vertex[layeredGraph.EdgeCount]);
			INodeCursor cursor = layeredGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (node.InDegree > 1)
				{
					int chainCount = 0;
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						Vertex source = edge.Source;
						if (source.InDegree == 1 && source.OutDegree == 1 && (!usingGroups || nodeGroupIds[source.Index] == int.MinValue))
						{
							chainCount++;
						}
					}
					if (chainCount > 1)
					{
						for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
						{
							Edge chainEdge = edge;
							Vertex chainNode = chainEdge.Source;
							if (chainNode.InDegree != 1 || chainNode.OutDegree != 1)
							{
								continue;
							}
							while (chainNode.InDegree == 1)
							{
								if (chainNode.OutDegree != 1)
								{
									break;
								}
								chainRoots.SetObject(chainEdge, node);
								chainEdge = chainNode.FirstInEdge;
								chainNode = chainEdge.Source;
							}
							chainRoots.SetObject(chainEdge, node);
						}
					}
				}
				cursor.Advance();
			}
			return chainRoots;
		}

		/// <summary>
		/// Gives each layer the order from SampleDistinct: the node at position p is written to
		/// buffer slot permutation[p], then cells and nodeOrder are rewritten from the buffer.
		/// </summary>
		private void ShuffleLayers()
		{
			for (int i = 0; i < layers.Length; i++)
			{
				NodeList layer = layers[i];
				int[] permutation = random.SampleDistinct(layer.Count, 0, layer.Count);
				int position = 0;
				ChainLink cell;
				for (cell = layer.FirstCell; cell != null; cell = cell.GetPrevious(), position++)
				{
					Vertex node = (Vertex)cell.Info;
					nodeBuffer[permutation[position]] = node;
				}
				int newPosition = 0;
				for (cell = layer.FirstCell; cell != null; cell = cell.GetPrevious(), newPosition++)
				{
					Vertex node = nodeBuffer[newPosition];
					cell.Info = node;
					nodeOrder[node.Index] = newPosition;
				}
			}
		}

		/// <summary>
		/// One sweep: downward sorts layers 1 to last by the layer above, upward sorts from the
		/// second last to 0 by the layer below; optional transposition then runs over all layers
		/// before counting.
		/// </summary>
		private int Sweep(bool downward)
		{
			if (downward)
			{
				for (int i = 1; i < layers.Length; i++)
				{
					SortLayerFromAbove(i);
				}
			}
			else
			{
				for (int i = layers.Length - 2; i >= 0; i--)
				{
					SortLayerFromBelow(i);
				}
			}
			if (useTransposition)
			{
				TransposeAll();
			}
			return CountCrossings();
		}

		/// <summary>
		/// Reorders one layer by keys from its neighbours in the layer above, then optionally
		/// transposes adjacent nodes and compacts groups using in-edge crossings only.
		/// </summary>
		internal virtual void SortLayerFromAbove(int layerIndex)
		{
			NodeList upper = layers[layerIndex - 1];
			NodeList current = layers[layerIndex];
			int upperCount = upper.Count;
			int currentCount = current.Count;
			for (ChainLink cell = current.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Vertex node = (Vertex)cell.Info;
				int index = node.Index;
				switch (weightHeuristic)
				{
				case 0:
					nodeKeys[index] = BarycenterKey(node, currentCount, false, upperCount);
					break;
				case 1:
					nodeKeys[index] = MedianKey(node, currentCount, false, upperCount);
					break;
				}
				// Adds position / (upperCount * 200) so equal keys keep the current order.
				// Example: upperCount 5 and position 3 add 0.003.
				nodeKeys[index] += (float)nodeOrder[index] / (float)(upperCount * 200);
			}
			SortLayer(current, keyComparer);
			if (useTransposition)
			{
				// The upper layer may have been reordered by the previous step, so in-edge lists
				// are re-sorted before TransposeLayer counts with them.
				SortAdjacentEdges(current, true, false);
				TransposeLayer(current, true, false);
				// Transposition moved nodes in this layer, which invalidates the sorted out-edge
				// lists of the upper layer.
				SortAdjacentEdges(upper, false, true);
			}
			if (usingGroups)
			{
				CompactGroups(layerIndex, true, false);
			}
		}

		/// <summary>
		/// Mirror of SortLayerFromAbove using neighbours in the layer below and out-edge crossings.
		/// </summary>
		internal virtual void SortLayerFromBelow(int layerIndex)
		{
			NodeList lower = layers[layerIndex + 1];
			NodeList current = layers[layerIndex];
			int lowerCount = lower.Count;
			int currentCount = current.Count;
			for (ChainLink cell = current.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Vertex node = (Vertex)cell.Info;
				int index = node.Index;
				switch (weightHeuristic)
				{
				case 0:
					nodeKeys[index] = BarycenterKey(node, currentCount, true, lowerCount);
					break;
				case 1:
					nodeKeys[index] = MedianKey(node, currentCount, true, lowerCount);
					break;
				}
				nodeKeys[index] += (float)nodeOrder[index] / (float)(lowerCount * 200);
			}
			SortLayer(current, keyComparer);
			if (useTransposition)
			{
				SortAdjacentEdges(current, false, true);
				TransposeLayer(current, false, true);
				SortAdjacentEdges(lower, true, false);
			}
			if (usingGroups)
			{
				CompactGroups(layerIndex, false, true);
			}
		}

		/// <summary>
		/// Median neighbour position in the adjacent layer, with downward using out-edges and
		/// otherwise in-edges.
		/// </summary>
		private float MedianKey(Vertex node, int layerSize, bool downward, int neighborLayerSize)
		{
			int count = 0;
			if (downward)
			{
				Edge edge = node.FirstOutEdge;
				while (edge != null)
				{
					float position = nodeOrder[edge.Target.Index];
					if (inEdgeSide != null)
					{
						int index;
						// The port side at the neighbour's end shifts the position by a fraction
						// so edges into one neighbour order by side, then by group (0.01 per
						// group). Example: position 4, west port, group 2 gives 4 - 0.3 + 0.02 =
						// 3.72.
						switch (inEdgeSide[index = edge.Index])
						{
						case -2:
							position -= 0.31f;
							break;
						case -1:
							position -= 0.3f;
							break;
						case 1:
							position += 0.3f;
							break;
						}
						position += (float)inEdgeGroup[index] * 0.01f;
					}
					positionBuffer[count] = position;
					edge = edge.NextOutEdge;
					count++;
				}
			}
			else
			{
				Edge edge = node.FirstInEdge;
				while (edge != null)
				{
					float position = nodeOrder[edge.Source.Index];
					if (outEdgeSide != null)
					{
						int index;
						switch (outEdgeSide[index = edge.Index])
						{
						case -2:
							position -= 0.31f;
							break;
						case -1:
							position -= 0.3f;
							break;
						case 1:
							position += 0.3f;
							break;
						}
						position += (float)outEdgeGroup[index] * 0.01f;
					}
					positionBuffer[count] = position;
					edge = edge.NextInEdge;
					count++;
				}
			}
			ArraySorter.Sort(positionBuffer, 0, count, null);
			int middle = count >> 1;
			float result;
			if (count == 0)
			{
				// A node without neighbours on that side keeps its relative place, scaled to the
				// neighbour layer. Example: position 2 in a layer of 5 with a neighbour layer of 9
				// gives 8 * 2 / 4 = 4.
				result = (float)((neighborLayerSize - 1) * nodeOrder[node.Index]) / (float)(layerSize - 1);
			}
			else if (count % 2 == 1)
			{
				result = positionBuffer[middle];
			}
			else if (count == 2)
			{
				result = (positionBuffer[0] + positionBuffer[1]) * 0.5f;
			}
			else
			{
				// For an even count above two the two middle values are weighted toward the
				// tighter side. Example: 0, 1, 4, 9 give spreads 1 and 5, so (1 * 5 + 4 * 1) / 6 =
				// 1.5.
				float lowerSpread = positionBuffer[middle - 1] - positionBuffer[0];
				float upperSpread = positionBuffer[count - 1] - positionBuffer[middle];
				result = ((lowerSpread == 0f && upperSpread == 0f) ? ((positionBuffer[middle - 1] + positionBuffer[middle]) * 0.5f) : ((positionBuffer[middle - 1] * upperSpread + positionBuffer[middle] * lowerSpread) / (lowerSpread + upperSpread)));
			}
			return result;
		}

		/// <summary>
		/// Mean neighbour position with the same port shifts as MedianKey. Example: neighbours at 2
		/// and 5, one with an east port at its end, give (2 + 5 + 0.3) / 2 = 3.65.
		/// </summary>
		private float BarycenterKey(Vertex node, int layerSize, bool downward, int neighborLayerSize)
		{
			float sum = 0f;
			int degree = (downward ? node.OutDegree : node.InDegree);
			if (degree == 0)
			{
				sum = (float)((neighborLayerSize - 1) * nodeOrder[node.Index]) / (float)(layerSize - 1);
			}
			else
			{
				if (downward)
				{
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						sum += (float)nodeOrder[edge.Target.Index];
						if (inEdgeSide != null)
						{
							int index;
							switch (inEdgeSide[index = edge.Index])
							{
							case -2:
								sum -= 0.31f;
								break;
							case -1:
								sum -= 0.3f;
								break;
							case 1:
								sum += 0.3f;
								break;
							}
							sum += (float)inEdgeGroup[index] * 0.01f;
						}
					}
				}
				else
				{
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						sum += (float)nodeOrder[edge.Source.Index];
						if (outEdgeSide != null)
						{
							int index;
							switch (outEdgeSide[index = edge.Index])
							{
							case -2:
								sum -= 0.31f;
								break;
							case -1:
								sum -= 0.3f;
								break;
							case 1:
								sum += 0.3f;
								break;
							}
							sum += (float)outEdgeGroup[index] * 0.01f;
						}
					}
				}
				sum /= (float)degree;
			}
			return sum;
		}

		private void SaveOrder(int[] target)
		{
			Array.Copy(nodeOrder, 0, target, 0, target.Length);
		}

		private void RestoreOrder(int[] source)
		{
			Array.Copy(source, 0, nodeOrder, 0, source.Length);
		}

		private int[] CopyOrder()
		{
			int[] copy = new int[nodeOrder.Length];
			SaveOrder(copy);
			return copy;
		}

		/// <summary>
		/// Sets nodeOrder from the current list order of every layer.
		/// </summary>
		private void AssignOrderFromLayers()
		{
			for (int i = 0; i < layers.Length; i++)
			{
				int position = 0;
				for (ChainLink cell = layers[i].FirstCell; cell != null; cell = cell.GetPrevious(), position++)
				{
					nodeOrder[((Vertex)cell.Info).Index] = position;
				}
			}
		}

		/// <summary>
		/// Rebuilds each layer list from nodeOrder. The positions within each layer must be exactly
		/// 0 to count-1, or nodes would overwrite each other in nodeBuffer.
		/// </summary>
		private void ApplyOrderToLayers()
		{
			for (int i = 0; i < layers.Length; i++)
			{
				NodeList layer = layers[i];
				ChainLink cell = layer.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					nodeBuffer[nodeOrder[node.Index]] = node;
					cell = cell.GetPrevious();
				}
				int position = 0;
				cell = layer.FirstCell;
				while (cell != null)
				{
					cell.Info = nodeBuffer[position];
					cell = cell.GetPrevious();
					position++;
				}
			}
		}

		/// <summary>
		/// Sorts a layer's nodes through nodeBuffer and writes them back to the same cells,
		/// renumbering nodeOrder.
		/// </summary>
		private void SortLayer(ObjectLinkedList layer, IComparer comparer)
		{
			GraphAlgorithms.ICursor cursor = layer.GetCursor();
			for (int i = 0; i < layer.Count; i++)
			{
				nodeBuffer[i] = (Vertex)cursor.Current;
				cursor.Advance();
			}
			ArraySorter.Sort(nodeBuffer, 0, layer.Count, comparer);
			int position = 0;
			ChainLink cell = layer.FirstCell;
			while (cell != null)
			{
				cell.Info = nodeBuffer[position];
				nodeOrder[nodeBuffer[position].Index] = position;
				cell = cell.GetPrevious();
				position++;
			}
		}

		private void WriteDebug(string message)
		{
			Console.Out.WriteLine(message);
		}

		private void TransposeAll()
		{
			SweepLayerRange(0, layers.Length - 1);
		}

		/// <summary>
		/// Repeats passes over the layers from from to to, in either direction, re-sorting edge
		/// lists and transposing each layer; a new pass starts when TransposeLayer on the final
		/// layer of a pass returned true.
		/// </summary>
		internal virtual void SweepLayerRange(int from, int to)
		{
			if (from <= to)
			{
				bool changed = true;
				while (changed)
				{
					changed = false;
					for (int i = from; i <= to; i++)
					{
						NodeList layer = layers[i];
						SortLayerEdges(layer);
						changed = TransposeLayer(layer, true, true);
					}
				}
				return;
			}
			bool changedBackward = true;
			while (changedBackward)
			{
				changedBackward = false;
				for (int j = from; j >= to; j--)
				{
					NodeList layer = layers[j];
					SortLayerEdges(layer);
					changedBackward = TransposeLayer(layer, true, true);
				}
			}
		}

		/// <summary>
		/// Both lists of every node are re-sorted because positions in neighbouring layers may have
		/// changed since the last sort.
		/// </summary>
		private void SortLayerEdges(NodeList layer)
		{
			INodeCursor cursor = layer.GetNodeCursor();
			while (cursor.IsValid)
			{
				cursor.Node.SortOutEdges(forwardOrderComparer);
				cursor.Node.SortInEdges(backwardOrderComparer);
				cursor.Advance();
			}
		}

		private void SortAdjacentEdges(NodeList layer, bool sortIn, bool sortOut)
		{
			INodeCursor cursor = layer.GetNodeCursor();
			while (cursor.IsValid)
			{
				if (sortOut)
				{
					cursor.Node.SortOutEdges(forwardOrderComparer);
				}
				if (sortIn)
				{
					cursor.Node.SortInEdges(backwardOrderComparer);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Swaps adjacent nodes of one layer when that lowers crossings with the chosen neighbour
		/// layers, first left to right, then right to left. Swapping does not disturb the swapped
		/// nodes' own edge lists, which are sorted by neighbour positions. Returns true only on a
		/// strict improvement.
		/// </summary>
		internal virtual bool TransposeLayer(NodeList layer, bool useIn, bool useOut)
		{
			bool improved = false;
			ChainLink right = layer.FirstCell;
			for (int i = 0; i < layer.Count - 1; i++)
			{
				ChainLink left = right;
				right = left.GetPrevious();
				Vertex leftNode = (Vertex)left.Info;
				Vertex rightNode = (Vertex)right.Info;
				// A pair is never swapped across a group boundary, which keeps compacted groups
				// contiguous.
				if (usingGroups)
				{
					int leftGroup = nodeGroupIds[leftNode.Index];
					int rightGroup = nodeGroupIds[rightNode.Index];
					if ((leftGroup != int.MinValue || rightGroup != int.MinValue) && leftGroup != rightGroup)
					{
						continue;
					}
				}
				int current = 0;
				int swapped = 0;
				if (useIn)
				{
					current = CountInCrossings(leftNode, leftNode.FirstInEdge, rightNode, rightNode.FirstInEdge);
					// Counting only in-edges, a pair without crossings cannot improve, so the
					// swapped count is skipped; counting both directions it is always computed.
					if (useOut || current > 0)
					{
						swapped = CountInCrossings(rightNode, rightNode.FirstInEdge, leftNode, leftNode.FirstInEdge);
					}
				}
				if (useOut)
				{
					current += CountOutCrossings(leftNode, leftNode.FirstOutEdge, rightNode, rightNode.FirstOutEdge);
					if (useIn || current > 0)
					{
						swapped += CountOutCrossings(rightNode, rightNode.FirstOutEdge, leftNode, leftNode.FirstOutEdge);
					}
				}
				// A swap happens when strictly better or, with both directions counted, on a tie;
				// a tie swap changes the order without counting as an improvement.
				if (current <= swapped && (!useIn || !useOut || swapped != current))
				{
					continue;
				}
				if (current > swapped)
				{
					improved = true;
				}
				int order = nodeOrder[leftNode.Index];
				nodeOrder[leftNode.Index] = nodeOrder[rightNode.Index];
				nodeOrder[rightNode.Index] = order;
				right.Info = leftNode;
				left.Info = rightNode;
			}
			// The backward pass starts at the last cell and always computes both counts.
			ChainLink leftCell = layer.LastCell;
			for (int j = layer.Count - 1; j > 0; j--)
			{
				ChainLink rightCell = leftCell;
				leftCell = rightCell.GetNext();
				Vertex leftNode = (Vertex)leftCell.Info;
				Vertex rightNode = (Vertex)rightCell.Info;
				if (usingGroups)
				{
					int leftGroup = nodeGroupIds[leftNode.Index];
					int rightGroup = nodeGroupIds[rightNode.Index];
					if ((leftGroup != int.MinValue || rightGroup != int.MinValue) && leftGroup != rightGroup)
					{
						continue;
					}
				}
				int current = 0;
				int swapped = 0;
				if (useIn)
				{
					current = CountInCrossings(leftNode, leftNode.FirstInEdge, rightNode, rightNode.FirstInEdge);
					swapped = CountInCrossings(rightNode, rightNode.FirstInEdge, leftNode, leftNode.FirstInEdge);
				}
				if (useOut)
				{
					current += CountOutCrossings(leftNode, leftNode.FirstOutEdge, rightNode, rightNode.FirstOutEdge);
					swapped += CountOutCrossings(rightNode, rightNode.FirstOutEdge, leftNode, leftNode.FirstOutEdge);
				}
				if (current <= swapped && (!useIn || !useOut || swapped != current))
				{
					continue;
				}
				if (current > swapped)
				{
					improved = true;
				}
				int order = nodeOrder[leftNode.Index];
				nodeOrder[leftNode.Index] = nodeOrder[rightNode.Index];
				nodeOrder[rightNode.Index] = order;
				rightCell.Info = leftNode;
				leftCell.Info = rightNode;
			}
			return improved;
		}

		/// <summary>
		/// Once computed the count is kept for the lifetime of the instance, since only this method
		/// assigns groupCount.
		/// </summary>
		private int GetGroupCount()
		{
			if (groupCount < 0)
			{
				groupCount = ComputeGroupCount();
			}
			return groupCount;
		}

		/// <summary>
		/// Largest convertible group id plus one, or 0 when no node has one.
		/// </summary>
		private int ComputeGroupCount()
		{
			int maxId = -1;
			INodeCursor cursor = layeredGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				object groupId = GetGroupId(cursor.Node);
				if (groupId is IConvertible)
				{
					maxId = Math.Max(maxId, UtilityHelpers.ConvertToInt32((IConvertible)groupId));
				}
				cursor.Advance();
			}
			return maxId + 1;
		}

		private void CompactAllGroups()
		{
			for (int i = 0; i < layers.Length; i++)
			{
				CompactGroups(i, false, false);
			}
		}

		/// <summary>
		/// Makes each tracked group contiguous in one layer by moving non-members lying between its
		/// first and last member to one side or the other. Groups go in ascending id order. With
		/// direction flags, moves are chosen by crossing gains from EvaluateMove.
		/// </summary>
		private void CompactGroups(int layerIndex, bool useIn, bool useOut)
		{
			int[] groupIds = layerGroupIds[layerIndex];
			if (groupIds == null)
			{
				return;
			}
			NodeList layer = layers[layerIndex];
			ObjectLinkedList members = new ObjectLinkedList();
			ObjectLinkedList strangers = new ObjectLinkedList();
			for (int i = 0; i < groupIds.Length; i++)
			{
				int groupId = groupIds[i];
				ChainLink first = null;
				ChainLink last = null;
				members.Clear();
				strangers.Clear();
				ChainLink cell = layer.FirstCell;
				// Finds the group's first member in position order, then keeps the last member
				// seen up to the layer's end.
				while (cell != null && !IsInGroup(groupId, (Vertex)cell.Info))
				{
					cell = cell.GetPrevious();
				}
				if (cell != null)
				{
					first = cell;
					last = cell;
					cell = cell.GetPrevious();
					for (; cell != null; cell = cell.GetPrevious())
					{
						if (IsInGroup(groupId, (Vertex)cell.Info))
						{
							last = cell;
						}
					}
				}
				// A group with one member, or none, in this layer needs no work.
				if (first == last)
				{
					continue;
				}
				// members stores the cells of the group's nodes, not the nodes, so their Info is a
				// cell whose own Info is the vertex.
				ChainLink member = first;
				members.AddFirst(member);
				for (member = member.GetPrevious(); member != last; member = member.GetPrevious())
				{
					if (IsInGroup(groupId, (Vertex)member.Info))
					{
						members.AddLast(member);
					}
					else
					{
						strangers.AddLast(member);
					}
				}
				members.AddLast(member);
				if (strangers.Count <= 0)
				{
					continue;
				}
				ChainLink[] outsiders = new ChainLink[strangers.Count];
				strangers.CopyToTypedArray(outsiders);
				int[] gains = new int[outsiders.Length];
				// int.MaxValue marks a gain not yet evaluated.
				ArraySorter.Fill(gains, int.MaxValue);
				// A negative gain means placing the outsider before the group costs fewer
				// crossings. If even the rightmost outsider prefers that side, all of them move
				// before.
				int gain = EvaluateMove(groupId, layer, members, outsiders[outsiders.Length - 1], useIn, useOut);
				bool moveBefore = gain < 0;
				gains[outsiders.Length - 1] = gain;
				int split;
				if (outsiders.Length == 1)
				{
					split = (moveBefore ? 1 : 0);
				}
				else if (moveBefore)
				{
					split = outsiders.Length;
				}
				else
				{
					gain = EvaluateMove(groupId, layer, members, outsiders[0], useIn, useOut);
					moveBefore = gain < 0;
					gains[0] = gain;
					// When both ends return 0, for example without direction flags, half of the
					// outsiders go to each side.
					bool balanced = gains[0] == 0 && gains[outsiders.Length - 1] == 0;
					if (!moveBefore && !balanced)
					{
						split = 0;
					}
					else
					{
						if (balanced)
						{
							split = outsiders.Length / 2;
						}
						else
						{
							// Binary search for the switch point: low starts at an index judged to
							// go before, high at one judged to go after; a zero gain is settled by
							// which half the index lies in.
							int high = outsiders.Length - 1;
							int low = 0;
							while (high - low > 1)
							{
								int middle = low + (high - low) / 2;
								gain = EvaluateMove(groupId, layer, members, outsiders[middle], useIn, useOut);
								gains[middle] = gain;
								moveBefore = ((gain != 0) ? (gain < 0) : (middle < outsiders.Length / 2));
								if (moveBefore)
								{
									low = middle;
								}
								else
								{
									high = middle;
								}
							}
							split = low;
						}
						// If the split falls inside a run of an already processed group with a
						// smaller id, the run is kept on one side; gain holds the most recently
						// evaluated gain.
						Vertex splitNode = (Vertex)outsiders[split].Info;
						int otherGroup = nodeGroupIds[splitNode.Index];
						if (otherGroup != int.MinValue && otherGroup < groupId)
						{
							// Split moves back to the start of that run; the whole run goes before
							// only if its gains add up to a negative total.
							if (gain > 0)
							{
								while (split > 0 && IsInGroup(otherGroup, (Vertex)outsiders[split - 1].Info))
								{
									split--;
								}
								if (gains[split] == int.MaxValue)
								{
									gains[split] = EvaluateMove(groupId, layer, members, outsiders[split], useIn, useOut);
								}
								if (gains[split] < 0)
								{
									int sum = 0;
									int end = split;
									for (; end < outsiders.Length && IsInGroup(otherGroup, (Vertex)outsiders[end].Info); end++)
									{
										if (gains[end] == int.MaxValue)
										{
											gains[end] = EvaluateMove(groupId, layer, members, outsiders[end], useIn, useOut);
										}
										sum += gains[end];
									}
									if (sum < 0)
									{
										split = end;
									}
								}
							}
							else
							{
								// Split moves forward past that run; the run goes after instead
								// only if its summed gains are positive.
								while (split < outsiders.Length && IsInGroup(otherGroup, (Vertex)outsiders[split].Info))
								{
									split++;
								}
								if (gains[split - 1] == int.MaxValue)
								{
									gains[split - 1] = EvaluateMove(groupId, layer, members, outsiders[split - 1], useIn, useOut);
								}
								if (gains[split - 1] >= 0)
								{
									int sum = 0;
									int start = split - 1;
									for (; start >= 0 && IsInGroup(otherGroup, (Vertex)outsiders[start].Info); start--)
									{
										if (gains[start] == int.MaxValue)
										{
											gains[start] = EvaluateMove(groupId, layer, members, outsiders[start], useIn, useOut);
										}
										sum += gains[start];
									}
									if (sum > 0)
									{
										split = start + 1;
									}
								}
							}
						}
					}
				}
				// Outsiders below split are linked in turn next to the first member and the rest
				// next to the last member, which keeps their relative order; renumbering then
				// refreshes nodeOrder.
				for (int j = 0; j < split; j++)
				{
					layer.RemoveCell(outsiders[j]);
					layer.LinkAfter(outsiders[j], first);
				}
				for (int k = outsiders.Length - 1; k >= split; k--)
				{
					layer.RemoveCell(outsiders[k]);
					layer.LinkBefore(outsiders[k], last);
				}
				RenumberLayer(layer);
			}
		}

		/// <summary>
		/// Returns the crossing difference between moving one outsider just before the group and
		/// just after it. Negative favours before. The layer is changed temporarily and restored
		/// before returning.
		/// </summary>
		private int EvaluateMove(int groupId, ObjectLinkedList layer, ObjectLinkedList members, ChainLink cell, bool useIn, bool useOut)
		{
			// Without direction flags no crossings are compared, so every outsider reports 0.
			if (!useIn && !useOut)
			{
				return 0;
			}
			int before = 0;
			int after = 0;
			Vertex node = (Vertex)cell.Info;
			cell.GetNext();
			// The cell following the outsider in position order always exists, since outsiders lie
			// strictly between the group's first and last member, and it is used to put the cell
			// back.
			ChainLink successor = cell.GetPrevious();
			// After moving the outsider before the group, members that were to its left have new
			// positions up to its old position, so position < limit selects exactly them.
			int limit = nodeOrder[((Vertex)cell.Info).Index] + 1;
			layer.RemoveCell(cell);
			layer.LinkAfter(cell, (ChainLink)members.First);
			RenumberLayer(layer);
			ResortNeighbors(node, useIn, useOut);
			ChainLink memberCell = members.FirstCell;
			// Counts crossings with the outsider left of those members. The loop stops in time
			// because the last member always lies to the right of the outsider.
			while (nodeOrder[((Vertex)((ChainLink)memberCell.Info).Info).Index] < limit)
			{
				Vertex member = (Vertex)((ChainLink)memberCell.Info).Info;
				if (IsInGroup(groupId, member))
				{
					if (useIn)
					{
						before += CountInCrossings(node, node.FirstInEdge, member, member.FirstInEdge);
					}
					if (useOut)
					{
						before += CountOutCrossings(node, node.FirstOutEdge, member, member.FirstOutEdge);
					}
				}
				memberCell = memberCell.GetPrevious();
			}
			layer.RemoveCell(cell);
			layer.LinkBefore(cell, (ChainLink)members.Last);
			RenumberLayer(layer);
			ResortNeighbors(node, useIn, useOut);
			// The members left in the list are the ones originally right of the outsider;
			// crossings are counted with the outsider on their right.
			while (memberCell != null)
			{
				Vertex member = (Vertex)((ChainLink)memberCell.Info).Info;
				if (IsInGroup(groupId, member))
				{
					if (useIn)
					{
						after += CountInCrossings(member, member.FirstInEdge, node, node.FirstInEdge);
					}
					if (useOut)
					{
						after += CountOutCrossings(member, member.FirstOutEdge, node, node.FirstOutEdge);
					}
				}
				memberCell = memberCell.GetPrevious();
			}
			layer.RemoveCell(cell);
			layer.LinkAfter(cell, successor);
			RenumberLayer(layer);
			ResortNeighbors(node, useIn, useOut);
			// Example: before 1 and after 3 give -2, so placing the outsider before the group is
			// cheaper.
			return before - after;
		}

		/// <summary>
		/// A moved node changes positions that other nodes' edge lists are sorted by. This
		/// re-sorts, for each edge the cursors yield, the out-edge list of its source and the
		/// in-edge list of its target.
		/// </summary>
		private void ResortNeighbors(Vertex node, bool useIn, bool useOut)
		{
			if (useIn)
			{
				IEdgeCursor cursor = node.EnumerateOutEdgeList();
				while (cursor.IsValid)
				{
					cursor.Edge.Source.SortOutEdges(forwardOrderComparer);
					cursor.Advance();
				}
			}
			if (useOut)
			{
				IEdgeCursor cursor = node.EnumerateInEdgeList();
				while (cursor.IsValid)
				{
					cursor.Edge.Target.SortInEdges(backwardOrderComparer);
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// Assigns positions 0, 1, 2 and so on in list order.
		/// </summary>
		private void RenumberLayer(ObjectLinkedList layer)
		{
			int position = 0;
			ChainLink cell = layer.FirstCell;
			while (cell != null)
			{
				nodeOrder[((Vertex)cell.Info).Index] = position++;
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// int.MinValue never matches, so nodes outside tracked groups are never group members.
		/// </summary>
		private bool IsInGroup(int groupId, Vertex node)
		{
			if (groupId != int.MinValue)
			{
				return nodeGroupIds[node.Index] == groupId;
			}
			return false;
		}

		/// <summary>
		/// Looks up the provider on every call; null when no GroupKey provider is registered.
		/// </summary>
		private object GetGroupId(Vertex node)
		{
			ITypedAccessor groupIds = layeredGraph.GetDataProvider(GroupKey);
			if (groupIds != null)
			{
				return groupIds.GetValue(node);
			}
			return null;
		}

		/// <summary>
		/// Crossings between first and second with first on the left, counted over both in-edges
		/// and out-edges.
		/// </summary>
		private int CountPairCrossings(Vertex first, Vertex second)
		{
			return CountInCrossings(first, first.FirstInEdge, second, second.FirstInEdge) + CountOutCrossings(first, first.FirstOutEdge, second, second.FirstOutEdge);
		}

		/// <summary>
		/// Merge-counts crossings between the out-edges of first (left) and second (right), both
		/// sorted by target position; each first edge crosses every second edge whose target lies
		/// strictly to its left. Example: targets 1, 3 against 0, 2 give 3.
		/// </summary>
		private int CountOutCrossings(Vertex first, Edge firstEdge, Vertex second, Edge secondEdge)
		{
			int passed = 0;
			int crossings = 0;
			while (firstEdge != null)
			{
				if (secondEdge == null)
				{
					break;
				}
				int firstPosition = nodeOrder[firstEdge.Target.Index];
				int secondPosition = nodeOrder[secondEdge.Target.Index];
				// Edges into the same target cross only through the port: the left node's edge
				// crosses when it attaches on a higher side, or on the same side with a higher
				// nonzero group.
				if (inEdgeSide != null && firstPosition == secondPosition)
				{
					int firstIndex;
					int secondIndex;
					int firstSide;
					int secondSide;
					if ((firstSide = inEdgeSide[firstIndex = firstEdge.Index]) > (secondSide = inEdgeSide[secondIndex = secondEdge.Index]))
					{
						crossings++;
					}
					else if (firstSide == secondSide)
					{
						int firstGroup = inEdgeGroup[firstIndex];
						int secondGroup = inEdgeGroup[secondIndex];
						if (firstGroup != 0 && secondGroup != 0 && firstGroup > secondGroup)
						{
							crossings++;
						}
					}
				}
				// Equal target positions do not raise passed, so such edges do not cross unless
				// the port check above counted them.
				if (firstPosition <= secondPosition)
				{
					crossings += passed;
					firstEdge = firstEdge.NextOutEdge;
				}
				else if (firstPosition >= secondPosition)
				{
					passed++;
					secondEdge = secondEdge.NextOutEdge;
				}
			}
			// Second's edges are exhausted; every remaining first edge crosses all of them.
			while (firstEdge != null)
			{
				crossings += passed;
				firstEdge = firstEdge.NextOutEdge;
			}
			return crossings;
		}

		/// <summary>
		/// Mirror of CountOutCrossings over in-edges, comparing source positions and the ports at
		/// the source end.
		/// </summary>
		private int CountInCrossings(Vertex first, Edge firstEdge, Vertex second, Edge secondEdge)
		{
			int passed = 0;
			int crossings = 0;
			while (firstEdge != null)
			{
				if (secondEdge == null)
				{
					break;
				}
				int firstPosition = nodeOrder[firstEdge.Source.Index];
				int secondPosition = nodeOrder[secondEdge.Source.Index];
				if (outEdgeSide != null && firstPosition == secondPosition)
				{
					int firstIndex;
					int secondIndex;
					int firstSide;
					int secondSide;
					if ((firstSide = outEdgeSide[firstIndex = firstEdge.Index]) > (secondSide = outEdgeSide[secondIndex = secondEdge.Index]))
					{
						crossings++;
					}
					else if (firstSide == secondSide)
					{
						int firstGroup = outEdgeGroup[firstIndex];
						int secondGroup = outEdgeGroup[secondIndex];
						if (firstGroup != 0 && secondGroup != 0 && firstGroup > secondGroup)
						{
							crossings++;
						}
					}
				}
				if (firstPosition <= secondPosition)
				{
					crossings += passed;
					firstEdge = firstEdge.NextInEdge;
				}
				else if (firstPosition >= secondPosition)
				{
					passed++;
					secondEdge = secondEdge.NextInEdge;
				}
			}
			while (firstEdge != null)
			{
				crossings += passed;
				firstEdge = firstEdge.NextInEdge;
			}
			return crossings;
		}
	}
}
