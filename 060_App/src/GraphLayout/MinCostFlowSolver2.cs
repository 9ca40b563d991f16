/*
 * Computes a minimum-cost flow of a required amount from a source to a sink by successive shortest
 * paths. ComputeCost loads capacities from path bundles and costs from a property map. It then
 * repeatedly calls FindShortestPath, a Dijkstra search over reduced costs adjusted by node
 * potentials, and pushes the bottleneck amount along the path found. After each augmentation
 * MarkSaturatedEdges inspects interval groups of paired edges and may raise some edge costs to
 * 10000, which steers later paths. Every working array is a field reset by each ComputeCost call,
 * and the final flows go to the flow map while the summed cost is returned.
 */
using System;
using System.Runtime.CompilerServices;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace GraphLayout
{
	internal class MinCostFlowSolver2 : IPathCost
	{
		/// <summary>
		/// Collects counters and elapsed time for one ComputeCost run. ComputeCost calls Start
		/// before the first augmentation and Stop after the totals, and ToString reports the
		/// captured time and counters.
		/// </summary>
		private class Statistics2
		{
			private string elapsedTime;

			private PausableTimer timer;

			internal int augmentations;

			internal int extractMins;

			private readonly MinCostFlowSolver2 owner;

			public Statistics2(MinCostFlowSolver2 solver)
			{
				owner = solver;
				timer = new PausableTimer();
			}

			public virtual void Start()
			{
				augmentations = 0;
				extractMins = 0;
				elapsedTime = "0";
				timer.Start();
				timer.Reset();
			}

			public virtual void Stop()
			{
				elapsedTime = timer.ToString();
			}

			public override string ToString()
			{
				return "\nMinCostFlow-Statistics:\n   Time: " + elapsedTime + "\n   Augmentations : " + augmentations + "\n   ExtractMins: " + extractMins;
			}
		}

		private Graph2 graph;

		/// <summary>
		/// Per-edge arrays are indexed by Edge.Index and per-node arrays by Vertex.Index.
		/// ComputeCost sizes them from the graph.
		/// </summary>
		private int[] capacities;

		private int[] costs;

		private int[] distances;

		/// <summary>
		/// Potentials persist across augmentations within one ComputeCost call and are added to
		/// edge costs to form the reduced distances used by FindShortestPath.
		/// </summary>
		private int[] potentials;

		private int[] flows;

		/// <summary>
		/// Owning bundle of each edge. FindShortestPath and GetPartnerEdge read this entry without
		/// a null check, so each edge is expected to belong to a bundle.
		/// </summary>
		private PathBundle[] edgeBundles;

		private int edgeCount;

		private int nodeCount;

		private Statistics2 statistics;

		private IIntPriorityQueue queue;

		private IMutableStore nodeNames;

		private ObjectList visitedNodes;

		private ObjectList intervalGroups;

		/// <summary>
		/// Next and previous edge of each edge in the cyclic order walked by MarkSaturatedEdges,
		/// copied from the forward and backward maps.
		/// </summary>
		private Edge[] forwardLinks;

		private Edge[] backwardLinks;

		/// <summary>
		/// Start and end edges of up to four runs on each of two sides. Every MarkSaturatedEdges
		/// call reuses these arrays.
		/// </summary>
		private Edge[][] intervalStarts;

		private Edge[][] intervalEnds;

		public MinCostFlowSolver2()
		{
			statistics = new Statistics2(this);
		}

		[SpecialName]
		public virtual string Statistics()
		{
			return statistics.ToString();
		}

		[SpecialName]
		public virtual void NodeNames(IMutableStore names)
		{
			nodeNames = names;
		}

		public virtual int ComputeCost(Graph2 flowGraph, Vertex source, Vertex sink, IMutablePropertyStore costMap, IMutablePropertyStore flowMap, int requiredFlow, ObjectList bundles, ObjectList groups, IMutablePropertyStore backwardMap, IMutablePropertyStore forwardMap)
		{
			edgeCount = flowGraph.EdgeCount;
			nodeCount = flowGraph.NodeCount;
			graph = flowGraph;
			capacities = new int[edgeCount];
			costs = new int[edgeCount];
			distances = new int[nodeCount];
			edgeBundles = new PathBundle[edgeCount];
			potentials = new int[nodeCount];
			flows = new int[edgeCount];
			object[] predecessors = new object[nodeCount];
			int[] residuals = new int[edgeCount];
			forwardLinks = new Edge[edgeCount];
			backwardLinks = new Edge[edgeCount];
			intervalStarts = new Edge[2][]
			{
				new Edge[4],
				new Edge[4]
			};
			intervalEnds = new Edge[2][]
			{
				new Edge[4],
				new Edge[4]
			};
			intervalGroups = groups;
			visitedNodes = new ObjectList(flowGraph.NodeCount);
			statistics.Start();
			queue = new Algorithms.IntPriorityQueue(flowGraph);
			// Each edge's capacity is its bundle's Index value, shared by all edges of that
			// bundle. A negative value aborts the computation.
			for (int i = 0; i < bundles.Count; i++)
			{
				PathBundle bundle = (PathBundle)bundles.GetElementAt(i);
				IEdgeCursor bundleEdges = bundle.Enumerate();
				while (bundleEdges.IsValid)
				{
					Edge edge = bundleEdges.Edge;
					int index = edge.Index;
					edgeBundles[index] = bundle;
					capacities[index] = bundle.get_Index();
					if (capacities[index] < 0)
					{
						throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("found negative capacity");
					}
					bundleEdges.Advance();
				}
			}
			int remaining = requiredFlow;
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				int index = edge.Index;
				costs[index] = costMap.GetIntValue(edge);
				// Residual capacity starts at full capacity because every flow starts at zero.
				residuals[index] = capacities[index];
				forwardLinks[edge.Index] = (Edge)forwardMap.GetValue(edge);
				backwardLinks[edge.Index] = (Edge)backwardMap.GetValue(edge);
				edges.Advance();
			}
			// A requiredFlow of zero or less skips this loop, so all flows stay 0 and the returned
			// cost is 0.
			while (remaining >= 1)
			{
				statistics.augmentations++;
				FindShortestPath(source, sink, costs, residuals, flows, predecessors);
				// Walks predecessor edges back from the sink to find the bottleneck. An edge
				// entered at its target is a forward step limited by its residual capacity, and
				// one entered at its source is a backward step limited by its current flow. For
				// example, remaining 5, a forward residual of 3 and a backward flow of 2 give an
				// amount of 2. If no edge ever relaxed the sink, its predecessor is null and the
				// exception below is thrown.
				int amount = remaining;
				Vertex node = sink;
				while (node != source)
				{
					Edge edge = predecessors[node.Index] as Edge;
					if (edge == null)
					{
						throw new Exception("Unknown predecesor type !");
					}
					int index = edge.Index;
					int available;
					if (node == edge.Target)
					{
						available = residuals[index];
						node = edge.Source;
					}
					else
					{
						available = flows[index];
						node = edge.Target;
					}
					if (available < amount)
					{
						amount = available;
					}
				}
				node = sink;
				// Second walk applies the bottleneck. Forward steps raise the edge's flow and its
				// bundle's Weight and lower its residual capacity, while backward steps lower the
				// flow and restore residual capacity.
				while (node != source)
				{
					int nodeIndex = node.Index;
					if (predecessors[nodeIndex] is Edge)
					{
						Edge edge = (Edge)predecessors[nodeIndex];
						int index = edge.Index;
						if (node == edge.Target)
						{
							flows[index] += amount;
							edgeBundles[index].Weight += amount;
							residuals[index] -= amount;
							node = edge.Source;
						}
						else
						{
							flows[index] -= amount;
							residuals[index] += amount;
							node = edge.Target;
						}
					}
				}
				remaining -= amount;
				// Penalties are refreshed after every augmentation so the next shortest-path
				// search sees them.
				MarkSaturatedEdges();
			}
			// The total uses the costs array as it stands now, including any 10000 penalties set
			// during augmentation.
			int totalCost = 0;
			IEdgeCursor resultEdges = graph.GetEdgeCursor();
			while (resultEdges.IsValid)
			{
				Edge edge = resultEdges.Edge;
				int index = edge.Index;
				totalCost += flows[index] * costs[index];
				flowMap.SetInt(edge, flows[index]);
				resultEdges.Advance();
			}
			statistics.Stop();
			return totalCost;
		}

		private void FindShortestPath(Vertex source, Vertex sink, int[] edgeCosts, int[] residuals, int[] edgeFlows, object[] predecessors)
		{
			queue.Clear();
			// int.MaxValue also serves as the "not yet queued" marker, which decides between Add
			// and Update below.
			for (int i = 0; i < nodeCount; i++)
			{
				distances[i] = int.MaxValue;
				predecessors[i] = null;
			}
			visitedNodes.Clear();
			distances[source.Index] = 0;
			queue.Add(source, 0);
			while (!queue.Empty)
			{
				statistics.extractMins++;
				Vertex node = queue.RemoveMin();
				int nodeIndex = node.Index;
				visitedNodes.Add(node);
				// The search stops as soon as the sink is settled. Nodes still in the queue are
				// not in visitedNodes, so their potentials are left unchanged.
				if (sink == node)
				{
					break;
				}
				// Adding this node's potential and subtracting the neighbour's gives d(u) + p(u) -
				// p(v) + c. For example, d=4, p(u)=-2, p(v)=-5 and c=3 give 10.
				int reducedDistance = distances[nodeIndex] + potentials[nodeIndex];
				Edge edge = node.FirstOutEdge;
				while (edge != null)
				{
					int edgeIndex = edge.Index;
					// A forward step needs residual capacity, and its bundle's accumulated Weight
					// must differ from the bundle's Index, which ComputeCost used as the capacity.
					if (residuals[edgeIndex] >= 1 && edgeBundles[edgeIndex].Weight != edgeBundles[edgeIndex].Index)
					{
						Vertex target = edge.Target;
						int targetIndex = target.Index;
						int distance = reducedDistance - potentials[targetIndex] + edgeCosts[edgeIndex];
						if (distance < distances[targetIndex])
						{
							if (distances[targetIndex] == int.MaxValue)
							{
								// A negative reduced distance is logged and the node is not
								// queued, though its distance and predecessor are still recorded
								// below.
								if (distance < 0)
								{
									Logger.ErrorLine(string.Concat("insert: Out edges smaller 0: ", nodeNames.GetValue(node), " -> ", nodeNames.GetValue(target), " : ", distance));
								}
								else
								{
									queue.Add(target, distance);
								}
							}
							else if (distance < 0)
							{
								Logger.ErrorLine(string.Concat("decrease: Out edges smaller 0: ", nodeNames.GetValue(node), " -> ", nodeNames.GetValue(target), " : ", distance));
							}
							else
							{
								queue.Update(target, distance);
							}
							distances[targetIndex] = distance;
							predecessors[targetIndex] = edge;
						}
					}
					edge = edge.NextOutEdge;
				}
				edge = node.FirstInEdge;
				while (edge != null)
				{
					int edgeIndex = edge.Index;
					// A backward step needs flow on the edge and is allowed only for bundles
					// enumerating at most one edge. Its cost enters negated.
					if (edgeFlows[edgeIndex] >= 1 && edgeBundles[edgeIndex].Enumerate().Size <= 1)
					{
						Vertex origin = edge.Source;
						int originIndex = origin.Index;
						int distance = reducedDistance - potentials[originIndex] - edgeCosts[edgeIndex];
						// Unlike the forward case, a negative distance here is logged and the node
						// is still queued.
						if (distance < 0)
						{
							Logger.ErrorLine("In edges smaller 0: " + distance);
						}
						if (distance < distances[originIndex])
						{
							if (distances[originIndex] == int.MaxValue)
							{
								queue.Add(origin, distance);
							}
							else
							{
								queue.Update(origin, distance);
							}
							distances[originIndex] = distance;
							predecessors[originIndex] = edge;
						}
					}
					edge = edge.NextInEdge;
				}
			}
			// A sink distance of 0 leaves every potential unchanged.
			int sinkDistance = distances[sink.Index];
			if (sinkDistance == 0)
			{
				return;
			}
			// Each settled node's potential shifts by its distance minus the sink's distance. For
			// example, distance 3 with sink distance 7 lowers it by 4, and the sink's own
			// potential stays the same.
			for (int i = 0; i < visitedNodes.Count; i++)
			{
				int index = ((Vertex)visitedNodes.GetElementAt(i)).Index;
				potentials[index] += distances[index] - sinkDistance;
			}
		}

		public virtual void MarkSaturatedEdges()
		{
			// Each group lists bundles whose edges are chained cyclically through forwardLinks and
			// backwardLinks. The walk starts at the first edge of the group's first bundle.
			for (int groupIndex = 0; groupIndex < intervalGroups.Count; groupIndex++)
			{
				ObjectList group = (ObjectList)intervalGroups.GetElementAt(groupIndex);
				if (group.Count == 0)
				{
					continue;
				}
				PathBundle bundle = (PathBundle)group.GetElementAt(0);
				Edge edge = bundle.Enumerate().Edge;
				Edge start = null;
				Edge lastFlowing = null;
				int steps = 0;
				// Steps forward until, after some edge with flow has been seen, an edge whose
				// partner carries flow is found, and that partner becomes the start. The limit of
				// group.Count + 3 steps ends the search where no such pair turns up, and that
				// group is skipped.
				do
				{
					if (flows[edge.Index] > 0)
					{
						lastFlowing = edge;
					}
					if (lastFlowing != null && flows[GetPartnerEdge(edge).Index] > 0)
					{
						start = GetPartnerEdge(edge);
					}
					edge = forwardLinks[edge.Index];
					steps++;
				}
				while (start == null && steps < group.Count + 3);
				if (start == null)
				{
					continue;
				}
				// Walks backward around the cycle from start back to itself. Flowing edges are
				// split into alternating runs on side 0 (the walked edge) and side 1 (its
				// partner).
				int intervalCount = 0;
				intervalStarts[0][0] = start;
				intervalEnds[0][0] = start;
				int side = 0;
				edge = backwardLinks[start.Index];
				while (edge != start)
				{
					Edge first;
					Edge second;
					if (side == 0)
					{
						first = edge;
						second = GetPartnerEdge(edge);
					}
					else
					{
						second = edge;
						first = GetPartnerEdge(edge);
					}
					if (flows[first.Index] > 0)
					{
						// A flowing edge on the current side extends the current run.
						intervalEnds[side][intervalCount] = first;
					}
					if (flows[second.Index] > 0)
					{
						// A flowing edge on the other side opens a new run there. The index grows
						// only when switching from side 1 back to side 0, so runs fill [0][0],
						// [1][0], [0][1], [1][1] and so on. A fifth side-0 run pushes the index to
						// 4 and throws.
						intervalCount += side;
						if (intervalCount > 3)
						{
							throw new Exception("Too many intervals !!!!");
						}
						side = 1 - side;
						intervalStarts[side][intervalCount] = second;
						intervalEnds[side][intervalCount] = second;
					}
					edge = backwardLinks[edge.Index];
				}
				// Penalties apply only when exactly four side-0 runs were found. Partner edges
				// along each run get cost 10000: side-0 runs are walked backward from start to
				// end, side-1 runs forward from end to start, each stopping before its final edge.
				if (intervalCount == 3)
				{
					for (int i = 0; i < 4; i++)
					{
						for (Edge current = intervalStarts[0][i]; current != intervalEnds[0][i]; current = backwardLinks[current.Index])
						{
							costs[GetPartnerEdge(current).Index] = 10000;
						}
						for (Edge current = intervalEnds[1][i]; current != intervalStarts[1][i]; current = forwardLinks[current.Index])
						{
							costs[GetPartnerEdge(current).Index] = 10000;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the other segment of the edge's bundle: segment 0 unless the edge is segment 0
		/// itself, otherwise segment 1. Only the first two segments are consulted.
		/// </summary>
		private Edge GetPartnerEdge(Edge edge)
		{
			Edge[] segments = edgeBundles[edge.Index].get_Segments();
			if (segments[0] != edge)
			{
				return segments[0];
			}
			return segments[1];
		}

		/// <summary>
		/// Checks after ComputeCost that every edge's flow lies between 0 and its capacity. On the
		/// first violation it logs, then throws with the edge's node names.
		/// </summary>
		public virtual void CheckInvariant(Graph2 flowGraph)
		{
			Logger.ErrorLine(string.Empty);
			Logger.ErrorLine("Check invariant");
			IEdgeCursor edges = flowGraph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				string text = string.Concat(nodeNames.GetValue(edge.Source), " -> ", nodeNames.GetValue(edge.Target));
				int index = edge.Index;
				if (flows[index] < 0)
				{
					Logger.ErrorLine("Negative flow");
					throw new Exception("Negative flow: " + text);
				}
				if (flows[index] > capacities[index])
				{
					Logger.ErrorLine("Flow > capacity");
					throw new Exception("flow > capacity: " + text);
				}
				edges.Advance();
			}
		}
	}
}
