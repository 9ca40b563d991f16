/*
 * Splits a graph into edge groups, planarizes each group through an inner view, and puts the
 * results back together as one embedding, along with helpers that keep edge marks correct and add
 * edges around marked nodes. Planarizer.AddChild drives the work: it strips every edge, then for
 * each group re-adds only that group's edges, hands the map to the inner view, appends each node's
 * edge order to a shared node map and collects the inner view's edges into hiddenEdges. At the end
 * it restores the edges, removes the hidden ones, sorts each node's edges by the saved order and
 * rebuilds faces. The two IArrayMutator rules copy per-edge marks onto edges created when an edge
 * is split or merged. BiconnectedPlanarizer adds two other ways to form the edge groups.
 * SwapFinder must run FindSwaps before ApplySwaps, because ApplySwaps consumes the candidate list
 * that FindSwaps fills.
 */
using System;
using System.Collections;
using GraphAlgorithms;
using Algorithms;
namespace GraphLayout
{
	/// <summary>
	/// Carries marks through edge splits and merges: two boolean marks and an int value follow each
	/// edge and its twin, while the end mark is placed only on the outer pieces.
	/// </summary>
	internal class ConflictRuleOne : IArrayMutator
	{
		public ConflictRuleOne(EdgeRecoverer planarMap, IMutablePropertyStore primaryMarks, IMutablePropertyStore secondaryMarks, IMutablePropertyStore endMarks, IMutablePropertyStore edgeValues)
		{
			this.primaryMarks = primaryMarks;
			this.secondaryMarks = secondaryMarks;
			this.endMarks = endMarks;
			this.edgeValues = edgeValues;
			this.planarMap = planarMap;
		}

		/// <summary>
		/// When an edge is split into newEdges, every piece takes the edge's primary and secondary
		/// marks and each piece's twin takes the old twin's marks. The int value goes to both
		/// directions. The end mark goes only to newEdges[0], and the twin's end mark goes only to
		/// the twin of the last piece, because newTwin still holds that twin after the loop.
		/// Example: splitting e into [a,b,c] with e and twin(e) both end-marked marks a and
		/// twin(c). newEdges must hold at least one edge when end is set.
		/// </summary>
		public virtual void InsertAfter(Edge edge, Edge[] newEdges)
		{
			bool primary = this.primaryMarks.GetBoolValue(edge);
			bool secondary = this.secondaryMarks.GetBoolValue(edge);
			bool end = this.endMarks.GetBoolValue(edge);
			int value = this.edgeValues.GetIntValue(edge);
			Edge twin = this.planarMap.GetTwin(edge);
			// A missing twin reads as unmarked in every store instead of being queried.
			bool twinPrimary = twin != null && this.primaryMarks.GetBoolValue(twin);
			bool twinSecondary = twin != null && this.secondaryMarks.GetBoolValue(twin);
			bool twinEnd = twin != null && this.endMarks.GetBoolValue(this.planarMap.GetTwin(edge));
			Edge newTwin = null;
			int i;
			for (i = 0; i < newEdges.Length; i++)
			{
				Edge newEdge = newEdges[i];
				newTwin = this.planarMap.GetTwin(newEdge);
				this.primaryMarks.SetBool(newEdge, primary);
				this.primaryMarks.SetBool(newTwin, twinPrimary);
				this.secondaryMarks.SetBool(newEdge, secondary);
				this.secondaryMarks.SetBool(newTwin, twinSecondary);
				this.edgeValues.SetInt(newEdge, value);
				this.edgeValues.SetInt(newTwin, value);
			}
			// Runs after the loop on purpose so that newTwin refers to the twin of the final
			// piece.
			if (twinEnd)
			{
				this.endMarks.SetBool(newTwin, true);
			}
			if (end)
			{
				this.endMarks.SetBool(newEdges[0], true);
			}
		}

		/// <summary>
		/// When edges are merged into one, the end marks are ORed across all inputs in each
		/// direction: if any input (or any input's twin) was an end, the merged edge (or its twin)
		/// becomes one. The other marks and the int value come only from edges[0] and its twin, so
		/// edges must be non-empty.
		/// </summary>
		public virtual void InsertBefore(Edge[] edges, Edge merged)
		{
			bool anyEnd = false;
			bool anyTwinEnd = false;
			int i;
			for (i = 0; i < edges.Length; i++)
			{
				Edge edge = edges[i];
				Edge rev = this.planarMap.GetTwin(edge);
				if (this.endMarks.GetBoolValue(edge))
				{
					anyEnd = true;
				}
				if (this.endMarks.GetBoolValue(rev))
				{
					anyTwinEnd = true;
				}
			}
			if (anyEnd)
			{
				this.endMarks.SetBool(merged, true);
			}
			if (anyTwinEnd)
			{
				this.endMarks.SetBool(this.planarMap.GetTwin(merged), true);
			}
			bool primary = this.primaryMarks.GetBoolValue(edges[0]);
			bool secondary = this.secondaryMarks.GetBoolValue(edges[0]);
			int value = this.edgeValues.GetIntValue(edges[0]);
			Edge firstTwin = this.planarMap.GetTwin(edges[0]);
			bool twinPrimary = this.primaryMarks.GetBoolValue(firstTwin);
			bool twinSecondary = this.secondaryMarks.GetBoolValue(firstTwin);
			Edge mergedTwin = this.planarMap.GetTwin(merged);
			this.primaryMarks.SetBool(merged, primary);
			this.primaryMarks.SetBool(mergedTwin, twinPrimary);
			this.secondaryMarks.SetBool(merged, secondary);
			this.secondaryMarks.SetBool(mergedTwin, twinSecondary);
			this.edgeValues.SetInt(merged, value);
			this.edgeValues.SetInt(mergedTwin, value);
		}

		/// <summary>
		/// Does nothing; these marks follow only edge splits and merges, not face changes.
		/// </summary>
		public virtual void ReplaceRange(Edge edge, Face[] oldFaces, Face[] newFaces)
		{
		}

		public virtual void SwapRange(Edge edge, Face[] oldFaces, Face[] newFaces)
		{
		}

		private IMutablePropertyStore primaryMarks;

		private IMutablePropertyStore endMarks;

		private IMutablePropertyStore secondaryMarks;

		private IMutablePropertyStore edgeValues;

		private EdgeRecoverer planarMap;
	}
	internal class Planarizer : IContainerView
	{
		/// <summary>
		/// hiddenEdges gathers edges across every group, and completed stays false until AddChild
		/// finishes.
		/// </summary>
		public Planarizer(IContainerView inner)
		{
			this.inner = null;
			this.inner = inner;
			this.hiddenEdges = new EdgeList2();
			this.completed = false;
		}

		/// <summary>
		/// Treats the graph as a set of separate edge groups and runs the inner view on each group
		/// in turn. The graph is changed in place, and the node map persists across groups, so a
		/// node shared by several groups gets each group's edge order appended one after another.
		/// </summary>
		public virtual void AddChild(EdgeRecoverer map)
		{
			EdgeList2 removedEdges = null;
			EdgeList2 component = null;
			EdgeList2[] components = null;
			NodeList isolatedNodes = new NodeList();
			this.planarMap = map;
			this.graph = map.Graph();
			IMutableStore embedding = this.graph.CreateNodeMap();
			components = ComponentAlgorithms.BiconnectedEdgeComponents(map.Graph());
			// Every edge is removed first; removedEdges starts as the full original edge set and
			// is re-added at the end.
			removedEdges = this.RemoveAllEdges(this.graph);
			for (int i = 0; i < components.Length; i++)
			{
				component = components[i];
				IEdgeCursor componentCursor = component.GetCursor2();
				while (componentCursor.IsValid)
				{
					this.graph.AddEdgeSilently(componentCursor.Edge);
					componentCursor.Advance();
				}
				// Nodes left with no edges in this group are taken out before the inner view runs,
				// so it sees only the current group's nodes, and they are put back right after.
				isolatedNodes.Clear();
				INodeCursor nodeCursor = this.graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					if (node.Degree == 0)
					{
						isolatedNodes.Add(node);
						this.graph.RemoveNodeSilently(nodeCursor.Node);
					}
					nodeCursor.Advance();
				}
				Logger.TraceLineAtLevel(this, 0, "Compute Planar Subgraph for biconnected component...");
				// The inner view works on the same planarMap; its GetContent edges are treated as
				// edges to leave out of the final graph.
				this.inner.AddChild(this.planarMap);
				Logger.TraceLineAtLevel(this, 0, "Save planarization...");
				this.SaveEmbedding(embedding);
				Logger.TraceLineAtLevel(this, 0, "Store hidden edges...");
				IEdgeCursor hiddenCursor = this.inner.GetContent().GetCursor2();
				while (hiddenCursor.IsValid)
				{
					this.hiddenEdges.Add(hiddenCursor.Edge);
					hiddenCursor.Advance();
				}
				INodeCursor isolatedCursor = isolatedNodes.GetNodeCursor();
				while (isolatedCursor.IsValid)
				{
					this.graph.AddNodeSilently(isolatedCursor.Node);
					isolatedCursor.Advance();
				}
				// Clears this group's edges before the next group is added. Edges the map reports
				// as marked are also queued for re-insertion at the end.
				IEdgeCursor graphEdgeCursor = this.graph.GetEdgeCursor();
				while (graphEdgeCursor.IsValid)
				{
					if (this.planarMap.IsEdgeMarked(graphEdgeCursor.Edge))
					{
						removedEdges.Add(graphEdgeCursor.Edge);
					}
					this.graph.RemoveEdgeSilently(graphEdgeCursor.Edge);
					graphEdgeCursor.Advance();
				}
			}
			IEdgeCursor removedCursor = removedEdges.GetCursor2();
			while (removedCursor.IsValid)
			{
				this.graph.AddEdgeSilently(removedCursor.Edge);
				removedCursor.Advance();
			}
			// Edges that the inner view reported for any group are removed last, so they are
			// missing from the final graph even though they were re-added just above.
			IEdgeCursor hiddenEdgeCursor = this.hiddenEdges.GetCursor2();
			while (hiddenEdgeCursor.IsValid)
			{
				this.graph.RemoveEdgeSilently(hiddenEdgeCursor.Edge);
				hiddenEdgeCursor.Advance();
			}
			// The node order has to be applied before FindFaces, because face discovery follows
			// each node's edge order.
			this.ApplyEmbedding(embedding);
			this.planarMap.FindFaces();
			this.graph.RegisterNodeMap(embedding);
			this.completed = true;
			this.OnCompleted();
		}

		/// <summary>
		/// Returns the edges left out across all groups; it throws until AddChild has completed.
		/// </summary>
		public virtual EdgeList2 GetContent()
		{
			if (!this.completed)
			{
				throw new Exception("Invalid Execution Order: call 'createPlanarization' first!");
			}
			return this.hiddenEdges;
		}

		/// <summary>
		/// Appends, per node, the edges yielded by EnumerateInEdgeList to the node's list in the
		/// map, creating the list on first use. Because lists are reused, an earlier group's edges
		/// keep their lower positions.
		/// </summary>
		protected virtual void SaveEmbedding(IMutableStore embedding)
		{
			INodeCursor nodeCursor = this.graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				EdgeList2 edges = (EdgeList2)embedding.GetValue(node);
				if (edges == null)
				{
					edges = new EdgeList2();
					embedding.SetObject(node, edges);
				}
				IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
				while (edgeCursor.IsValid)
				{
					edges.Add(edgeCursor.Edge);
					edgeCursor.Advance();
				}
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Sorts each node's out-edges by their position in the saved list, restoring the order
		/// gathered from all groups.
		/// </summary>
		private void ApplyEmbedding(IMutableStore embedding)
		{
			INodeCursor nodeCursor = this.graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				EdgeList2 list = (EdgeList2)embedding.GetValue(node);
				node.SortOutEdges(new Planarizer.IndexComparer(list));
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Removes every edge from source and returns them in cursor order, so the caller can add
		/// them back later.
		/// </summary>
		private EdgeList2 RemoveAllEdges(Graph2 source)
		{
			EdgeList2 removed = new EdgeList2();
			IEdgeCursor edgeCursor = source.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				removed.Add(edge);
				source.RemoveEdgeSilently(edge);
				edgeCursor.Advance();
			}
			return removed;
		}

		/// <summary>
		/// Hook called once AddChild has finished; it does nothing here.
		/// </summary>
		public virtual void OnCompleted()
		{
		}

		private IContainerView inner;

		private EdgeRecoverer planarMap;

		private Graph2 graph;

		private EdgeList2 hiddenEdges;

		private bool completed;

		/// <summary>
		/// Orders edges by their position in a fixed list. Example: with order [e3,e1,e2],
		/// comparing e1 to e2 gives 1-2 = -1, so e1 sorts first.
		/// </summary>
		private sealed class IndexComparer : IComparer
		{
			public IndexComparer(EdgeList2 order)
			{
				this.order = order;
			}

			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				return this.order.IndexOf(first) - this.order.IndexOf(second);
			}

			private readonly EdgeList2 order;
		}
	}
	internal class BiconnectedPlanarizer : Planarizer
	{
		public BiconnectedPlanarizer(IContainerView inner) : base(inner)
		{
		}

		/// <summary>
		/// Builds groups from a path cover: each path loses its first node, and every edge touching
		/// one of its remaining nodes becomes a group of its own. All other edges form one last
		/// group, which is left out when empty. Example: 5 edges with 2 flagged gives 3 groups, two
		/// singletons and one of 3 edges. The flags are indexed by Edge.Index, so indices must be
		/// below EdgeCount.
		/// </summary>
		protected virtual EdgeList2[] FindBiconnectedComponents(EdgeRecoverer map)
		{
			Graph2 graph = map.Graph();
			NodeList[] paths = TreeAlgorithms.FindPathCover(graph);
			bool[] onPath = new bool[graph.EdgeCount];
			for (int i = 0; i < paths.Length; i++)
			{
				NodeList path = paths[i];
				// Removes the first node from the path list itself, so the returned path cover is
				// changed.
				path.PopFirst();
				INodeCursor nodeCursor = path.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					IEdgeCursor edgeCursor = nodeCursor.Node.EnumerateIncidentEdges();
					while (edgeCursor.IsValid)
					{
						onPath[edgeCursor.Edge.Index] = true;
						edgeCursor.Advance();
					}
					nodeCursor.Advance();
				}
			}
			ObjectLinkedList components = new ObjectLinkedList();
			EdgeList2 rest = new EdgeList2();
			IEdgeCursor allEdges = graph.GetEdgeCursor();
			while (allEdges.IsValid)
			{
				Edge edge = allEdges.Edge;
				if (onPath[edge.Index])
				{
					EdgeList2 single = new EdgeList2();
					single.Add(edge);
					components.Add(single);
				}
				else
				{
					rest.Add(edge);
				}
				allEdges.Advance();
			}
			if (rest.Count > 0)
			{
				components.Add(rest);
			}
			Logger.TraceLineAtLevel(this, 0, "Result-BCCs: " + components.Count);
			return (EdgeList2[])components.CopyToTypedArray(new EdgeList2[components.Count]);
		}

		/// <summary>
		/// Assigns biconnected component ids, then merges components around each articulation
		/// point. At such a node, a component counts as mixed when its edges there combine at least
		/// two of: marked outgoing, marked incoming, unmarked. The first mixed component becomes
		/// the target, and every edge of any mixed component takes the target's id. Example: if
		/// component 2 has a marked outgoing and an unmarked edge and component 5 has marked edges
		/// in both directions, then component 5's edges are relabelled 2. Ids are rewritten in
		/// place, so later articulation points see the merged ids. EdgeMarks must be set before
		/// this runs.
		/// </summary>
		protected virtual EdgeList2[] MergeAtArticulationPoints(EdgeRecoverer map)
		{
			Graph2 graph = map.Graph();
			IMutableStore articulationPoints = graph.CreateNodeMap();
			IMutablePropertyStore componentIds = graph.CreateEdgeMap();
			int componentCount = ComponentAlgorithms.AssignBiconnectedComponents(graph, componentIds, articulationPoints);
			EdgeList2[] components = ComponentAlgorithms.GroupEdgesByComponent(graph, componentIds, componentCount);
			Logger.TraceLineAtLevel(this, 0, "BCCs: " + components.Length);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (articulationPoints.GetBoolValue(node))
				{
					Logger.TraceLineAtLevel(this, 0, "AP: " + node);
					bool[] incoming = new bool[componentCount];
					bool[] outgoing = new bool[componentCount];
					bool[] unmarked = new bool[componentCount];
					IEdgeCursor edgeCursor = node.EnumerateIncidentEdges();
					while (edgeCursor.IsValid)
					{
						Edge edge = edgeCursor.Edge;
						int component = componentIds.GetIntValue(edge);
						// Only an int mark of exactly 1 counts as marked; any other value counts
						// as unmarked.
						if (this.edgeMarks.GetIntValue(edge) == 1)
						{
							if (edge.Source == node)
							{
								outgoing[component] = true;
							}
							else
							{
								incoming[component] = true;
							}
						}
						else
						{
							unmarked[component] = true;
						}
						edgeCursor.Advance();
					}
					for (int j = 0; j < componentCount; j++)
					{
						Logger.TraceLineAtLevel(this, 0, j + ". " + outgoing[j] + " " + incoming[j] + " " + unmarked[j]);
					}
					int target = -1;
					int k;
					// Because of the break, the target is always the lowest mixed component id,
					// and the target < 0 check always passes at that point.
					for (k = 0; k < componentCount; k++)
					{
						if ((incoming[k] && outgoing[k]) || (outgoing[k] && unmarked[k]) || (incoming[k] && unmarked[k]))
						{
							if (target < 0)
							{
								target = k;
							}
							break;
						}
					}
					if (target >= 0)
					{
						IEdgeCursor graphEdges = graph.GetEdgeCursor();
						while (graphEdges.IsValid)
						{
							int id = componentIds.GetIntValue(graphEdges.Edge);
							if ((incoming[id] && outgoing[id]) || (outgoing[id] && unmarked[id]) || (incoming[id] && unmarked[id]))
							{
								componentIds.SetInt(graphEdges.Edge, target);
							}
							graphEdges.Advance();
						}
					}
				}
				nodeCursor.Advance();
			}
			// Regroups edges by their final id; slots left empty by merging are dropped, so the
			// result can hold fewer groups than componentCount.
			EdgeList2[] grouped = new EdgeList2[componentCount];
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				int key = componentIds.GetIntValue(cursor.Edge);
				if (grouped[key] == null)
				{
					grouped[key] = new EdgeList2();
				}
				grouped[key].Add(cursor.Edge);
				cursor.Advance();
			}
			ObjectLinkedList result = new ObjectLinkedList();
			for (int l = 0; l < componentCount; l++)
			{
				if (grouped[l] != null)
				{
					result.Add(grouped[l]);
				}
			}
			graph.RegisterNodeMap(articulationPoints);
			graph.RegisterEdgeMap(componentIds);
			Logger.TraceLineAtLevel(this, 0, "Result-BCCs: " + result.Count);
			return (EdgeList2[])result.CopyToTypedArray(new EdgeList2[result.Count]);
		}

		/// <summary>
		/// Sets the edge store that MergeAtArticulationPoints reads to decide which edges are
		/// marked.
		/// </summary>
		public virtual void EdgeMarks(IMutablePropertyStore marks)
		{
			this.edgeMarks = marks;
		}

		public virtual void ExtraMarks(IMutablePropertyStore marks)
		{
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public virtual Vertex FirstNode()
		{
			return null;
		}

		public virtual Vertex SecondNode()
		{
			return null;
		}

		private IMutablePropertyStore edgeMarks;
	}
	/// <summary>
	/// Does the same mark bookkeeping as ConflictRuleOne for five boolean marks, with no end
	/// handling. The shared mark is the edge's own value written to both directions instead of
	/// being read from the twin.
	/// </summary>
	internal class ConflictRuleTwo : IArrayMutator
	{
		public ConflictRuleTwo(EdgeRecoverer planarMap, IMutablePropertyStore firstMarks, IMutablePropertyStore secondMarks, IMutablePropertyStore sharedMarks, IMutablePropertyStore thirdMarks, IMutablePropertyStore fourthMarks)
		{
			this.firstMarks = firstMarks;
			this.secondMarks = secondMarks;
			this.sharedMarks = sharedMarks;
			this.thirdMarks = thirdMarks;
			this.fourthMarks = fourthMarks;
			this.planarMap = planarMap;
		}

		/// <summary>
		/// Every piece of a split edge takes the edge's marks and every piece's twin takes the old
		/// twin's marks, with a missing twin reading as false. The shared mark of the edge itself
		/// goes to both sides.
		/// </summary>
		public virtual void InsertAfter(Edge edge, Edge[] newEdges)
		{
			bool first = this.firstMarks.GetBoolValue(edge);
			bool second = this.secondMarks.GetBoolValue(edge);
			bool shared = this.sharedMarks.GetBoolValue(edge);
			bool third = this.thirdMarks.GetBoolValue(edge);
			bool fourth = this.fourthMarks.GetBoolValue(edge);
			Edge twin = this.planarMap.GetTwin(edge);
			bool twinFirst = twin != null && this.firstMarks.GetBoolValue(twin);
			bool twinSecond = twin != null && this.secondMarks.GetBoolValue(twin);
			bool twinThird = twin != null && this.thirdMarks.GetBoolValue(twin);
			bool twinFourth = twin != null && this.fourthMarks.GetBoolValue(twin);
			Edge newTwin = null;
			int i;
			for (i = 0; i < newEdges.Length; i++)
			{
				Edge newEdge = newEdges[i];
				newTwin = this.planarMap.GetTwin(newEdge);
				this.firstMarks.SetBool(newEdge, first);
				this.firstMarks.SetBool(newTwin, twinFirst);
				this.thirdMarks.SetBool(newEdge, third);
				this.thirdMarks.SetBool(newTwin, twinThird);
				this.secondMarks.SetBool(newEdge, second);
				this.secondMarks.SetBool(newTwin, twinSecond);
				this.fourthMarks.SetBool(newEdge, fourth);
				this.fourthMarks.SetBool(newTwin, twinFourth);
				this.sharedMarks.SetBool(newEdge, shared);
				this.sharedMarks.SetBool(newTwin, shared);
			}
		}

		/// <summary>
		/// Marks for the merged edge and its twin come only from edges[0] and its twin, so edges
		/// must be non-empty.
		/// </summary>
		public virtual void InsertBefore(Edge[] edges, Edge merged)
		{
			bool first = this.firstMarks.GetBoolValue(edges[0]);
			bool shared = this.sharedMarks.GetBoolValue(edges[0]);
			bool third = this.thirdMarks.GetBoolValue(edges[0]);
			bool second = this.secondMarks.GetBoolValue(edges[0]);
			bool fourth = this.fourthMarks.GetBoolValue(edges[0]);
			Edge firstTwin = this.planarMap.GetTwin(edges[0]);
			bool twinFirst = this.firstMarks.GetBoolValue(firstTwin);
			bool twinThird = this.thirdMarks.GetBoolValue(firstTwin);
			bool twinSecond = this.secondMarks.GetBoolValue(firstTwin);
			bool twinFourth = this.fourthMarks.GetBoolValue(firstTwin);
			Edge mergedTwin = this.planarMap.GetTwin(merged);
			this.firstMarks.SetBool(merged, first);
			this.firstMarks.SetBool(mergedTwin, twinFirst);
			this.secondMarks.SetBool(merged, second);
			this.secondMarks.SetBool(mergedTwin, twinSecond);
			this.thirdMarks.SetBool(merged, third);
			this.thirdMarks.SetBool(mergedTwin, twinThird);
			this.sharedMarks.SetBool(merged, shared);
			this.sharedMarks.SetBool(mergedTwin, shared);
			this.fourthMarks.SetBool(merged, fourth);
			this.fourthMarks.SetBool(mergedTwin, twinFourth);
		}

		public virtual void ReplaceRange(Edge edge, Face[] oldFaces, Face[] newFaces)
		{
		}

		public virtual void SwapRange(Edge edge, Face[] oldFaces, Face[] newFaces)
		{
		}

		private IMutablePropertyStore firstMarks;

		private IMutablePropertyStore secondMarks;

		private IMutablePropertyStore sharedMarks;

		private IMutablePropertyStore thirdMarks;

		private IMutablePropertyStore fourthMarks;

		private EdgeRecoverer planarMap;
	}
	/// <summary>
	/// Collects pairs of consecutive neighbours around marked group nodes, then links each pair
	/// with a new edge when both sides border the same face.
	/// </summary>
	internal class SwapFinder
	{
		public SwapFinder(IMutableStore nodeMarks, EdgeOrientation orientation, IMutablePropertyStore insertedMarks)
		{
			this.nodeMarks = nodeMarks;
			this.orientation = orientation;
			this.insertedMarks = insertedMarks;
			this.swaps = new ObjectList();
		}

		/// <summary>
		/// Looks at nodes that have a nodeMarks flag and a non-null group value. It needs exactly
		/// one unmarked edge (checked first) or exactly one marked edge at the node. The start edge
		/// is the orientation's first incoming edge for the single-unmarked case and its first
		/// outgoing edge otherwise. Going once around the node from start, each edge on the
		/// majority side adds a candidate joining the previous endpoint to this edge's target.
		/// Example: if start's target is A and the walk meets qualifying edges to B and then C, the
		/// candidates are (A,B) and (B,C).
		/// </summary>
		public virtual void FindSwaps(EdgeRecoverer map)
		{
			ITypedAccessor groupAccessor = map.Graph().GetDataProvider(GroupingManager.DummyNodeGroupKey);
			INodeCursor nodeCursor = map.Graph().GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (this.nodeMarks.GetBoolValue(node))
				{
					IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					if (groupAccessor.GetValue(node) != null)
					{
						int[] counts = this.CountMarkedEdges(node, map);
						bool singleMarked = counts[0] == 1;
						bool singleUnmarked = counts[1] == 1;
						Edge start = null;
						if (singleUnmarked)
						{
							start = this.orientation.GetFirstIncoming(node);
						}
						else if (singleMarked)
						{
							start = this.orientation.GetFirstOutgoing(node);
						}
						if (start != null)
						{
							// Turns the wrapping cursor until it sits on start, so the walk below
							// starts at the edge right after it.
							while (edgeCursor.IsValid)
							{
								if (edgeCursor.Edge == start)
								{
									break;
								}
								edgeCursor.MoveForwardWrap();
							}
							Vertex current = start.Target;
							edgeCursor.MoveForwardWrap();
							while (edgeCursor.Edge != start)
							{
								Edge edge = edgeCursor.Edge;
								Vertex previous = current;
								if ((map.IsEdgeMarked(edge) && singleUnmarked) || (!map.IsEdgeMarked(edge) && singleMarked))
								{
									current = edge.Target;
									this.swaps.Add(new SwapFinder.SwapCandidate(this, node, previous, current));
								}
								edgeCursor.MoveForwardWrap();
							}
						}
					}
				}
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Returns the node's edges counted by the map's mark: index 0 holds marked edges and index
		/// 1 holds unmarked ones.
		/// </summary>
		private int[] CountMarkedEdges(Vertex node, EdgeRecoverer map)
		{
			int[] counts = new int[2];
			IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
			while (edgeCursor.IsValid)
			{
				if (map.IsEdgeMarked(edgeCursor.Edge))
				{
					counts[0]++;
				}
				else
				{
					counts[1]++;
				}
				edgeCursor.Advance();
			}
			return counts;
		}

		/// <summary>
		/// Handles candidates from last found to first. If the two vertices are already adjacent,
		/// that edge is simply flagged as inserted. Otherwise an edge labelled 2 (when the centre
		/// has exactly one marked edge) or labelled 1 (in any other case) is looked for at each
		/// vertex. A new edge is added only when exactly two such edges exist, one at each end, and
		/// they share a face; that face is then split by the new edge.
		/// </summary>
		public virtual void ApplySwaps(EdgeRecoverer map)
		{
			Graph2 graph = map.Graph();
			for (int i = this.swaps.Count - 1; i >= 0; i--)
			{
				SwapFinder.SwapCandidate candidate = (SwapFinder.SwapCandidate)this.swaps.GetElementAt(i);
				Vertex previous = candidate.Previous();
				Vertex next = candidate.Next();
				Edge existing = previous.FindEdgeBetween(next);
				if (existing == null)
				{
					Edge firstEdge = null;
					Edge twinBefore = null;
					int found = 0;
					Vertex center = candidate.Center();
					bool singleMarked = this.CountMarkedEdges(center, map)[0] == 1;
					IEdgeCursor firstCursor = previous.EnumerateInEdgeList();
					while (firstCursor.IsValid)
					{
						Edge edge = firstCursor.Edge;
						if ((this.orientation.GetEdgeLabel(edge) == 2 && singleMarked) || (this.orientation.GetEdgeLabel(edge) == 1 && !singleMarked))
						{
							firstEdge = edge;
							// Steps back to read the twin of the edge before the match in the
							// cyclic order, then steps forward again so the scan keeps its place.
							firstCursor.MoveBackwardWrap();
							twinBefore = map.GetTwin(firstCursor.Edge);
							firstCursor.MoveForwardWrap();
							found++;
						}
						firstCursor.Advance();
					}
					Edge secondEdge = null;
					IEdgeCursor secondCursor = next.EnumerateInEdgeList();
					while (secondCursor.IsValid)
					{
						Edge edge = secondCursor.Edge;
						if ((this.orientation.GetEdgeLabel(edge) == 2 && singleMarked) || (this.orientation.GetEdgeLabel(edge) == 1 && !singleMarked))
						{
							secondEdge = edge;
							found++;
						}
						secondCursor.Advance();
					}
					if (secondEdge != null && firstEdge != null)
					{
						Face secondFace = map.GetFace(map.GetTwin(secondEdge));
						Face firstFace = map.GetFace(firstEdge);
						if (found == 2 && firstFace == secondFace)
						{
							// The new edge is flagged as inserted, labelled 0 and marked original
							// before the face split uses it.
							Edge newEdge = graph.CreateEdge(previous, next);
							this.insertedMarks.SetBool(newEdge, true);
							this.orientation.SetEdgeLabel(newEdge, 0);
							map.MarkOriginalEdge(newEdge);
							Edge secondTwin = map.GetTwin(secondEdge);
							map.SplitFace(firstFace, newEdge, twinBefore, secondTwin);
						}
					}
				}
				else
				{
					this.insertedMarks.SetBool(existing, true);
				}
			}
		}

		private IMutableStore nodeMarks;

		private ObjectList swaps;

		private EdgeOrientation orientation;

		private IMutablePropertyStore insertedMarks;

		/// <summary>
		/// Holds a centre node and two of its neighbours that follow one another in the walk around
		/// it.
		/// </summary>
		internal class SwapCandidate
		{
			public SwapCandidate(SwapFinder owner, Vertex center, Vertex previous, Vertex next)
			{
				this.owner = owner;
				this.center = center;
				this.previous = previous;
				this.next = next;
			}

			public virtual Vertex Center()
			{
				return this.center;
			}

			public virtual Vertex Previous()
			{
				return this.previous;
			}

			public virtual Vertex Next()
			{
				return this.next;
			}

			private Vertex center;

			private Vertex previous;

			private Vertex next;

			private readonly SwapFinder owner;
		}
	}
}
