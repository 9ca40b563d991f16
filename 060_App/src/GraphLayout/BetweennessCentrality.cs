/*
 * Computes shortest-path betweenness for vertices, edges or both, on unweighted or weighted
 * graphs, and adds the results into stores the caller passes in. Each method runs one search from
 * every vertex in turn, a breadth-first search when unweighted and a priority-queue search with a
 * 0.01 tie tolerance when weighted, recording for each reached vertex how many shortest paths lead
 * to it and which predecessors lie on them. The visited vertices are then taken back in reverse
 * visit order and each one's dependency is pushed onto its predecessors, so a vertex's dependency
 * is complete before anything reads it. When directed is false, every edge is also walked from
 * target to source. Scratch values live in node and edge maps from MapFactory, reset for each
 * source and handed to the graph's RegisterNodeMap or RegisterEdgeMap at the end.
 */
using System;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout {
	/// <summary> 
    /// 介数属性计算
    /// </summary>
	internal class BetweennessCentrality {
		/// <summary>
		/// Unweighted vertex betweenness: for each source, a breadth-first search fills pathCounts,
		/// distances and predecessor vertices, then a reverse sweep turns them into dependencies
		/// that are added to centrality. Values are added to whatever centrality already holds, so
		/// the caller's starting values stay in the sum. In an undirected run each pair is reached
		/// from both ends and nothing here halves the result.
		/// </summary>
		protected internal static void ComputeVertexBetweenness(Graph2 graph, IMutableStore centrality, bool directed) {
			// With no edges no vertex lies between two others, so centrality is left untouched.
			if (graph.EdgeCount == 0) return;
			int vertexCount = graph.NodeCount;
			double dependencyValue, centralityValue;
			// Scratch maps indexed by vertex: pathCounts is the number of shortest paths from the
			// current source, distances the BFS layer, predecessors the list of vertices one layer
			// closer on a shortest path, dependencies the accumulated share of paths through the
			// vertex.
			IMutableStore pathCounts = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore distances = MapFactory.NodeMapFromInts(new int[vertexCount]);
			IMutableStore predecessors = MapFactory.NodeMapFromObjects(new ObjectList[vertexCount]);
			IMutableStore dependencies = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			Vertex neighbor = null;
			Vertex current = null;
			ObjectList predecessorList = null;
			// One full search and back-propagation per source vertex; the scratch maps are shared
			// across sources, so the reset loop below must run first each time.
			while (nodeCursor.IsValid) {
				Vertex source = nodeCursor.Node;
				ObjectList visitOrder = new ObjectList();
				INodeCursor innerCursor = graph.GetNodeCursor();
				// Resets every vertex for this source: empty predecessor list, zero dependency,
				// and distance -1 as the "not yet reached" mark, except the source itself with one
				// path and distance 0.
				while (innerCursor.IsValid) {
					Vertex vertex = innerCursor.Node;
					predecessors.SetObject(vertex, new ObjectList());
					dependencies.SetDouble(vertex, 0);
					if (vertex != source) {
						pathCounts.SetDouble(vertex, 0);
						distances.SetInt(vertex, -1);
					}
					else {
						pathCounts.SetDouble(vertex, 1);
						distances.SetInt(vertex, 0);
					}
					innerCursor.Advance();
				}
				// Each vertex is enqueued at most once, because its distance is set the moment it
				// is enqueued and only a -1 distance allows enqueueing, so vertexCount entries are
				// enough.
				RingQueue queue = new RingQueue(vertexCount);
				queue.Enqueue(source);
				while (!queue.IsEmpty()) {
					// Vertices come out in non-decreasing distance, which is the order visitOrder
					// records for the reverse sweep.
					current = (Vertex)queue.Receive();
					visitOrder.Add(current);
					for (Edge outEdge = current.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
						neighbor = outEdge.Target;
						// First discovery: the neighbor joins the queue one layer below current.
						if (distances.GetIntValue(neighbor) < 0) {
							queue.Enqueue(neighbor);
							distances.SetInt(neighbor, distances.GetIntValue(current) + 1);
						}
						// Only edges leading exactly one layer further lie on a shortest path;
						// edges to the same or an earlier layer, including self-loops, are skipped
						// so they add no paths.
						if (distances.GetIntValue(neighbor) != distances.GetIntValue(current) + 1) continue;
						// A sum that exceeds double.MaxValue can only be positive infinity, so
						// this catches path counts that overflow the double range instead of
						// storing infinity.
						if (pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current) > double.MaxValue) {
							throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
						}
						// The neighbor's path count is the sum over all its shortest-path
						// predecessors. Example: s has edges to x and y, both have edges to t, so
						// t collects 1 from x and 1 from y and ends with 2.
						pathCounts.SetDouble(neighbor, pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current));
						ObjectList neighborPredecessors = (ObjectList)predecessors.GetValue(neighbor);
						neighborPredecessors.Add(current);
						predecessors.SetObject(neighbor, neighborPredecessors);
					}

					// For a directed graph only out-edges are followed; otherwise the in-edges
					// below are walked too, treating each edge as usable in both directions.
					if (directed) continue;
					for (Edge inEdge = current.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
						neighbor = inEdge.Source;
						if (distances.GetIntValue(neighbor) < 0) {
							queue.Enqueue(neighbor);
							distances.SetInt(neighbor, distances.GetIntValue(current) + 1);
						}
						if (distances.GetIntValue(neighbor) != distances.GetIntValue(current) + 1) continue;
						if (pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current) > double.MaxValue) {
							throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
						}
						pathCounts.SetDouble(neighbor, pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current));
						predecessorList = (ObjectList)predecessors.GetValue(neighbor);
						predecessorList.Add(current);
						predecessors.SetObject(neighbor, predecessorList);
					}
				}
				// Popping from the end visits vertices in non-increasing distance, so every vertex
				// further from the source has already pushed its dependency back before current's
				// dependency is read.
				while (!visitOrder.Empty) {
					current = (Vertex)visitOrder.Remove(visitOrder.Count - 1);
					predecessorList = (ObjectList)predecessors.GetValue(current);
					int position;
					for (position = predecessorList.Count; position != 0; --position) {
						Vertex predecessor = (Vertex)predecessorList.GetElementAt(position - 1);
						// Dependency rule: each predecessor gets its share of current's paths
						// times one plus current's own dependency. Example with s to x and y, both
						// to t: pathCounts t=2, x=1, so x receives 1*(1+0)/2 = 0.5 and likewise y,
						// and s receives 1*(1+0.5)/1 from each of x and y.
						dependencyValue = dependencies.GetDoubleValue(predecessor) + pathCounts.GetDoubleValue(predecessor) * (1 + dependencies.GetDoubleValue(current)) / pathCounts.GetDoubleValue(current);
						if (dependencyValue == double.PositiveInfinity) {
							throw new ArithmeticException("Centrality index of " + predecessor + " too high");
						}
						dependencies.SetDouble(predecessor, dependencyValue);
					}
					// The source is not between itself and anything, so its dependency is never
					// added to its centrality.
					if (current == source) continue;
					// Adds this source's dependency to the running total; unreachable vertices
					// never enter visitOrder and get nothing from this source.
					centralityValue = centrality.GetDoubleValue(current) + dependencies.GetDoubleValue(current);
					if (centralityValue == double.PositiveInfinity) {
						throw new ArithmeticException("Centrality index of " + current + " too high");
					}
					centrality.SetDouble(current, centralityValue);
				}
				nodeCursor.Advance();
			}
			// The scratch maps are passed to the graph only after every source is processed.
			graph.RegisterNodeMap(pathCounts);
			graph.RegisterNodeMap(dependencies);
			graph.RegisterNodeMap(predecessors);
			graph.RegisterNodeMap(distances);
		}

        /// <summary>
        /// 计算带权图的介数属性
        /// </summary>
		protected internal static void ComputeWeightedVertexBetweenness(Graph2 graph, IMutableStore centrality, ITypedAccessor weights, bool directed) {
			// Weighted vertex betweenness: like the unweighted method but the layer search is
			// replaced by a priority-queue search over weights, where a vertex's path count is
			// fixed only when it is settled. Returns at once when there are no edges, leaving
			// centrality as it was.
			if (graph.EdgeCount == 0) return;
			int vertexCount = graph.NodeCount;
			// Two candidate distances closer than 0.01 count as equal, so both predecessors are
			// kept; for example, 5.0 and 5.005 tie, 5.0 and 5.02 do not.
			double epsilon = 0.01;
			double newValue, knownValue, reverseNewValue, reverseKnownValue;
			IMutableStore pathCounts = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore distances = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore predecessors = MapFactory.NodeMapFromObjects(new ObjectList[vertexCount]);
			IMutableStore dependencies = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			// tentativeDistances holds the best distance found so far and is the queue priority;
			// distances is copied from it only when a vertex is settled. settled marks vertices
			// whose distance is final, and the source starts settled so edges back into it are
			// ignored.
			IMutableStore tentativeDistances = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore settled = MapFactory.NodeMapFromBools(new bool[vertexCount]);
			// The queue is built once for the graph and cleared for each source.
			Algorithms.DoublePriorityQueue queue = new Algorithms.DoublePriorityQueue(graph);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex source = nodeCursor.Node;
				ObjectList visitOrder = new ObjectList();
				INodeCursor innerCursor = graph.GetNodeCursor();
				while (innerCursor.IsValid) {
					Vertex vertex = innerCursor.Node;
					predecessors.SetObject(vertex, new ObjectList());
					dependencies.SetDouble(vertex, 0);
					// Unreached vertices start at double.MaxValue so any finite candidate distance
					// can replace it.
					if (vertex != source) {
						settled.SetBool(vertex, false);
						pathCounts.SetDouble(vertex, 0);
						distances.SetDouble(vertex, double.MaxValue);
						tentativeDistances.SetDouble(vertex, double.MaxValue);
					}
					else {
						pathCounts.SetDouble(vertex, 1);
						distances.SetDouble(vertex, 0);
						settled.SetBool(vertex, true);
					}
					innerCursor.Advance();
				}
				queue.Clear();
				// Seeds the search with the source's direct neighbors: the edge weight becomes the
				// tentative distance and the source is recorded as a predecessor; an infinite
				// weight throws instead.
				for (Edge outEdge = source.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
					Vertex target = outEdge.Target;
					if (weights.GetDoubleValue(outEdge) == double.PositiveInfinity) {
						throw new ArithmeticException("Edge weight between " + source + " and " + target + " overflows double");
					}
					tentativeDistances.SetDouble(target, weights.GetDoubleValue(outEdge));
					// Contains decides whether to add a new entry or update an existing one, so a
					// neighbor reached by several edges is not added twice.
					if (!queue.Contains(target)) {
						queue.Add(target, tentativeDistances.GetDoubleValue(target));
					}
					else {
						queue.UpdatePriority(target, tentativeDistances.GetDoubleValue(target));
					}
					ObjectList targetPredecessors = (ObjectList)predecessors.GetValue(target);
					targetPredecessors.Add(source);
					predecessors.SetObject(target, targetPredecessors);
				}
				// Undirected runs also seed with the sources of edges entering the source vertex.
				if (!directed) {
					for (Edge inEdge = source.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
						Vertex origin = inEdge.Source;
						tentativeDistances.SetDouble(origin, weights.GetDoubleValue(inEdge));
						if (!queue.Contains(origin)) {
							queue.Add(origin, tentativeDistances.GetDoubleValue(origin));
						}
						else {
							queue.UpdatePriority(origin, tentativeDistances.GetDoubleValue(origin));
						}
						ObjectList originPredecessors = (ObjectList)predecessors.GetValue(origin);
						originPredecessors.Add(source);
						predecessors.SetObject(origin, originPredecessors);
					}
				}
				// The source is recorded first because it is never taken from the queue, and the
				// reverse sweep needs it last.
				visitOrder.Add(source);
				while (!queue.Empty) {
					// Takes the next vertex to settle; its tentative distance becomes final and it
					// is appended to visitOrder, which therefore lists vertices in settling order.
					Vertex nearest = queue.RemoveMin();
					visitOrder.Add(nearest);
					distances.SetDouble(nearest, tentativeDistances.GetDoubleValue(nearest));
					settled.SetBool(nearest, true);
					ObjectList nearestPredecessors = (ObjectList)predecessors.GetValue(nearest);
					// The path count is summed when the vertex is settled, from predecessors that
					// were all settled earlier, so their counts are already final.
					for (int count = nearestPredecessors.Count; count != 0; --count) {
						pathCounts.SetDouble(nearest, pathCounts.GetDoubleValue(nearest) + pathCounts.GetDoubleValue((Vertex)nearestPredecessors.GetElementAt(count - 1)));
					}
					// The sum overflowing to infinity is reported rather than stored.
					if (pathCounts.GetDoubleValue(nearest) == double.PositiveInfinity) {
						throw new ArithmeticException("Number of Paths between " + source + " and " + nearest + " overflows double");
					}
					for (Edge edge = nearest.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
						Vertex target = edge.Target;
						// Settled vertices already have a final distance and path count, so edges
						// into them are not relaxed.
						if (settled.GetBoolValue(target)) {
							continue;
						}
						newValue = distances.GetDoubleValue(nearest) + weights.GetDoubleValue(edge);
						knownValue = tentativeDistances.GetDoubleValue(target);
						if (newValue == double.PositiveInfinity) {
							throw new ArithmeticException("Distance between " + source + " and " + nearest + " overflows double");
						}
						// A tie within epsilon keeps the existing tentative distance and adds
						// nearest as one more shortest-path predecessor.
						if (Math.Abs(newValue - knownValue) < epsilon) {
							ObjectList equalPredecessors = (ObjectList)predecessors.GetValue(target);
							equalPredecessors.Add(nearest);
							predecessors.SetObject(target, equalPredecessors);
						}
						else {
							// A clearly longer candidate is ignored.
							if (newValue >= knownValue) {
								continue;
							}
							tentativeDistances.SetDouble(target, newValue);
							if (!queue.Contains(target)) {
								queue.Add(target, tentativeDistances.GetDoubleValue(target));
							}
							else {
								queue.UpdatePriority(target, tentativeDistances.GetDoubleValue(target));
							}
							ObjectList shorterPredecessors = (ObjectList)predecessors.GetValue(target);
							// A clearly shorter candidate invalidates all earlier predecessors, so
							// the list is emptied and restarted with nearest alone.
							shorterPredecessors.Clear();
							shorterPredecessors.Add(nearest);
							predecessors.SetObject(target, shorterPredecessors);
						}
					}

					// Directed runs relax only out-edges; undirected runs repeat the same
					// relaxation over in-edges, moving from target to source.
					if (directed) continue;
					for (Edge reverseEdge = nearest.FirstInEdge; reverseEdge != null; reverseEdge = reverseEdge.NextInEdge) {
						Vertex origin = reverseEdge.Source;
						if (settled.GetBoolValue(origin)) {
							continue;
						}
						reverseNewValue = distances.GetDoubleValue(nearest) + weights.GetDoubleValue(reverseEdge);
						reverseKnownValue = tentativeDistances.GetDoubleValue(origin);
						if (reverseNewValue == double.PositiveInfinity) {
							throw new ArithmeticException("Distance between " + source + " and " + nearest + " overflows double");
						}
						if (Math.Abs(reverseNewValue - reverseKnownValue) < epsilon) {
							ObjectList equalPredecessors = (ObjectList)predecessors.GetValue(origin);
							equalPredecessors.Add(nearest);
							predecessors.SetObject(origin, equalPredecessors);
						}
						else {
							if (reverseNewValue >= reverseKnownValue) {
								continue;
							}
							tentativeDistances.SetDouble(origin, reverseNewValue);
							if (!queue.Contains(origin)) {
								queue.Add(origin, tentativeDistances.GetDoubleValue(origin));
							}
							else {
								queue.UpdatePriority(origin, tentativeDistances.GetDoubleValue(origin));
							}
							ObjectList shorterPredecessors = (ObjectList)predecessors.GetValue(origin);
							shorterPredecessors.Clear();
							shorterPredecessors.Add(nearest);
							predecessors.SetObject(origin, shorterPredecessors);
						}
					}
				}
				// Reverse settling order is non-increasing distance, so each vertex's dependency
				// is complete before it is spread to its predecessors with the same rule as the
				// unweighted method.
				while (!visitOrder.Empty) {
					Vertex current = (Vertex)visitOrder.Remove(visitOrder.Count - 1);
					ObjectList currentPredecessors = (ObjectList)predecessors.GetValue(current);
					int position;
					for (position = currentPredecessors.Count; position != 0; --position) {
						Vertex predecessor = (Vertex)currentPredecessors.GetElementAt(position - 1);
						newValue = dependencies.GetDoubleValue(predecessor) + pathCounts.GetDoubleValue(predecessor) * (1 + dependencies.GetDoubleValue(current)) / pathCounts.GetDoubleValue(current);
						if (newValue == double.PositiveInfinity) {
							throw new ArithmeticException("Centrality index of " + predecessor + " too high");
						}
						dependencies.SetDouble(predecessor, newValue);
					}
					if (current == source) continue;
					// knownValue is reused here as the new centrality total for current.
					knownValue = centrality.GetDoubleValue(current) + dependencies.GetDoubleValue(current);
					if (knownValue == double.PositiveInfinity) {
						throw new ArithmeticException("Centrality index of " + current + " too high");
					}
					centrality.SetDouble(current, knownValue);
				}
				nodeCursor.Advance();
			}
			// All six scratch maps are passed to the graph after the last source.
			graph.RegisterNodeMap(pathCounts);
			graph.RegisterNodeMap(dependencies);
			graph.RegisterNodeMap(predecessors);
			graph.RegisterNodeMap(tentativeDistances);
			graph.RegisterNodeMap(distances);
			graph.RegisterNodeMap(settled);
		}

		/// <summary>
		/// Unweighted edge betweenness: the breadth-first search records predecessor edges rather
		/// than vertices, and the reverse sweep credits each edge on a shortest path with its share
		/// of paths. Only edgeCentrality is changed, by adding to the values it already holds;
		/// nothing is written to vertex centrality.
		/// </summary>
		protected internal static void ComputeEdgeBetweenness(Graph2 graph, IMutablePropertyStore edgeCentrality, bool directed) {
			if (graph.EdgeCount == 0) return;
			int vertexCount = graph.NodeCount;
			IMutableStore pathCounts = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore distances = MapFactory.NodeMapFromInts(new int[vertexCount]);
			IMutableStore predecessors = MapFactory.NodeMapFromObjects(new ObjectList[vertexCount]);
			// edgeDependencies holds, per edge, the share computed for the current source before
			// it is added to edgeCentrality.
			IMutablePropertyStore edgeDependencies = MapFactory.EdgeMapFromDoubles(new double[graph.EdgeCount]);
			IMutableStore dependencies = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			Vertex neighbor = null;
			Vertex current = null;
			while (nodeCursor.IsValid) {
				Vertex source = nodeCursor.Node;
				ObjectList visitOrder = new ObjectList();
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				// Zeroes every edge's per-source share before the search from this source.
				while (edgeCursor.IsValid) {
					edgeDependencies.SetDouble(edgeCursor.Edge, 0.0);
					edgeCursor.Advance();
				}
				INodeCursor innerCursor = graph.GetNodeCursor();
				while (innerCursor.IsValid) {
					Vertex vertex = innerCursor.Node;
					predecessors.SetObject(vertex, new ObjectList());
					dependencies.SetDouble(vertex, 0.0);
					if (vertex != source) {
						pathCounts.SetDouble(vertex, 0.0);
						distances.SetInt(vertex, -1);
					}
					else {
						pathCounts.SetDouble(vertex, 1.0);
						distances.SetInt(vertex, 0);
					}
					innerCursor.Advance();
				}
				RingQueue queue = new RingQueue(vertexCount);
				queue.Enqueue(source);
				while (!queue.IsEmpty()) {
					current = (Vertex)queue.Receive();
					visitOrder.Add(current);
					for (Edge outEdge = current.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
						neighbor = outEdge.Target;
						if (distances.GetIntValue(neighbor) < 0) {
							queue.Enqueue(neighbor);
							distances.SetInt(neighbor, distances.GetIntValue(current) + 1);
						}
						if (distances.GetIntValue(neighbor) != distances.GetIntValue(current) + 1) continue;
						if (pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current) > double.MaxValue) {
							throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
						}
						pathCounts.SetDouble(neighbor, pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current));
						ObjectList outPredecessors = (ObjectList)predecessors.GetValue(neighbor);
						// The edge itself is stored as predecessor, so the sweep can credit that
						// exact edge and find the vertex at its other end with GetOpposite.
						outPredecessors.Add(outEdge);
						predecessors.SetObject(neighbor, outPredecessors);
					}

					if (directed) continue;
					// In undirected runs an in-edge is followed backwards and stored in the same
					// way; GetOpposite later returns its source.
					for (Edge inEdge = current.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
						neighbor = inEdge.Source;
						if (distances.GetIntValue(neighbor) < 0) {
							queue.Enqueue(neighbor);
							distances.SetInt(neighbor, distances.GetIntValue(current) + 1);
						}
						if (distances.GetIntValue(neighbor) != distances.GetIntValue(current) + 1) continue;
						if (pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current) > double.MaxValue) {
							throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
						}
						pathCounts.SetDouble(neighbor, pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current));
						ObjectList inPredecessors = (ObjectList)predecessors.GetValue(neighbor);
						inPredecessors.Add(inEdge);
						predecessors.SetObject(neighbor, inPredecessors);
					}
				}
				// Reverse BFS order again guarantees that current's dependency is final before it
				// is shared out.
				while (!visitOrder.Empty) {
					current = (Vertex)visitOrder.Remove(visitOrder.Count - 1);
					ObjectList currentPredecessors = (ObjectList)predecessors.GetValue(current);
					for (int position = currentPredecessors.Count - 1; position >= 0; --position) {
						Edge predecessorEdge = (Edge)currentPredecessors.GetElementAt(position);
						Vertex predecessor = predecessorEdge.GetOpposite(current);
						// The predecessor vertex's dependency grows by its share of current's
						// paths times one plus current's dependency, the value needed when the
						// predecessor is later popped.
						dependencies.SetDouble(predecessor, dependencies.GetDoubleValue(predecessor) + pathCounts.GetDoubleValue(predecessor) / pathCounts.GetDoubleValue(current) * (dependencies.GetDoubleValue(current) + 1.0));
						// The same share is the edge's own credit. Example with s to x and y, both
						// to t: edge x to t gets 1/2*(0+1) = 0.5, and edge s to x gets 1/1*(0.5+1)
						// = 1.5.
						edgeDependencies.SetDouble(predecessorEdge, pathCounts.GetDoubleValue(predecessor) / pathCounts.GetDoubleValue(current) * (dependencies.GetDoubleValue(current) + 1.0));
						// The edge total grows by this source's share, computed on the line above.
						edgeCentrality.SetDouble(predecessorEdge, edgeCentrality.GetDoubleValue(predecessorEdge) + edgeDependencies.GetDoubleValue(predecessorEdge));
					}

				}
				nodeCursor.Advance();
			}
			graph.RegisterNodeMap(pathCounts);
			graph.RegisterNodeMap(predecessors);
			graph.RegisterNodeMap(distances);
			graph.RegisterEdgeMap(edgeDependencies);
			graph.RegisterNodeMap(dependencies);
		}

        /// <summary>
        /// 计算带权的Edge介数属性
        /// </summary>
		protected internal static void ComputeWeightedEdgeBetweenness(Graph2 graph, IMutablePropertyStore edgeCentrality, ITypedAccessor weights, bool directed) {
			// Weighted edge betweenness: the priority-queue search of the weighted vertex method,
			// with predecessor edges stored as in the unweighted edge method. Returns at once when
			// there are no edges.
			if (graph.EdgeCount == 0) return;
			int vertexCount = graph.NodeCount;
			double epsilon = 0.01;
			double newValue, knownValue;
			IMutableStore pathCounts = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore distances = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore predecessors = MapFactory.NodeMapFromObjects(new ObjectList[vertexCount]);
			IMutableStore dependencies = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore tentativeDistances = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore settled = MapFactory.NodeMapFromBools(new bool[vertexCount]);
			// edgeDependencySums holds each vertex's accumulated dependency for the edge shares;
			// it plays the role dependencies plays in the other methods and is reset for each
			// source.
			IMutableStore edgeDependencySums = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutablePropertyStore edgeDependencies = MapFactory.EdgeMapFromDoubles(new double[graph.EdgeCount]);
			Algorithms.DoublePriorityQueue queue = new Algorithms.DoublePriorityQueue(graph);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex source = nodeCursor.Node;
				ObjectList visitOrder = new ObjectList();
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid) {
					edgeDependencies.SetDouble(edgeCursor.Edge, 0.0);
					edgeCursor.Advance();
				}
				INodeCursor innerCursor = graph.GetNodeCursor();
				while (innerCursor.IsValid) {
					Vertex vertex = innerCursor.Node;
					predecessors.SetObject(vertex, new ObjectList());
					dependencies.SetDouble(vertex, 0.0);
					edgeDependencySums.SetDouble(vertex, 0.0);
					if (vertex != source) {
						settled.SetBool(vertex, false);
						pathCounts.SetDouble(vertex, 0.0);
						distances.SetDouble(vertex, double.MaxValue);
						tentativeDistances.SetDouble(vertex, double.MaxValue);
					}
					else {
						pathCounts.SetDouble(vertex, 1.0);
						distances.SetDouble(vertex, 0.0);
						settled.SetBool(vertex, true);
					}
					innerCursor.Advance();
				}
				queue.Clear();
				// Seeds the queue from the source; the edge, not the source vertex, is stored as
				// the predecessor.
				for (Edge outEdge = source.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
					Vertex target = outEdge.Target;
					if (weights.GetDoubleValue(outEdge) == double.PositiveInfinity) {
						throw new ArithmeticException("Edge weight between " + source + " and " + target + " overflows double");
					}
					tentativeDistances.SetDouble(target, weights.GetDoubleValue(outEdge));
					if (!queue.Contains(target)) {
						queue.Add(target, tentativeDistances.GetDoubleValue(target));
					}
					else {
						queue.UpdatePriority(target, tentativeDistances.GetDoubleValue(target));
					}
					ObjectList targetPredecessors = (ObjectList)predecessors.GetValue(target);
					// Storing the edge lets the settle step and the sweep reach the predecessor
					// vertex through GetOpposite.
					targetPredecessors.Add(outEdge);
					predecessors.SetObject(target, targetPredecessors);
				}
				if (!directed) {
					for (Edge inEdge = source.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
						Vertex origin = inEdge.Source;
						tentativeDistances.SetDouble(origin, weights.GetDoubleValue(inEdge));
						if (!queue.Contains(origin)) {
							queue.Add(origin, tentativeDistances.GetDoubleValue(origin));
						}
						else {
							queue.UpdatePriority(origin, tentativeDistances.GetDoubleValue(origin));
						}
						ObjectList originPredecessors = (ObjectList)predecessors.GetValue(origin);
						originPredecessors.Add(inEdge);
						predecessors.SetObject(origin, originPredecessors);
					}
				}
				visitOrder.Add(source);
				while (!queue.Empty) {
					Vertex nearest = queue.RemoveMin();
					visitOrder.Add(nearest);
					distances.SetDouble(nearest, tentativeDistances.GetDoubleValue(nearest));
					settled.SetBool(nearest, true);
					ObjectList nearestPredecessors = (ObjectList)predecessors.GetValue(nearest);
					for (int count = nearestPredecessors.Count - 1; count >= 0; --count) {
						// Path count of the settled vertex is the sum of the counts at the far
						// ends of its predecessor edges, all settled earlier.
						pathCounts.SetDouble(nearest, pathCounts.GetDoubleValue(nearest) + pathCounts.GetDoubleValue(((Edge)nearestPredecessors.GetElementAt(count)).GetOpposite(nearest)));
					}
					if (pathCounts.GetDoubleValue(nearest) == double.PositiveInfinity) {
						throw new ArithmeticException("Number of Paths between " + source + " and " + nearest + " overflows double");
					}
					for (Edge edge = nearest.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
						Vertex target = edge.Target;
						if (settled.GetBoolValue(target)) {
							continue;
						}
						newValue = distances.GetDoubleValue(nearest) + weights.GetDoubleValue(edge);
						knownValue = tentativeDistances.GetDoubleValue(target);
						if (newValue == double.PositiveInfinity) {
							throw new ArithmeticException("Distance between " + source + " and " + nearest + " overflows double");
						}
						// Within epsilon the edge is kept as another shortest-path predecessor; a
						// clearly shorter candidate below clears the list and keeps only this
						// edge.
						if (Math.Abs(newValue - knownValue) < epsilon) {
							ObjectList equalPredecessors = (ObjectList)predecessors.GetValue(target);
							equalPredecessors.Add(edge);
							predecessors.SetObject(target, equalPredecessors);
						}
						else {
							if (newValue >= knownValue) {
								continue;
							}
							tentativeDistances.SetDouble(target, newValue);
							if (!queue.Contains(target)) {
								queue.Add(target, tentativeDistances.GetDoubleValue(target));
							}
							else {
								queue.UpdatePriority(target, tentativeDistances.GetDoubleValue(target));
							}
							ObjectList shorterPredecessors = (ObjectList)predecessors.GetValue(target);
							shorterPredecessors.Clear();
							shorterPredecessors.Add(edge);
							predecessors.SetObject(target, shorterPredecessors);
						}
					}

					if (directed) continue;
					for (Edge reverseEdge = nearest.FirstInEdge; reverseEdge != null; reverseEdge = reverseEdge.NextInEdge) {
						Vertex origin = reverseEdge.Source;
						// Relaxation of in-edges happens only for unsettled origins; the tie,
						// longer and shorter cases are the same as for out-edges.
						if (!settled.GetBoolValue(origin)) {
							newValue = distances.GetDoubleValue(nearest) + weights.GetDoubleValue(reverseEdge);
							knownValue = tentativeDistances.GetDoubleValue(origin);
							if (newValue == double.PositiveInfinity) {
								throw new ArithmeticException("Distance between " + source + " and " + nearest + " overflows double");
							}
							if (Math.Abs(newValue - knownValue) < epsilon) {
								ObjectList equalPredecessors = (ObjectList)predecessors.GetValue(origin);
								equalPredecessors.Add(reverseEdge);
								predecessors.SetObject(origin, equalPredecessors);
							}
							else {
								if (newValue >= knownValue) {
									continue;
								}
								tentativeDistances.SetDouble(origin, newValue);
								if (!queue.Contains(origin)) {
									queue.Add(origin, tentativeDistances.GetDoubleValue(origin));
								}
								else {
									queue.UpdatePriority(origin, tentativeDistances.GetDoubleValue(origin));
								}
								ObjectList shorterPredecessors = (ObjectList)predecessors.GetValue(origin);
								shorterPredecessors.Clear();
								shorterPredecessors.Add(reverseEdge);
								predecessors.SetObject(origin, shorterPredecessors);
							}
						}
					}
				}
				// Vertices come back in reverse settling order, so each vertex's dependency sum is
				// final before it is spread.
				while (!visitOrder.Empty) {
					Vertex current = (Vertex)visitOrder.Remove(visitOrder.Count - 1);
					ObjectList currentPredecessors = (ObjectList)predecessors.GetValue(current);
					for (int position = currentPredecessors.Count - 1; position >= 0; --position) {
						Edge predecessorEdge = (Edge)currentPredecessors.GetElementAt(position);
						Vertex predecessor = predecessorEdge.GetOpposite(current);
						// The predecessor's sum grows by its path share times one plus current's
						// sum.
						edgeDependencySums.SetDouble(predecessor, edgeDependencySums.GetDoubleValue(predecessor) + pathCounts.GetDoubleValue(predecessor) / pathCounts.GetDoubleValue(current) * (edgeDependencySums.GetDoubleValue(current) + 1.0));
						// The edge's credit for this source is that same share; it is then added
						// to the edge's running total.
						edgeDependencies.SetDouble(predecessorEdge, pathCounts.GetDoubleValue(predecessor) / pathCounts.GetDoubleValue(current) * (edgeDependencySums.GetDoubleValue(current) + 1.0));
						edgeCentrality.SetDouble(predecessorEdge, edgeCentrality.GetDoubleValue(predecessorEdge) + edgeDependencies.GetDoubleValue(predecessorEdge));
					}
				}
				nodeCursor.Advance();
			}
			graph.RegisterNodeMap(pathCounts);
			graph.RegisterNodeMap(dependencies);
			graph.RegisterNodeMap(predecessors);
			graph.RegisterNodeMap(tentativeDistances);
			graph.RegisterNodeMap(distances);
			graph.RegisterNodeMap(settled);
			graph.RegisterEdgeMap(edgeDependencies);
			graph.RegisterNodeMap(edgeDependencySums);
		}

        /// <summary>
        /// 计算点-边介数属性
        /// </summary>
		protected internal static void ComputeVertexAndEdgeBetweenness(Graph2 graph, IMutableStore centrality, IMutablePropertyStore edgeCentrality, bool directed) {
			// Unweighted vertex and edge betweenness in one pass: one breadth-first search per
			// source with predecessor edges, then a sweep that updates both vertex and edge
			// totals. Returns at once when there are no edges, leaving both stores unchanged.
			if (graph.EdgeCount == 0) return;
			int vertexCount = graph.NodeCount;
			double dependencyValue, centralityValue;
			IMutableStore pathCounts = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore distances = MapFactory.NodeMapFromInts(new int[vertexCount]);
			IMutableStore predecessors = MapFactory.NodeMapFromObjects(new ObjectList[vertexCount]);
			IMutableStore dependencies = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutablePropertyStore edgeDependencies = MapFactory.EdgeMapFromDoubles(new double[graph.EdgeCount]);
			// edgeDependencySums is filled by the same rule as dependencies, but only for the edge
			// credits; both are reset for each source.
			IMutableStore edgeDependencySums = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			Vertex current = null;
			Vertex neighbor = null;
			ObjectList predecessorList = null;
			while (nodeCursor.IsValid) {
				Vertex source = nodeCursor.Node;
				ObjectList visitOrder = new ObjectList();
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid) {
					edgeDependencies.SetDouble(edgeCursor.Edge, 0.0);
					edgeCursor.Advance();
				}
				INodeCursor innerCursor = graph.GetNodeCursor();
				while (innerCursor.IsValid) {
					Vertex vertex = innerCursor.Node;
					predecessors.SetObject(vertex, new ObjectList());
					dependencies.SetDouble(vertex, 0.0);
					edgeDependencySums.SetDouble(vertex, 0.0);
					if (vertex != source) {
						pathCounts.SetDouble(vertex, 0.0);
						distances.SetInt(vertex, -1);
					}
					else {
						pathCounts.SetDouble(vertex, 1.0);
						distances.SetInt(vertex, 0);
					}
					innerCursor.Advance();
				}
				RingQueue queue = new RingQueue(vertexCount);
				queue.Enqueue(source);
				while (!queue.IsEmpty()) {
					current = (Vertex)queue.Receive();
					visitOrder.Add(current);
					for (Edge outEdge = current.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
						neighbor = outEdge.Target;
						if (distances.GetIntValue(neighbor) < 0) {
							queue.Enqueue(neighbor);
							distances.SetInt(neighbor, distances.GetIntValue(current) + 1);
						}
						if (distances.GetIntValue(neighbor) != distances.GetIntValue(current) + 1) continue;
						if (pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current) > double.MaxValue) {
							throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
						}
						pathCounts.SetDouble(neighbor, pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current));
						predecessorList = (ObjectList)predecessors.GetValue(neighbor);
						// Predecessors are edges here, so both the vertex and the edge totals can
						// be updated from one list.
						predecessorList.Add(outEdge);
						predecessors.SetObject(neighbor, predecessorList);
					}

					if (directed) continue;
					for (Edge inEdge = current.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
						neighbor = inEdge.Source;
						if (distances.GetIntValue(neighbor) < 0) {
							queue.Enqueue(neighbor);
							distances.SetInt(neighbor, distances.GetIntValue(current) + 1);
						}
						if (distances.GetIntValue(neighbor) != distances.GetIntValue(current) + 1) continue;
						if (pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current) > double.MaxValue) {
							throw new ArithmeticException("Number of Paths between " + source + " and " + neighbor + " overflows double");
						}
						pathCounts.SetDouble(neighbor, pathCounts.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(current));
						ObjectList inPredecessors = (ObjectList)predecessors.GetValue(neighbor);
						inPredecessors.Add(inEdge);
						predecessors.SetObject(neighbor, inPredecessors);
					}
				}
				while (!visitOrder.Empty) {
					current = (Vertex)visitOrder.Remove(visitOrder.Count - 1);
					ObjectList currentPredecessors = (ObjectList)predecessors.GetValue(current);
					for (int position = currentPredecessors.Count - 1; position >= 0; --position) {
						Edge predecessorEdge = (Edge)currentPredecessors.GetElementAt(position);
						neighbor = predecessorEdge.GetOpposite(current);
						// Vertex dependency rule as in the vertex-only method; it throws if the
						// result reaches infinity.
						dependencyValue = dependencies.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(neighbor) * (1.0 + dependencies.GetDoubleValue(current)) / pathCounts.GetDoubleValue(current);
						if (dependencyValue == double.PositiveInfinity) {
							throw new ArithmeticException("Centrality index of " + neighbor + " too high");
						}
						dependencies.SetDouble(neighbor, dependencyValue);
						// Edge dependency sum and edge share follow the edge-only method, built
						// from their own per-vertex sums.
						edgeDependencySums.SetDouble(neighbor, edgeDependencySums.GetDoubleValue(neighbor) + pathCounts.GetDoubleValue(neighbor) / pathCounts.GetDoubleValue(current) * (edgeDependencySums.GetDoubleValue(current) + 1.0));
						edgeDependencies.SetDouble(predecessorEdge, pathCounts.GetDoubleValue(neighbor) / pathCounts.GetDoubleValue(current) * (edgeDependencySums.GetDoubleValue(current) + 1.0));
						edgeCentrality.SetDouble(predecessorEdge, edgeCentrality.GetDoubleValue(predecessorEdge) + edgeDependencies.GetDoubleValue(predecessorEdge));
					}
					// The source itself is left out of vertex centrality, as in the other methods.
					if (current != source) {
						centralityValue = centrality.GetDoubleValue(current) + dependencies.GetDoubleValue(current);
						if (centralityValue == double.PositiveInfinity) {
							throw new ArithmeticException("Centrality index of " + current + " too high");
						}
						centrality.SetDouble(current, centralityValue);
					}
				}
				nodeCursor.Advance();
			}
			graph.RegisterNodeMap(pathCounts);
			graph.RegisterNodeMap(dependencies);
			graph.RegisterNodeMap(predecessors);
			graph.RegisterNodeMap(distances);
			graph.RegisterEdgeMap(edgeDependencies);
			graph.RegisterNodeMap(edgeDependencySums);
		}

		/// <summary>
		/// Weighted vertex and edge betweenness: the priority-queue search with a 0.01 tie
		/// tolerance and predecessor edges, then a reverse sweep that updates vertex dependencies,
		/// edge dependency sums and both result stores. Returns at once when there are no edges.
		/// </summary>
		protected internal static void ComputeWeightedVertexAndEdgeBetweenness(Graph2 graph, IMutableStore centrality, IMutablePropertyStore edgeCentrality, ITypedAccessor weights, bool directed) {
			if (graph.EdgeCount == 0) return;
			int vertexCount = graph.NodeCount;
			double epsilon = 0.01;
			double newValue, knownValue, reverseNewValue, reverseKnownValue;
			IMutableStore pathCounts = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore distances = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore predecessors = MapFactory.NodeMapFromObjects(new ObjectList[vertexCount]);
			IMutableStore dependencies = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore tentativeDistances = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutableStore settled = MapFactory.NodeMapFromBools(new bool[vertexCount]);
			IMutableStore edgeDependencySums = MapFactory.NodeMapFromDoubles(new double[vertexCount]);
			IMutablePropertyStore edgeDependencies = MapFactory.EdgeMapFromDoubles(new double[graph.EdgeCount]);
			Algorithms.DoublePriorityQueue queue = new Algorithms.DoublePriorityQueue(graph);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex source = nodeCursor.Node;
				ObjectList visitOrder = new ObjectList();
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid) {
					edgeDependencies.SetDouble(edgeCursor.Edge, 0.0);
					edgeCursor.Advance();
				}
				INodeCursor innerCursor = graph.GetNodeCursor();
				while (innerCursor.IsValid) {
					Vertex vertex = innerCursor.Node;
					predecessors.SetObject(vertex, new ObjectList());
					dependencies.SetDouble(vertex, 0.0);
					edgeDependencySums.SetDouble(vertex, 0.0);
					if (vertex != source) {
						settled.SetBool(vertex, false);
						pathCounts.SetDouble(vertex, 0.0);
						distances.SetDouble(vertex, double.MaxValue);
						tentativeDistances.SetDouble(vertex, double.MaxValue);
					}
					else {
						pathCounts.SetDouble(vertex, 1.0);
						distances.SetDouble(vertex, 0.0);
						settled.SetBool(vertex, true);
					}
					innerCursor.Advance();
				}
				queue.Clear();
				// Seeds the queue from the source's out-edges, storing each edge as the neighbor's
				// predecessor.
				for (Edge outEdge = source.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
					Vertex target = outEdge.Target;
					if (weights.GetDoubleValue(outEdge) == double.PositiveInfinity) {
						throw new ArithmeticException("Edge weight between " + source + " and " + target + " overflows double");
					}
					tentativeDistances.SetDouble(target, weights.GetDoubleValue(outEdge));
					if (!queue.Contains(target)) {
						queue.Add(target, tentativeDistances.GetDoubleValue(target));
					}
					else {
						queue.UpdatePriority(target, tentativeDistances.GetDoubleValue(target));
					}
					ObjectList targetPredecessors = (ObjectList)predecessors.GetValue(target);
					targetPredecessors.Add(outEdge);
					predecessors.SetObject(target, targetPredecessors);
				}
				if (!directed) {
					for (Edge inEdge = source.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
						Vertex origin = inEdge.Source;
						tentativeDistances.SetDouble(origin, weights.GetDoubleValue(inEdge));
						if (!queue.Contains(origin)) {
							queue.Add(origin, tentativeDistances.GetDoubleValue(origin));
						}
						else {
							queue.UpdatePriority(origin, tentativeDistances.GetDoubleValue(origin));
						}
						ObjectList originPredecessors = (ObjectList)predecessors.GetValue(origin);
						originPredecessors.Add(inEdge);
						predecessors.SetObject(origin, originPredecessors);
					}
				}
				visitOrder.Add(source);
				while (!queue.Empty) {
					Vertex nearest = queue.RemoveMin();
					visitOrder.Add(nearest);
					distances.SetDouble(nearest, tentativeDistances.GetDoubleValue(nearest));
					settled.SetBool(nearest, true);
					ObjectList nearestPredecessors = (ObjectList)predecessors.GetValue(nearest);
					// The settled vertex's path count sums the counts at the far ends of its
					// predecessor edges.
					for (int count = nearestPredecessors.Count - 1; count >= 0; --count) {
						pathCounts.SetDouble(nearest, pathCounts.GetDoubleValue(nearest) + pathCounts.GetDoubleValue(((Edge)nearestPredecessors.GetElementAt(count)).GetOpposite(nearest)));
					}
					if (pathCounts.GetDoubleValue(nearest) == double.PositiveInfinity) {
						throw new ArithmeticException("Number of Paths between " + source + " and " + nearest + " overflows double");
					}
					for (Edge edge = nearest.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
						Vertex target = edge.Target;
						if (settled.GetBoolValue(target)) {
							continue;
						}
						newValue = distances.GetDoubleValue(nearest) + weights.GetDoubleValue(edge);
						knownValue = tentativeDistances.GetDoubleValue(target);
						if (newValue == double.PositiveInfinity) {
							throw new ArithmeticException("Distance between " + source + " and " + nearest + " overflows double");
						}
						// Tie within 0.01 adds this edge as another predecessor; a clearly shorter
						// distance below replaces the list with this edge alone.
						if (Math.Abs(newValue - knownValue) < epsilon) {
							ObjectList equalPredecessors = (ObjectList)predecessors.GetValue(target);
							equalPredecessors.Add(edge);
							predecessors.SetObject(target, equalPredecessors);
						}
						else {
							if (newValue >= knownValue) {
								continue;
							}
							tentativeDistances.SetDouble(target, newValue);
							if (!queue.Contains(target)) {
								queue.Add(target, tentativeDistances.GetDoubleValue(target));
							}
							else {
								queue.UpdatePriority(target, tentativeDistances.GetDoubleValue(target));
							}
							ObjectList shorterPredecessors = (ObjectList)predecessors.GetValue(target);
							shorterPredecessors.Clear();
							shorterPredecessors.Add(edge);
							predecessors.SetObject(target, shorterPredecessors);
						}
					}

					if (directed) continue;
					for (Edge reverseEdge = nearest.FirstInEdge; reverseEdge != null; reverseEdge = reverseEdge.NextInEdge) {
						Vertex origin = reverseEdge.Source;
						if (settled.GetBoolValue(origin)) {
							continue;
						}
						reverseNewValue = distances.GetDoubleValue(nearest) + weights.GetDoubleValue(reverseEdge);
						reverseKnownValue = tentativeDistances.GetDoubleValue(origin);
						if (reverseNewValue == double.PositiveInfinity) {
							throw new ArithmeticException("Distance between " + source + " and " + nearest + " overflows double");
						}
						if (Math.Abs(reverseNewValue - reverseKnownValue) < epsilon) {
							ObjectList equalPredecessors = (ObjectList)predecessors.GetValue(origin);
							equalPredecessors.Add(reverseEdge);
							predecessors.SetObject(origin, equalPredecessors);
						}
						else {
							if (reverseNewValue >= reverseKnownValue) {
								continue;
							}
							tentativeDistances.SetDouble(origin, reverseNewValue);
							if (!queue.Contains(origin)) {
								queue.Add(origin, tentativeDistances.GetDoubleValue(origin));
							}
							else {
								queue.UpdatePriority(origin, tentativeDistances.GetDoubleValue(origin));
							}
							ObjectList shorterPredecessors = (ObjectList)predecessors.GetValue(origin);
							shorterPredecessors.Clear();
							shorterPredecessors.Add(reverseEdge);
							predecessors.SetObject(origin, shorterPredecessors);
						}
					}
				}
				// The reverse sweep updates, for each predecessor edge, the vertex dependency, the
				// edge dependency sum, the edge's share and the edge total, in that order.
				while (!visitOrder.Empty) {
					Vertex current = (Vertex)visitOrder.Remove(visitOrder.Count - 1);
					ObjectList currentPredecessors = (ObjectList)predecessors.GetValue(current);
					for (int position = currentPredecessors.Count - 1; position >= 0; --position) {
						Edge predecessorEdge = (Edge)currentPredecessors.GetElementAt(position);
						Vertex predecessor = predecessorEdge.GetOpposite(current);
						// A vertex dependency that reaches infinity is reported rather than
						// stored.
						newValue = dependencies.GetDoubleValue(predecessor) + pathCounts.GetDoubleValue(predecessor) * (1 + dependencies.GetDoubleValue(current)) / pathCounts.GetDoubleValue(current);
						if (newValue == double.PositiveInfinity) {
							throw new ArithmeticException("Centrality index of " + predecessor + " too high");
						}
						dependencies.SetDouble(predecessor, newValue);
						edgeDependencySums.SetDouble(predecessor, edgeDependencySums.GetDoubleValue(predecessor) + pathCounts.GetDoubleValue(predecessor) / pathCounts.GetDoubleValue(current) * (edgeDependencySums.GetDoubleValue(current) + 1.0));
						edgeDependencies.SetDouble(predecessorEdge, pathCounts.GetDoubleValue(predecessor) / pathCounts.GetDoubleValue(current) * (edgeDependencySums.GetDoubleValue(current) + 1.0));
						edgeCentrality.SetDouble(predecessorEdge, edgeCentrality.GetDoubleValue(predecessorEdge) + edgeDependencies.GetDoubleValue(predecessorEdge));
					}
					if (current == source) continue;
					// knownValue is reused as current's new vertex centrality total; the source is
					// skipped above.
					knownValue = centrality.GetDoubleValue(current) + dependencies.GetDoubleValue(current);
					if (knownValue == double.PositiveInfinity) {
						throw new ArithmeticException("Centrality index of " + current + " too high");
					}
					centrality.SetDouble(current, knownValue);
				}
				nodeCursor.Advance();
			}
			// The eight scratch maps are passed to the graph after every source has been
			// processed.
			graph.RegisterNodeMap(pathCounts);
			graph.RegisterNodeMap(dependencies);
			graph.RegisterNodeMap(predecessors);
			graph.RegisterNodeMap(tentativeDistances);
			graph.RegisterNodeMap(distances);
			graph.RegisterNodeMap(settled);
			graph.RegisterEdgeMap(edgeDependencies);
			graph.RegisterNodeMap(edgeDependencySums);
		}
	}
}
