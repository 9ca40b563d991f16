/*
 * Computes spanning trees and forests, adds or removes edges implied by reachability in acyclic
 * graphs, and offers tree checks and tree measures on Graph2, all as static helpers. The spanning
 * methods either sort edges and join components with a ComponentPartition or grow trees from a
 * priority queue, and both ignore edge direction. The transitive methods first fix a topological
 * order with SortTopologically, which throws on cycles and also reorders the graph's edges, and
 * every later step indexes by that order. CollectTreeEdges leaves the edges it collects reversed,
 * while FindCentroidWithWeights reverses them back before returning.
 */
using System;

using GraphLayout;
using Algorithms;
using zaldaNia.yFiles.Algorithms;

namespace GraphAlgorithms
{
	internal class SpanningTrees
	{
		/// <summary>
		/// Uses the Prim variant, so the result and its order come from PrimSpanningTree.
		/// </summary>
		public static EdgeList2 MinimumSpanningTree(Graph2 graph, ITypedAccessor weights)
		{
			return PrimSpanningTree(graph, weights);
		}

		/// <summary>
		/// Sorts a separate list built from the graph's edge cursor and keeps each edge that joins
		/// two different partition sets; on a disconnected graph this yields a forest.
		/// </summary>
		public static EdgeList2 KruskalSpanningTree(Graph2 graph, ITypedAccessor weights)
		{
			EdgeList2 result = new EdgeList2();
			EdgeList2 edges = new EdgeList2(graph.GetEdgeCursor());
			ComponentPartition partition = new ComponentPartition(graph);
			CollectSpanningEdges(edges, weights, partition, result);
			return result;
		}

		/// <summary>
		/// Sorts edges in place, so the caller's list is reordered; a minimum tree needs the
		/// comparer to put lighter edges first. Self-loops and edges closing a cycle have both ends
		/// in one set and are skipped. Union must follow Add so that later edges see the merge.
		/// </summary>
		private static void CollectSpanningEdges(EdgeList2 edges, ITypedAccessor weights, ComponentPartition partition, EdgeList2 result)
		{
			IEdgeCursor cursor;
			edges.SortWith(ComparerFactory.ForEdgeWeight(weights));
			for (cursor = edges.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				Edge edge = cursor.Edge;
				Vertex source = edge.Source;
				Vertex target = edge.Target;
				if (partition.InSameSet(source, target))
				{
					continue;
				}
				result.Add(edge);
				partition.Union(source, target);
			}
		}

		/// <summary>
		/// Prim's method with direction ignored, since both out and in edges relax their other
		/// endpoint. bestWeights holds each node's cheapest known connecting weight: +inf for none
		/// yet, -inf once the node is taken. Worked: edges a-b 2, b-c 1, a-c 5; taking a first sets
		/// b to 2 and c to 5; taking b adds a-b and lowers c to 1 via b-c; taking c adds b-c, for a
		/// total of 3.
		/// </summary>
		public static EdgeList2 PrimSpanningTree(Graph2 graph, ITypedAccessor weights)
		{
			EdgeList2 result = new EdgeList2();
			IDoublePriorityQueue queue = new Algorithms.DoublePriorityQueue(graph);
			double[] bestWeights = new double[graph.NodeTally];
			ArraySorter.Fill(bestWeights, Double.PositiveInfinity);
			Edge[] bestEdges = new Edge[graph.NodeTally];
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				// Every node starts at +inf; which of several tied nodes is removed first depends
				// on the queue.
				queue.Add(cursor.Node, Double.PositiveInfinity);
			}
			while (!queue.Empty)
			{
				Vertex node = queue.RemoveMin();
				int index = node.Index;
				// A node still at +inf when removed has no edge to any taken node, so it starts a
				// new tree without adding an edge; this makes the result a spanning forest on a
				// disconnected graph.
				if (bestWeights[index] != Double.PositiveInfinity)
				{
					result.Add(bestEdges[index]);
				}
				// With -inf every later comparison for this node skips it, so a taken node is
				// never updated or given another edge.
				bestWeights[index] = Double.NegativeInfinity;
				for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					Vertex target = outEdge.Target;
					int targetIndex = target.Index;
					double outWeight = weights.GetDoubleValue(outEdge);
					// Only strictly smaller weights replace the stored edge, so ties keep the
					// first edge found and an edge of weight +inf is never chosen.
					if (outWeight >= bestWeights[targetIndex])
					{
						continue;
					}
					queue.Update(target, outWeight);
					bestWeights[targetIndex] = outWeight;
					bestEdges[targetIndex] = outEdge;
				}
				for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
				{
					Vertex source = inEdge.Source;
					int sourceIndex = source.Index;
					double inWeight = weights.GetDoubleValue(inEdge);
					if (inWeight >= bestWeights[sourceIndex])
					{
						continue;
					}
					queue.Update(source, inWeight);
					bestWeights[sourceIndex] = inWeight;
					bestEdges[sourceIndex] = inEdge;
				}
			}
			return result;
		}

		/// <summary>
		/// The same partition loop without sorting: it keeps the first edge in graph edge order
		/// that joins two sets. Weights play no part, so the result is a spanning forest that need
		/// not be minimal.
		/// </summary>
		public static EdgeList2 KruskalEdges(Graph2 graph)
		{
			EdgeList2 result = new EdgeList2();
			ComponentPartition partition = new ComponentPartition(graph);
			for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				Edge edge = cursor.Edge;
				Vertex source = edge.Source;
				Vertex target = edge.Target;
				if (partition.InSameSet(source, target))
				{
					continue;
				}
				result.Add(edge);
				partition.Union(source, target);
			}
			return result;
		}

		/// <summary>
		/// Adds the weight of each listed edge; an empty list gives 0.
		/// </summary>
		public static double TotalWeight(EdgeList2 edges, ITypedAccessor weights)
		{
			double total = 0;
			for (IEdgeCursor cursor = edges.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				total = total + weights.GetDoubleValue(cursor.Edge);
			}
			return total;
		}
	}
}

namespace GraphAlgorithms
{
	internal class TransitiveReduction
	{
		/// <summary>
		/// Passes null, so the edges that CollectTransitiveEdges creates are not reported back.
		/// </summary>
		public static void RemoveTransitiveEdges(Graph2 graph)
		{
			TransitiveReduction.CollectTransitiveEdges(graph, null);
		}

		/// <summary>
		/// Adds an edge from each node to every node that reach marks as reachable and that is not
		/// yet its direct target. The topological order is cut into chains that are directed paths,
		/// and reach[c][p] is the smallest position in chain c reached from the node at position p.
		/// Every node of chain c at or after that position therefore counts as reachable. New edges
		/// are also appended to addedEdges when it is not null.
		/// </summary>
		public static void CollectTransitiveEdges(Graph2 graph, EdgeList2 addedEdges)
		{
			Int32[] order = TransitiveReduction.SortTopologically(graph);
			NodeList sorted = GraphSorting.BuildOrderFromIndices(graph, order);
			ObjectLinkedList chainList = new ObjectLinkedList();
			TransitiveReduction.SplitIntoChains(sorted, chainList);
			NodeList[] chains = new NodeList[chainList.Count];
			chainList.CopyToTypedArray(chains);
			// A second ordered list is built because SplitIntoChains removes every node from
			// sorted.
			Int32[][] reach = TransitiveReduction.ComputeReachability(chains, GraphSorting.BuildOrderFromIndices(graph, order), order);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				Int32 position = order[node.Index];
				for (Int32 i = 0; i < (Int32)chains.Length; i++)
				{
					INodeCursor chainCursor = chains[i].GetNodeCursor();
					while (chainCursor.IsValid)
					{
						Vertex other = chainCursor.Node;
						// Skips chain nodes before the first reachable position (all of them when
						// reach holds Int32.MaxValue), the node itself, and targets that already
						// have an edge from node.
						if (reach[i][position] > order[other.Index] || node == other || graph.HasEdge(node, other))
						{
							chainCursor.Advance();
						}
						else
						{
							Edge edge = graph.CreateEdge(node, other);
							if (addedEdges != null)
							{
								addedEdges.Add(edge);
							}
							chainCursor.Advance();
						}
					}
				}
				nodeCursor.Advance();
			}
			return;
		}

		/// <summary>
		/// With null, the edges found are deleted from the graph instead of being collected.
		/// </summary>
		public static void ReduceTransitively(Graph2 graph)
		{
			TransitiveReduction.ReduceTransitivelyInto(graph, null);
		}

		/// <summary>
		/// Handles every edge u to v for which some node strictly between them in topological order
		/// is reached from u and reaches v: it removes such edges, or only gathers them when
		/// removedEdges is not null. Rows are filled from the last position backwards, so a
		/// target's row is complete before it is merged. Worked: a to b, b to c, a to c at
		/// positions 0, 1, 2 give rows c={2}, b={1,2}, a={0,1,2}; for a to c, middle 1 passes both
		/// tests, so a to c goes.
		/// </summary>
		public static void ReduceTransitivelyInto(Graph2 graph, EdgeList2 removedEdges)
		{
			Boolean[] collectedInit;
			Int32[] order = TransitiveReduction.SortTopologically(graph);
			NodeList sorted = GraphSorting.BuildOrderFromIndices(graph, order);
			Vertex[] nodes = sorted.ToArray2();
			Int32 length = (Int32)order.Length;
			// Needs length times length booleans.
			Boolean[][] reachable = (Boolean[][])((Array)UtilityHelpers.CreateJaggedArray(typeof(Boolean), length, length));
			Boolean[] visited = new Boolean[length];
			if (removedEdges != null)
			{
				collectedInit = new Boolean[graph.EdgeTally];
			}
			else
			{
				collectedInit = null;
			}
			Boolean[] collected = collectedInit;
			for (Int32 i = length - 1; i > -1; i--)
			{
				for (Int32 j = 0; j < length; j++)
				{
					reachable[i][j] = false;
				}
				reachable[i][i] = true;
				// visited is all false when each row begins; it marks positions already merged
				// into row i, so a target reached through an earlier edge is not merged again.
				visited[i] = true;
				Vertex node = nodes[i];
				Edge outEdge = node.FirstOutEdge;
				while (outEdge != null)
				{
					Vertex target = outEdge.Target;
					Int32 targetPosition = order[target.Index];
					// Merges the target's row into row i and marks each newly gained position as
					// visited.
					if (!visited[targetPosition])
					{
						Int32 reachIndex = targetPosition;
						while (reachIndex < length)
						{
							if (!reachable[targetPosition][reachIndex] || visited[reachIndex])
							{
								reachIndex++;
							}
							else
							{
								visited[reachIndex] = true;
								reachable[i][reachIndex] = true;
							}
						}
					}
					// This test reads positions merged from out edges handled earlier, so it
					// relies on SortTopologically ordering each out list by target position.
					for (Int32 middle = i + 1; middle < targetPosition; middle++)
					{
						if (!reachable[i][middle] || !reachable[middle][targetPosition])
						{
							continue;
						}
						if (removedEdges == null)
						{
							// Scans the shorter side: node's out list when target's in-degree is
							// at least node's out-degree, otherwise target's in list. Every
							// parallel edge from node to target is handled.
							if (target.InDegree >= node.OutDegree)
							{
								for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
								{
									if (edge.Target == target)
									{
										graph.RemoveEdge(edge);
									}
								}
							}
							else
							{
								for (Edge edge = target.FirstInEdge; edge != null; edge = edge.NextInEdge)
								{
									if (edge.Source == node)
									{
										graph.RemoveEdge(edge);
									}
								}
							}
						}
						else if (target.InDegree >= node.OutDegree)
						{
							for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
							{
								// collected, indexed by edge, keeps an edge from being listed
								// twice when several out edges of node share one target.
								if (edge.Target == target && !collected[edge.Index])
								{
									collected[edge.Index] = true;
									removedEdges.Add(edge);
								}
							}
						}
						else
						{
							for (Edge edge = target.FirstInEdge; edge != null; edge = edge.NextInEdge)
							{
								if (edge.Source == node && !collected[edge.Index])
								{
									collected[edge.Index] = true;
									removedEdges.Add(edge);
								}
							}
						}
					}
					outEdge = outEdge.NextOutEdge;
				}
				// Clears exactly the visited marks set for this row, all at or after i, which
				// restores the all-false state.
				for (Int32 l = i; l < length; l++)
				{
					if (reachable[i][l])
					{
						visited[l] = false;
					}
				}
			}
			return;
		}

		/// <summary>
		/// Empties nodes into chains. Each round starts at the first remaining node and appends
		/// each later remaining node that the chain's last node has an out edge to. Every chain is
		/// therefore a directed path in list order, and every node ends up in exactly one chain.
		/// </summary>
		private static void SplitIntoChains(NodeList nodes, ObjectLinkedList chains)
		{
			while (!nodes.Empty)
			{
				NodeList chain = new NodeList();
				Vertex last = nodes.GetFirstNode();
				nodes.Remove(last);
				chain.Add(last);
				for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					if (last.FindOutEdgeTo(node) == null)
					{
						continue;
					}
					nodes.Remove(node);
					chain.Add(node);
					last = node;
				}
				chains.Add(chain);
			}
			return;
		}

		/// <summary>
		/// chainOf maps a topological position to its chain index, and reach starts at
		/// Int32.MaxValue, meaning no position is known.
		/// </summary>
		private static Int32[][] ComputeReachability(NodeList[] chains, NodeList sorted, Int32[] order)
		{
			Int32[] chainOf = new Int32[(Int32)order.Length];
			for (Int32 i = 0; i < (Int32)chains.Length; i++)
			{
				INodeCursor cursor = chains[i].GetNodeCursor();
				while (cursor.IsValid)
				{
					chainOf[order[cursor.Node.Index]] = i;
					cursor.Advance();
				}
			}
			Int32[][] reach = (Int32[][])((Array)UtilityHelpers.CreateJaggedArray(typeof(Int32), (Int32)chains.Length, (Int32)chainOf.Length));
			for (Int32 j = 0; j < (Int32)chains.Length; j++)
			{
				for (Int32 k = 0; k < (Int32)chainOf.Length; k++)
				{
					reach[j][k] = Int32.MaxValue;
				}
			}
			INodeCursor nodeCursor = sorted.GetNodeCursor();
			for (nodeCursor.Reset(); nodeCursor.IsValid; nodeCursor.Remove2())
			{
				Int32 position = order[nodeCursor.Node.Index];
				for (IEdgeCursor edgeCursor = nodeCursor.Node.EnumerateInEdgeList(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					Int32 targetPosition = order[edgeCursor.Edge.Target.Index];
					if (targetPosition <= reach[chainOf[targetPosition]][targetPosition])
					{
						for (Int32 l = 0; l < (Int32)chains.Length; l++)
						{
							reach[l][position] = System.Math.Min(reach[l][position], reach[l][targetPosition]);
						}
					}
				}
				// Sets a node's own position in its own chain, so a node counts as reaching
				// itself; CollectTransitiveEdges skips that case by identity.
				reach[chainOf[position]][position] = position;
			}
			return reach;
		}

		/// <summary>
		/// order maps a node index to its topological position as filled by GraphSorting.IsAcyclic.
		/// The edge reordering changes the graph itself, and ReduceTransitivelyInto depends on it.
		/// </summary>
		private static Int32[] SortTopologically(Graph2 graph)
		{
			Int32[] order = new Int32[graph.NodeCount];
			Boolean cyclic = !GraphSorting.IsAcyclic(graph, order);
			if (cyclic)
			{
				throw new InvalidGraphStructureException("Graph must be acyclic for this operation");
			}
			graph.SortNodesAndEdges(null, ComparerFactory.ForTargetIndex(MapFactory.NodeMapFromInts(order)));
			return order;
		}
	}
}

namespace GraphAlgorithms
{
	/// <summary>
	/// Static tree helpers; the private constructor keeps the class from being instantiated.
	/// </summary>
	internal class TreeAlgorithms
	{
		private TreeAlgorithms()
		{
		}

		/// <summary>
		/// Groups edges by the node sets that FindChainDecomposition returns.
		/// </summary>
		public static EdgeList2[] GetEdgeComponents(Graph2 graph)
		{
			NodeList[] components = TreeAlgorithms.FindChainDecomposition(graph);
			return TreeAlgorithms.GroupEdgesByComponent(graph, components);
		}

		/// <summary>
		/// For each component, collects the edges that EnumerateInEdgeList returns for its members
		/// when the other end is in the same component, skipping self-loops. marks stamps members
		/// with a fresh number for each component, so the array never needs clearing; a node in
		/// several components keeps only the latest stamp. PushFirst reverses the order in which
		/// edges are met.
		/// </summary>
		public static EdgeList2[] GroupEdgesByComponent(Graph2 graph, NodeList[] components)
		{
			EdgeList2[] result = new EdgeList2[components.Length];
			Int32[] marks = new Int32[graph.NodeCount];
			Int32 mark = 1;
			Int32 i = 0;
			while (i < (Int32)components.Length)
			{
				NodeList component = components[i];
				EdgeList2 edges = new EdgeList2();
				INodeCursor markCursor = component.GetNodeCursor();
				while (markCursor.IsValid)
				{
					marks[markCursor.Node.Index] = mark;
					markCursor.Advance();
				}
				for (INodeCursor nodeCursor = component.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
				{
					Vertex node = nodeCursor.Node;
					for (IEdgeCursor edgeCursor = node.EnumerateInEdgeList(); edgeCursor.IsValid; edgeCursor.Advance())
					{
						Edge edge = edgeCursor.Edge;
						if (marks[edge.GetOpposite(node).Index] == mark && !edge.SelfLoop)
						{
							edges.PushFirst(edge);
						}
					}
				}
				result[i] = edges;
				i++;
				mark++;
			}
			return result;
		}

		/// <summary>
		/// Peels tree-shaped parts upward from sinks. remaining counts each node's unpeeled out
		/// edges, and a node is peeled once all its children are and its in-degree is at most 1.
		/// Worked: with edges r to a, a to b, a to c and r a source, b and c bring a to 0, a brings
		/// r to 0, and r yields component r, a, b, c. Isolated nodes land in no component.
		/// </summary>
		public static NodeList[] FindChainDecomposition(Graph2 graph)
		{
			Int32[] remaining = new Int32[graph.NodeCount];
			ObjectLinkedList components = new ObjectLinkedList();
			NodeList queue = new NodeList();
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				remaining[node.Index] = node.OutDegree;
				if (node.OutDegree == 0 && node.InDegree == 1)
				{
					queue.AddLast(node);
				}
			}
			while (!queue.Empty)
			{
				Vertex leaf = queue.PopNode();
				// A popped source has no parent to update.
				if (leaf.InDegree > 0)
				{
					// With in-degree 1, the first in edge is the only one.
					Vertex parent = leaf.FirstInEdge.Source;
					Int32 count = remaining[parent.Index] - 1;
					remaining[parent.Index] = count;
					if (parent.InDegree <= 1 && count == 0)
					{
						queue.AddLast(parent);
					}
				}
			}
			for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				Vertex node = nodeCursor.Node;
				Int32 count = remaining[node.Index];
				// A fully peeled node whose in-degree is not 1 is where a peeled subtree attaches:
				// a source or a node with several parents.
				if (count == 0 && node.InDegree != 1 && node.OutDegree > 0)
				{
					NodeList component = new NodeList();
					component.AddLast(node);
					TreeAlgorithms.AppendDescendants(node, component);
					components.AddLast(component);
				}
				else
				{
					// Only partly peeled nodes go on; a count equal to OutDegree means no child
					// was peeled.
					if (count <= 0 || count >= node.OutDegree)
					{
						continue;
					}
					NodeList component = new NodeList();
					component.AddLast(node);
					for (INodeCursor childCursor = node.EnumerateOutTargetNodes(); childCursor.IsValid; childCursor.Advance())
					{
						Vertex child = childCursor.Node;
						// Keeps only peeled children with a single parent, which are the roots of
						// peeled subtrees.
						if (remaining[child.Index] != 0 || child.InDegree != 1)
						{
							continue;
						}
						component.AddLast(child);
						TreeAlgorithms.AppendDescendants(child, component);
					}
					components.AddLast(component);
				}
			}
			NodeList[] result = new NodeList[components.Count];
			components.CopyToTypedArray(result);
			return result;
		}

		/// <summary>
		/// Peels degree-one nodes with direction ignored. Each peeled node hands its collected
		/// nodes and itself to the node at the other end of its last edge, which drops that edge
		/// and is queued once it has one edge left. Holders of collected nodes become components,
		/// themselves first. Worked on path a-b-c: a and c are queued; a gives b [a], so b is
		/// queued; c gives b [a,c]; b then has no edges left, giving component b, a, c.
		/// </summary>
		public static NodeList[] FindPathCover(Graph2 graph)
		{
			NodeList[] collectedNodes = new NodeList[graph.NodeCount];
			EdgeList2[] incident = new EdgeList2[graph.NodeCount];
			ObjectLinkedList components = new ObjectLinkedList();
			NodeList queue = new NodeList();
			for (Int32 i = 0; i < graph.NodeCount; i++)
			{
				collectedNodes[i] = new NodeList();
			}
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Int32 index = cursor.Node.Index;
				collectedNodes[index] = new NodeList();
				incident[index] = new EdgeList2();
				for (IEdgeCursor edgeCursor = cursor.Node.EnumerateIncidentEdges(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					incident[index].Add(edgeCursor.Edge);
				}
				if (incident[index].Count == 1)
				{
					queue.AddLast(cursor.Node);
				}
			}
			while (!queue.Empty)
			{
				Vertex leaf = queue.PopNode();
				// The second end of a last edge finds it already removed by its partner; a lone
				// edge u-v puts u into v, and v is skipped here.
				if (incident[leaf.Index].Count == 0)
				{
					continue;
				}
				Edge edge = incident[leaf.Index].GetCursor2().Edge;
				Vertex neighbor = edge.GetOpposite(leaf);
				collectedNodes[neighbor.Index].AppendList(collectedNodes[leaf.Index]);
				collectedNodes[neighbor.Index].AddLast(leaf);
				incident[neighbor.Index].Remove(edge);
				if (incident[neighbor.Index].Count != 1)
				{
					continue;
				}
				queue.AddLast(neighbor);
			}
			for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				Int32 index = nodeCursor.Node.Index;
				if (collectedNodes[index].Count > 0)
				{
					collectedNodes[index].AddFirst(nodeCursor.Node);
					components.Add(collectedNodes[index]);
				}
			}
			NodeList[] result = new NodeList[components.Count];
			components.CopyToTypedArray(result);
			return result;
		}

		/// <summary>
		/// Requires IsTree and stops at the first node whose out-degree exceeds maxOutDegree.
		/// </summary>
		public static Boolean IsTreeWithMaxOutDegree(Graph2 graph, Int32 maxOutDegree)
		{
			Boolean result;
			Boolean isTree = TreeAlgorithms.IsTree(graph);
			if (isTree)
			{
				INodeCursor cursor = graph.GetNodeCursor();
				while (true)
				{
					if (cursor.IsValid)
					{
						if (cursor.Node.OutDegree <= maxOutDegree)
						{
							cursor.Advance();
						}
						else
						{
							result = false;
							break;
						}
					}
					else
					{
						result = true;
						break;
					}
				}
				return result;
			}
			return false;
		}

		/// <summary>
		/// An empty graph counts as a tree. Otherwise NodeTally must equal EdgeTally plus 1, every
		/// in-degree must be at most 1, exactly one node must have in-degree 0, and the graph must
		/// be connected. The cheap counts run before the connectivity call.
		/// </summary>
		public static Boolean IsTree(Graph2 graph)
		{
			if (graph.Empty)
			{
				return true;
			}
			if (graph.NodeTally != graph.EdgeTally + 1)
			{
				return false;
			}
			Boolean rootFound = false;
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				if (node.InDegree != 0)
				{
					if (node.InDegree != 1)
					{
						return false;
					}
				}
				else if (rootFound)
				{
					return false;
				}
				else
				{
					rootFound = true;
				}
			}
			if (!ComponentAlgorithms.IsConnected(graph))
			{
				return false;
			}
			return rootFound;
		}

		/// <summary>
		/// Runs the same count check, then an undirected search by TreeValidator. Any non-tree edge
		/// or OnRootNode callback throws, which maps to false; edge direction is not checked.
		/// </summary>
		public static Boolean IsTreeByTraversal(Graph2 graph)
		{
			if (graph.Empty)
			{
				return true;
			}
			if (graph.NodeTally != graph.EdgeTally + 1)
			{
				return false;
			}
			TreeAlgorithms.TreeValidator validator = new TreeAlgorithms.TreeValidator();
			Boolean result = true;
			try
			{
				validator.Run(graph);
			}
			catch (InvalidGraphStructureException)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// True for an empty graph, or when every in-degree is at most 1 and at least one node has
		/// in-degree 0.
		/// </summary>
		public static Boolean IsRootedForest(Graph2 graph)
		{
			if (graph.Empty)
			{
				return true;
			}
			Boolean rootFound = false;
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				if (node.InDegree == 0)
				{
					rootFound = true;
				}
				else if (node.InDegree != 1)
				{
					return false;
				}
			}
			return rootFound;
		}

		/// <summary>
		/// In directed mode picks sinks (out-degree 0); otherwise picks nodes with total degree 1.
		/// </summary>
		public static NodeList GetNodesByDegree(Graph2 graph, Boolean directed)
		{
			NodeList result = new NodeList();
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				if (directed && node.OutDegree == 0 || !directed && node.Degree == 1)
				{
					result.Add(node);
				}
			}
			return result;
		}

		/// <summary>
		/// A one-node graph returns that node; otherwise returns the first node of the last layer
		/// that BreadthFirstLayers computes from the degree-one nodes.
		/// </summary>
		public static Vertex FindTreeRoot(Graph2 graph)
		{
			if (graph.NodeTally == 1)
			{
				return graph.FirstNode;
			}
			NodeList[] layers = BreadthFirstLayers.ComputeLayers(graph, TreeAlgorithms.GetNodesByDegree(graph, false));
			return layers[(Int32)layers.Length - 1].GetFirstNode();
		}

		/// <summary>
		/// Prefers a unique source, then a unique sink, and otherwise the centroid; a graph with
		/// two sources and one sink returns the sink.
		/// </summary>
		public static Vertex FindRootNode(Graph2 graph)
		{
			INodeCursor cursor = graph.GetNodeCursor();
			Vertex candidate = null;
			Int32 count = 0;
			cursor.Initialize();
			while (cursor.IsValid)
			{
				if (cursor.Node.InDegree == 0)
				{
					candidate = cursor.Node;
					count++;
				}
				cursor.Advance();
			}
			if (count == 1)
			{
				return candidate;
			}
			count = 0;
			cursor.Initialize();
			while (cursor.IsValid)
			{
				if (cursor.Node.OutDegree == 0)
				{
					candidate = cursor.Node;
					count++;
				}
				cursor.Advance();
			}
			if (count == 1)
			{
				return candidate;
			}
			return TreeAlgorithms.FindCentroid(graph);
		}

		public static EdgeList2 GetTreeEdges(Graph2 graph)
		{
			return TreeAlgorithms.CollectTreeEdges(graph, TreeAlgorithms.FindRootNode(graph));
		}

		/// <summary>
		/// The values store is scratch and is dropped after the call.
		/// </summary>
		public static Vertex FindCentroid(Graph2 graph)
		{
			Int32[] values = new Int32[graph.NodeCount];
			IMutableStore store = MapFactory.NodeMapFromInts(values);
			return TreeAlgorithms.FindCentroidWithWeights(graph, store);
		}

		/// <summary>
		/// CollectTreeEdges reverses edges so that ComputeCentrality can walk out edges from the
		/// first node; the loop reverses the same edges again, so the graph leaves with its
		/// original directions. The store receives each node's value.
		/// </summary>
		public static Vertex FindCentroidWithWeights(Graph2 graph, IMutableStore store)
		{
			Vertex firstNode = graph.FirstNode;
			Vertex[] best = new Vertex[1];
			Int32[] sizes = new Int32[graph.NodeCount];
			ArraySorter.Fill(sizes, -1);
			EdgeList2 reversed = TreeAlgorithms.CollectTreeEdges(graph, firstNode);
			TreeAlgorithms.ComputeCentrality(firstNode, store, best, sizes, -1);
			for (IEdgeCursor cursor = reversed.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				graph.ReverseEdge(cursor.Edge);
			}
			return best[0];
		}

		/// <summary>
		/// value counts pairs of other nodes whose tree path passes through node: pairs split
		/// between below and above, childSizes times (n-1-childSizes), plus pairs in two different
		/// child subtrees. Worked: path a to b to c from a gives c 0, b 1 times 1 = 1, a 2 times 0
		/// = 0, so b wins. Ties keep the first node, and the start value of -1 lets a value of 0
		/// win.
		/// </summary>
		private static Int32 ComputeCentrality(Vertex node, IMutableStore store, Vertex[] best, Int32[] sizes, Int32 bestValue)
		{
			Int32 childSizes = 0;
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex target = edge.Target;
				Int32 childBest = TreeAlgorithms.ComputeCentrality(target, store, best, sizes, bestValue);
				if (childBest > bestValue)
				{
					bestValue = childBest;
				}
				childSizes = childSizes + sizes[target.Index];
			}
			Int32 value = childSizes * (node.Graph.NodeTally - 1 - childSizes);
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex first = edge.Target;
				for (Edge other = edge.NextOutEdge; other != null; other = other.NextOutEdge)
				{
					Vertex second = other.Target;
					value = value + sizes[first.Index] * sizes[second.Index];
				}
			}
			store.SetInt(node, value);
			// Subtree size including node, which the parent reads after the recursive call.
			sizes[node.Index] = childSizes + 1;
			if (value > bestValue)
			{
				bestValue = value;
				best[0] = node;
			}
			return bestValue;
		}

		/// <summary>
		/// Searches from root with direction ignored and reverses each collected edge. The edges
		/// stay reversed, and the returned list lets a caller undo the change.
		/// </summary>
		public static EdgeList2 CollectTreeEdges(Graph2 graph, Vertex root)
		{
			EdgeList2 result = new EdgeList2();
			DepthFirstVisitor collector = new TreeAlgorithms.BackEdgeCollector(result);
			collector.DirectedMode = false;
			collector.RunFrom(graph, root);
			for (IEdgeCursor cursor = result.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				graph.ReverseEdge(cursor.Edge);
			}
			return result;
		}

		/// <summary>
		/// Appends in preorder, each target followed by its own descendants, following out edges
		/// only; the recursion is as deep as the subtree.
		/// </summary>
		private static void AppendDescendants(Vertex node, NodeList nodes)
		{
			Vertex target;
			for (INodeCursor cursor = node.EnumerateOutTargetNodes(); cursor.IsValid; nodes.AddLast(target), TreeAlgorithms.AppendDescendants(target, nodes), cursor.Advance())
			{
				target = cursor.Node;
			}
			return;
		}

		/// <summary>
		/// Finds where the NextOnPath walks from the listed nodes meet on the way to root. It
		/// returns null for an empty list and root when a listed node is root. The first node's
		/// path gets marks 1, 2, and so on up to root, so larger marks lie nearer root. Each later
		/// node walks until it hits a marked node, and a hit above candidate moves candidate there.
		/// Worked: f to p to root marked 1, 2, 3 gives candidate p; s to root hits root (3 &gt; 2),
		/// so the result is root.
		/// </summary>
		public static Vertex FindIntersection(Graph2 graph, Vertex root, Boolean reverse, NodeList nodes)
		{
			if (nodes.Count == 0)
			{
				return null;
			}
			Int32[] marks = new Int32[graph.NodeTally];
			INodeCursor cursor = nodes.GetNodeCursor();
			Vertex node = cursor.Node;
			if (node == root)
			{
				return root;
			}
			Int32 mark = 1;
			while (node != root)
			{
				Int32 current = mark;
				mark = current + 1;
				marks[node.Index] = current;
				node = TreeAlgorithms.NextOnPath(node, reverse);
			}
			marks[node.Index] = mark;
			// The candidate starts one step past the first node, so a lone non-root node returns
			// its next node.
			Vertex candidate = TreeAlgorithms.NextOnPath(cursor.Node, reverse);
			cursor.Advance();
			while (candidate != root && cursor.IsValid)
			{
				node = cursor.Node;
				if (node == root)
				{
					return root;
				}
				if (marks[node.Index] >= marks[candidate.Index])
				{
					candidate = TreeAlgorithms.NextOnPath(node, reverse);
				}
				else
				{
					while (marks[node.Index] == 0)
					{
						marks[node.Index] = 1;
						node = TreeAlgorithms.NextOnPath(node, reverse);
					}
					if (marks[node.Index] != 1 && marks[node.Index] > marks[candidate.Index])
					{
						candidate = node;
					}
				}
				cursor.Advance();
			}
			return candidate;
		}

		/// <summary>
		/// Uses only the first edge, so every node walked before root must have one.
		/// </summary>
		private static Vertex NextOnPath(Vertex node, Boolean reverse)
		{
			if (!reverse)
			{
				return node.FirstOutEdge.Target;
			}
			return node.FirstInEdge.Source;
		}

		/// <summary>
		/// Stores heights, not depths: a sink gets 1 and any other node 1 plus its largest child
		/// height, starting from FindRootNode.
		/// </summary>
		public static void ComputeDepthsFromRoot(Graph2 graph, IMutableStore store)
		{
			TreeAlgorithms.AssignHeights(TreeAlgorithms.FindRootNode(graph), store);
		}

		/// <summary>
		/// Stores subtree sizes counting the node itself, starting from FindRootNode.
		/// </summary>
		public static void ComputeSizesFromRoot(Graph2 graph, IMutableStore store)
		{
			TreeAlgorithms.AssignSubtreeSizes(TreeAlgorithms.FindRootNode(graph), store);
		}

		private static Int32 AssignSubtreeSizes(Vertex node, IMutableStore store)
		{
			Int32 size = 1;
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				size = size + TreeAlgorithms.AssignSubtreeSizes(edge.Target, store);
			}
			store.SetInt(node, size);
			return size;
		}

		private static Int32 AssignHeights(Vertex node, IMutableStore store)
		{
			Int32 height = 0;
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				height = System.Math.Max(height, TreeAlgorithms.AssignHeights(edge.Target, store));
			}
			store.SetInt(node, height + 1);
			return height + 1;
		}

		/// <summary>
		/// Undirected search visitor that throws InvalidGraphStructureException on a non-tree edge
		/// or on an OnRootNode callback.
		/// </summary>
		internal class TreeValidator : DepthFirstVisitor
		{
			public TreeValidator()
			{
				this.DirectedMode = false;
			}

			protected override void OnEdgeTraversed(Edge edge, Vertex node, Boolean treeEdge)
			{
				if (!treeEdge)
				{
					throw new InvalidGraphStructureException(null);
				}
			}

			protected override void OnRootNode(Vertex node)
			{
				throw new InvalidGraphStructureException(null);
			}
		}

		/// <summary>
		/// Prepends each tree edge whose Source equals the node that OnEdgeTraversed receives, so
		/// the list ends up in reverse encounter order.
		/// </summary>
		private sealed class BackEdgeCollector : DepthFirstVisitor
		{
			private readonly EdgeList2 edges;

			public BackEdgeCollector(EdgeList2 edges)
			{
				this.edges = edges;
			}

			protected override void OnEdgeTraversed(Edge edge, Vertex node, Boolean treeEdge)
			{
				if (treeEdge && edge.Source == node)
				{
					this.edges.PushFirst(edge);
				}
			}
		}
	}
}
