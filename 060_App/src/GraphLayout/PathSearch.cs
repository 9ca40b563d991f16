/*
 * Enumerates simple paths between two vertices one at a time. A depth-first search keeps an edge
 * cursor for each vertex, so it can stop after each path and resume on the next Advance. Before
 * the search, CreateMask marks edges to skip. With reverse set, these are edges not inside a
 * component that holds both source and target. Otherwise, they are edges outside the biconnected
 * components touched by one path between the two vertices. Reverse also makes the search follow
 * in-edge lists instead of incident edges. CollectPaths drains an enumerator into an array, while
 * EnumeratePaths returns the lazy cursor.
 */
using Collections;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal sealed class PathSearch
	{
		internal class PathEnumerator : GraphAlgorithms.ICursor
		{
			internal readonly Graph2 Graph;

			internal readonly Vertex Source;

			internal readonly Vertex Target;

			internal readonly bool Reverse;

			internal EdgeList2 CurrentPath;

			private EdgeList2 workingPath;

			private NodeList pendingNodes;

			private IMutableStore visited;

			private IMutableStore edgeCursors;

			private IFilter filter;

			private ITypedAccessor excludedEdges;

			public virtual object Current
			{
				get
				{
					return CurrentPath;
				}
			}

			public virtual bool IsValid
			{
				get
				{
					return CurrentPath != null;
				}
			}

			/// <summary>
			/// Counts by running a fresh enumerator without the filter, so this cursor's position
			/// is untouched but paths the filter rejects are counted too.
			/// </summary>
			public virtual int Size
			{
				get
				{
					int count = 0;
					for (GraphAlgorithms.ICursor cursor = new PathEnumerator(Graph, Source, Target, Reverse, null); cursor.IsValid; cursor.Advance())
					{
						count++;
					}
					return count;
				}
			}

			public virtual void Reset()
			{
				throw new System.NotSupportedException();
			}

			public virtual void Remove2()
			{
				throw new System.NotSupportedException();
			}

			internal PathEnumerator(Graph2 graph, Vertex source, Vertex target, bool reverse, IFilter pathFilter)
			{
				if (graph == null || source == null || target == null)
				{
					throw new System.ArgumentException("Arguments need to be non-null");
				}
				excludedEdges = CreateMask(graph, source, target, reverse);
				Graph = graph;
				Source = source;
				Target = target;
				Reverse = reverse;
				filter = pathFilter;
				Initialize();
			}

			/// <summary>
			/// Clears visited flags, rewinds every vertex's edge cursor and seeds the search with
			/// Source marked visited. It computes the first path at once, so IsValid is meaningful
			/// right after construction.
			/// </summary>
			public virtual void Initialize()
			{
				visited = MapFactory.NodeMapFromBools(new bool[Graph.NodeTally]);
				edgeCursors = MapFactory.NodeMapFromObjects(new IEdgeCursor[Graph.NodeTally]);
				INodeCursor nodeCursor = Graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					edgeCursors.SetObject(node, Reverse ? node.EnumerateInEdgeList() : node.EnumerateIncidentEdges());
					nodeCursor.Advance();
				}
				pendingNodes = new NodeList();
				visited.SetBool(Source, true);
				pendingNodes.PushFirst(Source);
				workingPath = new EdgeList2();
				CurrentPath = FindNextPath();
			}

			public virtual void Advance()
			{
				CurrentPath = FindNextPath();
			}

			/// <summary>
			/// workingPath holds the edges from Source to current. A vertex leaves the search only
			/// when its cursor runs out; then the last edge is dropped, the vertex is unmarked and
			/// its cursor rewound. Later branches may therefore pass through it again, which yields
			/// every simple path rather than one spanning tree. Returns null once no vertex is
			/// pending.
			/// </summary>
			private EdgeList2 FindNextPath()
			{
				while (!pendingNodes.Empty)
				{
					Vertex current = pendingNodes.PopNode();
					IEdgeCursor edgeCursor = (IEdgeCursor)edgeCursors.GetValue(current);
					while (edgeCursor.IsValid)
					{
						Edge edge = edgeCursor.Edge;
						if (excludedEdges != null && excludedEdges.GetBoolValue(edge))
						{
							edgeCursor.Advance();
							continue;
						}
						Vertex opposite = edge.GetOpposite(current);
						// Target is never marked visited, so it is only ever the end of a path.
						if (opposite == Target)
						{
							// When Source equals Target, leaving and returning along the same edge
							// is skipped, so a cycle needs at least two distinct edges.
							if (Source == Target && !workingPath.Empty && edge == workingPath.LastEdge())
							{
								edgeCursor.Advance();
								continue;
							}
							workingPath.Add(edge);
							edgeCursor.Advance();
							if (filter == null || filter.Matches(workingPath))
							{
								// current is pushed back so the next call resumes its edge scan. A
								// copy is returned because workingPath keeps changing.
								pendingNodes.PushFirst(current);
								EdgeList2 result = new EdgeList2(workingPath);
								workingPath.PopLast();
								return result;
							}
							workingPath.PopLast();
						}
						else if (!visited.GetBoolValue(opposite))
						{
							visited.SetBool(opposite, true);
							pendingNodes.PushFirst(current);
							workingPath.Add(edge);
							edgeCursor.Advance();
							edgeCursor = (IEdgeCursor)edgeCursors.GetValue(opposite);
							current = opposite;
						}
						else
						{
							edgeCursor.Advance();
						}
					}
					if (!workingPath.Empty)
					{
						workingPath.RemoveCell(workingPath.LastCell);
					}
					visited.SetBool(current, false);
					edgeCursor.Initialize();
				}
				return null;
			}
		}

		public PathSearch()
		{
		}

		internal static EdgeList2[] CollectPaths(Graph2 graph, Vertex source, Vertex target, bool reverse, IFilter filter)
		{
			ObjectList paths = new ObjectList();
			for (GraphAlgorithms.ICursor cursor = new PathEnumerator(graph, source, target, reverse, filter); cursor.IsValid; cursor.Advance())
			{
				paths.Add(cursor.Current);
			}
			return (EdgeList2[])paths.CopyToTypedArray(new EdgeList2[paths.Count]);
		}

		internal static GraphAlgorithms.ICursor EnumeratePaths(Graph2 graph, Vertex source, Vertex target, bool reverse)
		{
			return new PathEnumerator(graph, source, target, reverse, null);
		}

		internal static ITypedAccessor CreateMask(Graph2 graph, Vertex source, Vertex target, bool reverse)
		{
			IMutablePropertyStore mask = MapFactory.EdgeMapFromBools(new bool[graph.EdgeTally]);
			if (reverse)
			{
				MaskOutsideComponent(graph, source, target, mask);
			}
			else
			{
				MaskOutsideBiconnectedPath(graph, source, target, mask);
			}
			return mask;
		}

		private static void MaskOutsideComponent(Graph2 graph, Vertex source, Vertex target, IMutablePropertyStore mask)
		{
			// A temporary target-to-source edge is present while components are counted and is
			// removed right after, which leaves the graph's edges as before.
			Edge closingEdge = graph.CreateEdge(target, source);
			IMutableStore components = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			ComponentAlgorithms.CountComponents(graph, components);
			graph.RemoveEdge(closingEdge);
			int sourceComponent = components.GetIntValue(source);
			int targetComponent = components.GetIntValue(target);
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				// If source and target end up in different components, every edge is masked and no
				// path is reported.
				if (targetComponent != sourceComponent || components.GetIntValue(edge.Source) != sourceComponent || components.GetIntValue(edge.Target) != sourceComponent)
				{
					mask.SetBool(edge, true);
				}
				edgeCursor.Advance();
			}
		}

		private static void MaskOutsideBiconnectedPath(Graph2 graph, Vertex source, Vertex target, IMutablePropertyStore mask)
		{
			IMutablePropertyStore edgeComponents = MapFactory.EdgeMapFromInts(new int[graph.EdgeTally]);
			ComponentAlgorithms.CountBiconnectedComponents(graph, edgeComponents);
			EdgeList2 path = null;
			// When source equals target, the source's incident edges stand in for the path.
			path = ((target == source) ? new EdgeList2(source.EnumerateIncidentEdges()) : GraphAnalysis.FindPath(graph, source, target, false));
			IObjectSet pathComponents = new HashSet();
			IEdgeCursor pathCursor = path.GetCursor2();
			while (pathCursor.IsValid)
			{
				Edge edge = pathCursor.Edge;
				pathComponents.Add(edgeComponents.GetIntValue(edge));
				pathCursor.Advance();
			}
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				// Edges whose biconnected component is not crossed by that path are masked.
				if (!pathComponents.Contains(edgeComponents.GetIntValue(edge)))
				{
					mask.SetBool(edge, true);
				}
				edgeCursor.Advance();
			}
		}
	}
}
