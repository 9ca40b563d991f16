/*
 * Computes a minimum cost flow by capacity scaling with shortest augmenting paths over costs
 * reduced by node potentials, and adds small helpers: a per-element slot map, a union-find
 * partition of graph nodes, and a group of nodes and edges that can be taken out of a graph and
 * put back. Solve calls Initialize to copy the inputs into arrays. It then temporarily adds
 * artificial edges, shifts lower bounds and negative costs into node excesses, and runs scaling
 * phases that call FindShortestPath repeatedly. Afterwards it undoes those changes and writes
 * flows and potentials. The arrays in the solver's fields are shared by Solve, FindShortestPath
 * and CheckNoNegativeCycle and are rebuilt on each Solve. ComponentPartition maps each node index
 * to a DisjointSets element.
 */
using System;

namespace GraphLayout
{
	internal class MinCostFlowSolver
	{
		/// <summary>
		/// By default no negative cycle check runs, and Initialize creates a fresh node priority
		/// queue on every solve.
		/// </summary>
		public MinCostFlowSolver()
		{
			this.statistics = new MinCostFlowSolver.Statistics(this);
			this.checkCycles = false;
			this.createDefaultQueue = true;
		}

		/// <summary>
		/// Returns the total cost, counted with the lower bounds included, and writes every edge's
		/// flow into flowMap and each node's shifted potential into dualsMap when that map is not
		/// null. Artificial edges are added and negative cost edges are reversed during the run.
		/// Both throws that come after these changes happen only once the graph has been restored.
		/// </summary>
		public virtual int Solve(GraphAlgorithms.Graph2 graph, GraphAlgorithms.ITypedAccessor lowerCapacities, GraphAlgorithms.ITypedAccessor upperCapacities, GraphAlgorithms.ITypedAccessor costs, GraphAlgorithms.ITypedAccessor supplies, GraphAlgorithms.IMutablePropertyStore flowMap, GraphAlgorithms.IMutableStore dualsMap)
		{
			this.statistics.Start();
			this.Initialize(graph, lowerCapacities, upperCapacities, costs, supplies);
			GraphAlgorithms.Edge edge;
			int edgeIndex;
			int maxCost = 0;
			int maxCapacity = 0;
			// The largest absolute cost sets the price of the artificial edges. The largest upper
			// capacity, raised further by the supplies below, sets the first scaling step.
			GraphAlgorithms.IEdgeCursor costCursor = this.graph.GetEdgeCursor();
			while (costCursor.IsValid)
			{
				edge = costCursor.Edge;
				edgeIndex = edge.Index;
				int absCost = Math.Abs(this.cost[edgeIndex]);
				if (absCost > maxCost)
				{
					maxCost = absCost;
				}
				if (this.upperCapacity[edgeIndex] > maxCapacity)
				{
					maxCapacity = this.upperCapacity[edgeIndex];
				}
				costCursor.Advance();
			}
			// Guards the product taken on the next line. For example, a largest absolute cost of 7
			// with 5 nodes gives 35, a bound no simple path of real edges can exceed, so any route
			// through an artificial edge costs more than a real path.
			if (int.MaxValue / this.nodeCount < maxCost)
			{
				throw new Exception("MinCostFlow Error: maxPathCost overflow!");
			}
			maxCost *= this.nodeCount;
			// Each node other than the first gets a pair of edges to and from the first node. A
			// path therefore exists between any two nodes, and augmentation can always reach a
			// node with negative excess.
			GraphAlgorithms.EdgeList2 artificialEdges = new GraphAlgorithms.EdgeList2();
			GraphAlgorithms.Vertex firstNode = this.graph.FirstNode;
			GraphAlgorithms.Vertex node;
			GraphAlgorithms.INodeCursor nodeCursor = this.graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				node = nodeCursor.Node;
				if (node != firstNode)
				{
					artificialEdges.Add(this.graph.CreateEdge(node, firstNode));
					artificialEdges.Add(this.graph.CreateEdge(firstNode, node));
				}
				nodeCursor.Advance();
			}
			// Refreshed so the working arrays also cover the artificial edges just created.
			this.edgeCount = this.graph.EdgeCount;
			this.potential = new int[this.nodeCount];
			this.flow = new int[this.edgeCount];
			int[] excess = new int[this.nodeCount];
			GraphAlgorithms.Edge[] predecessor = new GraphAlgorithms.Edge[this.nodeCount];
			int[] capacity = new int[this.edgeCount];
			int[] edgeCost = new int[this.edgeCount];
			int[] residual = new int[this.edgeCount];
			// Excess starts as each node's supply. The absolute supplies also count toward
			// maxCapacity, so the first scaling step is large enough for them.
			GraphAlgorithms.INodeCursor supplyCursor = this.graph.GetNodeCursor();
			while (supplyCursor.IsValid)
			{
				int nodeIndex = supplyCursor.Node.Index;
				int nodeSupply = this.supply[nodeIndex];
				int absSupply = Math.Abs(nodeSupply);
				if (absSupply > maxCapacity)
				{
					maxCapacity = absSupply;
				}
				excess[nodeIndex] = nodeSupply;
				supplyCursor.Advance();
			}
			// Artificial edges get unbounded capacity and the high cost. The int.MaxValue capacity
			// marks them, so the next loop leaves them out.
			GraphAlgorithms.IEdgeCursor artificialCursor = artificialEdges.GetCursor2();
			while (artificialCursor.IsValid)
			{
				edge = artificialCursor.Edge;
				edgeIndex = edge.Index;
				capacity[edgeIndex] = int.MaxValue;
				edgeCost[edgeIndex] = maxCost;
				residual[edgeIndex] = int.MaxValue;
				artificialCursor.Advance();
			}
			GraphAlgorithms.EdgeList2 reversedEdges = new GraphAlgorithms.EdgeList2();
			GraphAlgorithms.IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				edge = edgeCursor.Edge;
				edgeIndex = edge.Index;
				int sourceIndex = edge.Source.Index;
				int targetIndex = edge.Target.Index;
				// Only real edges pass this test, because capacity is still zero for them from
				// array creation.
				if (capacity[edgeIndex] != int.MaxValue)
				{
					capacity[edgeIndex] = this.upperCapacity[edgeIndex];
					edgeCost[edgeIndex] = this.cost[edgeIndex];
					// A lower bound is forced through up front. For example, lower 2 on an edge
					// from u to v takes 2 from u's excess, adds 2 to v's, and leaves upper minus 2
					// as free capacity; the 2 units are added back when the results are written.
					int lower = this.lowerCapacity[edgeIndex];
					if (lower != 0)
					{
						excess[sourceIndex] -= lower;
						excess[targetIndex] += lower;
						capacity[edgeIndex] -= lower;
					}
					residual[edgeIndex] = capacity[edgeIndex];
					// A negative cost edge is treated as already saturated, then reversed with a
					// positive cost. For example, with cost -3 and capacity 4, the source loses 4
					// excess, the target gains 4, and the cost becomes 3. Zero flow on the
					// reversed edge then stands for the full 4 units on the original edge.
					if (edgeCost[edgeIndex] < 0)
					{
						reversedEdges.Add(edge);
						excess[sourceIndex] -= capacity[edgeIndex];
						excess[targetIndex] += capacity[edgeIndex];
						edgeCost[edgeIndex] = -edgeCost[edgeIndex];
						this.graph.ReverseEdge(edge);
					}
				}
				edgeCursor.Advance();
			}
			int delta = 1;
			// delta becomes the smallest power of two above the scaled capacity. For example,
			// maxCapacity 10, 20 edges and 4 nodes give 10*20/16 = 12, so delta climbs 1, 2, 4, 8,
			// 16, and the phases run with 16, 8, 4, 2, 1.
			maxCapacity = maxCapacity * this.edgeCount / (this.nodeCount * this.nodeCount);
			while (maxCapacity >= delta)
			{
				delta *= 2;
			}
			while (delta > 0)
			{
				this.statistics.scalingCount++;
				// At the start of each phase, every arc with at least delta capacity left must
				// have a non-negative reduced cost. An edge with a negative reduced cost is
				// saturated, and an edge with a positive reduced cost that carries flow is
				// emptied. The moved amounts go into the endpoint excesses for augmentation to
				// settle.
				GraphAlgorithms.IEdgeCursor scalingCursor = this.graph.GetEdgeCursor();
				while (scalingCursor.IsValid)
				{
					edge = scalingCursor.Edge;
					edgeIndex = edge.Index;
					int sourceIndex = edge.Source.Index;
					int targetIndex = edge.Target.Index;
					// Reduced cost is cost plus the source potential minus the target potential.
					// Potentials start at zero and change only in FindShortestPath.
					int reducedCost = edgeCost[edgeIndex] + this.potential[sourceIndex] - this.potential[targetIndex];
					if (residual[edgeIndex] >= delta && reducedCost < 0)
					{
						excess[targetIndex] += residual[edgeIndex];
						excess[sourceIndex] -= residual[edgeIndex];
						this.flow[edgeIndex] = capacity[edgeIndex];
						residual[edgeIndex] = 0;
					}
					else if (this.flow[edgeIndex] >= delta && reducedCost > 0)
					{
						excess[sourceIndex] += this.flow[edgeIndex];
						excess[targetIndex] -= this.flow[edgeIndex];
						this.flow[edgeIndex] = 0;
						residual[edgeIndex] = capacity[edgeIndex];
					}
					scalingCursor.Advance();
				}
				GraphAlgorithms.INodeCursor augmentCursor = this.graph.GetNodeCursor();
				while (augmentCursor.IsValid)
				{
					GraphAlgorithms.Vertex start = augmentCursor.Node;
					int startIndex = start.Index;
					// A node keeps sending flow while it holds at least delta excess. It stops
					// when no node with an excess of -delta or less can be reached, or when the
					// excess drops below delta.
					while (excess[startIndex] >= delta)
					{
						this.statistics.augmentationCount++;
						// Fills predecessor with the edge used to reach each labelled node, and
						// updates the potentials before it returns.
						GraphAlgorithms.Vertex sink = this.FindShortestPath(start, delta, edgeCost, residual, this.flow, excess, predecessor);
						if (sink == null)
						{
							break;
						}
						int sinkIndex = sink.Index;
						// The amount is the smallest of the start's excess, each arc's room along
						// the path, and the sink's deficit. For example, excess 7, a bottleneck of
						// 5 and sink excess -3 send 3 units.
						int amount = excess[startIndex];
						node = sink;
						while (node != start)
						{
							edge = predecessor[node.Index];
							edgeIndex = edge.Index;
							int available;
							// Reaching a node through the edge's target means the edge was used
							// forward, so its residual limits the amount. Otherwise the edge was
							// used backward, and only its current flow can be cancelled.
							if (node == edge.Target)
							{
								available = residual[edgeIndex];
								node = edge.Source;
							}
							else
							{
								available = this.flow[edgeIndex];
								node = edge.Target;
							}
							if (available < amount)
							{
								amount = available;
							}
						}
						if (amount > -excess[sinkIndex])
						{
							amount = -excess[sinkIndex];
						}
						// Walks the same predecessor path again and applies the amount: forward
						// arcs gain flow, and backward arcs give flow back.
						node = sink;
						while (node != start)
						{
							edge = predecessor[node.Index];
							edgeIndex = edge.Index;
							if (node == edge.Target)
							{
								this.flow[edgeIndex] += amount;
								residual[edgeIndex] -= amount;
								node = edge.Source;
							}
							else
							{
								this.flow[edgeIndex] -= amount;
								residual[edgeIndex] += amount;
								node = edge.Target;
							}
						}
						excess[startIndex] -= amount;
						excess[sinkIndex] += amount;
					}
					augmentCursor.Advance();
				}
				delta /= 2;
			}
			// Turns the flow on each reversed edge back into flow on the original direction,
			// capacity minus flow, and restores the edge's direction.
			GraphAlgorithms.IEdgeCursor reversedCursor = reversedEdges.GetCursor2();
			while (reversedCursor.IsValid)
			{
				edge = reversedCursor.Edge;
				edgeIndex = edge.Index;
				this.flow[edgeIndex] = capacity[edgeIndex] - this.flow[edgeIndex];
				this.graph.ReverseEdge(edge);
				reversedCursor.Advance();
			}
			// Flow still left on any artificial edge means the supplies could not be met through
			// real edges alone.
			bool feasible = true;
			GraphAlgorithms.IEdgeCursor feasibilityCursor = artificialEdges.GetCursor2();
			while (feasibilityCursor.IsValid)
			{
				edge = feasibilityCursor.Edge;
				if (this.flow[edge.Index] != 0)
				{
					feasible = false;
				}
				feasibilityCursor.Advance();
			}
			// The artificial edges are removed before the infeasibility throw, so the caller's
			// graph loses them in both outcomes.
			GraphAlgorithms.IEdgeCursor removalCursor = artificialEdges.GetCursor2();
			while (removalCursor.IsValid)
			{
				edge = removalCursor.Edge;
				this.graph.RemoveEdge(edge);
				removalCursor.Advance();
			}
			if (!feasible)
			{
				throw new Exception("MinCostFlow Error: no feasible flow found!");
			}
			int totalCost = 0;
			GraphAlgorithms.IEdgeCursor resultCursor = this.graph.GetEdgeCursor();
			while (resultCursor.IsValid)
			{
				edge = resultCursor.Edge;
				edgeIndex = edge.Index;
				// Adds back the lower bounds taken out earlier. The total cost uses the caller's
				// original signed costs.
				this.flow[edgeIndex] += this.lowerCapacity[edgeIndex];
				totalCost += this.flow[edgeIndex] * this.cost[edgeIndex];
				flowMap.SetInt(edge, this.flow[edgeIndex]);
				resultCursor.Advance();
			}
			// The reported duals are shifted so that the smallest potential becomes 0.
			int minPotential = int.MaxValue;
			for (int i = 0; i < this.nodeCount; i++)
			{
				if (this.potential[i] < minPotential)
				{
					minPotential = this.potential[i];
				}
			}
			if (dualsMap != null)
			{
				GraphAlgorithms.INodeCursor dualsCursor = this.graph.GetNodeCursor();
				while (dualsCursor.IsValid)
				{
					node = dualsCursor.Node;
					dualsMap.SetInt(node, this.potential[node.Index] - minPotential);
					dualsCursor.Advance();
				}
			}
			// When cycle checking is on, every node not yet reached by an earlier search starts a
			// new one. Nodes reached before are skipped because visited keeps their mark.
			if (this.checkCycles)
			{
				int[] visited = new int[this.nodeCount];
				for (int i = 0; i < this.nodeCount; i++)
				{
					if (visited[i] == 0 && !this.CheckNoNegativeCycle(i, visited))
					{
						throw new Exception("MinCostFlow check Error: found negative cost cycle!");
					}
				}
			}
			this.statistics.Stop();
			return totalCost;
		}

		/// <summary>
		/// Passes a newly created edge map as the lower capacities. Its stored values, whatever
		/// they read as, become each edge's lower bound.
		/// </summary>
		public virtual int SolveWithDefaultCosts(GraphAlgorithms.Graph2 graph, GraphAlgorithms.ITypedAccessor upperCapacities, GraphAlgorithms.ITypedAccessor costs, GraphAlgorithms.ITypedAccessor supplies, GraphAlgorithms.IMutablePropertyStore flowMap, GraphAlgorithms.IMutableStore dualsMap)
		{
			GraphAlgorithms.IMutablePropertyStore lowerCapacities = graph.CreateEdgeMap();
			return this.Solve(graph, lowerCapacities, upperCapacities, costs, supplies, flowMap, dualsMap);
		}

		/// <summary>
		/// First finds the maximum flow value from source to sink, then gives the source that much
		/// supply and the sink the same demand. The solve then returns the cheapest flow of that
		/// value. flowMap is written first by the max flow step and then overwritten by the solve.
		/// </summary>
		public virtual int SolveBetweenNodes(GraphAlgorithms.Graph2 graph, GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex sink, GraphAlgorithms.ITypedAccessor upperCapacities, GraphAlgorithms.ITypedAccessor costs, GraphAlgorithms.IMutablePropertyStore flowMap, GraphAlgorithms.IMutableStore dualsMap)
		{
			PushRelabelMaxFlow maxFlow = new PushRelabelMaxFlow();
			int flowValue = maxFlow.ComputeMaxFlow(graph, source, sink, upperCapacities, flowMap);
			GraphAlgorithms.IMutableStore supplies = graph.CreateNodeMap();
			supplies.SetInt(source, flowValue);
			supplies.SetInt(sink, -flowValue);
			return this.SolveWithDefaultCosts(graph, upperCapacities, costs, supplies, flowMap, dualsMap);
		}

		public virtual string GetStatistics()
		{
			return this.statistics.ToString();
		}

		public virtual void SetCheckCycles(bool check)
		{
			this.checkCycles = check;
		}

		/// <summary>
		/// Clearing createDefaultQueue keeps Initialize from replacing the supplied queue on later
		/// solves.
		/// </summary>
		public virtual void SetShortestPathQueue(Algorithms.IIntPriorityQueue shortestPathQueue)
		{
			this.createDefaultQueue = false;
			this.queue = shortestPathQueue;
		}

		/// <summary>
		/// Copies the accessor values into arrays indexed by element Index. A null lowerCapacities
		/// leaves every lower bound at 0. Negative bounds, or a lower bound above the upper bound,
		/// throw.
		/// </summary>
		private void Initialize(GraphAlgorithms.Graph2 graph, GraphAlgorithms.ITypedAccessor lowerCapacities, GraphAlgorithms.ITypedAccessor upperCapacities, GraphAlgorithms.ITypedAccessor costs, GraphAlgorithms.ITypedAccessor supplies)
		{
			this.graph = graph;
			this.edgeCount = this.graph.EdgeCount;
			this.nodeCount = this.graph.NodeCount;
			this.lowerCapacity = new int[this.edgeCount];
			this.upperCapacity = new int[this.edgeCount];
			this.cost = new int[this.edgeCount];
			this.supply = new int[this.nodeCount];
			this.distance = new int[this.nodeCount];
			if (this.createDefaultQueue)
			{
				this.queue = new Algorithms.NodePriorityQueue(this.graph);
			}
			int supplySum = 0;
			// One more than the sum of positive supplies. For example, supplies 3, 5 and -8 give
			// 9, more than any feasible flow can put on one edge, so it replaces an int.MaxValue
			// upper bound.
			this.infiniteCapacity = 1;
			GraphAlgorithms.INodeCursor nodeCursor = this.graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = nodeCursor.Node;
				int nodeIndex = node.Index;
				this.supply[nodeIndex] = supplies.GetIntValue(node);
				supplySum += this.supply[nodeIndex];
				if (this.supply[nodeIndex] > 0)
				{
					this.infiniteCapacity += this.supply[nodeIndex];
				}
				nodeCursor.Advance();
			}
			// Unbalanced supplies only produce a warning. Solving continues, and a mismatch then
			// shows up as flow on the artificial edges.
			if (supplySum != 0)
			{
				Console.Error.WriteLine("Warning: supply constraint broken!");
			}
			GraphAlgorithms.IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				int edgeIndex = edge.Index;
				this.cost[edgeIndex] = costs.GetIntValue(edge);
				if (lowerCapacities != null)
				{
					this.lowerCapacity[edgeIndex] = lowerCapacities.GetIntValue(edge);
				}
				this.upperCapacity[edgeIndex] = upperCapacities.GetIntValue(edge);
				if (this.lowerCapacity[edgeIndex] < 0 || this.upperCapacity[edgeIndex] < 0)
				{
					throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("found negative capacity");
				}
				if (this.lowerCapacity[edgeIndex] > this.upperCapacity[edgeIndex])
				{
					throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("found lCap > uCap");
				}
				if (this.upperCapacity[edgeIndex] == int.MaxValue)
				{
					this.upperCapacity[edgeIndex] = this.infiniteCapacity;
					if (this.lowerCapacity[edgeIndex] == int.MaxValue)
					{
						throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("found infinite lCap");
					}
				}
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// Dijkstra search from start over arcs that have at least delta room. Forward arcs use
		/// residual at the reduced cost, and backward arcs use flow at the negated reduced cost. It
		/// returns the first node removed from the queue whose excess is -delta or less, or null
		/// when none can be reached.
		/// </summary>
		private GraphAlgorithms.Vertex FindShortestPath(GraphAlgorithms.Vertex start, int delta, int[] edgeCost, int[] residual, int[] flowValues, int[] excess, GraphAlgorithms.Edge[] predecessor)
		{
			this.queue.Clear();
			for (int i = 0; i < this.nodeCount; i++)
			{
				this.distance[i] = int.MaxValue;
			}
			this.distance[start.Index] = 0;
			this.queue.Add(start, 0);
			GraphAlgorithms.Vertex sink = null;
			// Records every node taken from the queue, because only these nodes get their
			// potential changed afterwards.
			ObjectList visitedNodes = new ObjectList(200);
			while (!this.queue.Empty)
			{
				this.statistics.extractMinCount++;
				GraphAlgorithms.Vertex current = this.queue.RemoveMin();
				int currentIndex = current.Index;
				visitedNodes.Add(current);
				// The search stops as soon as a node with enough deficit is settled. Nodes that
				// were never taken from the queue keep their old potentials.
				if (excess[currentIndex] <= -delta)
				{
					sink = current;
					break;
				}
				// Adding the potential back here and subtracting the neighbour's potential below
				// makes each candidate distance use the reduced cost of the arc.
				int baseDistance = this.distance[currentIndex] + this.potential[currentIndex];
				GraphAlgorithms.Edge edge = current.FirstOutEdge;
				while (edge != null)
				{
					int outIndex = edge.Index;
					if (residual[outIndex] >= delta)
					{
						GraphAlgorithms.Vertex target = edge.Target;
						int targetIndex = target.Index;
						int targetDistance = baseDistance - this.potential[targetIndex] + edgeCost[outIndex];
						if (targetDistance < this.distance[targetIndex])
						{
							// An int.MaxValue distance means the node has never been queued, so it
							// is added. Otherwise the queue already holds it and its key is
							// lowered.
							if (this.distance[targetIndex] == int.MaxValue)
							{
								this.queue.Add(target, targetDistance);
							}
							else
							{
								this.queue.Update(target, targetDistance);
							}
							this.distance[targetIndex] = targetDistance;
							predecessor[targetIndex] = edge;
						}
					}
					edge = edge.NextOutEdge;
				}
				edge = current.FirstInEdge;
				while (edge != null)
				{
					int inIndex = edge.Index;
					if (flowValues[inIndex] >= delta)
					{
						GraphAlgorithms.Vertex source = edge.Source;
						int sourceIndex = source.Index;
						// Following an edge backward cancels its flow, so the edge cost is
						// subtracted.
						int sourceDistance = baseDistance - this.potential[sourceIndex] - edgeCost[inIndex];
						if (sourceDistance < this.distance[sourceIndex])
						{
							if (this.distance[sourceIndex] == int.MaxValue)
							{
								this.queue.Add(source, sourceDistance);
							}
							else
							{
								this.queue.Update(source, sourceDistance);
							}
							this.distance[sourceIndex] = sourceDistance;
							predecessor[sourceIndex] = edge;
						}
					}
					edge = edge.NextInEdge;
				}
			}
			if (sink != null)
			{
				int sinkDistance = this.distance[sink.Index];
				for (int j = 0; j < visitedNodes.Count; j++)
				{
					int visitedIndex = ((GraphAlgorithms.Vertex)visitedNodes.GetAt(j)).Index;
					// Each settled node's potential changes by its distance minus the sink's
					// distance. For example, a node at distance 2 with the sink at 5 changes by
					// -3.
					this.potential[visitedIndex] += this.distance[visitedIndex] - sinkDistance;
				}
			}
			return sink;
		}

		/// <summary>
		/// Bellman-Ford over the residual graph of the final flow, starting from one node. Forward
		/// arcs exist while flow is below the upper capacity and cost cost; backward arcs exist
		/// while flow is positive and cost minus cost. Every node it reaches is marked in visited.
		/// It returns false when one further pass can still shorten a distance.
		/// </summary>
		private bool CheckNoNegativeCycle(int startIndex, int[] visited)
		{
			int k = 0;
			while (k < this.nodeCount)
			{
				this.distance[k] = int.MaxValue;
				k++;
			}
			this.distance[startIndex] = 0;
			visited[startIndex] = 1;
			// nodeCount - 1 rounds are enough for every shortest simple path to settle when no
			// negative cycle can be reached.
			for (int i = 0; i <= this.graph.NodeCount - 1; i++)
			{
				GraphAlgorithms.IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					GraphAlgorithms.Edge edge = edgeCursor.Edge;
					int edgeIndex = edge.Index;
					int sourceIndex = edge.Source.Index;
					int targetIndex = edge.Target.Index;
					if (this.flow[edgeIndex] < this.upperCapacity[edgeIndex] && this.distance[sourceIndex] != int.MaxValue)
					{
						int forwardDistance = this.distance[sourceIndex] + this.cost[edgeIndex];
						if (this.distance[targetIndex] > forwardDistance)
						{
							this.distance[targetIndex] = forwardDistance;
							visited[targetIndex] = 1;
						}
					}
					if (this.flow[edgeIndex] > 0 && this.distance[targetIndex] != int.MaxValue)
					{
						int backwardDistance = this.distance[targetIndex] - this.cost[edgeIndex];
						if (this.distance[sourceIndex] > backwardDistance)
						{
							this.distance[sourceIndex] = backwardDistance;
							visited[sourceIndex] = 1;
						}
					}
					edgeCursor.Advance();
				}
			}
			// Any arc that can still shorten a reached node's distance after those rounds lies on,
			// or is reachable from, a negative cycle.
			GraphAlgorithms.IEdgeCursor checkCursor = this.graph.GetEdgeCursor();
			while (checkCursor.IsValid)
			{
				GraphAlgorithms.Edge edge = checkCursor.Edge;
				int edgeIndex = edge.Index;
				int sourceIndex = edge.Source.Index;
				int targetIndex = edge.Target.Index;
				if (this.distance[sourceIndex] != int.MaxValue && this.flow[edgeIndex] < this.upperCapacity[edgeIndex] && this.distance[targetIndex] > this.distance[sourceIndex] + this.cost[edgeIndex])
				{
					return false;
				}
				if (this.distance[targetIndex] != int.MaxValue && this.flow[edgeIndex] > 0 && this.distance[sourceIndex] > this.distance[targetIndex] - this.cost[edgeIndex])
				{
					return false;
				}
				checkCursor.Advance();
			}
			return true;
		}

		private GraphAlgorithms.Graph2 graph;

		private int[] lowerCapacity;

		private int[] upperCapacity;

		private int[] cost;

		private int[] supply;

		private int[] distance;

		private int[] potential;

		private int[] flow;

		private int edgeCount;

		private int nodeCount;

		private int infiniteCapacity;

		private MinCostFlowSolver.Statistics statistics;

		private bool checkCycles;

		private Algorithms.IIntPriorityQueue queue;

		private bool createDefaultQueue;

		/// <summary>
		/// Counts scaling phases, augmentations and queue extractions for one Solve, along with the
		/// elapsed time that GetStatistics reports.
		/// </summary>
		private class Statistics
		{
			public Statistics(MinCostFlowSolver owner)
			{
				this.owner = owner;
				this.timer = new PausableTimer();
			}

			/// <summary>
			/// Clears the counters so that each Solve reports only its own work.
			/// </summary>
			public virtual void Start()
			{
				this.scalingCount = 0;
				this.augmentationCount = 0;
				this.extractMinCount = 0;
				this.elapsedTime = "0";
				this.timer.Start();
				this.timer.Reset();
			}

			/// <summary>
			/// Stores the timer's text at the end of a successful Solve. If Solve throws, the time
			/// stays "0".
			/// </summary>
			public virtual void Stop()
			{
				this.elapsedTime = this.timer.ToString();
			}

			public override string ToString()
			{
				return string.Concat(new object[]
				{
					"\nMinCostFlow-Statistics:\n   Time: ",
					this.elapsedTime,
					"\n   Scalings: ",
					this.scalingCount,
					"\n   Augmentations : ",
					this.augmentationCount,
					"\n   ExtractMins: ",
					this.extractMinCount
				});
			}

			private string elapsedTime;

			private PausableTimer timer;

			internal int scalingCount;

			internal int augmentationCount;

			internal int extractMinCount;

			private readonly MinCostFlowSolver owner;
		}
	}
}

namespace GraphLayout
{
	/// <summary>
	/// Keeps one value per graph element in slot index of that element's Data array. When the array
	/// is too short, the slot pool grows it and the call is retried. Every element passed in must
	/// be a GraphAlgorithms.Link.
	/// </summary>
	internal sealed class IndexedDataMap : GraphAlgorithms.IMutableStore
	{
		/// <summary>
		/// A short array, or an IndexOutOfRangeException, makes the pool resize the element's array
		/// up to its next index. The call then repeats recursively until the slot exists.
		/// </summary>
		public void SetObject(object element, object value)
		{
			try
			{
				if (((GraphAlgorithms.Link)element).Data.Length > this.index)
				{
					((GraphAlgorithms.Link)element).Data[this.index] = value;
					return;
				}
				GraphAlgorithms.Link link = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link, link.Data.Length, this.arrayManager.NextIndex);
				this.SetObject(element, value);
			}
			catch (IndexOutOfRangeException)
			{
				GraphAlgorithms.Link link2 = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link2, link2.Data.Length, this.arrayManager.NextIndex);
				this.SetObject(element, value);
			}
		}

		/// <summary>
		/// A missing slot or a null value reads as null. Unlike the other getters, the catch path
		/// resizes the array and returns null without retrying.
		/// </summary>
		public object GetValue(object element)
		{
			object result;
			try
			{
				if (((GraphAlgorithms.Link)element).Data.Length <= this.index)
				{
					result = null;
				}
				else
				{
					result = ((GraphAlgorithms.Link)element).Data[this.index];
				}
			}
			catch (IndexOutOfRangeException)
			{
				GraphAlgorithms.Link link = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link, link.Data.Length, this.arrayManager.NextIndex);
				result = null;
			}
			return result;
		}

		public void SetBool(object element, bool value)
		{
			try
			{
				if (((GraphAlgorithms.Link)element).Data.Length > this.index)
				{
					((GraphAlgorithms.Link)element).Data[this.index] = value;
					return;
				}
				GraphAlgorithms.Link link = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link, link.Data.Length, this.arrayManager.NextIndex);
				this.SetBool(element, value);
			}
			catch (IndexOutOfRangeException)
			{
				GraphAlgorithms.Link link2 = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link2, link2.Data.Length, this.arrayManager.NextIndex);
				this.SetBool(element, value);
			}
		}

		/// <summary>
		/// A missing slot or a null value reads as false. A stored value is converted through a
		/// nullable bool.
		/// </summary>
		public bool GetBoolValue(object element)
		{
			bool result;
			try
			{
				if (((GraphAlgorithms.Link)element).Data.Length <= this.index)
				{
					result = false;
				}
				else
				{
					object stored = ((GraphAlgorithms.Link)element).Data[this.index];
					if (stored == null)
					{
						result = false;
					}
					else
					{
						result = UtilityHelpers.ConvertToBoolean((bool?)stored);
					}
				}
			}
			catch (IndexOutOfRangeException)
			{
				GraphAlgorithms.Link link = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link, link.Data.Length, this.arrayManager.NextIndex);
				result = this.GetBoolValue(element);
			}
			return result;
		}

		/// <summary>
		/// Small ints are stored as shared boxed values from the two caches instead of new boxes.
		/// For example, 5 uses nonNegativeCache[5] when that cache has more than 5 entries, and -3
		/// uses negativeCache[3] when that cache has more than 3 entries. Anything outside the
		/// caches is boxed directly.
		/// </summary>
		public void SetInt(object element, int value)
		{
			try
			{
				if (((GraphAlgorithms.Link)element).Data.Length > this.index)
				{
					if (value >= 0)
					{
						if (value < IndexedDataMap.nonNegativeCache.Length)
						{
							((GraphAlgorithms.Link)element).Data[this.index] = IndexedDataMap.nonNegativeCache[value];
						}
						else
						{
							((GraphAlgorithms.Link)element).Data[this.index] = value;
						}
					}
					else if (value > -IndexedDataMap.negativeCache.Length)
					{
						((GraphAlgorithms.Link)element).Data[this.index] = IndexedDataMap.negativeCache[-value];
					}
					else
					{
						((GraphAlgorithms.Link)element).Data[this.index] = value;
					}
				}
				else
				{
					GraphAlgorithms.Link link = (GraphAlgorithms.Link)element;
					this.arrayManager.ResizeDataArray(link, link.Data.Length, this.arrayManager.NextIndex);
					this.SetInt(element, value);
				}
			}
			catch (IndexOutOfRangeException)
			{
				GraphAlgorithms.Link link2 = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link2, link2.Data.Length, this.arrayManager.NextIndex);
				this.SetInt(element, value);
			}
		}

		/// <summary>
		/// A missing slot or a null value reads as 0. Otherwise the stored value is converted to an
		/// int.
		/// </summary>
		public int GetIntValue(object element)
		{
			int result;
			try
			{
				if (((GraphAlgorithms.Link)element).Data.Length <= this.index)
				{
					result = 0;
				}
				else
				{
					object stored = ((GraphAlgorithms.Link)element).Data[this.index];
					if (stored == null)
					{
						result = 0;
					}
					else
					{
						result = UtilityHelpers.ConvertToInt32((IConvertible)stored);
					}
				}
			}
			catch (IndexOutOfRangeException)
			{
				GraphAlgorithms.Link link = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link, link.Data.Length, this.arrayManager.NextIndex);
				result = this.GetIntValue(element);
			}
			return result;
		}

		public void SetDouble(object element, double value)
		{
			try
			{
				if (((GraphAlgorithms.Link)element).Data.Length > this.index)
				{
					((GraphAlgorithms.Link)element).Data[this.index] = value;
				}
				else
				{
					GraphAlgorithms.Link link = (GraphAlgorithms.Link)element;
					this.arrayManager.ResizeDataArray(link, link.Data.Length, this.arrayManager.NextIndex);
					this.SetDouble(element, value);
				}
			}
			catch (IndexOutOfRangeException)
			{
				GraphAlgorithms.Link link2 = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link2, link2.Data.Length, this.arrayManager.NextIndex);
				this.SetDouble(element, value);
			}
		}

		/// <summary>
		/// A missing slot or a null value reads as 0.0.
		/// </summary>
		public double GetDoubleValue(object element)
		{
			double result;
			try
			{
				if (((GraphAlgorithms.Link)element).Data.Length <= this.index)
				{
					result = 0.0;
				}
				else
				{
					object stored = ((GraphAlgorithms.Link)element).Data[this.index];
					if (stored == null)
					{
						result = 0.0;
					}
					else
					{
						result = UtilityHelpers.ConvertToDouble((IConvertible)stored);
					}
				}
			}
			catch (IndexOutOfRangeException)
			{
				GraphAlgorithms.Link link = (GraphAlgorithms.Link)element;
				this.arrayManager.ResizeDataArray(link, link.Data.Length, this.arrayManager.NextIndex);
				result = this.GetDoubleValue(element);
			}
			return result;
		}

		internal IndexedDataMap(int index, string name, NodeIndexPool arrayManager)
		{
			this.index = index;
			this.name = name;
			this.arrayManager = arrayManager;
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				base.GetType(),
				" : ",
				this.name,
				" : ",
				this.index
			});
		}

		/// <summary>
		/// Both caches come from SlotAccessor, so the boxed values are shared with it.
		/// </summary>
		static IndexedDataMap()
		{
			IndexedDataMap.nonNegativeCache = SlotAccessor.SmallValues;
			IndexedDataMap.negativeCache = SlotAccessor.NegativeValues;
		}

		public bool IsModified()
		{
			return this.modified;
		}

		/// <summary>
		/// The flag only changes through this call, and nothing here resets it.
		/// </summary>
		public void MarkModified()
		{
			this.modified = true;
		}

		internal int index;

		internal string name;

		internal bool modified;

		internal NodeIndexPool arrayManager;

		internal static readonly int?[] nonNegativeCache;

		internal static readonly int?[] negativeCache;
	}
}

namespace GraphLayout
{
	/// <summary>
	/// Partitions a graph's nodes into disjoint sets. elements is indexed by node Index, and each
	/// set reports one of its nodes as its representative.
	/// </summary>
	internal class ComponentPartition
	{
		public virtual void Union(GraphAlgorithms.Vertex first, GraphAlgorithms.Vertex second)
		{
			this.unionFind.UnionSets(this.GetElement(first), this.GetElement(second));
		}

		public virtual GraphAlgorithms.Vertex FindRepresentative(GraphAlgorithms.Vertex node)
		{
			return this.GetNode(this.unionFind.FindRoot(this.GetElement(node)));
		}

		public virtual bool InSameSet(GraphAlgorithms.Vertex first, GraphAlgorithms.Vertex second)
		{
			return this.FindRepresentative(first) == this.FindRepresentative(second);
		}

		/// <summary>
		/// Gives each node that exists at construction time a singleton set. The array is sized by
		/// NodeTally, so the node indices must stay below it.
		/// </summary>
		public ComponentPartition(GraphAlgorithms.Graph2 graph)
		{
			this.elements = new DisjointSets.SetElement[graph.NodeTally];
			this.unionFind = new DisjointSets();
			GraphAlgorithms.INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				this.elements[cursor.Node.Index] = this.unionFind.MakeSet(cursor.Node);
				cursor.Advance();
			}
		}

		private DisjointSets.SetElement GetElement(GraphAlgorithms.Vertex node)
		{
			return this.elements[node.Index];
		}

		/// <summary>
		/// Turns a set element back into its node. A null element gives null.
		/// </summary>
		private GraphAlgorithms.Vertex GetNode(DisjointSets.SetElement element)
		{
			GraphAlgorithms.Vertex result;
			if (element != null)
			{
				result = (GraphAlgorithms.Vertex)this.unionFind.GetPayload(element);
			}
			else
			{
				result = null;
			}
			return result;
		}

		internal DisjointSets.SetElement[] elements;

		internal DisjointSets unionFind;
	}
}

namespace GraphLayout
{
	/// <summary>
	/// Union-find over SetElement objects, with path compression in FindRoot. UnionSets links roots
	/// by their rank value, and that value grows by the other root's rank on every link.
	/// </summary>
	internal class DisjointSets
	{
		public virtual DisjointSets.SetElement MakeSet(object payload)
		{
			return new DisjointSets.SetElement(payload);
		}

		/// <summary>
		/// Finds the root first, then makes each element on the path point straight to it. For
		/// example, a chain a to b to c to root leaves a, b and c all pointing at the root.
		/// </summary>
		public virtual DisjointSets.SetElement FindRoot(DisjointSets.SetElement element)
		{
			DisjointSets.SetElement result;
			if (element.parent == null)
			{
				result = element;
			}
			else
			{
				DisjointSets.SetElement root = element;
				while (root.parent != null)
				{
					root = root.parent;
				}
				DisjointSets.SetElement next = element.parent;
				while (root != next)
				{
					element.parent = root;
					element = next;
					next = element.parent;
				}
				result = root;
			}
			return result;
		}

		public virtual bool AreInSameSet(DisjointSets.SetElement first, DisjointSets.SetElement second)
		{
			return this.FindRoot(first) == this.FindRoot(second);
		}

		/// <summary>
		/// The root with the larger rank becomes the parent, and on a tie the second root wins. The
		/// parent's rank becomes the sum of both ranks, so two singletons give a root with rank 2.
		/// </summary>
		public virtual void UnionSets(DisjointSets.SetElement first, DisjointSets.SetElement second)
		{
			first = this.FindRoot(first);
			second = this.FindRoot(second);
			if (first != second)
			{
				if (first.rank > second.rank)
				{
					second.parent = first;
					first.rank += second.rank;
				}
				else
				{
					first.parent = second;
					second.rank += first.rank;
				}
			}
		}

		/// <summary>
		/// Clears the element's parent link and sets the old parent's rank back to 1. Elements that
		/// point at this element keep doing so.
		/// </summary>
		internal virtual void Detach(DisjointSets.SetElement element)
		{
			DisjointSets.SetElement parentElement = element.parent;
			if (parentElement != null)
			{
				parentElement.rank = 1;
				element.parent = null;
			}
		}

		/// <summary>
		/// Detaches every SetElement in the collection. An item of any other type fails the cast.
		/// </summary>
		public virtual void AddAll(Collections.IObjectCollection collection)
		{
			Collections.IObjectIterator iterator = collection.GetIterator();
			while (iterator.HasNext)
			{
				DisjointSets.SetElement element = (DisjointSets.SetElement)iterator.Next();
				this.Detach(element);
			}
		}

		public virtual object GetPayload(DisjointSets.SetElement element)
		{
			return element.payload;
		}

		internal class SetElement
		{
			internal SetElement(object payload)
			{
				this.rank = 1;
				this.parent = null;
				this.payload = payload;
			}

			internal DisjointSets.SetElement parent;

			internal int rank;

			internal object payload;
		}
	}
}

namespace GraphLayout
{
	/// <summary>
	/// Holds a group of nodes and edges plus an optional root node, so the group can be taken out
	/// of a graph and put back together.
	/// </summary>
	internal class GraphPatch
	{
		internal virtual void SetRoot(GraphAlgorithms.Vertex node)
		{
			this.root = node;
		}

		internal virtual GraphAlgorithms.Vertex GetRoot()
		{
			return this.root;
		}

		internal virtual void AddNode(GraphAlgorithms.Vertex node)
		{
			this.nodes.Add(node);
		}

		internal virtual void AddEdge(GraphAlgorithms.Edge edge)
		{
			this.edges.Add(edge);
		}

		/// <summary>
		/// Despite its name, this silently removes the group from the graph. Edges go before nodes,
		/// so no node leaves while one of its edges is still in the graph.
		/// </summary>
		internal virtual void AddToGraph(GraphAlgorithms.Graph2 graph)
		{
			GraphAlgorithms.IEdgeCursor edgeCursor = this.edges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				graph.RemoveEdgeSilently(edgeCursor.Edge);
				edgeCursor.Advance();
			}
			GraphAlgorithms.INodeCursor nodeCursor = this.nodes.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				graph.RemoveNodeSilently(nodeCursor.Node);
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Despite its name, this silently adds the group back. Nodes come first, so every edge's
		/// endpoints are present when the edge is inserted.
		/// </summary>
		internal virtual void RemoveFromGraph(GraphAlgorithms.Graph2 graph)
		{
			GraphAlgorithms.INodeCursor nodeCursor = this.nodes.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				graph.AddNodeSilently(nodeCursor.Node);
				nodeCursor.Advance();
			}
			GraphAlgorithms.IEdgeCursor edgeCursor = this.edges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				graph.AddEdgeSilently(edgeCursor.Edge);
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// True exactly when the group holds one more edge than it has nodes.
		/// </summary>
		internal virtual bool IsTree()
		{
			return this.nodes.Count + 1 == this.edges.Count;
		}

		/// <summary>
		/// Marks this patch as the owner of each of its edges that has at least one endpoint
		/// flagged true in nodeFlags.
		/// </summary>
		internal virtual void ReportIncidentEdges(GraphAlgorithms.IMutableStore nodeFlags, GraphAlgorithms.IMutablePropertyStore edgeOwners)
		{
			GraphAlgorithms.IEdgeCursor cursor = this.edges.GetCursor2();
			while (cursor.IsValid)
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				if (nodeFlags.GetBoolValue(edge.Source) || nodeFlags.GetBoolValue(edge.Target))
				{
					edgeOwners.SetObject(edge, this);
				}
				cursor.Advance();
			}
		}

		internal GraphPatch()
		{
			this.nodes = new GraphAlgorithms.NodeList();
			this.edges = new GraphAlgorithms.EdgeList2();
		}

		internal virtual GraphAlgorithms.IEdgeCursor GetEdges()
		{
			return this.edges.GetCursor2();
		}

		internal GraphAlgorithms.NodeList nodes;

		internal GraphAlgorithms.EdgeList2 edges;

		internal GraphAlgorithms.Vertex root;
	}
}
