/*
 * Lays out a grouped graph orthogonally by building a PlanarOrdering over it and preparing its
 * edges and labels. The work is delegated to an OrthogonalLayouter wired with this namespace's
 * edge router, grid compactor, representation router, port assigner and label placer. ApplyLayout
 * keeps the graph, ordering and node and edge snapshots in fields for the length of one call and
 * clears them at the end; ApplyRouting depends on those fields being set. Edge labels are carried
 * in a per-edge map of candidate lists sorted by preferred placement, which SplitNestedEdges
 * divides between the two halves of each split edge.
 */
using System;
using System.Collections;

namespace GraphLayout
{
	
	internal class PlanarLayouter : App.Maps.CanonicalMultiStageLayouter
	{
		/// <summary>
		/// Orders label candidates by the low three bits of PreferredPlacement. Value 1 ranks 0,
		/// value 2 ranks 2, and anything else ranks 1, matching the three rank constants. For
		/// placements 2, 5 and 1 the ranks are 2, 1 and 0, so sorting yields 1, 5, 2; equal ranks
		/// compare as 0.
		/// </summary>
		internal class PlacementComparer : IComparer
		{
			private const int SourceRank = 0;
			
			private const int CenterRank = 1;
			
			private const int TargetRank = 2;
			
			int System.Collections.IComparer.Compare(object x, object y)
			{
				App.Maps.LabelCandidate2 _x = (App.Maps.LabelCandidate2) x;
				App.Maps.LabelCandidate2 _y = (App.Maps.LabelCandidate2) y;
				int val_x = Rank((int)_x.PreferredPlacement & 7);
				int val_y = Rank((int)_y.PreferredPlacement & 7);
				if (val_x < val_y)
				{
					return - 1;
				}
				if (val_x > val_y)
				{
					return 1;
				}
				return 0;
			}
			private int Rank(int placement)
			{
				switch (placement)
				{
					default:
					{
						return 1;
					}
					case 1:
					{
						return 0;
					}
					case 2:
					{
						return 2;
					}
				}
			}
		}
		/// <summary>
		/// Comes from set_Grouping or is built as a spanning tree in ApplyLayout. It is reset to
		/// null when ApplyLayout ends, so a supplied grouping serves one layout call only.
		/// </summary>
		private PartitionTree grouping;
		
		private PlanarOrdering ordering;
		
		private App.Maps.LayoutGraph graph;
		
		private int spacing;
		
		private GraphAlgorithms.EdgeList2 edges;
		
		private GraphAlgorithms.NodeList nodes;
		
		/// <summary>
		/// Passed on to SubgraphLayouter.set_Algorithm, whose painter choice accepts only 0 and 1.
		/// </summary>
		private int subgraphAlgorithm = 1;
		
		private bool straightening = true;
		
		private bool groupRouting = true;
		/// <summary>
		/// Defaults are spacing 25, group nodes not hidden, the parallel-edge stage off, and a new
		/// component layouter switched on.
		/// </summary>
		public PlanarLayouter()
		{
			grouping = null;
			HideGroupNodes = false;
			ParallelEdgeLayouterEnabled = false;
			ComponentLayouter = new App.Maps.ComponentLayouter();
			ComponentLayouterEnabled = true;
			set_Spacing(25);
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_Grouping(PartitionTree value)
		{
			grouping = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual int get_Spacing()
		{
			return spacing;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_Spacing(int value)
		{
			spacing = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual int get_SubgraphAlgorithm()
		{
			return subgraphAlgorithm;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_SubgraphAlgorithm(int value)
		{
			subgraphAlgorithm = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool get_Straightening()
		{
			return straightening;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_Straightening(bool value)
		{
			straightening = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool get_GroupRouting()
		{
			return groupRouting;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_GroupRouting(bool value)
		{
			groupRouting = value;
		}
		/// <summary>
		/// Accepts every graph; no precondition is checked.
		/// </summary>
		public override bool CanApplyLayout(App.Maps.LayoutGraph layoutGraph)
		{
			return true;
		}
		public override void ApplyLayout(App.Maps.LayoutGraph layoutGraph)
		{
			// These snapshots are taken before any dummy node or split edge exists. ApplyRouting
			// and ClusterNodeSplitter both read this edge snapshot.
			graph = layoutGraph;
			nodes = new GraphAlgorithms.NodeList();
			edges = new GraphAlgorithms.EdgeList2();
			nodes.AddFromCursor(graph.GetNodeCursor());
			edges.AddFromCursor(graph.GetEdgeCursor());
			// Holds a sorted ObjectList of candidates per labelled edge and is handed back to the
			// graph through RegisterEdgeMap only after layout.
			GraphAlgorithms.IMutablePropertyStore labelMap = graph.CreateEdgeMap();
			GraphAlgorithms.ITypedAccessor labelProvider = graph.GetDataProvider(App.Maps.LabelLayoutKeys.EdgeLabelLayoutKey);
			if (labelProvider != null)
			{
				for (GraphAlgorithms.IEdgeCursor edgeCursor = layoutGraph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					GraphAlgorithms.Edge edge = edgeCursor.Edge;
					App.Maps.LabelCandidate2[] candidates = (App.Maps.LabelCandidate2[]) labelProvider.GetValue(edge);
					if (candidates != null)
					{
						ObjectList list = ToObjectList(candidates);
						CollectionUtils.SortListWith(list, new PlacementComparer());
						labelMap.SetObject(edge, list);
					}
				}
			}
			// If no grouping was supplied, a spanning tree of the graph serves as the partition
			// tree.
			if (grouping == null)
			{
				grouping = SpanningTreeBuilder.BuildSpanningTree(graph);
			}
			GraphAlgorithms.ITypedAccessor sizeProvider = graph.GetDataProvider(Ranking.DataKeys.MinimumNodeSizeDpKey);
			if (sizeProvider != null)
			{
				Ranking.GroupTree groupTree = new Ranking.GroupTree(graph);
				for (GraphAlgorithms.INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
				{
					GraphAlgorithms.Vertex node = nodeCursor.Node;
					Side partition = grouping.GetPartition(node);
					// Only group nodes whose partition reports IsLast are enlarged. Each dimension
					// is raised to its minimum independently: a current size of 30x10 with a
					// minimum of 20x40 becomes 30x40.
					if (partition != null && partition.IsLast() && groupTree.IsGroupNode(node))
					{
						App.Geometry.Extent minimumSize = (App.Geometry.Extent) sizeProvider.GetValue(node);
						App.Geometry.Extent currentSize = graph.GetSize(node);
						if (minimumSize != null)
						{
							graph.SetSize(node, System.Math.Max(currentSize.widthValue, minimumSize.widthValue), System.Math.Max(currentSize.heightValue, minimumSize.heightValue));
						}
					}
				}
				groupTree.Dispose();
			}
			ordering = new PlanarOrdering(graph, grouping);
			// Every edge present at this point is marked; edges created later by SplitNestedEdges
			// and EdgeConnector are not marked by this loop.
			for (GraphAlgorithms.IEdgeCursor edgeCursor = ordering.OwningGraph().GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				ordering.MarkMarked(edgeCursor.Edge);
			}
			SplitNestedEdges(labelMap);
			// The per-group connecting edges are flagged with MarkTagged, which tells them apart
			// from the edges marked above.
			GraphAlgorithms.EdgeList2 connectingEdges = EdgeConnector.CollectInEdges(ordering.OwningGraph(), ordering.SideTable());
			for (GraphAlgorithms.IEdgeCursor edgeCursor = connectingEdges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				ordering.MarkTagged(edgeCursor.Edge);
			}
			EdgeRerouter.RedirectVirtualEdges(ordering, labelMap);
			OrthogonalLayouter layouter = new OrthogonalLayouter();
			layouter.SetSpacing(spacing);
			layouter.ComponentLayouterEnabled = false;
			layouter.SetLayoutContext(ordering);
			SubgraphLayouter subgraphLayouter = new SubgraphLayouter(ordering);
			subgraphLayouter.set_Algorithm(subgraphAlgorithm);
			subgraphLayouter.set_RouteGroups(groupRouting);
			subgraphLayouter.set_Straighten(straightening);
			layouter.SetEdgeRouter(subgraphLayouter);
			layouter.HideGroupNodes = false;
			// The splitter receives the snapshot of the original edges taken at the start.
			ClusterNodeSplitter splitter = new ClusterNodeSplitter(ordering, edges);
			layouter.SetGridCompactor(splitter);
			KandinskyLayouter kandinskyLayouter = new KandinskyLayouter();
			kandinskyLayouter.SetLayoutSettings(grouping);
			kandinskyLayouter.SetLayoutGraph(ordering);
			layouter.SetRepresentationRouter(kandinskyLayouter);
			BendSizer bendSizer = new BendSizer();
			bendSizer.MinimumGap = 1;
			// Every node gets a constant border value of 5 through a data provider set on the
			// layout graph before Apply.
			graph.SetDataProvider(CompactionPhase.BorderDpKey, Algorithms.ProviderFactory.Constant(5));
			layouter.SetPortAssigner(bendSizer);
			// Compaction runs only when node labels are present, and the final pass only when edge
			// labels are present.
			layouter.SetApplyCompaction(graph.GetDataProvider(App.Maps.LabelLayoutKeys.NodeLabelLayoutKey) != null);
			layouter.SetApplyFinalPass(graph.GetDataProvider(App.Maps.LabelLayoutKeys.EdgeLabelLayoutKey) != null);
			layouter.SetLabelPlacer(new LabelRerouter(labelMap));
			layouter.SetAdjustBends(false);
			layouter.SetResolveSelfLoops(false);
			layouter.Apply(graph);
			// ApplyRouting reads the ordering's primary lists set by SplitNestedEdges, and it runs
			// after Apply.
			ApplyRouting();
			ordering.Restore();
			graph.RegisterEdgeMap(labelMap);
			// Clearing these fields ends this call's state, so the next call builds a spanning
			// tree again unless set_Grouping is called first.
			grouping = null;
			ordering = null;
			graph = null;
			edges = null;
			nodes = null;
		}
		private static ObjectList ToObjectList(object[] items)
		{
			ObjectList list = new ObjectList(items.Length);
			for (int index = 0; index < items.Length; index++)
			{
				list.Add(items[index]);
			}
			return list;
		}
		/// <summary>
		/// For each original edge that SplitNestedEdges replaced with a two-edge path, removes the
		/// zero-size dummy node, which is the target of the path's first edge. Edges without a
		/// primary list are skipped.
		/// </summary>
		internal virtual void ApplyRouting()
		{
			for (GraphAlgorithms.IEdgeCursor edgeCursor = edges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				GraphAlgorithms.EdgeList2 path = ordering.GetPrimaryList(edge);
				if (path != null)
				{
					graph.RemoveNode(path.FirstEdge().Target);
				}
			}
		}
		/// <summary>
		/// Splits each non-loop edge whose endpoint partitions are nested, meaning their common
		/// ancestor is one endpoint's own partition, into source, dummy, target. The zero-size
		/// dummy gets a new partition added as a child of the Clone of the enclosing endpoint's
		/// partition. The two-edge path is stored as the edge's primary list, and the original edge
		/// is removed silently. Edges between partitions where neither contains the other are left
		/// whole.
		/// </summary>
		private void SplitNestedEdges(GraphAlgorithms.IMutablePropertyStore labelMap)
		{
			GraphAlgorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			for (edgeCursor.Reset(); edgeCursor.IsValid; edgeCursor.Remove2())
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				if (edge.Source != edge.Target)
				{
					DepthTreeNode source = grouping.GetPartition(edge.Source);
					DepthTreeNode target = grouping.GetPartition(edge.Target);
					DepthTreeNode ancestor = (DepthTreeNode) TreeNodeUtils.FindCommonAncestor(source, target);
					// This holds when the target's partition lies below the source's partition, as
					// for an edge from a group node to one of its members.
					if (ancestor == source)
					{
						DepthTreeNode parent = (DepthTreeNode) source.Clone();
						GraphAlgorithms.Vertex dummy = graph.CreateNode();
						graph.SetSize(dummy, 0.0, 0.0);
						DepthTreeNode dummyPartition = grouping.CreateChildPartition(parent, dummy);
						parent.AddChild(dummyPartition);
						GraphAlgorithms.Edge firstEdge = graph.CreateEdge(edge.Source, dummy);
						GraphAlgorithms.Edge secondEdge = graph.CreateEdge(dummy, edge.Target);
						GraphAlgorithms.EdgeList2 path = new GraphAlgorithms.EdgeList2();
						path.AddLast(firstEdge);
						path.AddLast(secondEdge);
						// With atSource false, placement-2 labels go to the second edge and all
						// other labels to the first.
						DistributeLabels(edge, path, labelMap, false);
						ordering.SetPrimaryList(edge, path);
						graph.RemoveEdgeSilently(edge);
					}
					else
					{
						if (ancestor == target)
						{
							DepthTreeNode parent = (DepthTreeNode) target.Clone();
							GraphAlgorithms.Vertex dummy = graph.CreateNode();
							graph.SetSize(dummy, 0.0, 0.0);
							DepthTreeNode dummyPartition = grouping.CreateChildPartition(parent, dummy);
							parent.AddChild(dummyPartition);
							GraphAlgorithms.Edge firstEdge = graph.CreateEdge(edge.Source, dummy);
							GraphAlgorithms.Edge secondEdge = graph.CreateEdge(dummy, edge.Target);
							GraphAlgorithms.EdgeList2 path = new GraphAlgorithms.EdgeList2();
							path.AddLast(firstEdge);
							path.AddLast(secondEdge);
							DistributeLabels(edge, path, labelMap, false);
							ordering.SetPrimaryList(edge, path);
							graph.RemoveEdgeSilently(edge);
						}
					}
				}
			}
		}
		/// <summary>
		/// Divides an edge's sorted candidates between the first and last edge of its replacement
		/// path, using the low three bits of PreferredPlacement. With atSource false, placement 2
		/// goes to the last edge and everything else to the first. With atSource true, placement 1
		/// goes to the first edge and everything else to the last. For example, placements 1, 4 and
		/// 2 with atSource false give the first edge [1, 4] and the last edge [2], keeping the
		/// sorted order. An edge with no labels, or an empty list, writes no entries for its path.
		/// </summary>
		private void DistributeLabels(GraphAlgorithms.Edge edge, GraphAlgorithms.EdgeList2 path, GraphAlgorithms.IMutablePropertyStore labelMap, bool atSource)
		{
			ObjectList labels = (ObjectList) labelMap.GetValue(edge);
			if (labels != null && !labels.Empty)
			{
				ObjectList sourceLabels = new ObjectList();
				ObjectList targetLabels = new ObjectList();
				for (Collections.IObjectIterator objectCursor = labels.GetIterator(); objectCursor.HasNext; )
				{
					App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2) objectCursor.Next();
					int placement = (int)label.PreferredPlacement & 7;
					if (atSource)
					{
						if (placement == 1)
						{
							sourceLabels.Add(label);
						}
						else
						{
							targetLabels.Add(label);
						}
					}
					else
					{
						if (placement == 2)
						{
							targetLabels.Add(label);
						}
						else
						{
							sourceLabels.Add(label);
						}
					}
				}
				labelMap.SetObject(path.FirstEdge(), sourceLabels);
				labelMap.SetObject(path.LastEdge(), targetLabels);
			}
		}
		/// <summary>
		/// Writes each node to the console, followed by the edges from its EnumerateInEdgeList.
		/// </summary>
		protected virtual void PrintNodes(PlanarEmbedding embedding)
		{
			for (GraphAlgorithms.INodeCursor nodeCursor = embedding.Graph().GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				GraphAlgorithms.Vertex node = nodeCursor.Node;
				System.Console.Out.WriteLine("\nNode [" + node + "]: ");
				System.Console.Out.WriteLine("Outedges: ");
				for (GraphAlgorithms.IEdgeCursor edgeCursor = node.EnumerateInEdgeList(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					System.Console.Out.WriteLine("\t" + edgeCursor.Edge);
				}
			}
		}
		protected virtual void PrintFaces(PlanarEmbedding embedding)
		{
			System.Console.Out.WriteLine("\nFaces: \n------");
			for (IDescriptor faceCursor = embedding.EnumerateFaces(); faceCursor.IsValid; faceCursor.Advance())
			{
				System.Console.Out.WriteLine(faceCursor.GetEntry());
			}
		}
	}
}
