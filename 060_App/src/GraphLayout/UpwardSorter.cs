/*
 * Orders nodes for the upward planarizer in two interleaved modes, then reverses the result. Nodes
 * lying on a fixed forward edge are released from readyNodes, gated on their counts of fixed and
 * unfixed forward in-edges. All other nodes wait in pending and are taken by the smallest-degree
 * rule that SortingBase also uses. RemoveSource sets stopRequested when it makes a fixed-touching
 * node ready, which ends the pending phase and returns to readyNodes. ResetDegrees must run first,
 * because it allocates every counter array.
 */
using System;
using GraphAlgorithms;
using Collections;

namespace GraphLayout
{
	internal class UpwardSorter : SortingBase
	{
		/// <summary>
		/// True for both ends of every forward edge that is fixed.
		/// </summary>
		internal bool[] touchesFixed;

		/// <summary>
		/// Counts of forward (kind 1) in-edges per node, split by the fixed flag.
		/// </summary>
		internal int[] fixedInDegree;

		internal int[] unfixedInDegree;

		internal bool[] visited2;

		/// <summary>
		/// Set when a node is popped from readyNodes; IsReady requires it, so neighbors can push a
		/// fixed-touching node only after it has been popped once.
		/// </summary>
		internal bool[] processed;

		internal ObjectList pending;

		/// <summary>
		/// Set by RemoveSource to leave the pending loop once a fixed-touching node becomes ready.
		/// </summary>
		internal bool stopRequested;

		internal NodeList readyNodes;

		internal ITypedAccessor fixedEdges;

		public virtual ITypedAccessor FixedEdges
		{
			set
			{
				fixedEdges = value;
			}
		}

		/// <summary>
		/// Seeds readyNodes with the fixed-touching nodes that have no fixed forward in-edge,
		/// shuffled when randomized, and puts every other node in pending. It then alternates
		/// between draining readyNodes and taking pending nodes until the order holds every node.
		/// </summary>
		private NodeList SortUpward(NodeList order)
		{
			ResetDegrees();
			readyNodes = new NodeList();
			pending = new ObjectList();
			NodeList startNodes = new NodeList();
			INodeCursor nodes = edgeGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				if (touchesFixed[node.Index] && fixedInDegree[node.Index] == 0)
				{
					startNodes.Add(node);
				}
				if (!touchesFixed[node.Index])
				{
					pending.Add(node);
				}
				nodes.Advance();
			}
			INodeCursor starts = (randomized ? ShuffleNodes(startNodes.GetNodeCursor()) : startNodes.GetNodeCursor());
			while (starts.IsValid)
			{
				readyNodes.PushFirst(starts.Node);
				starts.Advance();
			}
			visited2 = new bool[edgeGraph.NodeCount];
			processed = new bool[edgeGraph.NodeCount];
			while (order.Count < edgeGraph.NodeCount)
			{
				while (!readyNodes.Empty)
				{
					Vertex current = readyNodes.PopNode();
					processed[current.Index] = true;
					// A popped node that still has unfixed in-edges is not ordered now; it can be
					// pushed again once IsReady holds.
					if (unfixedInDegree[current.Index] == 0)
					{
						order.Add(current);
						// Ordering the same node twice throws.
						if (visited2[current.Index])
						{
							throw new Exception("UpwardGT: already seen node " + current);
						}
						visited2[current.Index] = true;
						IEdgeCursor outEdges = (randomized ? ShuffleEdges(current.EnumerateOutEdgeList()) : current.EnumerateOutEdgeList());
						while (outEdges.IsValid)
						{
							Edge edge = outEdges.Edge;
							if (fixedEdges.GetBoolValue(edge))
							{
								Vertex source = edge.Source;
								readyNodes.PushFirst(source);
							}
							outEdges.Advance();
						}
						IEdgeCursor incident = current.EnumerateIncidentEdges();
						while (incident.IsValid)
						{
							Edge incidentEdge = incident.Edge;
							Vertex neighbor = incidentEdge.GetOpposite(current);
							int index = neighbor.Index;
							// Only an unvisited neighbor that is the source of an unfixed forward
							// edge has its count lowered, while degrees drops for every neighbor.
							if (!visited2[index] && IsUnfixedForwardFrom(neighbor, incidentEdge))
							{
								unfixedInDegree[index]--;
								if (IsReady(neighbor))
								{
									readyNodes.PushFirst(neighbor);
								}
							}
							degrees[index]--;
							incident.Advance();
						}
					}
				}
				stopRequested = false;
				while (!pending.Empty)
				{
					if (stopRequested)
					{
						break;
					}
					// Neighbors of the last removed node are preferred; the whole pending list is
					// searched only when none of them qualifies, and if both searches come up
					// empty it throws.
					SelectMinimal(neighbors, candidates);
					if (candidates.Empty)
					{
						SelectMinimal(pending, candidates);
					}
					if (candidates.Empty)
					{
						throw new Exception("UpwardGT: Graph contains a directed circle");
					}
					RemoveSource(pending, candidates, neighbors, order);
				}
			}
			// The collected order is reversed in place before it is returned.
			order.Reverse();
			return order;
		}

		/// <summary>
		/// Rebuilds every counter from scratch on each call without calling the base version.
		/// degrees holds each node's full degree, while the split counts cover only its forward
		/// in-edges.
		/// </summary>
		protected override void ResetDegrees()
		{
			touchesFixed = new bool[edgeGraph.NodeCount];
			degrees = new int[edgeGraph.NodeCount];
			fixedInDegree = new int[edgeGraph.NodeCount];
			unfixedInDegree = new int[edgeGraph.NodeCount];
			INodeCursor nodes = edgeGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				int fixedCount = 0;
				int unfixedCount = 0;
				IEdgeCursor inEdges = node.EnumerateInEdgeList();
				while (inEdges.IsValid)
				{
					Edge edge = inEdges.Edge;
					if (IsForward(edge))
					{
						if (fixedEdges.GetBoolValue(edge))
						{
							fixedCount++;
							touchesFixed[edge.Source.Index] = true;
							touchesFixed[edge.Target.Index] = true;
						}
						else
						{
							unfixedCount++;
						}
					}
					inEdges.Advance();
				}
				degrees[node.Index] = node.Degree;
				fixedInDegree[node.Index] = fixedCount;
				unfixedInDegree[node.Index] = unfixedCount;
				nodes.Advance();
			}
		}

		/// <summary>
		/// Same selection as SortingBase, but gated on unfixedInDegree, so fixed in-edges never
		/// block a node here.
		/// </summary>
		protected override void SelectMinimal(IObjectList candidates, IObjectList result)
		{
			result.Clear();
			int minDegree = int.MaxValue;
			for (int i = 0; i < candidates.Count; i++)
			{
				Vertex node = (Vertex)candidates.GetElementAt(i);
				int degree = degrees[node.Index];
				if (unfixedInDegree[node.Index] <= 0)
				{
					if (degree < minDegree)
					{
						minDegree = degree;
						result.Clear();
					}
					if (degree == minDegree)
					{
						result.Add(node);
					}
				}
			}
		}

		/// <summary>
		/// Works like the base version but uses visited2. It lowers counts only along unfixed
		/// forward edges leaving the neighbor, pushes neighbors that become ready and sets
		/// stopRequested. Only neighbors not touching a fixed edge are offered as the next
		/// candidates, and degrees drops for visited neighbors too.
		/// </summary>
		public override void RemoveSource(IObjectList candidates, IObjectList minimal, IObjectList neighbors, NodeList order)
		{
			Vertex next = (randomized ? PickRandomNode(minimal) : ((Vertex)minimal.GetElementAt(0)));
			int candidateIndex = candidates.IndexOf(next);
			if (candidateIndex >= 0)
			{
				candidates.Remove(candidateIndex);
			}
			order.Add(next);
			visited2[next.Index] = true;
			neighbors.Clear();
			IEdgeCursor edges = next.EnumerateIncidentEdges();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				Vertex neighbor = edge.GetOpposite(next);
				int index = neighbor.Index;
				if (!visited2[index])
				{
					if (IsUnfixedForwardFrom(neighbor, edge))
					{
						unfixedInDegree[index]--;
						if (IsReady(neighbor))
						{
							readyNodes.PushFirst(neighbor);
							stopRequested = true;
						}
					}
					if (!touchesFixed[index])
					{
						neighbors.Add(neighbor);
					}
				}
				degrees[index]--;
				edges.Advance();
			}
		}

		/// <summary>
		/// Copies the cursor into an array, shuffles it with the inherited random generator and
		/// returns a cursor over the shuffled copy.
		/// </summary>
		private IEdgeCursor ShuffleEdges(IEdgeCursor edges)
		{
			Edge[] shuffled = new EdgeList2(edges).EdgesToArray();
			random.Shuffle(shuffled);
			return new EdgeList2(shuffled).GetCursor2();
		}

		private INodeCursor ShuffleNodes(INodeCursor nodes)
		{
			Vertex[] shuffled = new NodeList(nodes).ToArray2();
			random.Shuffle(shuffled);
			return new NodeList(shuffled).GetNodeCursor();
		}

		/// <summary>
		/// A node is ready when it touches a fixed edge, has already been popped once and has no
		/// unfixed forward in-edges left.
		/// </summary>
		private bool IsReady(Vertex node)
		{
			if (touchesFixed[node.Index] && processed[node.Index])
			{
				return unfixedInDegree[node.Index] == 0;
			}
			return false;
		}

		/// <summary>
		/// True only when the edge is unfixed, forward and leaves the given node.
		/// </summary>
		private bool IsUnfixedForwardFrom(Vertex node, Edge edge)
		{
			if (!fixedEdges.GetBoolValue(edge) && IsForward(edge))
			{
				return edge.Source == node;
			}
			return false;
		}

		private bool IsForward(Edge edge)
		{
			return edgeKinds.GetIntValue(edge) == 1;
		}

		/// <summary>
		/// The order is cleared first, because SortUpward only appends to it.
		/// </summary>
		public override void Sort(NodeList order)
		{
			order.Clear();
			SortUpward(order);
		}
	}
}
