/*
 * Confines a core routing run to a framed region around the selected part of a large graph. Apply
 * finds the OrthogonalEdgeRouter in the chain of wrapped layouters. If IsRoutingNeeded is false,
 * the core layouter runs on the graph unchanged. Otherwise Apply frames the nodes touched by the
 * selection and registers with a GraphMutator the edges that do not cross the frame and the nodes
 * outside it. It then walls the frame with four bar nodes, runs the core layouter, deletes the
 * bars and only then calls ProcessPending.
 */
using System;
using RandomLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Geometry;
using Algorithms;
using GraphLayout;
namespace OrthogonalRouting
{
	internal class FrameEdgeRouter : LayoutStageBase
	{
		private int activationThreshold;
		public FrameEdgeRouter(ILayoutStep coreLayouter)
		{
			this.CoreLayouter = coreLayouter;
			// By default this step acts on graphs with at least 200 nodes plus edges.
			this.activationThreshold = 200;
		}
		public override bool TryApply(LayoutGraph graph)
		{
			return this.CoreLayouter.TryApply(graph);
		}
		public override void Apply(LayoutGraph graph)
		{
			OrthogonalEdgeRouter router = this.FindOrthogonalRouter();
			if (router == null)
			{
				throw new InvalidOperationException("No OrthogonalEdgeRouter in coreLayouter");
			}
			if (!this.IsRoutingNeeded(graph, router))
			{
				this.CoreLayouter.Apply(graph);
				return;
			}
			NodeList affectedNodes = new NodeList();
			// Which nodes count depends on the router's sphere. With Completed, they are the
			// selected nodes and all of their neighbours; with Parallel, they are both ends of
			// every selected edge. A node can be added more than once, and affectedNodes is used
			// only for its bounding box.
			if (router.SphereOfAction == Stroke.Completed)
			{
				ITypedAccessor selectedNodes = graph.GetDataProvider(LayouterKeys.SelectedNodesKey);
				if (selectedNodes != null)
				{
					INodeCursor nodes = graph.GetNodeCursor();
					while (nodes.IsValid)
					{
						if (selectedNodes.GetBoolValue(nodes.Node))
						{
							affectedNodes.Add(nodes.Node);
							INodeCursor neighbors = nodes.Node.EnumerateNeighborNodes();
							while (neighbors.IsValid)
							{
								affectedNodes.Add(neighbors.Node);
								neighbors.Advance();
							}
						}
						nodes.Advance();
					}
				}
			}
			else if (router.SphereOfAction == Stroke.Parallel)
			{
				ITypedAccessor selectedEdges = graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
				if (selectedEdges != null)
				{
					IEdgeCursor edges = graph.GetEdgeCursor();
					while (edges.IsValid)
					{
						if (selectedEdges.GetBoolValue(edges.Edge))
						{
							affectedNodes.Add(edges.Edge.Source);
							affectedNodes.Add(edges.Edge.Target);
						}
						edges.Advance();
					}
				}
			}
			RectangleBase frame = LayoutUtilities.GetNodesBounds(graph, affectedNodes.GetNodeCursor());
			// Example: MinimumDistance 4 gives max(20, 50) = 50, and MinimumDistance 15 gives 75.
			// With a margin of 50, a frame at X 100 with width 200 grows to span X 50 to 350.
			double margin = Math.Max(5 * router.MinimumDistance, 50);
			frame.SetBounds(frame.X - margin, frame.Y - margin, frame.Width + 2.0 * margin, frame.Height + 2.0 * margin);
			GraphMutator hiddenElements = new GraphMutator(graph);
			IObjectSet crossingEnds = new HashSet();
			IEdgeCursor edges2 = graph.GetEdgeCursor();
			while (edges2.IsValid)
			{
				Edge edge = edges2.Edge;
				if (LayoutUtilities.IsEdgeCrossingBox(graph, edge, frame))
				{
					// Both ends of a crossing edge are kept even when they lie outside the frame,
					// so the node loop below does not register them.
					crossingEnds.Add(edge.Source);
					crossingEnds.Add(edge.Target);
				}
				else
				{
					hiddenElements.AddEdge(edge);
				}
				edges2.Advance();
			}
			INodeCursor nodes2 = graph.GetNodeCursor();
			while (nodes2.IsValid)
			{
				Vertex node = nodes2.Node;
				IRectangle nodeBox = graph.GetNodeLayout(node);
				if (!frame.IntersectsRect(nodeBox.X, nodeBox.Y, nodeBox.Width, nodeBox.Height) && !crossingEnds.Contains(node))
				{
					hiddenElements.AddVertex(node);
				}
				nodes2.Advance();
			}
			// Each bar is 10 thick and 20 longer than the frame side, so the four bars enclose the
			// frame and overlap at the corners. For example, the left bar spans from frame.X - 10
			// to frame.X.
			Vertex leftBar = graph.CreateNode();
			graph.SetSize(leftBar, 10.0, 20.0 + frame.Height);
			graph.SetLocation(leftBar, frame.X - 10.0, frame.Y - 10.0);
			Vertex rightBar = graph.CreateNode();
			graph.SetSize(rightBar, 10.0, 20.0 + frame.Height);
			graph.SetLocation(rightBar, frame.X + frame.Width, frame.Y - 10.0);
			Vertex topBar = graph.CreateNode();
			graph.SetSize(topBar, 20.0 + frame.Width, 10.0);
			graph.SetLocation(topBar, frame.X - 10.0, frame.Y - 10.0);
			Vertex bottomBar = graph.CreateNode();
			graph.SetSize(bottomBar, 20.0 + frame.Width, 10.0);
			graph.SetLocation(bottomBar, frame.X - 10.0, frame.Y + frame.Height);
			this.CoreLayouter.Apply(graph);
			// The bars are deleted before ProcessPending, so the mutator's pending elements are
			// processed on a graph without them.
			graph.RemoveNode(leftBar);
			graph.RemoveNode(rightBar);
			graph.RemoveNode(topBar);
			graph.RemoveNode(bottomBar);
			hiddenElements.ProcessPending();
		}
		public virtual int ActivationThreshold
		{
			get
			{
				return this.activationThreshold;
			}
			set
			{
				this.activationThreshold = value;
			}
		}
		internal virtual OrthogonalEdgeRouter FindOrthogonalRouter()
		{
			// Only steps that implement ICoreLayouterHolder are examined, and the walk stops at
			// the first step that does not; null is returned if none matched.
			for (ILayoutStep layouter = this.CoreLayouter; layouter is ICoreLayouterHolder; layouter = ((ICoreLayouterHolder)layouter).CoreLayouter)
			{
				if (layouter is OrthogonalEdgeRouter)
				{
					return (OrthogonalEdgeRouter)layouter;
				}
			}
			return null;
		}
		internal virtual bool IsRoutingNeeded(LayoutGraph graph, OrthogonalEdgeRouter router)
		{
			// Requires a sphere other than the zero value and at least ActivationThreshold nodes
			// plus edges; for example, 120 nodes and 90 edges give 210, which is at least 200.
			return router.SphereOfAction != 0 && graph.NodeCount + graph.EdgeCount >= this.ActivationThreshold;
		}
	}
}
