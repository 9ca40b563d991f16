/*
 * Computes edge betweenness centrality with Brandes' method and adds it into the caller's edge
 * map. For every start node in the given list, a shortest-path search records each reached node's
 * distance, its number of shortest paths and the edges it was reached through. The unweighted
 * version uses a breadth-first search, and the weighted version uses a Dijkstra search over the
 * edge costs. Nodes are then taken in reverse visiting order, and each node's dependency is pushed
 * back along its recorded edges. The results are added to the values already in the edge map
 * rather than replacing them, so the caller must set the starting values.
 */
using System;
using Algorithms;
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// Brandes' algorithm for the betweenness centrality of edges, for unweighted and weighted graphs.
	/// </summary>
	internal class BrandesCentrality
	{
		/// <summary>
		/// Sets the centrality of every edge that touches a node of degree one to zero.
		/// </summary>
		/// <param name="edges">The edges to check.</param>
		/// <param name="edgeCentrality">The map holding the centrality of the edges.</param>
		private static void ClearLeafEdges(IObjectList edges, IMutablePropertyStore edgeCentrality)
		{
			// Any edge with an endpoint of degree one is overwritten with zero, whatever was added
			// to it before.
			IListIterator iterator = edges.GetListIterator();
			while (iterator.HasNext)
			{
				Edge edge = (Edge)iterator.Next();
				if (edge.Source.Degree == 1 || edge.Target.Degree == 1) edgeCentrality.SetDouble(edge, 0d);
			}
		}

		/// <summary>
		/// Adds the betweenness of the specified edges to the map by a breadth-first search from each of the specified nodes.
		/// </summary>
		/// <param name="graph">The underlying graph.</param>
		/// <param name="nodes">The nodes the searches start from.</param>
		/// <param name="edges">The edges whose betweenness is calculated.</param>
		/// <param name="edgeCentrality">The map the betweenness values are added to.</param>
		/// <param name="directed">Indicates whether to consider edge direction or not.</param>
		protected internal static void ComputeBetweenness(Graph2 graph, IObjectList nodes, IObjectList edges, IMutablePropertyStore edgeCentrality, bool directed)
		{
			// With no edges the method returns at once and leaves edgeCentrality unchanged.
			if (graph.EdgeCount == 0) return;
			int nodeCount = graph.NodeTally;
			// These scratch maps are created once and reused for every start node. The loop below
			// resets them, but only for the nodes in the given list.
			IMutableStore pathCounts = MapFactory.NodeMapFromDoubles(new double[nodeCount]);
			IMutableStore distances = MapFactory.NodeMapFromInts(new int[nodeCount]);
			IMutableStore predecessors = MapFactory.NodeMapFromObjects(new ObjectList[nodeCount]);
			// For each edge this holds only the latest contribution, not a running total. It is
			// zeroed again for every start node.
			IMutablePropertyStore dependencyOfEdge = MapFactory.EdgeMapFromDoubles(new double[graph.EdgeCount]);
			IMutableStore dependencies = MapFactory.NodeMapFromDoubles(new double[nodeCount]);
			IListIterator sourceIterator = nodes.GetListIterator();
			while (sourceIterator.HasNext)
			{
				Vertex source = (Vertex)sourceIterator.Next();
				ObjectList visitOrder = new ObjectList();
				IListIterator edgeIterator = edges.GetListIterator();
				while (edgeIterator.HasNext) dependencyOfEdge.SetDouble((Edge)edgeIterator.Next(), 0d);
				IListIterator nodeIterator = nodes.GetListIterator();
				while (nodeIterator.HasNext)
				{
					Vertex node = (Vertex)nodeIterator.Next();
					predecessors.SetObject(node, new ObjectList());
					dependencies.SetDouble(node, 0d);
					// The start node gets distance 0 and one path. Every other node gets distance
					// -1, which marks it as not yet reached.
					if (node != source)
					{
						pathCounts.SetDouble(node, 0d);
						distances.SetInt(node, -1);
					}
					else
					{
						pathCounts.SetDouble(node, 1d);
						distances.SetInt(node, 0);
					}
				}

				// breadth-first search counting the shortest paths
				RingQueue queue = new RingQueue(nodeCount);
				// A node's distance is set when it is enqueued, so no node enters the queue twice
				// and a capacity of nodeCount is enough.
				queue.Enqueue(source);
				while (!queue.IsEmpty())
				{
					Vertex current = (Vertex)queue.Receive();
					// Nodes are recorded in order of nondecreasing distance, which the
					// accumulation step depends on.
					visitOrder.Add(current);
					for (Edge edge = current.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						Vertex target = edge.Target;
						// The first time a node is reached, its distance is fixed at one more than
						// the current node's.
						if (distances.GetIntValue(target) < 0)
						{
							queue.Enqueue(target);
							distances.SetInt(target, distances.GetIntValue(current) + 1);
						}
						// An edge lies on a shortest path only if it leads exactly one level
						// deeper. The target then inherits the current node's path count. For
						// example, a node with two parents that each have one path ends up with 2.
						if (distances.GetIntValue(target) == distances.GetIntValue(current) + 1)
						{
							// If the sum goes past double.MaxValue it becomes infinity and this
							// comparison fails, so the overflow raises an ArithmeticException.
							if (!(pathCounts.GetDoubleValue(target) + pathCounts.GetDoubleValue(current) <= double.MaxValue))
							{
								throw new ArithmeticException("Number of Paths between " + source + " and " + target + " overflows double");
							}
							pathCounts.SetDouble(target, pathCounts.GetDoubleValue(target) + pathCounts.GetDoubleValue(current));
							ObjectList targetPredecessors = (ObjectList)predecessors.GetValue(target);
							targetPredecessors.Add(edge);
							// The list is changed in place and stored back under the same node.
							predecessors.SetObject(target, targetPredecessors);
						}
					}
					// In undirected mode incoming edges are also followed from their target to
					// their source, so every edge can be used in both directions.
					if (!directed)
					{
						// also take into account the predecessors
						for (Edge edge = current.FirstInEdge; edge != null; edge = edge.NextInEdge)
						{
							Vertex other = edge.Source;
							if (distances.GetIntValue(other) < 0)
							{
								queue.Enqueue(other);
								distances.SetInt(other, distances.GetIntValue(current) + 1);
							}
							if (distances.GetIntValue(other) == distances.GetIntValue(current) + 1)
							{
								if (!(pathCounts.GetDoubleValue(other) + pathCounts.GetDoubleValue(current) <= double.MaxValue))
								{
									throw new ArithmeticException("Number of Paths between " + source + " and " + other + " overflows double");
								}
								pathCounts.SetDouble(other, pathCounts.GetDoubleValue(other) + pathCounts.GetDoubleValue(current));
								ObjectList otherPredecessors = (ObjectList)predecessors.GetValue(other);
								otherPredecessors.Add(edge);
								predecessors.SetObject(other, otherPredecessors);
							}
						}
					}
				}

				// accumulation of the dependencies in reverse visiting order
				while (!visitOrder.Empty)
				{
					// Taking the deepest nodes first means a node's dependency is complete before
					// it is passed on to its predecessors.
					Vertex node = (Vertex)visitOrder.Remove(visitOrder.Count - 1);
					ObjectList nodePredecessors = (ObjectList)predecessors.GetValue(node);
					for (int i = nodePredecessors.Count - 1; i >= 0; i--)
					{
						Edge edge = (Edge)nodePredecessors.GetElementAt(i);
						// A recorded edge may point in either direction, so the parent is found as
						// the end opposite the current node.
						Vertex opposite = edge.GetOpposite(node);
						// This applies the rule delta(parent) += sigma(parent) / sigma(node) * (1
						// + delta(node)). For example, a node with two paths and zero dependency
						// gives 0.5 to a parent that has one path.
						dependencies.SetDouble(opposite, dependencies.GetDoubleValue(opposite) + pathCounts.GetDoubleValue(opposite) * (dependencies.GetDoubleValue(node) + 1d) / pathCounts.GetDoubleValue(node));
						// The edge gets that same share, 0.5 in the example above. The next line
						// adds it to the total, which grows with every start node.
						dependencyOfEdge.SetDouble(edge, pathCounts.GetDoubleValue(opposite) * (dependencies.GetDoubleValue(node) + 1d) / pathCounts.GetDoubleValue(node));
						edgeCentrality.SetDouble(edge, edgeCentrality.GetDoubleValue(edge) + dependencyOfEdge.GetDoubleValue(edge));
					}
				}
			}
			// This step is done only for directed graphs, after all start nodes have been
			// processed.
			if (directed) ClearLeafEdges(edges, edgeCentrality);
			// The scratch maps are passed to the graph's registration calls only after every
			// search is finished.
			graph.RegisterNodeMap(pathCounts);
			graph.RegisterNodeMap(predecessors);
			graph.RegisterNodeMap(distances);
			graph.RegisterEdgeMap(dependencyOfEdge);
			graph.RegisterNodeMap(dependencies);
		}

		/// <summary>
		/// Adds the betweenness of the specified edges to the map, using the edge costs to find the shortest paths.
		/// </summary>
		/// <param name="graph">The underlying graph.</param>
		/// <param name="nodes">The nodes the searches start from.</param>
		/// <param name="edges">The edges whose betweenness is calculated.</param>
		/// <param name="edgeCentrality">The map the betweenness values are added to.</param>
		/// <param name="directed">Indicates whether to consider edge direction or not.</param>
		/// <param name="edgeCosts">The cost of each edge.</param>
		protected internal static void ComputeWeightedBetweenness(Graph2 graph, IObjectList nodes, IObjectList edges, IMutablePropertyStore edgeCentrality, bool directed, ITypedAccessor edgeCosts)
		{
			// As in the unweighted version, a graph with no edges leaves the map unchanged.
			if (graph.EdgeCount == 0) return;
			int nodeCount = graph.NodeCount;
			// Two distances that differ by less than 0.01 count as equal, so both edges are kept
			// as shortest-path predecessors.
			double epsilon = 0.01;
			double newDistance, oldDistance;
			IMutableStore pathCounts = MapFactory.NodeMapFromDoubles(new double[nodeCount]);
			IMutableStore distances = MapFactory.NodeMapFromDoubles(new double[nodeCount]);
			IMutableStore predecessors = MapFactory.NodeMapFromObjects(new ObjectList[nodeCount]);
			IMutableStore auxiliary = MapFactory.NodeMapFromDoubles(new double[nodeCount]);
			IMutableStore tentativeDistances = MapFactory.NodeMapFromDoubles(new double[nodeCount]);
			// Once a node is settled its distance is final and it is never relaxed again.
			IMutableStore settled = MapFactory.NodeMapFromBools(new bool[nodeCount]);
			IMutableStore dependencies = MapFactory.NodeMapFromDoubles(new double[nodeCount]);
			IMutablePropertyStore dependencyOfEdge = MapFactory.EdgeMapFromDoubles(new double[graph.EdgeCount]);
			// The priority queue is keyed by tentative distance. It is created once and cleared
			// for each start node.
			Algorithms.DoublePriorityQueue queue = new Algorithms.DoublePriorityQueue(graph);
			IListIterator sourceIterator = nodes.GetListIterator();
			while (sourceIterator.HasNext)
			{
				Vertex source = (Vertex)sourceIterator.Next();
				ObjectList visitOrder = new ObjectList();
				IListIterator edgeIterator = edges.GetListIterator();
				while (edgeIterator.HasNext) dependencyOfEdge.SetDouble((Edge)edgeIterator.Next(), 0d);
				IListIterator nodeIterator = nodes.GetListIterator();
				while (nodeIterator.HasNext)
				{
					Vertex node = (Vertex)nodeIterator.Next();
					predecessors.SetObject(node, new ObjectList());
					auxiliary.SetDouble(node, 0d);
					dependencies.SetDouble(node, 0d);
					if (node != source)
					{
						pathCounts.SetDouble(node, 0d);
						settled.SetBool(node, false);
						// An unreached node has a distance of double.MaxValue, so any finite path
						// cost is smaller.
						distances.SetDouble(node, double.MaxValue);
						tentativeDistances.SetDouble(node, double.MaxValue);
					}
					else
					{
						pathCounts.SetDouble(node, 1d);
						distances.SetDouble(node, 0d);
						settled.SetBool(node, true);
					}
				}

				// Emptying the queue keeps entries from the previous start node out of this
				// search.
				queue.Clear();
				// The start node is never put in the queue. Its neighbours are seeded directly
				// with the cost of the connecting edge.
				for (Edge edge = source.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Vertex target = edge.Target;
					// An edge cost of infinity stops the whole computation with an
					// ArithmeticException.
					if (edgeCosts.GetDoubleValue(edge) == double.PositiveInfinity)
					{
						throw new ArithmeticException("Edge weight between " + source + " and " + target + " overflows double");
					}
					newDistance = edgeCosts.GetDoubleValue(edge);
					oldDistance = tentativeDistances.GetDoubleValue(target);
					ObjectList targetPredecessors = (ObjectList)predecessors.GetValue(target);
					// A tie within epsilon adds another predecessor edge. A strictly shorter cost
					// replaces the predecessor list with this edge and sets or lowers the node's
					// queue priority. For example, with costs 2.0 and then 2.005 both edges are
					// kept, and the tentative distance stays 2.0.
					if (Math.Abs(newDistance - oldDistance) < epsilon) targetPredecessors.Add(edge);
					else if (newDistance < oldDistance)
					{
						tentativeDistances.SetDouble(target, newDistance);
						if (!queue.Contains(target)) queue.Add(target, tentativeDistances.GetDoubleValue(target)); else queue.UpdatePriority(target, tentativeDistances.GetDoubleValue(target));
						targetPredecessors.Clear();
						targetPredecessors.Add(edge);
					}
					predecessors.SetObject(target, targetPredecessors);
				}
				// Undirected searches also seed from the start node's incoming edges.
				if (!directed)
				{
					for (Edge edge = source.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						Vertex other = edge.Source;
						newDistance = edgeCosts.GetDoubleValue(edge);
						oldDistance = tentativeDistances.GetDoubleValue(other);
						ObjectList otherPredecessors = (ObjectList)predecessors.GetValue(other);
						if (Math.Abs(newDistance - oldDistance) < epsilon) otherPredecessors.Add(edge);
						else if (newDistance < oldDistance)
						{
							tentativeDistances.SetDouble(other, newDistance);
							if (!queue.Contains(other)) queue.Add(other, tentativeDistances.GetDoubleValue(other)); else queue.UpdatePriority(other, tentativeDistances.GetDoubleValue(other));
							otherPredecessors.Clear();
							otherPredecessors.Add(edge);
						}
						predecessors.SetObject(other, otherPredecessors);
					}
				}
				// The start node comes first in the visiting order because it never leaves the
				// queue.
				visitOrder.Add(source);

				// Dijkstra search counting the shortest paths
				while (!queue.Empty)
				{
					// The node with the smallest tentative distance is taken next, and that
					// distance becomes final.
					Vertex current = queue.RemoveMin();
					visitOrder.Add(current);
					distances.SetDouble(current, tentativeDistances.GetDoubleValue(current));
					settled.SetBool(current, true);
					ObjectList currentPredecessors = (ObjectList)predecessors.GetValue(current);
					// Path counts are summed when a node is settled, not while edges are relaxed,
					// because a shorter path found later may still replace the predecessor list.
					// For example, predecessors with 1 and 2 paths give this node 3.
					for (int i = currentPredecessors.Count - 1; i >= 0; i--)
					{
						pathCounts.SetDouble(current, pathCounts.GetDoubleValue(current) + pathCounts.GetDoubleValue(((Edge)currentPredecessors.GetElementAt(i)).GetOpposite(current)));
					}
					// A sum that went past the double range is reported as an overflow.
					if (pathCounts.GetDoubleValue(current) == double.PositiveInfinity)
					{
						throw new ArithmeticException("Number of Paths between " + source + " and " + current + " overflows double");
					}
					for (Edge edge = current.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						Vertex target = edge.Target;
						// Only nodes that are not yet settled are relaxed, so final distances
						// never change.
						if (!settled.GetBoolValue(target))
						{
							newDistance = distances.GetDoubleValue(current) + edgeCosts.GetDoubleValue(edge);
							oldDistance = tentativeDistances.GetDoubleValue(target);
							// A path length that reaches infinity is treated as an overflow.
							if (newDistance == double.PositiveInfinity)
							{
								throw new ArithmeticException("Distance between " + source + " and " + current + " overflows double");
							}
							// Equal and shorter distances are handled with the same tie rule used
							// when seeding.
							if (Math.Abs(newDistance - oldDistance) < epsilon)
							{
								ObjectList targetPredecessors = (ObjectList)predecessors.GetValue(target);
								targetPredecessors.Add(edge);
								predecessors.SetObject(target, targetPredecessors);
							}
							else if (newDistance < oldDistance)
							{
								tentativeDistances.SetDouble(target, newDistance);
								if (!queue.Contains(target)) queue.Add(target, tentativeDistances.GetDoubleValue(target)); else queue.UpdatePriority(target, tentativeDistances.GetDoubleValue(target));
								ObjectList targetPredecessors = (ObjectList)predecessors.GetValue(target);
								targetPredecessors.Clear();
								targetPredecessors.Add(edge);
								predecessors.SetObject(target, targetPredecessors);
							}
						}
					}
					// In undirected mode incoming edges are relaxed toward their source node.
					if (!directed)
					{
						for (Edge edge = current.FirstInEdge; edge != null; edge = edge.NextInEdge)
						{
							Vertex other = edge.Source;
							if (!settled.GetBoolValue(other))
							{
								newDistance = distances.GetDoubleValue(current) + edgeCosts.GetDoubleValue(edge);
								oldDistance = tentativeDistances.GetDoubleValue(other);
								if (newDistance == double.PositiveInfinity)
								{
									throw new ArithmeticException("Distance between " + source + " and " + current + " overflows double");
								}
								if (Math.Abs(newDistance - oldDistance) < epsilon)
								{
									ObjectList otherPredecessors = (ObjectList)predecessors.GetValue(other);
									otherPredecessors.Add(edge);
									predecessors.SetObject(other, otherPredecessors);
								}
								else if (newDistance < oldDistance)
								{
									tentativeDistances.SetDouble(other, newDistance);
									if (!queue.Contains(other)) queue.Add(other, tentativeDistances.GetDoubleValue(other)); else queue.UpdatePriority(other, tentativeDistances.GetDoubleValue(other));
									ObjectList otherPredecessors = (ObjectList)predecessors.GetValue(other);
									otherPredecessors.Clear();
									otherPredecessors.Add(edge);
									predecessors.SetObject(other, otherPredecessors);
								}
							}
						}
					}
				}

				// accumulation of the dependencies in reverse visiting order
				while (!visitOrder.Empty)
				{
					// Queue removals come in order of nondecreasing distance, so the same backward
					// accumulation as the unweighted version applies.
					Vertex node = (Vertex)visitOrder.Remove(visitOrder.Count - 1);
					ObjectList nodePredecessors = (ObjectList)predecessors.GetValue(node);
					for (int i = nodePredecessors.Count - 1; i >= 0; i--)
					{
						Edge edge = (Edge)nodePredecessors.GetElementAt(i);
						Vertex opposite = edge.GetOpposite(node);
						dependencies.SetDouble(opposite, dependencies.GetDoubleValue(opposite) + pathCounts.GetDoubleValue(opposite) * (dependencies.GetDoubleValue(node) + 1d) / pathCounts.GetDoubleValue(node));
						dependencyOfEdge.SetDouble(edge, pathCounts.GetDoubleValue(opposite) * (dependencies.GetDoubleValue(node) + 1d) / pathCounts.GetDoubleValue(node));
						edgeCentrality.SetDouble(edge, edgeCentrality.GetDoubleValue(edge) + dependencyOfEdge.GetDoubleValue(edge));
					}
				}
			}
			// As in the unweighted version, edges that touch a degree-one node are zeroed only for
			// directed graphs.
			if (directed) ClearLeafEdges(edges, edgeCentrality);
			graph.RegisterNodeMap(pathCounts);
			graph.RegisterNodeMap(auxiliary);
			graph.RegisterNodeMap(predecessors);
			graph.RegisterNodeMap(tentativeDistances);
			graph.RegisterNodeMap(distances);
			graph.RegisterNodeMap(settled);
			graph.RegisterEdgeMap(dependencyOfEdge);
			graph.RegisterNodeMap(dependencies);
		}
	}
}
