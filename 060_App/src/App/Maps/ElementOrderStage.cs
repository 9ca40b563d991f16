/*
 * Layout stages that each wrap a core layouter and change the graph before or after it runs. One
 * stage reinserts nodes and edges in the order given by comparable keys. Another assigns nodes to
 * partitions, runs the core with edges between partitions hidden, then hands placement and
 * inter-partition routing to pluggable finder, placer and router objects. A third hides all but
 * one edge of each parallel bundle during the core layout and fans the rest out beside it
 * afterwards. The last moves edge ends onto node outlines. The stages pass data through graph data
 * providers and temporary maps that they create and hand back themselves.
 */
using System;
using System.Collections;
using App.Geometry;
using GraphAlgorithms;
using GraphLayout;
using OrthogonalRouting;
using Algorithms;
using Geometry;

namespace App.Maps
{
	/// <summary>
	/// Makes the graph's internal node and edge order follow keys supplied through data providers,
	/// then runs the core layouter on the reordered graph.
	/// </summary>
	internal class ElementOrderStage : LayoutStageBase
	{
		/// <summary>
		/// Key under which callers must register a comparable value for every node; Apply throws if
		/// no provider is registered under it.
		/// </summary>
		public static readonly object ComparableNodeKey = "y.layout.NormalizingGraphElementOrderStage.COMPARABLE_NODE_DPKEY";
		
		/// <summary>
		/// Key under which callers must register a comparable value for every edge; Apply throws if
		/// no provider is registered under it.
		/// </summary>
		public static readonly object ComparableEdgeKey = "y.layout.NormalizingGraphElementOrderStage.COMPARABLE_EDGE_DPKEY";
		
		public ElementOrderStage()
		{
		}
		
		public ElementOrderStage(ILayoutStep coreLayouter) : base(coreLayouter)
		{
		}
		
		/// <summary>
		/// Only asks whether the core can lay out the graph; the reordering itself has no
		/// precondition checked here.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			return this.CanLayoutCore(graph);
		}
		
		/// <summary>
		/// Edges are removed before nodes so they are still at hand for reinsertion. Nodes go back
		/// before edges because an edge needs its end nodes in the graph. The same element objects
		/// are reinserted, so only their order changes.
		/// </summary>
		public override void Apply(LayoutGraph graph)
		{
			Vertex[] nodes = graph.GetNodeArray();
			Edge[] edges = graph.GetEdgeArray();
			ITypedAccessor nodeKeys = graph.GetDataProvider(ElementOrderStage.ComparableNodeKey);
			ITypedAccessor edgeKeys = graph.GetDataProvider(ElementOrderStage.ComparableEdgeKey);
			// Both providers are checked before anything is removed, so a missing provider leaves
			// the graph unchanged.
			if (nodeKeys == null)
			{
				throw new InvalidOperationException("Required DataProvider not registered with graph using key COMPARABLE_NODE_DPKEY.");
			}
			if (edgeKeys == null)
			{
				throw new InvalidOperationException("Required DataProvider not registered with graph using key COMPARABLE_EDGE_DPKEY.");
			}
			// Each comparer reads an element's key from its provider; edges use the same factory,
			// fed the edge provider.
			IComparer comparer = ComparerFactory.ForVertexKey(nodeKeys);
			ArraySorter.Sort(nodes, comparer);
			IComparer comparer2 = ComparerFactory.ForVertexKey(edgeKeys);
			ArraySorter.Sort(edges, comparer2);
			int i;
			for (i = 0; i < edges.Length; i++)
			{
				graph.RemoveEdgeSilently(edges[i]);
			}
			for (int j = 0; j < nodes.Length; j++)
			{
				graph.RemoveNodeSilently(nodes[j]);
			}
			for (int k = 0; k < nodes.Length; k++)
			{
				graph.AddNodeSilently(nodes[k]);
			}
			for (int l = 0; l < edges.Length; l++)
			{
				graph.AddEdgeSilently(edges[l]);
			}
			// Moving each edge to the back in sorted sequence leaves the last-sorted edge at the
			// back, so the order kept by MoveEdgeToBack also follows the sort.
			for (int m = 0; m < edges.Length; m++)
			{
				graph.MoveEdgeToBack(edges[m]);
			}
			this.LayoutCore(graph);
		}
		
		/// <summary>
		/// Snapshots each node's and edge's current Index into the given maps; the stored integers
		/// stay as they were even if the graph is reordered afterwards.
		/// </summary>
		public static void StoreIndices(Graph2 graph, IBackingMap nodeIndices, IBackingMap edgeIndices)
		{
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				nodeIndices.SetObject(node, node.Index);
				nodeCursor.Advance();
			}
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				edgeIndices.SetObject(edge, edge.Index);
				edgeCursor.Advance();
			}
		}
	}
	
	/// <summary>
	/// Runs a layout in steps. The finder gives every node an integer partition id. The core
	/// layouter then arranges the graph with the edges between partitions hidden. An optional
	/// placer moves whole partitions, and an optional router lays out the edges that cross them.
	/// Only the finder is required.
	/// </summary>
	internal class PartitionedLayouter : LayoutStageBase
	{
		/// <summary>
		/// Writes an integer partition id for each node into partitionIds; Apply compares these ids
		/// with GetIntValue to mark edges between partitions.
		/// </summary>
		public interface IPartitionFinder
		{
			void FindPartitions(LayoutGraph graph, IMutableStore partitionIds);
		}
		
		/// <summary>
		/// Gets the node partition ids and a boolean per edge that is true when the edge joins two
		/// partitions, and may move the partitions.
		/// </summary>
		public interface IPartitionPlacer
		{
			void PlacePartitions(LayoutGraph graph, ITypedAccessor partitionIds, ITypedAccessor interEdges);
		}
		
		/// <summary>
		/// Called after placement; interEdges is true for edges whose end nodes lie in different
		/// partitions.
		/// </summary>
		public interface IInterEdgeRouter
		{
			void Route(LayoutGraph graph, ITypedAccessor partitionIds, ITypedAccessor interEdges);
		}
		
		/// <summary>
		/// Routes with a channel edge router. It either reroutes only the inter-partition edges, or
		/// reroutes every edge while holding the ends of intra-partition edges on their current
		/// sides.
		/// </summary>
		public class ChannelInterEdgeRouter : IInterEdgeRouter
		{
			private OrthogonalRouting.ChannelEdgeRouter channelEdgeRouter;
			
			/// <summary>
			/// Key under which RouteMarkedInterEdges registers the inter-edge marks; it defaults to
			/// the selected-edges key.
			/// </summary>
			private object interEdgeKey;
			
			private bool routeInterEdgesOnly;
			
			/// <summary>
			/// Free space around the graph given to the router, as a fraction of the graph's
			/// shorter side. Any negative value, including the default -1, creates no frame (see
			/// RouteWithFrame).
			/// </summary>
			private double margin;
			
			public ChannelInterEdgeRouter()
			{
				// Default path finder; the key naming which edges it routes is set on each call in
				// RouteMarkedInterEdges.
				OrthogonalRouting.ChannelEdgeRouter.AffectedEdgesStage pathFinder = new OrthogonalRouting.ChannelEdgeRouter.AffectedEdgesStage();
				pathFinder.RoutingStyle = Shape2.Minimum;
				pathFinder.CenterToSpaceRatio = 0.75;
				this.channelEdgeRouter = new OrthogonalRouting.ChannelEdgeRouter();
				this.channelEdgeRouter.PathFinderStrategy = pathFinder;
				this.interEdgeKey = LayouterKeys.SelectedEdgesKey;
				this.routeInterEdgesOnly = false;
				this.margin = -1.0;
			}
			
			public virtual bool RouteInterEdgesOnly
			{
				get { return routeInterEdgesOnly; }
				set { this.routeInterEdgesOnly = value; }
			}
			
			public virtual object InterEdgeDPKey
			{
				get { return interEdgeKey; }
				set { this.interEdgeKey = value; }
			}
			
			public virtual OrthogonalRouting.ChannelEdgeRouter ChannelEdgeRouter
			{
				get { return channelEdgeRouter; }
				set { this.channelEdgeRouter = value; }
			}
			
			public virtual double Margin
			{
				get { return margin; }
				set { this.margin = value; }
			}
			
			/// <summary>
			/// RouteInterEdgesOnly chooses between rerouting just the marked inter-partition edges
			/// and rerouting all edges with pinned port sides.
			/// </summary>
			public virtual void Route(LayoutGraph graph, ITypedAccessor partitionIds, ITypedAccessor interEdges)
			{
				if (this.routeInterEdgesOnly)
				{
					this.RouteMarkedInterEdges(graph, interEdges);
					return;
				}
				this.RouteWithPortSides(graph, interEdges);
			}
			
			/// <summary>
			/// Points the path finder and segment distributor at the mark key when they are one of
			/// the recognised types, so only marked edges are rerouted. Strategies of other types
			/// are left unchanged. The marks provider is registered only while routing runs.
			/// </summary>
			private void RouteMarkedInterEdges(LayoutGraph graph, ITypedAccessor interEdges)
			{
				graph.SetDataProvider(this.interEdgeKey, interEdges);
				ILayoutStep pathFinderStrategy = this.channelEdgeRouter.PathFinderStrategy;
				if (pathFinderStrategy is OrthogonalRouting.ChannelEdgeRouter.AffectedEdgesStage)
				{
					((OrthogonalRouting.ChannelEdgeRouter.AffectedEdgesStage)pathFinderStrategy).AffectedEdgesDpKey = this.interEdgeKey;
				}
				else if (pathFinderStrategy is OrthogonalPatternEdgeRouter)
				{
					((OrthogonalPatternEdgeRouter)pathFinderStrategy).AffectedEdgesDpKey = this.interEdgeKey;
				}
				pathFinderStrategy = this.channelEdgeRouter.EdgeDistributionStrategy;
				if (pathFinderStrategy is OrthogonalSegmentDistributor)
				{
					((OrthogonalSegmentDistributor)pathFinderStrategy).AffectedEdgesDpKey = this.interEdgeKey;
				}
				this.RouteWithFrame(graph);
				graph.RemoveDataProvider(this.interEdgeKey);
			}
			
			/// <summary>
			/// Copies existing port constraints unchanged. For an intra-partition edge end without
			/// a constraint, it fixes the side that end currently uses, so routing all edges keeps
			/// those ends in place. Unconstrained ends of inter-partition edges get no entry and
			/// stay free.
			/// </summary>
			private void RouteWithPortSides(LayoutGraph graph, ITypedAccessor interEdges)
			{
				// The original constraint providers, each possibly null, are kept so they can be
				// put back after routing.
				ITypedAccessor targetConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
				ITypedAccessor sourceConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
				IMutablePropertyStore sourceSides = graph.CreateEdgeMap();
				IMutablePropertyStore targetSides = graph.CreateEdgeMap();
				PortSideAssigner sideAssigner = new PortSideAssigner();
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					bool isInterEdge = interEdges.GetBoolValue(edge);
					object sourceConstraint = (sourceConstraints != null) ? sourceConstraints.GetValue(edge) : null;
					if (sourceConstraint != null)
					{
						sourceSides.SetObject(edge, sourceConstraint);
					}
					else if (!isInterEdge)
					{
						sourceSides.SetObject(edge, sideAssigner.GetSideOfPort(graph, edge, true, false));
					}
					object targetConstraint = (targetConstraints != null) ? targetConstraints.GetValue(edge) : null;
					if (targetConstraint != null)
					{
						targetSides.SetObject(edge, targetConstraint);
					}
					else if (!isInterEdge)
					{
						targetSides.SetObject(edge, sideAssigner.GetSideOfPort(graph, edge, false, false));
					}
					edgeCursor.Advance();
				}
				// The temporary maps replace the original providers only for the routing call.
				graph.SetDataProvider(PortConstraintKeys.SourcePortConstraintKey, sourceSides);
				graph.SetDataProvider(PortConstraintKeys.TargetPortConstraintKey, targetSides);
				this.RouteWithFrame(graph);
				// The temporary providers are removed before their maps are handed back, and only
				// the originals that existed are re-registered.
				graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintKey);
				graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintKey);
				graph.RegisterEdgeMap(targetSides);
				graph.RegisterEdgeMap(sourceSides);
				if (sourceConstraints != null)
				{
					graph.SetDataProvider(PortConstraintKeys.SourcePortConstraintKey, sourceConstraints);
				}
				if (targetConstraints != null)
				{
					graph.SetDataProvider(PortConstraintKeys.TargetPortConstraintKey, targetConstraints);
				}
			}
			
			/// <summary>
			/// Surrounds the graph with up to four thin blocking nodes. This keeps channel routing
			/// inside a frame with the same aspect ratio as the graph's bounds. It then runs the
			/// router and removes the blocks again.
			/// </summary>
			private void RouteWithFrame(LayoutGraph graph)
			{
				GraphBounds bounds = graph.GetBounds();
				double width = bounds.Width;
				double height = bounds.Height;
				double ratio;
				// A graph of zero height is treated as square so the ratio needs no division by
				// zero.
				if (height != 0.0)
				{
					ratio = width / height;
				}
				else
				{
					ratio = 1.0;
				}
				double horizontalMargin;
				double verticalMargin;
				double totalHeight;
				double totalWidth;
				// The margin applies to the shorter side, and the other margin is chosen so the
				// framed area keeps the bounds' ratio. Example: bounds of 200 by 100 with margin
				// 0.1 give ratio 2, vertical margin 10 and total height 120. The horizontal margin
				// is then (240 - 200) / 2 = 20, so the frame is 240 by 120. A negative margin
				// makes both margins negative, so no blocks are made.
				if (ratio > 1.0)
				{
					verticalMargin = height * this.margin;
					totalHeight = 2.0 * verticalMargin + height;
					horizontalMargin = (totalHeight * ratio - width) / 2.0;
				}
				else
				{
					horizontalMargin = width * this.margin;
					totalWidth = 2.0 * horizontalMargin + width;
					verticalMargin = (totalWidth / ratio - height) / 2.0;
				}
				// Width of each blocking node; each block lies just outside its margin.
				double thickness = 10.0;
				Vertex edge = null;
				Vertex edge2 = null;
				Vertex edge3 = null;
				Vertex edge4 = null;
				// The top and bottom blocks reach past the side blocks by the block thickness on
				// both ends, so the frame is closed at its corners.
				if (verticalMargin >= 0.0)
				{
					double extraX = Math.Max(horizontalMargin, 0.0);
					edge = graph.CreateNode();
					graph.SetSize(edge, width + 2.0 * extraX + 2.0 * thickness, thickness);
					graph.SetLocation(edge, bounds.X - extraX - thickness, bounds.Y - verticalMargin - thickness);
					edge3 = graph.CreateNode();
					graph.SetSize(edge3, width + 2.0 * extraX + 2.0 * thickness, thickness);
					graph.SetLocation(edge3, bounds.X - extraX - thickness, bounds.Y + height + verticalMargin);
				}
				// The side blocks span the framed height, between the top and bottom blocks.
				if (horizontalMargin >= 0.0)
				{
					double extraY = Math.Max(verticalMargin, 0.0);
					edge2 = graph.CreateNode();
					graph.SetSize(edge2, thickness, height + 2.0 * extraY);
					graph.SetLocation(edge2, bounds.X - horizontalMargin - thickness, bounds.Y - extraY);
					edge4 = graph.CreateNode();
					graph.SetSize(edge4, thickness, height + 2.0 * extraY);
					graph.SetLocation(edge4, bounds.X + width + horizontalMargin, bounds.Y - extraY);
				}
				this.channelEdgeRouter.Apply(graph);
				// Each block that was created is removed after routing, so the graph gets its
				// original node set back.
				if (edge4 != null)
				{
					graph.RemoveNode(edge4);
				}
				if (edge2 != null)
				{
					graph.RemoveNode(edge2);
				}
				if (edge3 != null)
				{
					graph.RemoveNode(edge3);
				}
				if (edge != null)
				{
					graph.RemoveNode(edge);
				}
			}
		}
		
		/// <summary>
		/// Reroutes only the inter-partition edges with an orthogonal edge router, passing the
		/// marks as the selected-edges provider.
		/// </summary>
		public class OrthogonalInterEdgeRouter : IInterEdgeRouter
		{
			internal OrthogonalRouting.OrthogonalEdgeRouter orthogonalEdgeRouter;
			
			public OrthogonalInterEdgeRouter()
			{
				this.orthogonalEdgeRouter = new OrthogonalRouting.OrthogonalEdgeRouter();
				// Crossings cost nothing for this router by default.
				this.orthogonalEdgeRouter.CrossingCost = 0.0;
			}
			
			public virtual void Route(LayoutGraph graph, ITypedAccessor partitionIds, ITypedAccessor interEdges)
			{
				// The marks are registered under the selected-edges key only for the duration of
				// the router call.
				graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, interEdges);
				this.orthogonalEdgeRouter.SphereOfAction = Stroke.Parallel;
				this.orthogonalEdgeRouter.Apply(graph);
				graph.RemoveDataProvider(LayouterKeys.SelectedEdgesKey);
			}
			
			public virtual OrthogonalRouting.OrthogonalEdgeRouter OrthogonalEdgeRouter
			{
				get
				{
					return this.orthogonalEdgeRouter;
				}
				set
				{
					this.orthogonalEdgeRouter = value;
				}
			}
		}
		
		/// <summary>
		/// Lets GraphGrouper split the graph into a number of groups between MinimumPartitionCount
		/// and MaximumPartitionCount.
		/// </summary>
		public class PartitionCountFinder : IPartitionFinder
		{
			internal int minimumPartitionCount;
			
			/// <summary>
			/// The default int.MaxValue sets no upper bound.
			/// </summary>
			internal int maximumPartitionCount = 2147483647;
			
			public virtual void FindPartitions(LayoutGraph graph, IMutableStore partitionIds)
			{
				// Raises the maximum by one for each connected component beyond the first. With
				// the default int.MaxValue and 3 components, the sum 2147483647 + 2 wraps to a
				// negative number in unchecked arithmetic, so the maximum falls back to the
				// configured value.
				int componentCount = ComponentAlgorithms.ConnectedComponents(graph).Length;
				int maximum = this.maximumPartitionCount;
				if (componentCount > 1)
				{
					maximum += componentCount - 1;
					if (maximum <= 0)
					{
						maximum = this.maximumPartitionCount;
					}
				}
				// The minimum is capped at the number of nodes.
				GraphGrouper.ComputeGroups(graph, partitionIds, false, Math.Min(this.minimumPartitionCount, graph.NodeTally), maximum, null);
			}
			
			public virtual int MaximumPartitionCount
			{
				get
				{
					return this.maximumPartitionCount;
				}
				set
				{
					this.maximumPartitionCount = value;
				}
			}
			
			public virtual int MinimumPartitionCount
			{
				get
				{
					return this.minimumPartitionCount;
				}
				set
				{
					this.minimumPartitionCount = value;
				}
			}
		}
		
		/// <summary>
		/// Required; Apply throws if it is not set.
		/// </summary>
		internal PartitionedLayouter.IPartitionFinder partitionFinder;
		
		/// <summary>
		/// Optional; the placement step is skipped when null.
		/// </summary>
		internal PartitionedLayouter.IPartitionPlacer partitionPlacer;
		
		/// <summary>
		/// Optional; inter-partition routing is skipped when null.
		/// </summary>
		internal PartitionedLayouter.IInterEdgeRouter interEdgeRouter;
		
		/// <summary>
		/// Only asks the core; the finder, placer and router are not checked.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			return this.CanLayoutCore(graph);
		}
		
		public override void Apply(LayoutGraph graph)
		{
			if (this.partitionFinder == null)
			{
				throw new InvalidOperationException("PartitionFinder must not be null");
			}
			// Temporary node map of partition ids, filled by the finder and handed back at the
			// end.
			IMutableStore partitionIds = graph.CreateNodeMap();
			this.partitionFinder.FindPartitions(graph, partitionIds);
			IMutablePropertyStore interEdges = graph.CreateEdgeMap();
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				// An edge is an inter-edge exactly when its two end nodes carry different
				// partition ids.
				bool value = partitionIds.GetIntValue(edge.Source) != partitionIds.GetIntValue(edge.Target);
				interEdges.SetBool(edge, value);
				edgeCursor.Advance();
			}
			// A GraphMutator hides the inter-edges during the core layout, so the core arranges
			// each partition without them. ProcessPending brings them back before the placer runs.
			if (base.CoreLayouter != null)
			{
				GraphMutator mutator = new GraphMutator(graph);
				mutator.AddEdges(new EdgeList2(graph.GetEdgeCursor(), interEdges));
				base.CoreLayouter.Apply(graph);
				mutator.ProcessPending();
			}
			if (this.partitionPlacer != null)
			{
				this.partitionPlacer.PlacePartitions(graph, partitionIds, interEdges);
			}
			if (this.interEdgeRouter != null)
			{
				this.interEdgeRouter.Route(graph, partitionIds, interEdges);
			}
			// Both maps are handed back only after the placer and router, which read them, have
			// finished.
			graph.RegisterEdgeMap(interEdges);
			graph.RegisterNodeMap(partitionIds);
		}
		
		public virtual PartitionedLayouter.IPartitionFinder PartitionFinder
		{
			get
			{
				return this.partitionFinder;
			}
			set
			{
				this.partitionFinder = value;
			}
		}
		
		public virtual PartitionedLayouter.IPartitionPlacer PartitionPlacer
		{
			get
			{
				return this.partitionPlacer;
			}
			set
			{
				this.partitionPlacer = value;
			}
		}
		
		public virtual PartitionedLayouter.IInterEdgeRouter InterEdgeRouter
		{
			get
			{
				return this.interEdgeRouter;
			}
			set
			{
				this.interEdgeRouter = value;
			}
		}
		
		/// <summary>
		/// Hides the inter-partition edges so that partitions no longer connect to each other, lets
		/// a component layouter arrange the resulting components, then restores the edges.
		/// </summary>
		public class ComponentPlacer : PartitionedLayouter.IPartitionPlacer
		{
			internal ComponentLayouter componentLayouter;
			
			public ComponentPlacer()
			{
				this.componentLayouter = new ComponentLayouter();
				this.componentLayouter.Style = EdgeFlags.NodeSize;
			}
			
			public virtual void PlacePartitions(LayoutGraph graph, ITypedAccessor partitionIds, ITypedAccessor interEdges)
			{
				GraphMutator mutator = new GraphMutator(graph);
				mutator.AddEdges(new EdgeList2(graph.GetEdgeCursor(), interEdges));
				this.componentLayouter.Apply(graph);
				mutator.ProcessPending();
			}
			
			public virtual ComponentLayouter ComponentLayouter
			{
				get { return componentLayouter; }
				set { this.componentLayouter = value; }
			}
		}
		
		public PartitionedLayouter()
		{
		}
	}
	
	/// <summary>
	/// Keeps one representative edge per group of parallel edges during the core layout. Afterwards
	/// it routes the other edges beside the representative, spaced by LineDistance or by a smaller
	/// distance fitted to the end nodes.
	/// </summary>
	internal class ParallelEdgeLayouter : LayoutStageBase
	{
		/// <summary>
		/// Orders Line2 objects by their C value; it is used here to sort lines that share one
		/// direction.
		/// </summary>
		internal class PointCoordinateComparer : IComparer
		{
			int System.Collections.IComparer.Compare(object x, object y)
			{
				Line2 xLine = (Line2)x;
				Line2 yLine = (Line2)y;
				if (xLine.C < yLine.C)
				{
					return -1;
				}
				if (xLine.C > yLine.C)
				{
					return 1;
				}
				return 0;
			}
		}
		
		private const double Epsilon = 0.001;
		
		/// <summary>
		/// Optional boolean edge provider; when it is registered, only edges for which it is true
		/// are grouped.
		/// </summary>
		public static readonly object ScopeDpKey = "y.layout.ParallelEdgeLayouter.SCOPE_DPKEY";
		
		/// <summary>
		/// Edges hidden by GroupParallelEdges. Each is pushed at the front, so RestoreHiddenEdges
		/// can take them from the back in the order they were removed.
		/// </summary>
		protected EdgeList2 pendingRemovedEdges;
		
		/// <summary>
		/// Maps each representative edge to the EdgeList2 of edges bundled with it, and is null for
		/// every other edge. It is recreated on each Apply or TryApply.
		/// </summary>
		public IMutablePropertyStore ParallelEdgeMap;
		
		/// <summary>
		/// Upper limit on the spacing between bundled edges; 10 by default.
		/// </summary>
		private double lineDistance;
		
		/// <summary>
		/// When true, only the edges entering a node are compared. Edges running in opposite
		/// directions between the same two nodes then fall into separate bundles.
		/// </summary>
		internal bool IsDirectedMode;
		
		/// <summary>
		/// Passed unchanged, together with relJoinEndDistance, to
		/// LayoutUtilities.RouteEdgeBundleWithOptions.
		/// </summary>
		private double absJoinEndDistance = 20.0;
		
		private double relJoinEndDistance = 0.1;
		
		private bool joinEnds;
		
		private bool adjustLeadingEdge = true;
		
		/// <summary>
		/// When true and JoinEnds is off, the spacing shrinks to fit the end nodes (see
		/// LayoutParallelEdges).
		/// </summary>
		private bool adaptiveLineDistances = true;
		
		public ParallelEdgeLayouter(ILayoutStep coreLayouter) : this()
		{
			base.CoreLayouter = coreLayouter;
		}
		
		public ParallelEdgeLayouter()
		{
			this.pendingRemovedEdges = new EdgeList2();
			this.lineDistance = 10.0;
		}
		
		public virtual bool DirectedMode
		{
			get
			{
				return this.IsDirectedMode;
			}
			set
			{
				this.IsDirectedMode = value;
			}
		}
		
		public virtual bool AdaptiveLineDistances
		{
			get
			{
				return this.adaptiveLineDistances;
			}
			set
			{
				this.adaptiveLineDistances = value;
			}
		}
		
		public virtual double LineDistance
		{
			get
			{
				return this.lineDistance;
			}
			set
			{
				this.lineDistance = value;
			}
		}
		
		/// <summary>
		/// Order matters here. Bundled edges are hidden before the core runs and restored after it.
		/// Only then are they fanned out, because each bundle is routed relative to its
		/// representative's final path.
		/// </summary>
		public override void Apply(LayoutGraph graph)
		{
			this.ParallelEdgeMap = graph.CreateEdgeMap();
			this.GroupParallelEdges(graph);
			this.LayoutCore(graph);
			this.RestoreHiddenEdges(graph);
			this.LayoutParallelEdges(graph, this.ParallelEdgeMap);
			graph.RegisterEdgeMap(this.ParallelEdgeMap);
		}
		
		/// <summary>
		/// Grouping and restoring wrap the core's check, so the core is tested on the reduced
		/// graph. Without a core, any graph is accepted.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			if (base.CoreLayouter == null)
			{
				return true;
			}
			this.ParallelEdgeMap = graph.CreateEdgeMap();
			this.GroupParallelEdges(graph);
			bool result = this.CanLayoutCore(graph);
			this.RestoreHiddenEdges(graph);
			graph.RegisterEdgeMap(this.ParallelEdgeMap);
			return result;
		}
		
		/// <summary>
		/// Routes each bundle beside its representative edge. The spacing is LineDistance unless
		/// adaptive spacing applies. In that case it is the smaller of LineDistance and a value
		/// that fits the bundle to the end nodes. The spacing is always floored to a whole number.
		/// </summary>
		protected virtual void LayoutParallelEdges(LayoutGraph graph, IMutablePropertyStore parallelEdges)
		{
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				if (parallelEdges.GetValue(edge) != null)
				{
					EdgeList2 bundle = (EdgeList2)parallelEdges.GetValue(edge);
					double maxDistance = this.lineDistance;
					if (this.adaptiveLineDistances && !this.joinEnds)
					{
						if (edge.SelfLoop)
						{
							// count is the bundle size including the representative. Example: a 30
							// by 40 node with two bundled edges gives count 3 and spacing 15 / 4 =
							// 3.75, floored to 3 under the default LineDistance of 10.
							int count = bundle.Count + 1;
							Rectangle2 bounds = graph.GetRectangle(edge.Source);
							double distance = Math.Min(bounds.Width, bounds.Height) * 0.5 / (double)(count + 1);
							LayoutUtilities.RouteEdgeBundleWithOptions(graph, edge, bundle, Math.Floor(Math.Min(distance, this.lineDistance)), this.adjustLeadingEdge, false, this.absJoinEndDistance, this.relJoinEndDistance);
						}
						else if (graph.GetPointList(edge).Empty)
						{
							// For an edge without bends, each end node gives its two outer lines
							// parallel to the edge. After the four lines are sorted, elements 1
							// and 2 are the inner pair, which bound the corridor shared by both
							// nodes.
							Vector direction = new Vector(graph.GetSourcePointAbs(edge), graph.GetTargetPointAbs(edge));
							Rectangle2 sourceBounds = graph.GetRectangle(edge.Source);
							ObjectLinkedList sideLines = ParallelEdgeLayouter.GetOuterSideLines(sourceBounds, direction);
							Rectangle2 targetBounds = graph.GetRectangle(edge.Target);
							sideLines.AppendList(ParallelEdgeLayouter.GetOuterSideLines(targetBounds, direction));
							sideLines.SortWith(new PointCoordinateComparer());
							Line2 firstLine = (Line2)sideLines.GetElementAt(1);
							Line2 secondLine = (Line2)sideLines.GetElementAt(2);
							Line2 edgeLine = new Line2(graph.GetSourcePointAbs(edge), direction);
							// The smaller gap from the edge to either corridor line is doubled and
							// divided by the bundle size plus two; this gives the spacing.
							double distance = 2.0 * Math.Min(ParallelEdgeLayouter.DistanceBetween(firstLine, edgeLine, direction), ParallelEdgeLayouter.DistanceBetween(secondLine, edgeLine, direction)) / (double)(bundle.Count + 2);
							LayoutUtilities.RouteEdgeBundleWithOptions(graph, edge, bundle, Math.Floor(Math.Min(distance, maxDistance)), this.adjustLeadingEdge, this.joinEnds, this.absJoinEndDistance, this.relJoinEndDistance);
							// After routing, the bundle's ends are slid along their end segments
							// onto a centre axis of each node.
							this.AdjustPorts(bundle, edge.Source, firstLine, secondLine, graph);
							this.AdjustPorts(bundle, edge.Target, firstLine, secondLine, graph);
						}
						else
						{
							// For a bent edge, source and target are measured separately, using
							// the directions of the first and last segments.
							PointPath path = graph.GetPath(edge);
							Vector direction = path.GetSegment(0).GetReversedSegment();
							Rectangle2 sourceBounds = graph.GetRectangle(edge.Source);
							ObjectLinkedList sourceLines = ParallelEdgeLayouter.GetOuterSideLines(sourceBounds, direction);
							Line2 edgeLine = new Line2(graph.GetSourcePointAbs(edge), direction);
							double distance = 2.0 * Math.Min(ParallelEdgeLayouter.DistanceBetween((Line2)sourceLines.First, edgeLine, direction), ParallelEdgeLayouter.DistanceBetween((Line2)sourceLines.Last, edgeLine, direction)) / (double)(bundle.Count + 2);
							direction = path.GetSegment(path.PointCount() - 2).GetReversedSegment();
							Rectangle2 targetBounds = graph.GetRectangle(edge.Target);
							ObjectLinkedList targetLines = ParallelEdgeLayouter.GetOuterSideLines(targetBounds, direction);
							// At the target, the full width between its two outer lines, divided
							// by the bundle size plus two, competes with the source value; the
							// smaller one wins.
							distance = Math.Min(distance, ParallelEdgeLayouter.DistanceBetween((Line2)targetLines.First, (Line2)targetLines.Last, direction) / (double)(bundle.Count + 2));
							LayoutUtilities.RouteEdgeBundleWithOptions(graph, edge, bundle, Math.Floor(Math.Min(distance, maxDistance)), this.adjustLeadingEdge, this.joinEnds, this.absJoinEndDistance, this.relJoinEndDistance);
							this.AdjustPorts(bundle, edge.Source, (Line2)sourceLines.First, (Line2)sourceLines.Last, graph);
							this.AdjustPorts(bundle, edge.Target, (Line2)targetLines.First, (Line2)targetLines.Last, graph);
						}
					}
					else if (edge.SelfLoop)
					{
						// Without adaptive spacing, or with JoinEnds on, LineDistance is used
						// directly; self-loops are always routed with join ends off.
						LayoutUtilities.RouteEdgeBundleWithOptions(graph, edge, bundle, Math.Floor(maxDistance), this.adjustLeadingEdge, false, this.absJoinEndDistance, this.relJoinEndDistance);
					}
					else
					{
						LayoutUtilities.RouteEdgeBundleWithOptions(graph, edge, bundle, Math.Floor(maxDistance), this.adjustLeadingEdge, this.joinEnds, this.absJoinEndDistance, this.relJoinEndDistance);
					}
				}
				edgeCursor.Advance();
			}
		}
		
		/// <summary>
		/// For each bundled edge, moves its end at node along the line of its end segment. It lands
		/// on the node's horizontal centre line when both corridor lines cross that line inside the
		/// node, and otherwise on the vertical centre line.
		/// </summary>
		private void AdjustPorts(EdgeList2 edges, Vertex node, Line2 firstLine, Line2 secondLine, LayoutGraph graph)
		{
			Rectangle2 bounds = graph.GetRectangle(node);
			Point2 center = graph.GetCenter(node);
			bool horizontal = this.IntersectsHorizontally(bounds, firstLine, secondLine);
			IEdgeCursor edgeCursor = edges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				PointPath path = graph.GetPath(edge);
				LineSegment segment = (edge.Source == node) ? path.GetSegment(0) : path.GetSegment(path.PointCount() - 2);
				Line2 segmentLine = new Line2(segment.FirstEndPoint, segment.GetReversedSegment());
				Point2 position;
				if (horizontal)
				{
					Line2 axis = new Line2(center, new Vector(1.0, 0.0));
					position = Line2.Intersect(axis, segmentLine);
				}
				else
				{
					Line2 axis = new Line2(center, new Vector(0.0, 1.0));
					position = Line2.Intersect(axis, segmentLine);
				}
				if (edge.Source == node)
				{
					graph.SetSourcePointAbs(edge, position);
				}
				else
				{
					graph.SetTargetPointAbs(edge, position);
				}
				edgeCursor.Advance();
			}
		}
		
		/// <summary>
		/// True only when both lines cross the horizontal line through the node centre at points
		/// inside the node. If there is no first intersection, the result is false.
		/// </summary>
		private bool IntersectsHorizontally(Rectangle2 bounds, Line2 firstLine, Line2 secondLine)
		{
			double y = bounds.Y + bounds.Height * 0.5;
			Line2 axis = new Line2(new Point2(0.0, y), new Vector(1.0, 0.0));
			Point2 first = Line2.Intersect(axis, firstLine);
			bool result;
			if (first == null)
			{
				result = false;
			}
			else
			{
				Point2 second = Line2.Intersect(axis, secondLine);
				if (ParallelEdgeLayouter.ContainsPoint(bounds, first))
				{
					result = ParallelEdgeLayouter.ContainsPoint(bounds, second);
				}
				else
				{
					result = false;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Rectangle containment with a tolerance of 0.001 on every side, so points on the border
		/// still count as inside despite rounding.
		/// </summary>
		private static bool ContainsPoint(Rectangle2 bounds, Point2 point)
		{
			return point.X + 0.001 >= bounds.X && point.X - bounds.X <= bounds.Width + 0.001 && point.Y + 0.001 >= bounds.Y && point.Y - bounds.Y <= bounds.Height + 0.001;
		}
		
		/// <summary>
		/// Both lines are intersected with the normal through the origin, so for lines of the given
		/// direction the result is their perpendicular gap.
		/// </summary>
		private static double DistanceBetween(Line2 firstLine, Line2 secondLine, Vector direction)
		{
			Line2 normal = new Line2(new Point2(0.0, 0.0), Vector.Perpendicular(direction));
			Point2 a = Line2.Intersect(firstLine, normal);
			Point2 b = Line2.Intersect(secondLine, normal);
			return Point2.Distance(a, b);
		}
		
		/// <summary>
		/// Draws a line of the given direction through each side midpoint and keeps the first and
		/// last after sorting by C, which are the outermost two of those four lines.
		/// </summary>
		private static ObjectLinkedList GetOuterSideLines(Rectangle2 bounds, Vector direction)
		{
			Point2 top = new Point2(bounds.X + 0.5 * bounds.Width, bounds.Y);
			Point2 left = new Point2(bounds.X, bounds.Y + 0.5 * bounds.Height);
			Point2 bottom = new Point2(bounds.X + 0.5 * bounds.Width, bounds.Y + bounds.Height);
			Point2 right = new Point2(bounds.X + bounds.Width, bounds.Y + 0.5 * bounds.Height);
			ObjectLinkedList lines = new ObjectLinkedList();
			lines.Add(new Line2(top, direction));
			lines.Add(new Line2(left, direction));
			lines.Add(new Line2(right, direction));
			lines.Add(new Line2(bottom, direction));
			lines.SortWith(new PointCoordinateComparer());
			ObjectLinkedList outerLines = new ObjectLinkedList();
			outerLines.Add(lines.First);
			outerLines.Add(lines.Last);
			return outerLines;
		}
		
		/// <summary>
		/// For each node, the first edge in scope to each neighbour becomes the representative.
		/// Each later edge to the same neighbour joins that representative's bundle and is hidden.
		/// The neighbour entries are cleared after every node. In undirected mode, an edge hidden
		/// while visiting one end is not met again at the other end.
		/// </summary>
		protected virtual void GroupParallelEdges(Graph2 graph)
		{
			IMutableStore lastEdge = graph.CreateNodeMap();
			ITypedAccessor scope = graph.GetDataProvider(ParallelEdgeLayouter.ScopeDpKey);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				IEdgeCursor edgeCursor = this.IsDirectedMode ? node.EnumerateInEdgeList() : node.EnumerateIncidentEdges();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					if (scope == null || scope.GetBoolValue(edge))
					{
						Vertex opposite = edge.GetOpposite(node);
						Edge representative = (Edge)lastEdge.GetValue(opposite);
						// Skips an edge that is already recorded as the representative for this
						// neighbour.
						if (representative != edge)
						{
							if (representative == null)
							{
								lastEdge.SetObject(opposite, edge);
							}
							else
							{
								if (this.ParallelEdgeMap.GetValue(representative) == null)
								{
									this.ParallelEdgeMap.SetObject(representative, new EdgeList2());
								}
								EdgeList2 bundle = (EdgeList2)this.ParallelEdgeMap.GetValue(representative);
								bundle.Add(edge);
								this.pendingRemovedEdges.PushFirst(edge);
								graph.RemoveEdgeSilently(edge);
							}
						}
					}
					edgeCursor.Advance();
				}
				// Clearing through the incident edges still in the graph resets every neighbour
				// that was set, because each such neighbour keeps at least its representative
				// edge.
				IEdgeCursor resetCursor = node.EnumerateIncidentEdges();
				while (resetCursor.IsValid)
				{
					Edge incident = resetCursor.Edge;
					Vertex neighbour = incident.GetOpposite(node);
					lastEdge.SetObject(neighbour, null);
					resetCursor.Advance();
				}
				nodeCursor.Advance();
			}
			graph.RegisterNodeMap(lastEdge);
		}
		
		/// <summary>
		/// Re-adds hidden edges from the back of the list, where the earliest removed ones sit, so
		/// they return in removal order.
		/// </summary>
		private void RestoreHiddenEdges(Graph2 graph)
		{
			while (!this.pendingRemovedEdges.Empty)
			{
				graph.AddEdgeSilently(this.pendingRemovedEdges.RemoveLastEdge());
			}
		}
		
		public virtual bool JoinEnds
		{
			get
			{
				return this.joinEnds;
			}
			set
			{
				this.joinEnds = value;
			}
		}
		
		public virtual double AbsJoinEndDistance
		{
			get
			{
				return this.absJoinEndDistance;
			}
			set
			{
				this.absJoinEndDistance = value;
			}
		}
		
		public virtual double RelJoinEndDistance
		{
			get
			{
				return this.relJoinEndDistance;
			}
			set
			{
				this.relJoinEndDistance = value;
			}
		}
		
		public virtual bool AdjustLeadingEdge
		{
			get
			{
				return this.adjustLeadingEdge;
			}
			set
			{
				this.adjustLeadingEdge = value;
			}
		}
	}
	
	/// <summary>
	/// After the core layout, moves edge ends onto the node outline found by a calculator stored
	/// per edge. It inserts a bend when the new end would not lie on the line of the current end
	/// segment.
	/// </summary>
	internal class EdgeEndAdjuster : LayoutStageBase, ICoreLayouterHolder
	{
		/// <summary>
		/// Distance under which two points count as the same, checked in both x and y; 0.2 by
		/// default.
		/// </summary>
		protected double Tolerance = 0.2;
		
		public EdgeEndAdjuster() : base(null)
		{
		}
		
		public EdgeEndAdjuster(ILayoutStep core) : base(core)
		{
		}
		
		/// <summary>
		/// Requires a non-null graph; when a core is set, its own check decides.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			return graph != null && (base.CoreLayouter == null || base.CoreLayouter.TryApply(graph));
		}
		
		public override void Apply(LayoutGraph graph)
		{
			ILayoutStep coreLayouter = base.CoreLayouter;
			if (coreLayouter != null)
			{
				coreLayouter.Apply(graph);
			}
			this.AdjustEdgeEnds(graph);
		}
		
		/// <summary>
		/// Ends whose port constraint is a strong PortSide are left as they are. For each other end
		/// that has a calculator, the calculator gets the node layout, the current end relative to
		/// the node centre, and a unit direction from the neighbouring path point towards the end.
		/// It returns a point relative to the centre, or null.
		/// </summary>
		protected virtual void AdjustEdgeEnds(LayoutGraph graph)
		{
			double epsilon = 0.001;
			ITypedAccessor sourceCalculators = graph.GetDataProvider(IntersectionCalculatorKeys.SourceIntersectionCalculatorKey);
			ITypedAccessor targetCalculators = graph.GetDataProvider(IntersectionCalculatorKeys.TargetIntersectionCalculatorKey);
			ITypedAccessor sourceConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			ITypedAccessor targetConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				IPathLayout edgeLayout = graph.GetEdgeLayout(edge);
				ILabelPlacer calculator = null;
				if (sourceCalculators != null && !this.IsStrongEdge(sourceConstraints, edge))
				{
					calculator = (ILabelPlacer)sourceCalculators.GetValue(edge);
				}
				if (calculator != null)
				{
					Vertex source = edge.Source;
					Point2 nextPoint;
					if (edgeLayout.GetPointCount() > 0)
					{
						nextPoint = edgeLayout.GetPoint(0);
					}
					else
					{
						nextPoint = graph.GetTargetPointAbs(edge);
					}
					Point2 endPoint = graph.GetSourcePointAbs(edge);
					double endX = endPoint.XCoord;
					double endY = endPoint.YCoord;
					double dx = endX - nextPoint.XCoord;
					double dy = endY - nextPoint.YCoord;
					// An end that lies on its neighbouring point gives no direction, so it is
					// skipped.
					double length = Math.Sqrt(dx * dx + dy * dy);
					if (length > epsilon)
					{
						dx /= length;
						dy /= length;
						Point2 center = graph.GetCenter(source);
						Point2 intersection = calculator.GetLabelLocation(graph.GetNodeLayout(source), endX - center.XCoord, endY - center.YCoord, dx, dy);
						if (intersection != null && !this.IsSamePoint(center.XCoord + intersection.XCoord, center.YCoord + intersection.YCoord, endX, endY))
						{
							// This is the cross product of the unit direction with the vector from
							// the neighbouring point to the new end; its size is the new end's
							// distance from the current segment's line. Example: direction (1, 0),
							// next point (0, 0) and new end (10, 3) give 0 * 10 - 1 * 3 = -3, so
							// the old end is kept as a bend.
							double offset = dy * (center.XCoord + intersection.XCoord - nextPoint.XCoord) - dx * (center.YCoord + intersection.YCoord - nextPoint.YCoord);
							if (Math.Abs(offset) > epsilon)
							{
								// Inserts the old end as the first bend: append a point, shift
								// each point one place towards the end, then overwrite index 0.
								edgeLayout.AddPoint(endPoint.XCoord, endPoint.YCoord);
								for (int i = edgeLayout.GetPointCount() - 1; i > 0; i--)
								{
									Point2 previous = edgeLayout.GetPoint(i - 1);
									edgeLayout.SetPoint(i, previous.XCoord, previous.YCoord);
								}
								edgeLayout.SetPoint(0, endPoint.XCoord, endPoint.YCoord);
							}
							graph.SetSourcePointRel(edge, intersection);
						}
					}
				}
				calculator = null;
				if (targetCalculators != null && !this.IsStrongEdge(targetConstraints, edge))
				{
					calculator = (ILabelPlacer)targetCalculators.GetValue(edge);
				}
				if (calculator != null)
				{
					Point2 previousPoint;
					if (edgeLayout.GetPointCount() > 0)
					{
						previousPoint = edgeLayout.GetPoint(edgeLayout.GetPointCount() - 1);
					}
					else
					{
						previousPoint = graph.GetSourcePointAbs(edge);
					}
					Point2 endPoint = graph.GetTargetPointAbs(edge);
					double endX = endPoint.XCoord;
					double endY = endPoint.YCoord;
					double dx = endX - previousPoint.XCoord;
					double dy = endY - previousPoint.YCoord;
					double length = Math.Sqrt(dx * dx + dy * dy);
					if (length > epsilon)
					{
						dx /= length;
						dy /= length;
						Vertex target = edge.Target;
						Point2 center = graph.GetCenter(target);
						Point2 intersection = calculator.GetLabelLocation(graph.GetNodeLayout(target), endX - center.XCoord, endY - center.YCoord, dx, dy);
						if (intersection != null && !this.IsSamePoint(center.XCoord + intersection.XCoord, center.YCoord + intersection.YCoord, endX, endY))
						{
							double offset = dy * (center.XCoord + intersection.XCoord - previousPoint.XCoord) - dx * (center.YCoord + intersection.YCoord - previousPoint.YCoord);
							if (Math.Abs(offset) > epsilon)
							{
								// At the target, the old end is appended as the last bend.
								edgeLayout.AddPoint(endPoint.XCoord, endPoint.YCoord);
							}
							graph.SetTargetPointRel(edge, intersection);
						}
					}
				}
				edgeCursor.Advance();
			}
		}
		
		protected virtual bool IsSamePoint(double x1, double y1, double x2, double y2)
		{
			return Math.Abs(x1 - x2) < this.Tolerance && Math.Abs(y1 - y2) < this.Tolerance;
		}
		
		/// <summary>
		/// True only when the edge's constraint is a PortSide whose Strong flag is set.
		/// </summary>
		internal virtual bool IsStrongEdge(ITypedAccessor constraints, Edge edge)
		{
			return constraints != null && constraints.GetValue(edge) is PortSide && ((PortSide)constraints.GetValue(edge)).Strong;
		}
	}
}
