/*
 * Computes a maximum flow from a source to a sink with a two-phase push-relabel method, keeping
 * int arrays indexed by Edge.Index and Vertex.Index. Initialize saturates the source's edges and
 * labels nodes by a breadth-first search from the sink. ComputeMaxFlow then takes active nodes
 * from a priority queue, pushes their excess to lower-labelled neighbours and relabels them, using
 * gap handling and periodic global relabels. When phase one runs out of nodes that can reach the
 * sink, phase two labels the rest by distance from the source, so their excess flows back to it.
 * At the end the flow is checked, written to flowMap, and the sink's excess is returned.
 */
using System;
using GraphAlgorithms;
using zaldaNia.yFiles.Algorithms;

namespace GraphLayout
{
	internal class PushRelabelMaxFlow
	{
		/// <summary>
		/// ComputeMaxFlow writes the counters directly. It calls Reset at the start of each run and
		/// Stop at its end, so the report covers the latest run.
		/// </summary>
		public class Statistics
		{
			private string time;
			private PausableTimer timer;
			internal int RelabelCount;
			internal int PushCount;
			internal int InspectionCount;
			internal int GlobalRelabelCount;
			internal int GapCount;
			private readonly PushRelabelMaxFlow owner;
			public Statistics(PushRelabelMaxFlow owner)
			{
				this.owner = owner;
				timer = new PausableTimer();
			}
			public virtual void Reset()
			{
				RelabelCount = 0;
				PushCount = 0;
				InspectionCount = 0;
				GlobalRelabelCount = 0;
				GapCount = 0;
				time = "0";
				timer.Start();
				timer.Reset();
			}
			public virtual void Stop()
			{
				time = timer.ToString();
			}
			public override string ToString()
			{
				return "\nMaxFlow-Statistics:\n   Time: " + time + "\n   Pushes: " + PushCount + "\n   Inspections: " + InspectionCount + "\n   Relabels: " + RelabelCount + "\n   GlobalRelabels: " + GlobalRelabelCount + "\n   Gaps: " + GapCount;
			}
		}

		/// <summary>
		/// On input and output this value means unbounded capacity. For minLabel it means no
		/// residual neighbour has been seen yet.
		/// </summary>
		private const int Infinity = 2147483647;
		private Vertex[] nodes;
		private Edge[] edges;
		/// <summary>
		/// A label below nodeCount is a distance estimate to the sink. nodeCount marks a node cut
		/// off from the sink in phase one. Phase two uses nodeCount up to maxLabel for distance
		/// back to the source.
		/// </summary>
		private int[] labels;
		private int[] excess;
		private int[] flow;
		private int[] capacity;
		/// <summary>
		/// labelCounts[d] counts nodes whose label d is below nodeCount. GlobalRelabel rebuilds it,
		/// and a count reaching zero triggers gap handling.
		/// </summary>
		private int[] labelCounts;
		private int nodeCount;
		private int edgeCount;
		private Vertex sourceNode;
		private Vertex sinkNode;
		private Graph2 flowGraph;
		private int phase;
		private int maxLabel;
		private int maxCapacity;
		private ICursor queue;
		private bool ownsQueue;
		private GraphAlgorithms.NodeList phaseTwoNodes;
		private GraphAlgorithms.NodeList bfsQueue;
		private Statistics statistics;
		private bool hasInfiniteCapacity;
		private int relabelInterval;
		private int relabelFactor;
		/// <summary>
		/// Once InspectionCount passes this threshold, the next relabel is global instead of local.
		/// </summary>
		private int nextGlobalRelabel;
		public PushRelabelMaxFlow()
		{
			relabelFactor = 5;
			statistics = new Statistics(this);
			ownsQueue = true;
		}
		public virtual string StatisticsReport()
		{
			return statistics.ToString();
		}
		public virtual int RelabelFactor
		{
			get
			{
				return relabelFactor;
			}
			set
			{
				relabelFactor = value;
			}
		}
		internal virtual void SetQueue(ICursor cursor)
		{
			// A queue given here is kept across runs instead of a new BucketQueue. The internal
			// queue is built with 2·nodeCount−1 as its bound.
			ownsQueue = false;
			queue = cursor;
		}
		public virtual int ComputeMaxFlow(Graph2 graph, Vertex source, Vertex sink, ITypedAccessor capacities, IMutablePropertyStore flowMap)
		{
			statistics.Reset();
			if (sink == source)
			{
				throw new InvalidGraphStructureException("source == sink");
			}
			// With no edge leaving the source or entering the sink, 0 is returned and flowMap is
			// left untouched.
			if (source.OutDegree == 0 || sink.InDegree == 0)
			{
				statistics.Stop();
				return 0;
			}
			Initialize(graph, source, sink, capacities);
			while (true)
			{
				// GetNode returns null when no active node is left. In phase one that ends the
				// phase; in phase two it ends the run.
				Vertex node = queue.GetNode();
				if (node == null)
				{
					if (phase == 2)
					{
						break;
					}
					// Labels are recomputed from the sink. Nodes still at nodeCount cannot reach
					// it, so they go to phaseTwoNodes at maxLabel, where RelabelFromSource can
					// give them a distance from the source.
					for (int i = 0; i < nodeCount; i++)
					{
						labels[i] = nodeCount;
					}
					GlobalRelabel();
					for (int j = 0; j < nodeCount; j++)
					{
						if (labels[j] == nodeCount)
						{
							phaseTwoNodes.Add(nodes[j]);
							labels[j] = maxLabel;
						}
					}
					phase = 2;
					RelabelFromSource();
					continue;
				}
				int index = node.Index;
				// In phase one a node at nodeCount cannot reach the sink, so its excess waits for
				// phase two. The sink keeps whatever it receives.
				if (node == sinkNode || (labels[index] == nodeCount && phase == 1))
				{
					continue;
				}
				int remaining = excess[index];
				int label = labels[index];
				int minLabel = Infinity;
				// A node at nodeCount or above only cancels flow in the second loop, which sends
				// its excess back along edges that carry flow.
				if (labels[index] < nodeCount)
				{
					// Edges from this cursor lead to edge.Target, with unused capacity as
					// residual. Flow goes to any neighbour labelled lower, and the others feed
					// minLabel. Example: with excess 7, a residual of 4 takes 4 and leaves 3; a
					// later residual of 5 takes 3 and the loop stops.
					IEdgeCursor cursor = node.EnumerateInEdgeList();
					while (cursor.IsValid)
					{
						statistics.InspectionCount++;
						Edge edge = cursor.Edge;
						int edgeIndex = edge.Index;
						int residual = capacity[edgeIndex] - flow[edgeIndex];
						if (residual != 0)
						{
							Vertex target = edge.Target;
							int targetIndex = target.Index;
							int targetLabel = labels[targetIndex];
							if (targetLabel < label)
							{
								statistics.PushCount++;
								// A node with zero excess is not in the queue; receiving excess
								// makes it active, so it is inserted at its label.
								if (excess[targetIndex] == 0)
								{
									queue.Insert(target, targetLabel);
								}
								if (remaining <= residual)
								{
									excess[targetIndex] += remaining;
									flow[edgeIndex] += remaining;
									remaining = 0;
									break;
								}
								excess[targetIndex] += residual;
								flow[edgeIndex] += residual;
								remaining -= residual;
							}
							else if (targetLabel < minLabel)
							{
								minLabel = targetLabel;
							}
						}
						cursor.Advance();
					}
				}
				if (remaining > 0)
				{
					// Flow on edges from this cursor is cancelled, which returns excess to
					// edge.Source.
					IEdgeCursor cursor = node.EnumerateOutEdgeList();
					while (cursor.IsValid)
					{
						statistics.InspectionCount++;
						Edge edge = cursor.Edge;
						int edgeIndex = edge.Index;
						if (flow[edgeIndex] != 0)
						{
							Vertex origin = edge.Source;
							int originIndex = origin.Index;
							int originLabel = labels[originIndex];
							if (originLabel < label)
							{
								statistics.PushCount++;
								if (excess[originIndex] == 0)
								{
									queue.Insert(origin, originLabel);
								}
								if (remaining <= flow[edgeIndex])
								{
									flow[edgeIndex] -= remaining;
									excess[originIndex] += remaining;
									remaining = 0;
									break;
								}
								excess[originIndex] += flow[edgeIndex];
								remaining -= flow[edgeIndex];
								flow[edgeIndex] = 0;
							}
							else if (originLabel < minLabel)
							{
								minLabel = originLabel;
							}
						}
						cursor.Advance();
					}
				}
				excess[index] = remaining;
				if (remaining <= 0)
				{
					continue;
				}
				// Relabels stay local while inspections are under the threshold. Past it, a global
				// relabel is done instead.
				if (statistics.InspectionCount <= nextGlobalRelabel)
				{
					statistics.RelabelCount++;
					if (phase == 1)
					{
						// The node moves just above its lowest residual neighbour only if other
						// nodes still share its old label and minLabel is below nodeCount - 1.
						// Example: label 3 and minLabel 5 give label 6. Otherwise it gets
						// nodeCount, which labelCounts has no entry for.
						if (--labelCounts[label] != 0 && minLabel < nodeCount - 1)
						{
							labels[index] = ++minLabel;
							labelCounts[minLabel]++;
							queue.Insert(node, minLabel);
							continue;
						}
						labels[index] = nodeCount;
						// A breadth-first search from the node lifts to nodeCount every node still
						// below nodeCount that it reaches through residual capacity: unused
						// capacity to edge.Target, or flow back to edge.Source. Each lifted node
						// is removed from labelCounts, and GapCount counts the nodes popped.
						if (minLabel < nodeCount)
						{
							bfsQueue.Add(node);
							while (!bfsQueue.Empty)
							{
								Vertex gapNode = bfsQueue.PopNode();
								statistics.GapCount++;
								IEdgeCursor gapCursor = gapNode.EnumerateInEdgeList();
								while (gapCursor.IsValid)
								{
									Edge edge = gapCursor.Edge;
									int edgeIndex = edge.Index;
									Vertex neighbor = edge.Target;
									int neighborIndex = neighbor.Index;
									if (flow[edgeIndex] < capacity[edgeIndex] && labels[neighborIndex] < nodeCount)
									{
										bfsQueue.Add(neighbor);
										labelCounts[labels[neighborIndex]]--;
										labels[neighborIndex] = nodeCount;
									}
									gapCursor.Advance();
								}
								gapCursor = gapNode.EnumerateOutEdgeList();
								while (gapCursor.IsValid)
								{
									Edge edge = gapCursor.Edge;
									int edgeIndex = edge.Index;
									Vertex neighbor = edge.Source;
									int neighborIndex = neighbor.Index;
									if (flow[edgeIndex] > 0 && labels[neighborIndex] < nodeCount)
									{
										bfsQueue.Add(neighbor);
										labelCounts[labels[neighborIndex]]--;
										labels[neighborIndex] = nodeCount;
									}
									gapCursor.Advance();
								}
							}
						}
					}
					else
					{
						// Phase two has no gap handling. The node simply moves one above its
						// lowest residual neighbour.
						labels[index] = ++minLabel;
						queue.Insert(node, minLabel);
					}
				}
				else
				{
					// Example: RelabelFactor 5 and 40 edges give an interval of 200 inspections.
					// The current node is not reinserted here. The relabel searches queue every
					// node they reach that has positive excess, including this one if reached.
					nextGlobalRelabel += relabelInterval;
					statistics.GlobalRelabelCount++;
					queue.Reset();
					if (phase == 1)
					{
						for (int i = 0; i < nodeCount; i++)
						{
							labels[i] = nodeCount;
						}
						GlobalRelabel();
						// If the new labels leave no active node, phase one is over and the same
						// switch as for an empty queue follows.
						if (!queue.HasNext())
						{
							continue;
						}
						for (int j = 0; j < nodeCount; j++)
						{
							if (labels[j] == nodeCount)
							{
								phaseTwoNodes.Add(nodes[j]);
								labels[j] = maxLabel;
							}
						}
						phase = 2;
						RelabelFromSource();
					}
					else
					{
						// RelabelFromSource only relabels nodes at maxLabel, so phase-two nodes
						// are set back to it first.
						INodeCursor nodeCursor = phaseTwoNodes.GetNodeCursor();
						while (nodeCursor.IsValid)
						{
							labels[nodeCursor.Node.Index] = maxLabel;
							nodeCursor.Advance();
						}
						RelabelFromSource();
					}
				}
			}
			// A failed check is only reported on the error stream. The flow is still written and
			// returned.
			if (!CheckMaxFlow())
			{
				Console.Error.WriteLine("checkMaxFlow failed !");
			}
			for (int k = 0; k < edgeCount; k++)
			{
				// An infinite edge carrying the full enlarged capacity is reported as Infinity. No
				// finite edge can carry that much, because the enlarged value exceeds every finite
				// capacity.
				if (hasInfiniteCapacity && flow[k] == maxCapacity)
				{
					flowMap.SetInt(edges[k], Infinity);
				}
				else
				{
					flowMap.SetInt(edges[k], flow[k]);
				}
			}
			statistics.Stop();
			int sinkIndex = sinkNode.Index;
			// All finite capacities together sum to less than maxCapacity. So this much flow at
			// the sink needs a path whose every cut includes an infinite edge.
			if (hasInfiniteCapacity && excess[sinkIndex] >= maxCapacity)
			{
				return Infinity;
			}
			return excess[sinkIndex];
		}
		private void Initialize(Graph2 graph, Vertex source, Vertex sink, ITypedAccessor capacities)
		{
			flowGraph = graph;
			sourceNode = source;
			sinkNode = sink;
			nodeCount = flowGraph.NodeCount;
			edgeCount = flowGraph.EdgeCount;
			// Example: 10 nodes allow labels 0 to 19.
			maxLabel = 2 * nodeCount - 1;
			phase = 1;
			nodes = flowGraph.GetNodeArray();
			edges = new Edge[edgeCount];
			labels = new int[nodeCount];
			excess = new int[nodeCount];
			flow = new int[edgeCount];
			capacity = new int[edgeCount];
			if (ownsQueue)
			{
				queue = new BucketQueue(maxLabel);
			}
			bfsQueue = new GraphAlgorithms.NodeList();
			phaseTwoNodes = new GraphAlgorithms.NodeList();
			// Global relabels are spaced by RelabelFactor times the number of edges.
			relabelInterval = relabelFactor * edgeCount;
			nextGlobalRelabel = relabelInterval;
			maxCapacity = 0;
			hasInfiniteCapacity = false;
			IEdgeCursor cursor = flowGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				int index = edge.Index;
				int edgeCapacity = capacities.GetIntValue(edge);
				if (edgeCapacity < 0)
				{
					throw new InvalidGraphStructureException("found negative capacity");
				}
				if (edgeCapacity == Infinity)
				{
					hasInfiniteCapacity = true;
				}
				else
				{
					if (edgeCapacity > maxCapacity)
					{
						maxCapacity = edgeCapacity;
					}
				}
				edges[index] = edge;
				capacity[index] = edgeCapacity;
				cursor.Advance();
			}
			if (hasInfiniteCapacity)
			{
				// Infinite edges get one more than the largest finite capacity times the edge
				// count. Example: a largest finite capacity of 10 with 4 edges gives 41, more than
				// all finite edges together can carry. A negative product means int overflow.
				maxCapacity = maxCapacity * edgeCount + 1;
				if (maxCapacity < 0)
				{
					throw new Exception("MaxFlow Error:  Integer-Overflow by infinity scaling!");
				}
				for (int i = 0; i < edgeCount; i++)
				{
					if (capacity[i] == Infinity)
					{
						capacity[i] = maxCapacity;
					}
				}
			}
			// The source may push up to OutDegree times maxCapacity, so only a warning is written
			// here. OutDegree is nonzero because of the early return in ComputeMaxFlow.
			if (Infinity / sourceNode.OutDegree < maxCapacity)
			{
				Console.Error.WriteLine("Warning: Integer-Overflow possible!");
			}
			// Each nonzero edge from this cursor is saturated: its Target gains the excess, and
			// the source's excess goes negative by the same amount, so the source is not treated
			// as active.
			IEdgeCursor sourceCursor = sourceNode.EnumerateInEdgeList();
			while (sourceCursor.IsValid)
			{
				Edge edge = sourceCursor.Edge;
				int index = edge.Index;
				int sourceCapacity = capacity[index];
				if (sourceCapacity != 0)
				{
					flow[index] = sourceCapacity;
					excess[edge.Target.Index] += sourceCapacity;
					excess[sourceNode.Index] -= sourceCapacity;
				}
				sourceCursor.Advance();
			}
			// GlobalRelabel only labels nodes at nodeCount or above, so every label is reset
			// first.
			for (int j = 0; j < nodeCount; j++)
			{
				labels[j] = nodeCount;
			}
			GlobalRelabel();
		}
		/// <summary>
		/// Runs a breadth-first search from the sink over residual edges. It reaches the Target of
		/// a flowing edge and the Source of an unsaturated edge. Each newly reached node gets the
		/// popped node's label plus one, is counted in labelCounts, and is queued if it has excess.
		/// Nodes not reached keep their label.
		/// </summary>
		private void GlobalRelabel()
		{
			bfsQueue.Add(sinkNode);
			labels[sinkNode.Index] = 0;
			labelCounts = new int[nodeCount];
			labelCounts[0] = 1;
			while (!bfsQueue.Empty)
			{
				Vertex node = bfsQueue.PopNode();
				int index = node.Index;
				int nextLabel = labels[index] + 1;
				IEdgeCursor cursor = node.EnumerateInEdgeList();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					int edgeIndex = edge.Index;
					if (flow[edgeIndex] != 0)
					{
						Vertex target = edge.Target;
						int targetIndex = target.Index;
						if (labels[targetIndex] >= nodeCount)
						{
							labels[targetIndex] = nextLabel;
							bfsQueue.Add(target);
							labelCounts[nextLabel]++;
							if (excess[targetIndex] > 0)
							{
								queue.Insert(target, nextLabel);
							}
						}
					}
					cursor.Advance();
				}
				cursor = node.EnumerateOutEdgeList();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					int edgeIndex = edge.Index;
					if (capacity[edgeIndex] != flow[edgeIndex])
					{
						Vertex origin = edge.Source;
						int originIndex = origin.Index;
						if (labels[originIndex] >= nodeCount)
						{
							labels[originIndex] = nextLabel;
							bfsQueue.Add(origin);
							labelCounts[nextLabel]++;
							if (excess[originIndex] > 0)
							{
								queue.Insert(origin, nextLabel);
							}
						}
					}
					cursor.Advance();
				}
			}
		}
		/// <summary>
		/// The source gets nodeCount. The search follows flowing edges to their Target and relabels
		/// only nodes still at maxLabel, giving each nodeCount plus its distance from the source,
		/// and queues it if it has excess.
		/// </summary>
		private void RelabelFromSource()
		{
			bfsQueue.Add(sourceNode);
			labels[sourceNode.Index] = nodeCount;
			while (!bfsQueue.Empty)
			{
				Vertex node = bfsQueue.PopNode();
				int index = node.Index;
				int nextLabel = labels[index] + 1;
				IEdgeCursor cursor = node.EnumerateInEdgeList();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					int edgeIndex = edge.Index;
					if (flow[edgeIndex] != 0)
					{
						Vertex target = edge.Target;
						int targetIndex = target.Index;
						if (labels[targetIndex] == maxLabel)
						{
							labels[targetIndex] = nextLabel;
							if (excess[targetIndex] > 0)
							{
								queue.Insert(target, nextLabel);
							}
							bfsQueue.Add(target);
						}
					}
					cursor.Advance();
				}
			}
		}
		/// <summary>
		/// Checks flow bounds and conservation at inner nodes, then searches the residual graph
		/// from the source. Reaching the sink means a path with spare capacity remains, so the flow
		/// is not maximum.
		/// </summary>
		private bool CheckMaxFlow()
		{
			int[] balance = new int[nodeCount];
			for (int i = 0; i < edgeCount; i++)
			{
				if (flow[i] < 0 || flow[i] > capacity[i])
				{
					Console.Error.WriteLine("checkMaxFlow: found wrong flow value!");
					return false;
				}
				int sourceIndex = edges[i].Source.Index;
				int targetIndex = edges[i].Target.Index;
				balance[sourceIndex] -= flow[i];
				balance[targetIndex] += flow[i];
			}
			for (int j = 0; j < nodeCount; j++)
			{
				if (nodes[j] != sourceNode && nodes[j] != sinkNode && balance[j] != 0)
				{
					Console.Error.WriteLine("checkMaxFlow: found wrong excess!");
					return false;
				}
			}
			bool[] reached = new bool[nodeCount];
			GraphAlgorithms.NodeList pending = new GraphAlgorithms.NodeList();
			pending.Add(sourceNode);
			reached[sourceNode.Index] = true;
			while (!pending.Empty)
			{
				Vertex node = pending.PopNode();
				IEdgeCursor cursor = node.EnumerateInEdgeList();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					int edgeIndex = edge.Index;
					Vertex target = edge.Target;
					int targetIndex = target.Index;
					if (flow[edgeIndex] < capacity[edgeIndex] && !reached[targetIndex])
					{
						reached[targetIndex] = true;
						pending.Add(target);
					}
					cursor.Advance();
				}
				cursor = node.EnumerateOutEdgeList();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					int edgeIndex = edge.Index;
					Vertex origin = edge.Source;
					int originIndex = origin.Index;
					if (flow[edgeIndex] > 0 && !reached[originIndex])
					{
						reached[originIndex] = true;
						pending.Add(origin);
					}
					cursor.Advance();
				}
			}
			if (reached[sinkNode.Index])
			{
				Console.Error.WriteLine("checkMaxFlow: t reachable from s!");
				return false;
			}
			return true;
		}
	}
}
