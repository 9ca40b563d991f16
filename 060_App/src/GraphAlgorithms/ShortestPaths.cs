/*
 * Computes single-source and point-to-point shortest paths over Graph2, keeping per-node results
 * in arrays indexed by Vertex.Index and weights in arrays indexed by Edge.Index. Each algorithm
 * has a Core method that fills distance and predecessor arrays the caller sizes. A short overload
 * allocates its own predecessor array, and a WithCost variant reads weights through an
 * ITypedAccessor and copies the results into IMutableStore maps with the private helpers. A
 * predecessor is the edge by which a node was last reached, and paths are rebuilt by walking these
 * edges back with GetOpposite. TryShortestPathsAutoCore picks the DAG, Dijkstra or negative-edge
 * method, and TryUpdatePotentials combines the last two for all pairs.
 */
using System;
using System.Linq;
using GraphLayout;
using Algorithms;
using DoublePriorityQueue = Algorithms.DoublePriorityQueue;

namespace GraphAlgorithms
{
	internal class ShortestPaths
	{
		private ShortestPaths()
		{
		}

		/// <summary>
		/// Distances here are hop counts: each reached node gets its number of edges from source,
		/// and unreached nodes keep PositiveInfinity.
		/// </summary>
		public static void BreadthFirstSearch(Graph2 graph, Vertex source, bool directed, double[] distances)
		{
			BreadthFirstSearchCore(graph, source, directed, distances, new Edge[graph.NodeTally]);
		}

		/// <summary>
		/// A non-null predecessor doubles as the visited mark, so each node is offered at most
		/// once, which keeps the RingQueue within its nodeCount + 1 slots.
		/// </summary>
		public static void BreadthFirstSearchCore(Graph2 graph, Vertex source, bool directed, double[] distances, Edge[] predecessors)
		{
			int nodeCount = graph.NodeTally;
			RingQueue queue = new RingQueue(nodeCount + 1);
			for (int i = 0; i < nodeCount; i++)
			{
				predecessors[i] = null;
				distances[i] = double.PositiveInfinity;
			}
			distances[source.Index] = 0.0;
			// The source borrows graph.FirstEdge as a placeholder so no edge can claim it during
			// the search; it is set back to null after the loop.
			predecessors[source.Index] = graph.FirstEdge;
			queue.Offer(source);
			while (!queue.IsEmpty())
			{
				Vertex node = (Vertex)queue.Receive();
				double nextDistance = distances[node.Index] + 1.0;
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					int targetIndex = edge.Target.Index;
					if (predecessors[targetIndex] == null)
					{
						predecessors[targetIndex] = edge;
						distances[targetIndex] = nextDistance;
						queue.Offer(edge.Target);
					}
				}
				// When undirected, in-edges are followed too, so every edge counts in both
				// directions.
				if (!directed)
				{
					for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
					{
						int sourceIndex = inEdge.Source.Index;
						if (predecessors[sourceIndex] == null)
						{
							predecessors[sourceIndex] = inEdge;
							distances[sourceIndex] = nextDistance;
							queue.Offer(inEdge.Source);
						}
					}
				}
			}
			predecessors[source.Index] = null;
		}

		/// <summary>
		/// Runs the search on fresh arrays, then copies distances and predecessors into the given
		/// stores for every node.
		/// </summary>
		public static void BreadthFirstSearchWithOutput(Graph2 graph, Vertex source, bool directed, IMutableStore distanceStore, IMutableStore predecessorStore)
		{
			double[] distances = CreateDistanceArray(graph);
			Edge[] predecessors = CreatePredecessorArray(graph);
			BreadthFirstSearchCore(graph, source, directed, distances, predecessors);
			StoreDistances(graph, distances, distanceStore);
			StorePredecessors(graph, predecessors, predecessorStore);
		}

		public static bool TryShortestDagPaths(Graph2 graph, Vertex source, double[] weights, double[] distances)
		{
			return TryShortestDagPathsCore(graph, source, weights, distances, new Edge[graph.NodeTally]);
		}

		/// <summary>
		/// Relaxes edges in topological order, so a node's distance is final before its out-edges
		/// are used. A cyclic graph returns false before distances or predecessors are touched.
		/// </summary>
		public static bool TryShortestDagPathsCore(Graph2 graph, Vertex source, double[] weights, double[] distances, Edge[] predecessors)
		{
			int nodeCount = graph.NodeTally;
			int[] order = new int[nodeCount];
			// order receives each node's topological position, keyed by node index; the loop below
			// inverts it into nodes.
			if (!GraphSorting.IsAcyclic(graph, order))
			{
				return false;
			}
			Vertex[] nodes = new Vertex[nodeCount];
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				nodes[order[node.Index]] = node;
				nodeCursor.Advance();
			}
			for (int i = 0; i < nodeCount; i++)
			{
				distances[i] = double.PositiveInfinity;
				predecessors[i] = null;
			}
			distances[source.Index] = 0.0;
			// This placeholder marks the source as reached so it passes the check below; with no
			// edges there is nothing to relax anyway.
			predecessors[source.Index] = ((graph.EdgeTally != 0) ? graph.FirstEdge : null);
			for (int i = 0; i < nodeCount; i++)
			{
				Vertex node = nodes[i];
				int nodeIndex = node.Index;
				// Nodes with a null predecessor are unreachable from the source, so their infinite
				// distance is never propagated.
				if (predecessors[nodeIndex] != null)
				{
					double nodeDistance = distances[nodeIndex];
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						int edgeIndex = edge.Index;
						int targetIndex = edge.Target.Index;
						// Example: t is first reached through an edge of weight 4, giving 4; a
						// later path costing 1 + 2 = 3 replaces both its distance and its edge.
						if (predecessors[targetIndex] == null || nodeDistance + weights[edgeIndex] < distances[targetIndex])
						{
							predecessors[targetIndex] = edge;
							distances[targetIndex] = nodeDistance + weights[edgeIndex];
						}
					}
				}
			}
			predecessors[source.Index] = null;
			return true;
		}

		public static bool TryShortestDagPathsWithCost(Graph2 graph, Vertex source, ITypedAccessor weightAccessor, IMutableStore distanceStore, IMutableStore predecessorStore)
		{
			double[] weights = CollectEdgeWeights(graph, weightAccessor);
			double[] distances = CreateDistanceArray(graph);
			Edge[] predecessors = CreatePredecessorArray(graph);
			bool result = TryShortestDagPathsCore(graph, source, weights, distances, predecessors);
			StoreDistances(graph, distances, distanceStore);
			StorePredecessors(graph, predecessors, predecessorStore);
			return result;
		}

		public static void DijkstraShortestPaths(Graph2 graph, Vertex source, bool directed, double[] weights, double[] distances)
		{
			DijkstraShortestPathsCore(graph, source, directed, weights, distances, new Edge[graph.NodeTally]);
		}

		/// <summary>
		/// Label-setting search through a DoublePriorityQueue keyed by tentative distance.
		/// TryShortestPathsAutoCore sends graphs here only after finding every weight at least 0.
		/// </summary>
		public static void DijkstraShortestPathsCore(Graph2 graph, Vertex source, bool directed, double[] weights, double[] distances, Edge[] predecessors)
		{
			IDoublePriorityQueue queue = new DoublePriorityQueue(graph);
			int nodeCount = graph.NodeTally;
			for (int i = 0; i < nodeCount; i++)
			{
				predecessors[i] = null;
				distances[i] = double.PositiveInfinity;
			}
			distances[source.Index] = 0.0;
			queue.Add(source, 0.0);
			while (!queue.Empty)
			{
				Vertex node = queue.RemoveMin();
				int nodeIndex = node.Index;
				double nodeDistance = distances[nodeIndex];
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Vertex target = edge.Target;
					int targetIndex = target.Index;
					double distance = nodeDistance + weights[edge.Index];
					// A null predecessor means the node was never added, so it must be Added
					// rather than Updated. The source also has a null predecessor but is already
					// in the queue or dequeued, hence the extra check.
					if (predecessors[targetIndex] == null && target != source)
					{
						distances[targetIndex] = distance;
						queue.Add(target, distance);
					}
					else
					{
						// Equal or longer candidates are skipped, so on ties the edge found first
						// stays.
						if (!(distance < distances[targetIndex]))
						{
							continue;
						}
						distances[targetIndex] = distance;
						queue.Update(target, distance);
					}
					predecessors[targetIndex] = edge;
				}
				// When undirected, in-edges relax their source end the same way.
				if (!directed)
				{
					for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
					{
						Vertex edgeSource = inEdge.Source;
						int sourceIndex = edgeSource.Index;
						double distance = nodeDistance + weights[inEdge.Index];
						if (predecessors[sourceIndex] == null && edgeSource != source)
						{
							distances[sourceIndex] = distance;
							queue.Add(edgeSource, distance);
						}
						else
						{
							if (!(distance < distances[sourceIndex]))
							{
								continue;
							}
							distances[sourceIndex] = distance;
							queue.Update(edgeSource, distance);
						}
						predecessors[sourceIndex] = inEdge;
					}
				}
			}
		}

		public static void DijkstraShortestPathsWithCost(Graph2 graph, Vertex source, bool directed, ITypedAccessor weightAccessor, IMutableStore distanceStore, IMutableStore predecessorStore)
		{
			double[] weights = CollectEdgeWeights(graph, weightAccessor);
			double[] distances = CreateDistanceArray(graph);
			Edge[] predecessors = CreatePredecessorArray(graph);
			DijkstraShortestPathsCore(graph, source, directed, weights, distances, predecessors);
			StoreDistances(graph, distances, distanceStore);
			StorePredecessors(graph, predecessors, predecessorStore);
		}

		public static double FindShortestPathLength(Graph2 graph, Vertex source, Vertex target, bool directed, double[] weights, Edge[] predecessors)
		{
			return FindBidirectionalShortestPath(graph, source, target, directed, weights, predecessors);
		}

		/// <summary>
		/// Returns the edges from source to target, or an empty list when the target is
		/// unreachable.
		/// </summary>
		public static EdgeList2 FindShortestPath(Graph2 graph, Vertex source, Vertex target, bool directed, double[] weights)
		{
			Edge[] predecessors = new Edge[graph.NodeTally];
			if (FindShortestPathLength(graph, source, target, directed, weights, predecessors) != double.PositiveInfinity)
			{
				return BuildEdgePathFromEdges(source, target, predecessors);
			}
			return new EdgeList2();
		}

		public static EdgeList2 FindShortestPathWithCost(Graph2 graph, Vertex source, Vertex target, bool directed, ITypedAccessor weightAccessor)
		{
			double[] weights = CollectEdgeWeights(graph, weightAccessor);
			return FindShortestPath(graph, source, target, directed, weights);
		}

		public static double FindShortestPathLengthWithCost(Graph2 graph, Vertex source, Vertex target, bool directed, ITypedAccessor weightAccessor, IMutableStore predecessorStore)
		{
			double[] weights = CollectEdgeWeights(graph, weightAccessor);
			Edge[] predecessors = CreatePredecessorArray(graph);
			double result = FindBidirectionalShortestPath(graph, source, target, directed, weights, predecessors);
			StorePredecessors(graph, predecessors, predecessorStore);
			return result;
		}

		/// <summary>
		/// Alternates Dijkstra steps from source (side 0, forward) and from target (side 1:
		/// backward along in-edges when directed, both ways otherwise), each side with its own
		/// distances, queue and reachedBy edges. best holds the lowest distances[0] + distances[1]
		/// over nodes both sides have reached. The search stops when a side dequeues a node the
		/// other side has reached and already removed from its queue, and whose combined distance
		/// equals best. The path through that node is then written into predecessors, so only nodes
		/// on the path get entries.
		/// </summary>
		private static double FindBidirectionalShortestPath(Graph2 graph, Vertex source, Vertex target, bool directed, double[] weights, Edge[] predecessors)
		{
			Vertex[] ends = new Vertex[2];
			ends[0] = source;
			ends[1] = target;
			double[][] distances = (double[][])UtilityHelpers.CreateJaggedArray(typeof(double), 2, graph.NodeTally);
			Edge[][] reachedBy = (Edge[][])UtilityHelpers.CreateJaggedArray(typeof(Edge), 2, graph.NodeTally);
			IDoublePriorityQueue[] queues = new IDoublePriorityQueue[2];
			queues[0] = new DoublePriorityQueue(graph);
			queues[1] = new DoublePriorityQueue(graph);
			queues[0].Add(ends[0], 0.0);
			queues[1].Add(ends[1], 0.0);
			// When source equals target, best starts at 0 as a meeting. With non-negative weights,
			// the first pop from the target side then ends the search with 0 and no predecessor
			// written.
			bool noMeetingYet = source != target;
			double best = 0.0;
			while (!queues[0].Empty || !queues[1].Empty)
			{
				for (int i = 0; i < 2; i++)
				{
					if (queues[i].Empty)
					{
						continue;
					}
					Vertex node = queues[i].RemoveMin();
					int nodeIndex = node.Index;
					if ((ends[1 - i] == node || reachedBy[1 - i][nodeIndex] != null) && !queues[1 - i].Contains(node) && distances[0][nodeIndex] + distances[1][nodeIndex] == best)
					{
						Vertex current = node;
						int currentIndex = current.Index;
						// The first walk goes from the meeting node back to source along side-0
						// edges, storing each edge as its node's predecessor.
						while (current != source)
						{
							predecessors[currentIndex] = reachedBy[0][currentIndex];
							current = predecessors[currentIndex].GetOpposite(current);
							currentIndex = current.Index;
						}
						current = node;
						currentIndex = current.Index;
						Edge backEdge;
						// The second walk follows side-1 edges toward target; each edge becomes
						// the predecessor of the node it leads to, so predecessors read back from
						// target to source.
						while ((backEdge = reachedBy[1][currentIndex]) != null)
						{
							current = backEdge.GetOpposite(current);
							currentIndex = current.Index;
							predecessors[currentIndex] = backEdge;
						}
						return best;
					}
					bool backward = false;
					Edge edge;
					if (directed)
					{
						if (i == 0)
						{
							edge = node.FirstOutEdge;
						}
						else
						{
							edge = node.FirstInEdge;
							backward = true;
						}
					}
					else
					{
						// When undirected, out-edges come first; the advance step below switches
						// to in-edges once out-edges run out.
						edge = node.FirstOutEdge;
						if (edge == null)
						{
							edge = node.FirstInEdge;
							backward = true;
						}
					}
					while (edge != null)
					{
						int edgeIndex = edge.Index;
						Vertex other = edge.GetOpposite(node);
						int otherIndex = other.Index;
						double distance = distances[i][nodeIndex] + weights[edgeIndex];
						// Each side's own end has a null reachedBy but does not count as first
						// reached.
						bool firstReached = reachedBy[i][otherIndex] == null && other != ends[i];
						if (firstReached || distance < distances[i][otherIndex])
						{
							if (firstReached)
							{
								distances[i][otherIndex] = distance;
								queues[i].Add(other, distance);
							}
							else
							{
								queues[i].Update(other, distance);
								distances[i][otherIndex] = distance;
							}
							reachedBy[i][otherIndex] = edge;
							// A node reached by both sides is a possible meeting point, and best
							// keeps the cheapest one.
							if ((ends[1 - i] == other || reachedBy[1 - i][otherIndex] != null) && (noMeetingYet || distances[0][otherIndex] + distances[1][otherIndex] < best))
							{
								noMeetingYet = false;
								best = distances[0][otherIndex] + distances[1][otherIndex];
							}
						}
						edge = ((!backward) ? edge.NextOutEdge : edge.NextInEdge);
						if (edge == null && !directed && !backward)
						{
							edge = node.FirstInEdge;
							backward = true;
						}
					}
				}
			}
			// With no meeting, the target's entry is cleared and infinity signals that it is
			// unreachable.
			predecessors[target.Index] = null;
			return double.PositiveInfinity;
		}

		public static bool TryShortestPathsWithNegativeEdges(Graph2 graph, Vertex source, bool directed, double[] weights, double[] distances)
		{
			return TryShortestPathsWithNegativeEdgesCore(graph, source, directed, weights, distances, new Edge[graph.NodeTally]);
		}

		/// <summary>
		/// Queue-based Bellman-Ford. A null marker in the RingQueue separates passes, inQueue keeps
		/// each node queued at most once so nodeCount + 1 slots suffice, and pass counts the
		/// markers dequeued. Dequeuing the marker with nothing behind it means no distance changed
		/// in the last pass, and true is returned. If nodeCount passes end with nodes still queued,
		/// the code treats this as a negative cycle reachable from source and returns false.
		/// </summary>
		public static bool TryShortestPathsWithNegativeEdgesCore(Graph2 graph, Vertex source, bool directed, double[] weights, double[] distances, Edge[] predecessors)
		{
			int nodeCount = graph.NodeTally;
			int pass = 0;
			RingQueue queue = new RingQueue(nodeCount + 1);
			bool[] inQueue = new bool[nodeCount];
			for (int i = 0; i < nodeCount; i++)
			{
				predecessors[i] = null;
				distances[i] = double.PositiveInfinity;
			}
			distances[source.Index] = 0.0;
			queue.Offer(source);
			inQueue[source.Index] = true;
			queue.Offer(null);
			while (pass < nodeCount)
			{
				Vertex node = (Vertex)queue.Receive();
				if (node != null)
				{
					int nodeIndex = node.Index;
					inQueue[nodeIndex] = false;
					double nodeDistance = distances[nodeIndex];
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						Vertex target = edge.Target;
						int targetIndex = target.Index;
						double distance = nodeDistance + weights[edge.Index];
						// The source is left out of the first-reach case, so it only gets a
						// predecessor when a path back to it is negative. Example: edges of weight
						// 2 and -3 forming a cycle through the source.
						if ((predecessors[targetIndex] == null && target != source) || distance < distances[targetIndex])
						{
							distances[targetIndex] = distance;
							predecessors[targetIndex] = edge;
							if (!inQueue[targetIndex])
							{
								queue.Offer(target);
								inQueue[targetIndex] = true;
							}
						}
					}
					if (!directed)
					{
						Edge inEdge = node.FirstInEdge;
						while (inEdge != null)
						{
							Vertex edgeSource = inEdge.Source;
							int sourceIndex = edgeSource.Index;
							double distance = nodeDistance + weights[inEdge.Index];
							if ((predecessors[sourceIndex] == null && edgeSource != source) || distance < distances[sourceIndex])
							{
								distances[sourceIndex] = distance;
								predecessors[sourceIndex] = inEdge;
								if (!inQueue[sourceIndex])
								{
									queue.Offer(edgeSource);
									inQueue[sourceIndex] = true;
								}
							}
							inEdge = inEdge.NextInEdge;
						}
					}
					continue;
				}
				pass++;
				if (queue.IsEmpty())
				{
					return true;
				}
				queue.Offer(null);
			}
			// A predecessor on the source means the cycle runs through it, and predecessors are
			// returned as they are.
			if (predecessors[source.Index] != null)
			{
				return false;
			}
			bool[] reachable = new bool[graph.NodeTally];
			// Every edge not used as a predecessor (in either direction when undirected) is
			// flagged in excludedEdges, which is passed with source to
			// MarkReachableNodesAvoidingEdges to fill reachable.
			bool[] excludedEdges = new bool[graph.EdgeTally];
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				if (edge != predecessors[edge.Target.Index] && (directed || edge != predecessors[edge.Source.Index]))
				{
					excludedEdges[edge.Index] = true;
				}
				edgeCursor.Advance();
			}
			if (!directed)
			{
				IEdgeCursor reverseCursor = graph.GetEdgeCursor();
				while (reverseCursor.IsValid)
				{
					Edge edge = reverseCursor.Edge;
					if (edge != predecessors[edge.Source.Index] && edge != predecessors[edge.Target.Index])
					{
						excludedEdges[edge.Index] = true;
					}
					reverseCursor.Advance();
				}
			}
			ComponentAlgorithms.MarkReachableNodesAvoidingEdges(graph, source, directed, excludedEdges, reachable);
			bool[] visited = new bool[graph.NodeTally];
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				int nodeIndex = node.Index;
				// Nodes still queued when the passes ran out were improved and not yet processed.
				// Each one seeds a depth-first walk, and all the walks share visited.
				if (inQueue[nodeIndex] && !visited[nodeIndex])
				{
					PropagateCycleEdges(graph, node, directed, reachable, visited, predecessors);
				}
				nodeCursor.Advance();
			}
			return false;
		}

		public static bool TryShortestPathsWithNegativeEdgesAndCost(Graph2 graph, Vertex source, bool directed, ITypedAccessor weightAccessor, IMutableStore distanceStore, IMutableStore predecessorStore)
		{
			double[] weights = CollectEdgeWeights(graph, weightAccessor);
			double[] distances = CreateDistanceArray(graph);
			Edge[] predecessors = CreatePredecessorArray(graph);
			bool result = TryShortestPathsWithNegativeEdgesCore(graph, source, directed, weights, distances, predecessors);
			StoreDistances(graph, distances, distanceStore);
			StorePredecessors(graph, predecessors, predecessorStore);
			return result;
		}

		/// <summary>
		/// Recursive depth-first walk from start along out-edges, plus in-edges when undirected.
		/// Each unvisited node is entered once; if it is marked reachable, its predecessor is
		/// overwritten with the walk's tree edge. The recursion can go as deep as the number of
		/// nodes walked.
		/// </summary>
		private static void PropagateCycleEdges(Graph2 graph, Vertex start, bool directed, bool[] reachable, bool[] visited, Edge[] predecessors)
		{
			visited[start.Index] = true;
			for (Edge edge = start.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex target = edge.Target;
				int targetIndex = target.Index;
				if (!visited[targetIndex])
				{
					if (reachable[targetIndex])
					{
						predecessors[targetIndex] = edge;
					}
					PropagateCycleEdges(graph, target, directed, reachable, visited, predecessors);
				}
			}
			if (directed)
			{
				return;
			}
			Edge inEdge = start.FirstInEdge;
			while (inEdge != null)
			{
				Vertex source = inEdge.Source;
				int sourceIndex = source.Index;
				if (!visited[sourceIndex])
				{
					if (reachable[sourceIndex])
					{
						predecessors[sourceIndex] = inEdge;
					}
					PropagateCycleEdges(graph, source, directed, reachable, visited, predecessors);
				}
				inEdge = inEdge.NextInEdge;
			}
		}

		public static bool TryShortestPathsAuto(Graph2 graph, Vertex source, bool directed, double[] weights, double[] distances)
		{
			return TryShortestPathsAutoCore(graph, source, directed, weights, distances, new Edge[graph.NodeTally]);
		}

		/// <summary>
		/// Directed graphs try the DAG method first. A false from it leaves the arrays untouched,
		/// and the next method initializes them. Otherwise Dijkstra runs when every weight is at
		/// least 0, and the negative-edge method decides the rest.
		/// </summary>
		public static bool TryShortestPathsAutoCore(Graph2 graph, Vertex source, bool directed, double[] weights, double[] distances, Edge[] predecessors)
		{
			if (directed && TryShortestDagPathsCore(graph, source, weights, distances, predecessors))
			{
				return true;
			}
			bool allNonNegative = true;
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				// The test is written as !(w >= 0), so a NaN weight also counts as negative.
				if (!(weights[edgeCursor.Edge.Index] >= 0.0))
				{
					allNonNegative = false;
					break;
				}
				edgeCursor.Advance();
			}
			if (allNonNegative)
			{
				DijkstraShortestPathsCore(graph, source, directed, weights, distances, predecessors);
				return true;
			}
			return TryShortestPathsWithNegativeEdgesCore(graph, source, directed, weights, distances, predecessors);
		}

		public static bool TryShortestPathsAutoWithCost(Graph2 graph, Vertex source, bool directed, ITypedAccessor weightAccessor, IMutableStore distanceStore, IMutableStore predecessorStore)
		{
			double[] weights = CollectEdgeWeights(graph, weightAccessor);
			double[] distances = CreateDistanceArray(graph);
			Edge[] predecessors = CreatePredecessorArray(graph);
			bool result = TryShortestPathsAutoCore(graph, source, directed, weights, distances, predecessors);
			StoreDistances(graph, distances, distanceStore);
			StorePredecessors(graph, predecessors, predecessorStore);
			return result;
		}

		/// <summary>
		/// All-pairs distances by reweighting. A helper node with an edge to every other node gives
		/// each node a potential p through the negative-edge search. Reweighting each edge to
		/// p(source) + w - p(target) lets Dijkstra run from every node into that node's row of
		/// distanceMatrix. Returns false on a negative cycle, leaving distanceMatrix untouched; the
		/// graph is modified during the call and restored before it returns.
		/// </summary>
		public static bool TryUpdatePotentials(Graph2 graph, bool directed, double[] weights, double[][] distanceMatrix)
		{
			int originalEdgeCount = graph.EdgeTally;
			Vertex helper = graph.CreateNode();
			EdgeList2 helperEdges = new EdgeList2();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if ((object)node != (object)helper)
				{
					helperEdges.PushFirst(graph.CreateEdge(helper, node));
				}
				nodeCursor.Advance();
			}
			double[] reducedWeights = new double[graph.EdgeTally];
			double[] potentials = new double[graph.NodeTally];
			Edge[] predecessors = new Edge[graph.NodeTally];
			// Only the first originalEdgeCount slots get weights; the remaining slots, sized for
			// the helper edges, stay 0.0.
			Array.Copy(weights, 0, reducedWeights, 0, originalEdgeCount);
			bool hasNegativeCycle = !TryShortestPathsWithNegativeEdgesCore(graph, helper, directed, reducedWeights, potentials, predecessors);
			while (!helperEdges.Empty)
			{
				// The helper edges and node are removed before the result is checked, so the graph
				// is restored on both outcomes.
				graph.RemoveEdge((Edge)helperEdges.RemoveLastEdge());
			}
			graph.RemoveNode(helper);
			if (hasNegativeCycle)
			{
				return false;
			}
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				// Example: p(u) = -3, w = -2 and p(v) = -5 give -3 - 2 + 5 = 0.
				reducedWeights[edge.Index] = potentials[edge.Source.Index] + weights[edge.Index] - potentials[edge.Target.Index];
				edgeCursor.Advance();
			}
			INodeCursor sourceCursor = graph.GetNodeCursor();
			while (sourceCursor.IsValid)
			{
				// predecessors is shared across the runs, so afterwards it holds only the last
				// source's tree.
				DijkstraShortestPathsCore(graph, sourceCursor.Node, directed, reducedWeights, distanceMatrix[sourceCursor.Node.Index], predecessors);
				sourceCursor.Advance();
			}
			int rowCount = Math.Min(graph.NodeTally, distanceMatrix.Length);
			for (int i = 0; i < rowCount; i++)
			{
				double rowPotential = potentials[i];
				int columnCount = Math.Min(graph.NodeTally, potentials.Length);
				for (int j = 0; j < columnCount; j++)
				{
					// Undoes the reweighting as d(i,j) = d'(i,j) - p(i) + p(j); infinite entries
					// stay infinite.
					distanceMatrix[i][j] += potentials[j] - rowPotential;
				}
			}
			return true;
		}

		/// <summary>
		/// Marks every edge that lies on some fewest-edge path from source to target, using BFS
		/// layers: an edge counts when its lower end is one layer below a node already on a path.
		/// The walk starts at target and goes down layer by layer, each node marked in onPath
		/// pulling in its qualifying edges and their lower ends. Undirected graphs also test
		/// out-edges with the two ends swapped.
		/// </summary>
		public static void MarkEdgesOnShortestPaths(Graph2 graph, Vertex source, Vertex target, bool directed, IMutablePropertyStore edgeMarks)
		{
			IMutableStore layerStore = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			IMutableStore onPath = MapFactory.NodeMapFromBools(new bool[graph.NodeTally]);
			NodeList[] layers = BreadthFirstLayers.ComputeLayers(graph, new NodeList(source), directed, layerStore);
			int targetLayer = layerStore.GetIntValue(target);
			for (Edge inEdge = target.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
			{
				if (layerStore.GetIntValue(inEdge.Source) + 1 == layerStore.GetIntValue(inEdge.Target))
				{
					edgeMarks.SetBool(inEdge, true);
					onPath.SetBool(inEdge.Source, true);
				}
			}
			if (!directed)
			{
				for (Edge outEdge = target.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					if (layerStore.GetIntValue(outEdge.Target) + 1 == layerStore.GetIntValue(outEdge.Source))
					{
						edgeMarks.SetBool(outEdge, true);
						onPath.SetBool(outEdge.Target, true);
					}
				}
			}
			// The loop stops above the lowest layer; edges from that layer are marked while layer
			// 1 is processed.
			for (int i = targetLayer - 1; i > 0; i--)
			{
				INodeCursor nodeCursor = layers[i].GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					if (onPath.GetBoolValue(nodeCursor.Node))
					{
						for (Edge inEdge = nodeCursor.Node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
						{
							if (layerStore.GetIntValue(inEdge.Source) + 1 == layerStore.GetIntValue(inEdge.Target))
							{
								edgeMarks.SetBool(inEdge, true);
								onPath.SetBool(inEdge.Source, true);
							}
						}
						if (!directed)
						{
							for (Edge outEdge = nodeCursor.Node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
							{
								if (layerStore.GetIntValue(outEdge.Target) + 1 == layerStore.GetIntValue(outEdge.Source))
								{
									edgeMarks.SetBool(outEdge, true);
									onPath.SetBool(outEdge.Target, true);
								}
							}
						}
					}
					nodeCursor.Advance();
				}
			}
		}

		public static ObjectLinkedList ComputeLimitedFlow(Graph2 graph, ITypedAccessor weightAccessor, Vertex source, Vertex target, int limit)
		{
			return new SidetrackHeapBuilder().BuildPathCollection(graph, weightAccessor, source, target, limit);
		}

		public static ICursor ComputeLimitedFlowSteps(Graph2 graph, ITypedAccessor weightAccessor, Vertex source, Vertex target, int limit)
		{
			return new SidetrackHeapBuilder().CreatePathEnumerator(graph, weightAccessor, source, target, limit);
		}

		/// <summary>
		/// Unit weights make the weighted methods count edges, as BreadthFirstSearch does.
		/// </summary>
		public static double[] CreateUnitEdgeWeights(Graph2 graph)
		{
			double[] weights = new double[graph.EdgeTally];
			for (int i = 0; i < graph.EdgeTally; i++)
			{
				weights[i] = 1.0;
			}
			return weights;
		}

		public static NodeList BuildNodePathFromEdges(Vertex source, Vertex target, Edge[] predecessors)
		{
			return BuildNodePathFromPredecessors(source, target, ProviderFactory.VertexObjects(predecessors));
		}

		/// <summary>
		/// Walks predecessors back from target until a node has none, pushing each node at the
		/// front so the list runs toward target. A target with no entry gives an empty list, so
		/// source equal to target also yields an empty list, not a single node.
		/// </summary>
		public static NodeList BuildNodePathFromPredecessors(Vertex source, Vertex target, ITypedAccessor predecessorAccessor)
		{
			NodeList path = new NodeList();
			Edge edge = predecessorAccessor.GetValue(target) as Edge;
			if (edge != null)
			{
				path.PushFirst(target);
				for (; edge != null; edge = (predecessorAccessor.GetValue(target) as Edge))
				{
					target = edge.GetOpposite(target);
					path.PushFirst(target);
				}
			}
			return path;
		}

		public static EdgeList2 BuildEdgePathFromEdges(Vertex source, Vertex target, Edge[] predecessors)
		{
			return BuildEdgePathFromPredecessors(source, target, ProviderFactory.VertexObjects(predecessors));
		}

		/// <summary>
		/// Does the same walk but collects edges, ending at the first node without a predecessor.
		/// </summary>
		public static EdgeList2 BuildEdgePathFromPredecessors(Vertex source, Vertex target, ITypedAccessor predecessorAccessor)
		{
			EdgeList2 path = new EdgeList2();
			for (Edge edge = predecessorAccessor.GetValue(target) as Edge; edge != null; edge = (predecessorAccessor.GetValue(target) as Edge))
			{
				path.PushFirst(edge);
				target = edge.GetOpposite(target);
			}
			return path;
		}

		/// <summary>
		/// Weights are indexed by Edge.Index, so every edge index must lie below EdgeTally.
		/// </summary>
		private static double[] CollectEdgeWeights(Graph2 graph, ITypedAccessor weightAccessor)
		{
			double[] weights = new double[graph.EdgeTally];
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				weights[edge.Index] = weightAccessor.GetDoubleValue(edge);
				edgeCursor.Advance();
			}
			return weights;
		}

		private static double[] CreateDistanceArray(Graph2 graph)
		{
			return new double[graph.NodeTally];
		}

		private static Edge[] CreatePredecessorArray(Graph2 graph)
		{
			return new Edge[graph.NodeTally];
		}

		private static void StoreDistances(Graph2 graph, double[] distances, IMutableStore distanceStore)
		{
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				distanceStore.SetDouble(node, distances[node.Index]);
				nodeCursor.Advance();
			}
		}

		private static void StorePredecessors(Graph2 graph, Edge[] predecessors, IMutableStore predecessorStore)
		{
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				predecessorStore.SetObject(node, predecessors[node.Index]);
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Breadth-first search from start up to a depth limit, collecting nodes and the edges that
		/// step exactly one layer forward. If targetMarks is given, the result is then cut down by
		/// a backward walk from the marked nodes to the nodes and edges that lead to them. nodes
		/// must be non-null, since start is added to it without a check, and edges must be non-null
		/// too when targetMarks is set.
		/// </summary>
		public static void FindLayeredPaths(Graph2 graph, Vertex start, ITypedAccessor targetMarks, bool directed, int maxDepth, EdgeList2 edges, NodeList nodes)
		{
			IMutableStore layerStore = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			RingQueue queue = new RingQueue(graph.NodeTally + 1);
			// A single marker object in the queue ends each layer; layerStore holds 1 for start
			// and 0 for unseen nodes.
			object layerMarker = new object();
			queue.Enqueue(start);
			queue.Enqueue(layerMarker);
			layerStore.SetInt(start, 1);
			nodes.Add(start);
			int layer = 2;
			// A count above 1 means at least one node remains besides the marker.
			while (queue.Count() > 1)
			{
				// The marker rotates to the back once layer already holds its nodes. With start at
				// layer 1, the search stops after finding nodes maxDepth edges away, for maxDepth
				// of 1 or more. Example: maxDepth 2 finds layers 2 and 3, then 3 > 2 breaks.
				if (queue.Peek() == layerMarker)
				{
					queue.Enqueue(queue.Dequeue());
					if (layer > maxDepth)
					{
						break;
					}
					layer++;
				}
				Vertex node = (Vertex)queue.Dequeue();
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Vertex target = edge.Target;
					int targetLayer = layerStore.GetIntValue(target);
					// A 0 means the node is unseen and joins the current layer through this edge.
					// A node already in the current layer is reached from the layer before it, so
					// its edge is kept too.
					if (targetLayer == 0)
					{
						queue.Enqueue(target);
						layerStore.SetInt(target, layer);
						if (edges != null)
						{
							edges.Add(edge);
						}
						if (nodes != null)
						{
							nodes.Add(target);
						}
					}
					else if (targetLayer == layer && edges != null)
					{
						edges.Add(edge);
					}
				}
				if (directed)
				{
					continue;
				}
				Edge inEdge = node.FirstInEdge;
				while (inEdge != null)
				{
					Vertex source = inEdge.Source;
					int sourceLayer = layerStore.GetIntValue(source);
					if (sourceLayer == 0)
					{
						queue.Enqueue(source);
						layerStore.SetInt(source, layer);
						if (edges != null)
						{
							edges.Add(inEdge);
						}
						if (nodes != null)
						{
							nodes.Add(source);
						}
					}
					else if (sourceLayer == layer && edges != null)
					{
						edges.Add(inEdge);
					}
					inEdge = inEdge.NextInEdge;
				}
			}
			// In the backward phase, marked nodes get their layer negated to mean queued, and
			// dequeued nodes get int.MaxValue to mean done.
			if (targetMarks != null)
			{
				queue.Clear();
				INodeCursor nodeCursor = nodes.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					if (targetMarks.GetBoolValue(node))
					{
						layerStore.SetInt(node, -layerStore.GetIntValue(node));
						queue.Enqueue(node);
					}
					nodeCursor.Advance();
				}
				nodes.Clear();
				edges.Clear();
				while (!queue.IsEmpty())
				{
					Vertex current = (Vertex)queue.Dequeue();
					// The stored value is negative while the node is queued, so negating it gives
					// the layer back.
					int currentLayer = -layerStore.GetIntValue(current);
					layerStore.SetInt(current, int.MaxValue);
					nodes.Add(current);
					for (Edge inEdge = current.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
					{
						Vertex source = inEdge.Source;
						int sourceLayer = layerStore.GetIntValue(source);
						// A positive layer one below the current node's means the node is not yet
						// queued, so the edge is kept and the node is queued. Example: at current
						// layer 3, a neighbor stored as 2 becomes -2 and is queued; another
						// layer-3 node then sees -(-2) + 1 = 3 and keeps only its edge.
						if (sourceLayer + 1 == currentLayer)
						{
							edges.Add(inEdge);
							queue.Enqueue(source);
							layerStore.SetInt(source, -sourceLayer);
						}
						else if (sourceLayer == int.MaxValue || -sourceLayer + 1 == currentLayer)
						{
							edges.Add(inEdge);
						}
					}
					if (directed)
					{
						continue;
					}
					Edge outEdge = current.FirstOutEdge;
					while (outEdge != null)
					{
						Vertex target = outEdge.Target;
						int targetLayer = layerStore.GetIntValue(target);
						if (targetLayer + 1 == currentLayer)
						{
							edges.Add(outEdge);
							queue.Enqueue(target);
							layerStore.SetInt(target, -targetLayer);
						}
						else if (targetLayer == int.MaxValue || -targetLayer + 1 == currentLayer)
						{
							edges.Add(outEdge);
						}
						outEdge = outEdge.NextOutEdge;
					}
				}
			}
		}
	}
}
