/*
 * Static edge-selection routines over Graph2: some write a true or false mark for every edge into
 * a caller-supplied store, and others return the chosen edges in a new EdgeList2. The weighted
 * marking peels vertices off a DoublePriorityQueue keyed on the lighter of each vertex's remaining
 * in-weight and out-weight, with arrays indexed by node and edge Index. The increasing-edge
 * marking compares topological numbers. A depth-first visitor keeps the current search path and
 * trims it to a cycle, and component labels decide which edges lie inside one component.
 */
using System;
using Collections;
using Algorithms;
using DoublePriorityQueue = Algorithms.DoublePriorityQueue;
using GraphLayout;

namespace GraphAlgorithms
{
	
	internal class EdgeAlgorithms
	{
		/// <summary>
		/// Records the current depth-first path: each tree edge is appended when it is traversed,
		/// and the newest one is dropped on each retreat. The first traversal into a vertex that is
		/// still in the Entered state ends recording, after the list is trimmed to a cycle through
		/// that vertex.
		/// </summary>
		private sealed class EdgeCollector : DepthFirstVisitor
		{
			internal bool Finished;
			private readonly EdgeList2 edges;
			public EdgeCollector(EdgeList2 edgeList)
			{
				edges = edgeList;
				Finished = false;
			}
			protected override void OnEdgeTraversed(Edge edge, Vertex vertex, bool treeEdge)
			{
				if (!Finished)
				{
					// The cursor steps from its reset position until it meets an edge that touches
					// vertex, and count drops once per step; all but one of the remaining counted
					// edges are then popped from the front. E.g. three edges with one step before
					// the match: count becomes 2, so one edge is popped before the closing edge is
					// appended.
					if (nodeStates.GetValue(vertex) == DepthFirstVisitor.Entered)
					{
						Finished = true;
						int count = edges.Count;
						IEdgeCursor cursor = edges.GetCursor2();
						cursor.Reset();
						while (cursor.IsValid && ((cursor.Edge).Source != vertex && (cursor.Edge).Target != vertex))
						{
							cursor.Remove2();
							count--;
						}
						// A self-loop is a cycle on its own, so the list is emptied and then holds
						// only that edge.
						if (edge.SelfLoop)
						{
							edges.Clear();
						}
						else
						{
							while (--count > 0)
							{
								edges.PopFirst();
							}
						}
						edges.AddLast(edge);
						return;
					}
					if (treeEdge)
					{
						edges.AddLast(edge);
					}
				}
			}
			/// <summary>
			/// Dropping the last cell keeps the list in step with the path; once Finished is set,
			/// the list stays frozen.
			/// </summary>
			protected override void OnEdgeRetreated(Edge edge, Vertex vertex)
			{
				if (!Finished)
				{
					edges.RemoveCell(edges.LastCell);
				}
			}
		}
		/// <summary>
		/// Each edge weighs 1, so the starting in and out sums are plain in-degree and out-degree
		/// counts.
		/// </summary>
		public static void ProcessUnweighted(Graph2 graph, IMutablePropertyStore marks)
		{
			EdgeAlgorithms.ProcessWeighted(graph, marks, Algorithms.ProviderFactory.Constant(Convert.ToDouble(1)));
		}
		/// <summary>
		/// Repeatedly takes the vertex whose lighter side is lightest and marks its edges on that
		/// lighter side, with ties going to the out-edges; the other edges at that vertex stay
		/// unmarked. An edge is handled only once, when its first endpoint leaves the queue, and
		/// its weight is then subtracted from the other endpoint's sums before that endpoint's
		/// priority is refreshed.
		/// </summary>
		public static void ProcessWeighted(Graph2 graph, IMutablePropertyStore marks, ITypedAccessor weights)
		{
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				marks.SetBool(edgeCursor.Edge, false);
				edgeCursor.Advance();
			}
			// These arrays are indexed by Index, so edge indices must lie below EdgeTally and node
			// indices below NodeTally.
			bool[] handled = new bool[graph.EdgeTally];
			double[] outWeights = new double[graph.NodeTally];
			double[] inWeights = new double[graph.NodeTally];
			DoublePriorityQueue queue = new DoublePriorityQueue(graph);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				double inWeight = 0.0;
				double outWeight = 0.0;
				Edge outEdge = node.FirstOutEdge;
				while (outEdge != null)
				{
					outWeight += weights.GetDoubleValue(outEdge);
					outEdge = outEdge.NextOutEdge;
				}
				Edge inEdge = node.FirstInEdge;
				while (inEdge != null)
				{
					inWeight += weights.GetDoubleValue(inEdge);
					inEdge = inEdge.NextInEdge;
				}
				queue.Add(node, Math.Min(outWeight, inWeight));
				outWeights[node.Index] = outWeight;
				inWeights[node.Index] = inWeight;
				nodeCursor.Advance();
			}
			while (!queue.Empty)
			{
				Vertex current = queue.RemoveMin();
				int index = current.Index;
				// E.g. with a remaining in-weight of 3 and out-weight of 1, the out-edges are
				// marked and the in-edges are only discounted from their sources.
				if (inWeights[index] >= outWeights[index])
				{
					Edge outEdge1 = current.FirstOutEdge;
					while (outEdge1 != null)
					{
						int edgeIndex = outEdge1.Index;
						if (!handled[edgeIndex])
						{
							Vertex target = outEdge1.Target;
							int targetIndex = target.Index;
							inWeights[targetIndex] -= weights.GetDoubleValue(outEdge1);
							marks.SetBool(outEdge1, true);
							queue.UpdatePriority(target, Math.Min(inWeights[targetIndex], outWeights[targetIndex]));
							handled[edgeIndex] = true;
						}
						outEdge1 = outEdge1.NextOutEdge;
					}
					Edge inEdge1 = current.FirstInEdge;
					while (inEdge1 != null)
					{
						int edgeIndex2 = inEdge1.Index;
						if (!handled[edgeIndex2])
						{
							Vertex source = inEdge1.Source;
							int sourceIndex = source.Index;
							outWeights[sourceIndex] -= weights.GetDoubleValue(inEdge1);
							queue.UpdatePriority(source, Math.Min(inWeights[sourceIndex], outWeights[sourceIndex]));
							handled[edgeIndex2] = true;
						}
						inEdge1 = inEdge1.NextInEdge;
					}
				}
				else
				{
					Edge outEdge2 = current.FirstOutEdge;
					while (outEdge2 != null)
					{
						int edgeIndex3 = outEdge2.Index;
						if (!handled[edgeIndex3])
						{
							Vertex target2 = outEdge2.Target;
							int targetIndex2 = target2.Index;
							inWeights[targetIndex2] -= weights.GetDoubleValue(outEdge2);
							queue.UpdatePriority(target2, Math.Min(inWeights[targetIndex2], outWeights[targetIndex2]));
							handled[edgeIndex3] = true;
						}
						outEdge2 = outEdge2.NextOutEdge;
					}
					Edge inEdge2 = current.FirstInEdge;
					while (inEdge2 != null)
					{
						int edgeIndex4 = inEdge2.Index;
						if (!handled[edgeIndex4])
						{
							Vertex source2 = inEdge2.Source;
							int sourceIndex2 = source2.Index;
							outWeights[sourceIndex2] -= weights.GetDoubleValue(inEdge2);
							marks.SetBool(inEdge2, true);
							queue.UpdatePriority(source2, Math.Min(inWeights[sourceIndex2], outWeights[sourceIndex2]));
							handled[edgeIndex4] = true;
						}
						inEdge2 = inEdge2.NextInEdge;
					}
				}
			}
		}
		/// <summary>
		/// An edge is marked when its source's topological number is below its target's; equal
		/// numbers, as for a self-loop, and decreasing ones stay false. E.g. source 2 and target 5
		/// is marked, while source 5 and target 2 is not.
		/// </summary>
		public static void MarkIncreasingEdges(Graph2 graph, IMutablePropertyStore marks)
		{
			int[] order = new int[graph.NodeTally];
			GraphSorting.ComputeTopologicalIndices(graph, order);
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				marks.SetBool(edge, false);
				if (order[edge.Source.Index] < order[edge.Target.Index])
				{
					marks.SetBool(edge, true);
				}
				cursor.Advance();
			}
		}
		/// <summary>
		/// Returns the list EdgeCollector fills, which holds the trimmed cycle once one is found;
		/// directed is passed on as the visitor's DirectedMode.
		/// </summary>
		public static EdgeList2 BuildSearchTree(Graph2 graph, bool directed)
		{
			EdgeList2 result = new EdgeList2();
			DepthFirstVisitor visitor = new EdgeAlgorithms.EdgeCollector(result);
			visitor.DirectedMode = directed;
			visitor.Run(graph);
			return result;
		}
		/// <summary>
		/// Labels nodes with CountComponents when directed and AssignComponents otherwise, then
		/// keeps the edges whose two endpoints got the same label, so self-loops always qualify.
		/// The labels live in a node map backed by a fresh int array of NodeTally entries.
		/// </summary>
		public static EdgeList2 GetIntraComponentEdges(Graph2 graph, bool directed)
		{
			EdgeList2 result = new EdgeList2();
			IMutableStore components = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			if (directed)
			{
				ComponentAlgorithms.CountComponents(graph, components);
			}
			else
			{
				ComponentAlgorithms.AssignComponents(graph, components);
			}
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (components.GetIntValue(edge.Source) == components.GetIntValue(edge.Target))
				{
					result.Add(edge);
				}
				cursor.Advance();
			}
			return result;
		}
	}
}
