/*
 * Assigns every node of a layout graph an integer layer, stored in the caller's rank store, and
 * returns a layer count; Measure chooses between LayerEnhanced and LayerIteratively, which repeats
 * LayerPass until the count stops shrinking. Both strategies hand grouped nodes to a GraphMutator
 * and add a temporary root with an edge to every node of in-degree 0. They then compute initial
 * ranks and pull each node up toward its highest predecessor while the target layer's occupancy
 * stays below PreferredLayerWidth. Occupancy counts nodes in the layer, edges passing through it
 * and the spans of same-group edges. Finally the root is removed, every rank drops by one and the
 * mutator's pending changes are processed.
 */
using System;
using System.Collections;
using GraphLayout;
using Collections;
using GraphAlgorithms;
using App.Maps;
using App.Grid.Layout;
using Algorithms;
using zaldaNia.yFiles.Util;

namespace Hierarchic.Layering
{
	internal class HierarchicalLayerer : IDistanceCalculator, IRouter
	{
		/// <summary>
		/// Orders nodes by ascending rank, then by ascending tie-break value; for example two nodes
		/// at rank 2 with tie-break values 5 and 3 compare as positive, so the second node sorts
		/// first.
		/// </summary>
		private sealed class RankThenTieComparer : IComparer
		{
			private readonly IMutableStore ranks;

			private readonly IMutableStore tieBreak;

			public RankThenTieComparer(IMutableStore ranks, IMutableStore tieBreak)
			{
				this.ranks = ranks;
				this.tieBreak = tieBreak;
			}

			/// <summary>
			/// Values are subtracted rather than compared, so the sign of the difference is the
			/// result.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				int difference = ranks.GetIntValue(x) - ranks.GetIntValue(y);
				if (difference == 0)
				{
					difference = tieBreak.GetIntValue(x) - tieBreak.GetIntValue(y);
				}
				return difference;
			}
		}

		/// <summary>
		/// Orders nodes by descending rank, so PushNodesDown visits the lowest layers first.
		/// </summary>
		private sealed class ReverseRankComparer : IComparer
		{
			private readonly IMutableStore ranks;

			public ReverseRankComparer(IMutableStore ranks)
			{
				this.ranks = ranks;
			}

			int IComparer.Compare(object x, object y)
			{
				return ranks.GetIntValue(y) - ranks.GetIntValue(x);
			}
		}

		/// <summary>
		/// Same ordering as RankThenTieComparer; LayerPass uses it with subtree sizes as the
		/// secondary key.
		/// </summary>
		private sealed class RankThenSecondaryComparer : IComparer
		{
			private readonly IMutableStore ranks;

			private readonly IMutableStore secondary;

			public RankThenSecondaryComparer(IMutableStore ranks, IMutableStore secondary)
			{
				this.ranks = ranks;
				this.secondary = secondary;
			}

			int IComparer.Compare(object x, object y)
			{
				int difference = ranks.GetIntValue(x) - ranks.GetIntValue(y);
				if (difference == 0)
				{
					difference = secondary.GetIntValue(x) - secondary.GetIntValue(y);
				}
				return difference;
			}
		}

		/// <summary>
		/// Read by Measure: true selects LayerEnhanced, false selects LayerIteratively.
		/// </summary>
		private bool enhancedDistribution = true;

		internal bool UseSketchStart;

		/// <summary>
		/// Occupancy threshold for the layer-moving loops; a layer whose count is below it always
		/// accepts a node.
		/// </summary>
		internal int DefaultLayerWidth = 5;

		public virtual bool UseEnhancedDistribution
		{
			get
			{
				return enhancedDistribution;
			}
			set
			{
				enhancedDistribution = value;
			}
		}

		public virtual int PreferredLayerWidth
		{
			get
			{
				return DefaultLayerWidth;
			}
			set
			{
				DefaultLayerWidth = value;
			}
		}

		/// <summary>
		/// Gives each node a starting rank (topological or sketch-based), pulls each node up,
		/// pushes each node down, then removes the temporary root and compacts empty layers.
		/// Returns one more than the layer count CompactRanks reports.
		/// </summary>
		private int LayerEnhanced(LayoutGraph graph, IMutableStore ranks, EdgeList2 edges)
		{
			int layerCount = 0;
			// Grouped nodes are registered with this mutator, and ProcessPending is called on it
			// only after all ranks are final.
			GraphMutator mutator = new GraphMutator(graph);
			SwimLaneLayouter grouping = (SwimLaneLayouter)graph.GetDataProvider("groupingSupport").GetValue(graph);
			INodeCursor cursor;
			for (cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				if (grouping.IsGroupedNode(node))
				{
					mutator.AddVertex(node);
				}
			}
			// The root becomes the single common predecessor, so every former source now has an
			// in-edge and cannot rise above layer 1.
			Vertex root = graph.CreateNode();
			for (cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node2 = cursor.Node;
				if (node2 != root && node2.InDegree == 0)
				{
					graph.CreateEdge(root, node2);
				}
			}
			// UseSketchStart is set through StartFromSketch; without it ranks come from the greedy
			// topological order below.
			if (!UseSketchStart)
			{
				AssignTopologicalRanks(graph, ranks, root);
				// AssignTopologicalRanks gives every node a distinct rank below NodeTally, so
				// NodeTally + 1 entries are enough for the occupancy arrays.
				layerCount = graph.NodeTally + 1;
			}
			else
			{
				NodeBandAssigner bandAssigner = new NodeBandAssigner();
				// The root gets the smallest possible y coordinate before the sketch-based
				// assignment measures the graph.
				graph.SetLocation(root, 0.0, double.MinValue);
				layerCount = bandAssigner.Measure(graph, ranks, edges);
			}
			// Each node stores how many nodes GetForwardNeighborhood returns from it with an
			// unlimited distance; this is the tie-break for nodes sharing a rank.
			IMutableStore reachCounts = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			for (cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node5 = cursor.Node;
				reachCounts.SetInt(node5, ComponentAlgorithms.GetForwardNeighborhood(graph, new NodeList(node5), int.MaxValue).Count);
			}
			// Nodes are handled from the top layer down, and within a layer those reaching fewer
			// nodes go first.
			IComparer comparer = new RankThenTieComparer(ranks, reachCounts);
			NodeList queue = new NodeList(graph.GetNodeArray());
			queue.SortWith(comparer);
			ITypedAccessor sourceGroups = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			ITypedAccessor targetGroups = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
			while (!queue.Empty)
			{
				Vertex current = queue.PopNode();
				int rank = ranks.GetIntValue(current);
				// Occupancy is rebuilt for every node, because the previous node may have changed
				// its rank.
				int[] occupancy = new int[layerCount];
				for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
				{
					Vertex node6 = nodeCursor.Node;
					occupancy[ranks.GetIntValue(node6)]++;
				}
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					// An edge counts here when group data is missing, or when its source and
					// target group ids differ both by reference and by Equals. Same-group edges
					// are counted once per group through CollectGroupSpans instead, and edges from
					// the root are never counted.
					if (edge.Source != root && (sourceGroups == null || targetGroups == null || (sourceGroups.GetValue(edge) != targetGroups.GetValue(edge) && (sourceGroups.GetValue(edge) == null || !sourceGroups.GetValue(edge).Equals(targetGroups.GetValue(edge))))))
					{
						int first = Math.Min(ranks.GetIntValue(edge.Source), ranks.GetIntValue(edge.Target)) + 1;
						int last = Math.Max(ranks.GetIntValue(edge.Source), ranks.GetIntValue(edge.Target)) - 1;
						for (int i = first; i <= last; i++)
						{
							occupancy[i]++;
						}
					}
					edgeCursor.Advance();
				}
				// Each group span adds one to every layer it covers, whatever the number of edges
				// in that group.
				IMap groupSpans = new HashMap();
				CollectGroupSpans(graph, ranks, groupSpans);
				IObjectIterator entries = groupSpans.GetEntries().GetIterator();
				while (entries.HasNext)
				{
					IMapEntry entry = (IMapEntry)entries.Next();
					int[] span = (int[])entry.Value;
					int spanStart = span[0];
					int spanEnd = span[1];
					for (int i = spanStart; i <= spanEnd; i++)
					{
						occupancy[i]++;
					}
				}
				int preferredLayerWidth = PreferredLayerWidth;
				// -1 lets a node with no predecessors move up to layer 0.
				int highestPredecessor = -1;
				for (Edge inEdge = current.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
				{
					Vertex source = inEdge.Source;
					highestPredecessor = Math.Max(ranks.GetIntValue(source), highestPredecessor);
				}
				// Layers are tried upward, one at a time, and never reach the highest
				// predecessor's layer. Example with width 5, rank 6, predecessor at 2 and
				// occupancy 3 at layer 5 and 6 at layer 4 with competing successors: the node
				// moves to 5 and stops.
				for (int j = rank - 1; j > highestPredecessor; j--)
				{
					int occupied = occupancy[j];
					// A full layer is still taken when the node has no competing successors. The
					// occupancy array is not updated while the node moves, so the counts are those
					// from before the move.
					if (occupied < preferredLayerWidth || (occupied >= preferredLayerWidth && !HasCompetingSuccessors(current, ranks, root)))
					{
						ranks.SetInt(current, j);
						continue;
					}
					break;
				}
			}
			// The push-down pass runs with the root still present, so HasCompetingPredecessors and
			// the layer bounds see the same graph as the pull-up pass.
			PushNodesDown(graph, ranks, layerCount, root);
			if (root != null)
			{
				graph.RemoveNode(root);
				for (cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node7 = cursor.Node;
					// The root held the topmost layer, so shifting every rank down by one removes
					// that layer.
					ranks.SetInt(node7, ranks.GetIntValue(node7) - 1);
				}
			}
			// CompactRanks reads and writes the same store; each node's rank is read before it is
			// overwritten.
			layerCount = CompactRanks(graph, ranks, ranks);
			mutator.ProcessPending();
			// The returned value is one above the compacted count.
			return layerCount + 1;
		}

		/// <summary>
		/// True only for a node with exactly one in-edge whose source is the root, or whose source
		/// has more than one out-neighbour at this node's rank or below it. The node itself is one
		/// of those neighbours, so a single other sibling at rank &gt;= this one makes the result
		/// true.
		/// </summary>
		private bool HasCompetingSuccessors(Vertex node, IMutableStore ranks, Vertex root)
		{
			if (node.InDegree != 1)
			{
				return false;
			}
			Vertex source = node.FirstInEdge.Source;
			if (source == root)
			{
				return true;
			}
			int rank = ranks.GetIntValue(node);
			int count = 0;
			for (Edge edge = source.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				// Counts the node itself and every sibling not above it.
				if (ranks.GetIntValue(edge.Target) >= rank)
				{
					count++;
				}
			}
			return count > 1;
		}

		/// <summary>
		/// Mirror of HasCompetingSuccessors for a node with exactly one out-edge: the target's
		/// in-neighbours ranked at or above this node are counted, the node included.
		/// </summary>
		private bool HasCompetingPredecessors(Vertex node, IMutableStore ranks, Vertex root)
		{
			if (node.OutDegree != 1)
			{
				return false;
			}
			Vertex target = node.FirstOutEdge.Target;
			if (target == root)
			{
				return true;
			}
			int rank = ranks.GetIntValue(node);
			int count = 0;
			for (Edge edge = target.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				if (ranks.GetIntValue(edge.Source) <= rank)
				{
					count++;
				}
			}
			return count > 1;
		}

		/// <summary>
		/// Write-only; it sets UseSketchStart, which only LayerEnhanced reads.
		/// </summary>
		public virtual bool StartFromSketch
		{
			set
			{
				UseSketchStart = value;
			}
		}

		/// <summary>
		/// Connects all components, builds a minimum spanning tree, removes the connecting edges
		/// again and passes every other remaining edge to the mutator. LayerPass relies on this to
		/// turn the graph into a tree before it counts subtree sizes.
		/// </summary>
		private void InsertSpanningTreeEdges(LayoutGraph graph, GraphMutator mutator)
		{
			ITypedAccessor sourceGroups = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			// The edges returned here are the added connectors; they take part in the spanning
			// tree and are removed afterwards.
			EdgeList2 connectingEdges = ComponentAlgorithms.ConnectComponents(graph);
			IMap groupSizes = new HashMap();
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				if (sourceGroups == null)
				{
					continue;
				}
				object groupId = sourceGroups.GetValue(node);
				if (groupId == null)
				{
					continue;
				}
				// Counts are boxed ints in the map, keyed by each node's source group id.
				object count = groupSizes.Get(groupId);
				if (count != null)
				{
					groupSizes.Put(groupId, (object)(UtilityHelpers.ConvertToInt32((IConvertible)count) + 1));
				}
				else
				{
					groupSizes.Put(groupId, (object)1);
				}
			}
			// In-edges of a node in a group of k nodes get weight 1/k, for example 0.25 for a
			// group of four; edges of nodes without a group id get no weight here.
			IMutablePropertyStore weights = MapFactory.CreateDefaultWritableNodeMap();
			for (INodeCursor cursor2 = graph.GetNodeCursor(); cursor2.IsValid; cursor2.Advance())
			{
				Vertex node2 = cursor2.Node;
				if (sourceGroups == null)
				{
					continue;
				}
				object groupId2 = sourceGroups.GetValue(node2);
				if (groupId2 == null)
				{
					continue;
				}
				object size = groupSizes.Get(groupId2);
				IEdgeCursor inEdges = node2.EnumerateInEdgeList();
				while (inEdges.IsValid)
				{
					Edge edge = inEdges.Edge;
					if (size != null)
					{
						// Larger groups give cheaper edges, so the minimum spanning tree prefers
						// them.
						weights.SetDouble(edge, 1.0 / UtilityHelpers.ConvertToDouble((IConvertible)size));
					}
					else
					{
						weights.SetDouble(edge, 1.0);
					}
					inEdges.Advance();
				}
			}
			// The tree is computed while the connecting edges still exist, so it spans the whole
			// graph.
			EdgeList2 treeEdges = SpanningTrees.MinimumSpanningTree(graph, weights);
			while (!connectingEdges.Empty)
			{
				graph.RemoveEdge((Edge)connectingEdges.PopFirst());
			}
			// Tree edges that were connectors no longer belong to a graph after removal and are
			// dropped from the list.
			for (IEdgeCursor treeCursor = treeEdges.GetCursor2(); treeCursor.IsValid; treeCursor.Advance())
			{
				Edge treeEdge = treeCursor.Edge;
				if (treeEdge.Graph == null)
				{
					treeEdges.RemoveAt(treeCursor);
				}
			}
			// Every remaining edge that is not a tree edge goes to the mutator.
			EdgeList2 otherEdges = new EdgeList2(graph.GetEdgeCursor());
			otherEdges.RemoveAll(treeEdges);
			mutator.AddEdges(otherEdges);
		}

		/// <summary>
		/// For each group id shared by an edge's source and target, the span runs from the lowest
		/// endpoint rank + 1 to the highest endpoint rank - 1. An edge from rank 2 to 5 gives
		/// [3,4]; adjacent ranks give an empty span such as [3,2].
		/// </summary>
		private void CollectGroupSpans(Graph2 graph, ITypedAccessor ranks, IMap spans)
		{
			ITypedAccessor sourceGroups = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			ITypedAccessor targetGroups = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
			for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				Edge edge = cursor.Edge;
				// Skips edges without a target group id or whose source group id is not equal to
				// it.
				if (sourceGroups == null || targetGroups == null || targetGroups.GetValue(edge) == null || !targetGroups.GetValue(edge).Equals(sourceGroups.GetValue(edge)))
				{
					continue;
				}
				object groupId = targetGroups.GetValue(edge);
				int[] span = (int[])spans.Get(groupId);
				if (span == null)
				{
					// The start and end begin at the extremes so the first edge sets both.
					span = new int[2]
					{
						int.MaxValue,
						int.MinValue
					};
					spans.Put(groupId, span);
				}
				// Spans only widen as more edges of the same group are seen.
				span[0] = Math.Min(span[0], ranks.GetIntValue(edge.Source) + 1);
				span[0] = Math.Min(span[0], ranks.GetIntValue(edge.Target) + 1);
				span[1] = Math.Max(span[1], ranks.GetIntValue(edge.Source) - 1);
				span[1] = Math.Max(span[1], ranks.GetIntValue(edge.Target) - 1);
			}
		}

		/// <summary>
		/// Stores for each node the number of nodes in its out-edge subtree below the node found by
		/// FindRootNode.
		/// </summary>
		private static void AssignSubtreeSizes(Graph2 graph, IMutableStore sizes)
		{
			Vertex root = TreeAlgorithms.FindRootNode(graph);
			ComputeSubtreeSize(root, sizes);
		}

		/// <summary>
		/// Recurses over out-edges with no visited check, so it needs the graph to be a tree when
		/// called; a leaf gets size 1.
		/// </summary>
		private static int ComputeSubtreeSize(Vertex node, IMutableStore sizes)
		{
			int size = 1;
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex target = edge.Target;
				size += ComputeSubtreeSize(target, sizes);
			}
			sizes.SetInt(node, size);
			return size;
		}

		/// <summary>
		/// Scores a candidate for AssignTopologicalRanks; the lowest score wins. The score is the
		/// number of new descendants of start and its unplaced group siblings, plus, for every
		/// descendant or placed node, the ancestors reached through nodes that are neither placed
		/// nor already counted.
		/// </summary>
		internal virtual int CountSeparatedSections(Graph2 graph, Vertex start, bool[] placed)
		{
			int score = 0;
			bool[] descendants = new bool[graph.NodeTally];
			NodeList siblings = CollectGroupSiblings(graph, start, placed);
			for (INodeCursor cursor = siblings.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				score += MarkDescendants(node, descendants);
			}
			// Placed nodes are added to the descendant set, so their ancestors are also walked
			// below.
			for (INodeCursor cursor2 = graph.GetNodeCursor(); cursor2.IsValid; cursor2.Advance())
			{
				Vertex node2 = cursor2.Node;
				if (placed[node2.Index])
				{
					descendants[node2.Index] = true;
				}
			}
			// Ancestor walks stop at placed nodes and at nodes already counted as descendants.
			bool[] blocked = new bool[graph.NodeTally];
			for (int i = 0; i < descendants.Length; i++)
			{
				blocked[i] = (placed[i] || descendants[i]);
			}
			bool[] reached = new bool[graph.NodeTally];
			// Ancestors reached by one walk are blocked for later walks, so each is counted once.
			for (INodeCursor cursor3 = graph.GetNodeCursor(); cursor3.IsValid; cursor3.Advance())
			{
				Vertex node3 = cursor3.Node;
				if (descendants[node3.Index])
				{
					score += MarkAncestors(node3, blocked, reached);
					for (int j = 0; j < reached.Length; j++)
					{
						blocked[j] = (blocked[j] || reached[j]);
					}
				}
			}
			return score;
		}

		/// <summary>
		/// Returns the node plus every other unplaced target of its single in-edge's source whose
		/// edge carries the same source group id, compared by reference. With no group data or an
		/// in-degree other than one, only the node is returned.
		/// </summary>
		private NodeList CollectGroupSiblings(Graph2 graph, Vertex node, bool[] placed)
		{
			NodeList siblings = new NodeList(node);
			ITypedAccessor sourceGroups = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			if (sourceGroups != null && node.InDegree == 1)
			{
				Edge firstInEdge = node.FirstInEdge;
				object groupId = sourceGroups.GetValue(firstInEdge);
				Vertex source = firstInEdge.Source;
				for (Edge edge = source.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					// The node's own in-edge is skipped so it is not listed twice.
					if (edge != firstInEdge && sourceGroups.GetValue(edge) == groupId && !placed[edge.Target.Index])
					{
						siblings.Add(edge.Target);
					}
				}
			}
			return siblings;
		}

		/// <summary>
		/// Depth-first walk over out-edges; returns how many nodes it newly marked, the start
		/// included.
		/// </summary>
		private int MarkDescendants(Vertex node, bool[] visited)
		{
			int marked = 0;
			if (!visited[node.Index])
			{
				marked++;
				visited[node.Index] = true;
			}
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex target = edge.Target;
				int index = target.Index;
				if (!visited[index])
				{
					marked += MarkDescendants(target, visited);
				}
			}
			return marked;
		}

		/// <summary>
		/// Depth-first walk over in-edges that does not enter blocked sources; returns how many
		/// nodes it newly marked.
		/// </summary>
		private int MarkAncestors(Vertex node, bool[] blocked, bool[] visited)
		{
			int marked = 0;
			if (!visited[node.Index])
			{
				marked++;
				visited[node.Index] = true;
			}
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				Vertex source = edge.Source;
				if (blocked[source.Index])
				{
					continue;
				}
				int index = source.Index;
				if (!visited[index])
				{
					marked += MarkAncestors(source, blocked, visited);
				}
			}
			return marked;
		}

		/// <summary>
		/// Topological ordering in which each step chooses the ready node with the lowest
		/// CountSeparatedSections score and gives it the next rank, so ranks run 0, 1, 2 and so on
		/// with no repeats. A node joins the candidates only when all its predecessors are placed,
		/// so the graph must be acyclic for every node to be ranked.
		/// </summary>
		private void AssignTopologicalRanks(Graph2 graph, IMutableStore ranks, Vertex root)
		{
			int[] remaining = new int[graph.NodeCount];
			NodeList candidates = new NodeList();
			bool[] placed = new bool[graph.NodeTally];
			int nextRank = 0;
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				int index = node.Index;
				// Each node's count of unplaced predecessors starts at its in-degree; only nodes
				// with none start as candidates.
				if ((remaining[index] = node.InDegree) == 0)
				{
					candidates.Add(node);
				}
			}
			while (!candidates.Empty)
			{
				ChainLink best = null;
				int bestScore = int.MaxValue;
				// Among equal scores the first cell found keeps the win, because the comparison is
				// strict.
				for (ChainLink cell = candidates.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex candidate = (Vertex)cell.Info;
					int score = CountSeparatedSections(graph, candidate, placed);
					// Subtracting NodeTally puts every candidate that feeds an already started
					// part ahead of any candidate that does not.
					if (IsReachableFromPlaced(graph, candidate, placed, root))
					{
						score -= graph.NodeTally;
					}
					if (score < bestScore)
					{
						bestScore = score;
						best = cell;
					}
				}
				Vertex chosen = (Vertex)best.Info;
				candidates.RemoveCell(best);
				for (Edge edge = chosen.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					if (--remaining[edge.Target.Index] == 0)
					{
						candidates.Add(edge.Target);
					}
				}
				placed[chosen.Index] = true;
				// Rank order equals placement order.
				ranks.SetInt(chosen, nextRank++);
			}
		}

		/// <summary>
		/// True when the node is an unplaced ancestor of some unplaced target of an edge from a
		/// placed, non-root node. Example: with A placed, edge A→C and edge B→C, candidate B
		/// returns true.
		/// </summary>
		private bool IsReachableFromPlaced(Graph2 graph, Vertex node, bool[] placed, Vertex root)
		{
			for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				Edge edge = cursor.Edge;
				// Only edges from placed non-root nodes into unplaced nodes are of interest.
				if (edge.Source == root || !placed[edge.Source.Index] || placed[edge.Target.Index])
				{
					continue;
				}
				Vertex target = edge.Target;
				bool[] reached = new bool[graph.NodeTally];
				MarkAncestors(target, placed, reached);
				if (reached[node.Index])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Mirror of the pull-up loop: nodes are taken from the highest rank down and moved toward
		/// their lowest successor while layers have room or the node has no competing predecessors.
		/// </summary>
		private void PushNodesDown(Graph2 graph, IMutableStore ranks, int layerCount, Vertex root)
		{
			IComparer comparer = new ReverseRankComparer(ranks);
			NodeList queue = new NodeList(graph.GetNodeArray());
			queue.SortWith(comparer);
			ITypedAccessor sourceGroups = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			ITypedAccessor targetGroups = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
			while (!queue.Empty)
			{
				Vertex current = queue.PopNode();
				int rank = ranks.GetIntValue(current);
				int[] occupancy = new int[layerCount];
				for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					occupancy[ranks.GetIntValue(node)]++;
				}
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					if (edge.Source != root && (sourceGroups == null || targetGroups == null || (sourceGroups.GetValue(edge) != targetGroups.GetValue(edge) && (sourceGroups.GetValue(edge) == null || !sourceGroups.GetValue(edge).Equals(targetGroups.GetValue(edge))))))
					{
						int first = Math.Min(ranks.GetIntValue(edge.Source), ranks.GetIntValue(edge.Target)) + 1;
						int last = Math.Max(ranks.GetIntValue(edge.Source), ranks.GetIntValue(edge.Target)) - 1;
						for (int i = first; i <= last; i++)
						{
							occupancy[i]++;
						}
					}
					edgeCursor.Advance();
				}
				IMap groupSpans = new HashMap();
				CollectGroupSpans(graph, ranks, groupSpans);
				IObjectIterator entries = groupSpans.GetEntries().GetIterator();
				while (entries.HasNext)
				{
					IMapEntry entry = (IMapEntry)entries.Next();
					int[] span = (int[])entry.Value;
					int spanStart = span[0];
					int spanEnd = span[1];
					for (int i = spanStart; i <= spanEnd; i++)
					{
						occupancy[i]++;
					}
				}
				int preferredLayerWidth = PreferredLayerWidth;
				int lowestSuccessor = int.MaxValue;
				for (Edge outEdge = current.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					Vertex target = outEdge.Target;
					lowestSuccessor = Math.Min(ranks.GetIntValue(target), lowestSuccessor);
				}
				// Nodes with no successors keep their rank.
				if (lowestSuccessor == int.MaxValue)
				{
					continue;
				}
				// Moves stop one layer above the nearest successor.
				for (int j = rank + 1; j < lowestSuccessor; j++)
				{
					int occupied = occupancy[j];
					if (occupied < preferredLayerWidth || (occupied >= preferredLayerWidth && !HasCompetingPredecessors(current, ranks, root)))
					{
						ranks.SetInt(current, j);
						continue;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Removes empty layers so ranks run from 0 without gaps, and returns the number of layers
		/// used; an empty graph returns 0. The sort must put ranks in ascending order for the gap
		/// count to be right.
		/// </summary>
		private int CompactRanks(Graph2 graph, ITypedAccessor ranks, IMutableStore target)
		{
			if (graph.Empty)
			{
				return 0;
			}
			Vertex[] nodes = graph.GetNodeArray();
			ArraySorter.Sort(nodes, ComparerFactory.ForEdgeIndex(ranks));
			int first = ranks.GetIntValue(nodes[0]);
			int previous = first;
			// Starting the gap count at the lowest rank moves that rank to 0. For ranks 2,2,5,6
			// the results are 0,0,1,2, and the return value is 3.
			int gaps = first;
			for (int i = 0; i < nodes.Length; i++)
			{
				int rank = ranks.GetIntValue(nodes[i]);
				if (rank - previous > 1)
				{
					gaps += rank - previous - 1;
				}
				// The gaps seen so far are subtracted, so nodes sharing a rank keep sharing it.
				target.SetInt(nodes[i], rank - gaps);
				previous = rank;
			}
			// The last node has the highest rank, so this is its compacted rank + 1.
			return previous - gaps + 1;
		}

		/// <summary>
		/// The graph is changed during the call, but the temporary root is removed before the
		/// chosen strategy returns.
		/// </summary>
		public virtual int Measure(LayoutGraph graph, IMutableStore ranks, EdgeList2 edges)
		{
			if (enhancedDistribution)
			{
				return LayerEnhanced(graph, ranks, edges);
			}
			return LayerIteratively(graph, ranks, edges);
		}

		/// <summary>
		/// The first pass starts from a DFS order; later passes reuse the ranks just computed.
		/// Passes repeat while the count strictly decreases, and the first count that does not drop
		/// is returned. Because counts are positive integers, the loop ends.
		/// </summary>
		private int LayerIteratively(LayoutGraph graph, IMutableStore ranks, EdgeList2 edges)
		{
			int previous = LayerPass(graph, ranks, edges, false);
			int current = LayerPass(graph, ranks, edges, true);
			while (previous > current)
			{
				previous = current;
				current = LayerPass(graph, ranks, edges, true);
			}
			return current;
		}

		/// <summary>
		/// One layering pass. It builds a spanning tree to obtain subtree sizes, sets starting
		/// ranks and pulls nodes up with subtree size as the tie-break. It then removes the root
		/// and returns the highest rank + 1; empty layers are not compacted.
		/// </summary>
		public virtual int LayerPass(LayoutGraph graph, IMutableStore ranks, EdgeList2 edges, bool fromCurrentRanks)
		{
			int layerCount = 0;
			GraphMutator mutator = new GraphMutator(graph);
			SwimLaneLayouter grouping = (SwimLaneLayouter)graph.GetDataProvider("groupingSupport").GetValue(graph);
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				if (grouping.IsGroupedNode(node))
				{
					mutator.AddVertex(node);
				}
			}
			IMutablePropertyStore rootEdges = MapFactory.CreateDefaultWritableNodeMap();
			Vertex root = graph.CreateNode();
			for (INodeCursor cursor2 = graph.GetNodeCursor(); cursor2.IsValid; cursor2.Advance())
			{
				Vertex node2 = cursor2.Node;
				if (node2 != root && node2.InDegree == 0)
				{
					Edge edge = graph.CreateEdge(root, node2);
					rootEdges.SetBool(edge, true);
				}
			}
			// This must run after the root is added, so the tree hangs from it, and before subtree
			// sizes are counted.
			InsertSpanningTreeEdges(graph, mutator);
			IMutableStore subtreeSizes = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			AssignSubtreeSizes(graph, subtreeSizes);
			// Nodes and edges are sorted with a comparer built from subtree sizes before the
			// mutator's pending edges are processed.
			graph.SortNodesAndEdges(null, ComparerFactory.ForTargetIndex(subtreeSizes));
			mutator.ProcessPendingEdges();
			// A first pass ranks nodes by their position in the reversed DFS topological order, so
			// every rank is distinct.
			if (!fromCurrentRanks)
			{
				NodeList order = GraphSorting.TopologicalSortDfs(graph);
				order.Reverse();
				for (INodeCursor cursor3 = order.GetNodeCursor(); cursor3.IsValid; cursor3.Advance())
				{
					Vertex node3 = cursor3.Node;
					ranks.SetInt(node3, layerCount++);
				}
			}
			else
			{
				// The root gets -1 and every node, the root included, is shifted up by one. This
				// undoes the previous pass's decrement, puts the root at 0 and leaves layerCount
				// as the highest rank + 1.
				ranks.SetInt(root, -1);
				layerCount = 0;
				for (INodeCursor cursor4 = graph.GetNodeCursor(); cursor4.IsValid; cursor4.Advance())
				{
					ranks.SetInt(cursor4.Node, ranks.GetIntValue(cursor4.Node) + 1);
					layerCount = Math.Max(layerCount, ranks.GetIntValue(cursor4.Node));
				}
				layerCount++;
			}
			// Within a layer, nodes with smaller subtrees are handled first.
			IComparer comparer = new RankThenSecondaryComparer(ranks, subtreeSizes);
			NodeList queue = new NodeList(graph.GetNodeArray());
			queue.SortWith(comparer);
			ITypedAccessor sourceGroups = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			ITypedAccessor targetGroups = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
			while (!queue.Empty)
			{
				Vertex current = queue.PopNode();
				int rank = ranks.GetIntValue(current);
				int[] occupancy = new int[layerCount];
				for (INodeCursor cursor5 = graph.GetNodeCursor(); cursor5.IsValid; cursor5.Advance())
				{
					Vertex node5 = cursor5.Node;
					occupancy[ranks.GetIntValue(node5)]++;
				}
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge2 = edgeCursor.Edge;
					if (edge2.Source != root && (sourceGroups == null || targetGroups == null || (sourceGroups.GetValue(edge2) != targetGroups.GetValue(edge2) && (sourceGroups.GetValue(edge2) == null || !sourceGroups.GetValue(edge2).Equals(targetGroups.GetValue(edge2))))))
					{
						int first = Math.Min(ranks.GetIntValue(edge2.Source), ranks.GetIntValue(edge2.Target)) + 1;
						int last = Math.Max(ranks.GetIntValue(edge2.Source), ranks.GetIntValue(edge2.Target)) - 1;
						for (int i = first; i <= last; i++)
						{
							occupancy[i]++;
						}
					}
					edgeCursor.Advance();
				}
				IMap groupSpans = new HashMap();
				CollectGroupSpans(graph, ranks, groupSpans);
				IObjectIterator entries = groupSpans.GetEntries().GetIterator();
				while (entries.HasNext)
				{
					IMapEntry entry = (IMapEntry)entries.Next();
					int[] span = (int[])entry.Value;
					int spanStart = span[0];
					int spanEnd = span[1];
					for (int i = spanStart; i <= spanEnd; i++)
					{
						occupancy[i]++;
					}
				}
				int preferredLayerWidth = PreferredLayerWidth;
				int highestPredecessor = -1;
				for (Edge inEdge = current.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
				{
					Vertex source = inEdge.Source;
					highestPredecessor = Math.Max(ranks.GetIntValue(source), highestPredecessor);
				}
				for (int j = rank - 1; j > highestPredecessor; j--)
				{
					int occupied = occupancy[j];
					if (occupied < preferredLayerWidth || (occupied >= preferredLayerWidth && !HasCompetingSuccessors(current, ranks, root)))
					{
						ranks.SetInt(current, j);
						continue;
					}
					break;
				}
			}
			// The layer count is recomputed from the final ranks below.
			layerCount = 0;
			if (root != null)
			{
				graph.RemoveNode(root);
				for (INodeCursor cursor6 = graph.GetNodeCursor(); cursor6.IsValid; cursor6.Advance())
				{
					Vertex node6 = cursor6.Node;
					ranks.SetInt(node6, ranks.GetIntValue(node6) - 1);
				}
			}
			// Pending mutator changes are processed only after the root is gone and ranks are
			// shifted.
			mutator.ProcessPending();
			for (INodeCursor cursor7 = graph.GetNodeCursor(); cursor7.IsValid; cursor7.Advance())
			{
				Vertex node7 = cursor7.Node;
				layerCount = Math.Max(layerCount, ranks.GetIntValue(node7));
			}
			return layerCount + 1;
		}

		/// <summary>
		/// Delegates to a LegacyLayerer built around this instance, so it uses this object's
		/// settings.
		/// </summary>
		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			new LegacyLayerer(this).Layer2(graph, layers, lookup);
		}
	}
}
