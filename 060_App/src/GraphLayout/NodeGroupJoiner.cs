/*
 * Temporarily joins the nodes of each group, read from BalloonLayouterCore.NodeGroupKey, with
 * extra edges so the holder's layout keeps them together, then removes those edges again. While
 * the holder runs, its core layouter is swapped for a RoutingWrapper that can hide the marked
 * extra edges from the original core layouter. The order matters: add and mark the edges, swap the
 * layouter, run the holder, delete the edges, release the marker map, then restore the original
 * layouter.
 */
using GraphAlgorithms;
using App.Maps;
using Graph.Styling;
namespace GraphLayout
{
	internal class NodeGroupJoiner : LayoutStageBase
	{
		internal ICoreLayouterHolder holder;

		private bool routeEdges;

		internal virtual bool GetRouteEdges()
		{
			return this.routeEdges;
		}

		internal virtual void SetRouteEdges(bool value)
		{
			this.routeEdges = value;
		}

		public NodeGroupJoiner(ICoreLayouterHolder holder)
		{
			this.holder = holder;
		}

		public override bool TryApply(LayoutGraph graph)
		{
			return true;
		}

		public override void Apply(LayoutGraph graph)
		{
			IMutablePropertyStore markers = graph.CreateEdgeMap();
			EdgeList2 addedEdges = new EdgeList2();
			ITypedAccessor groupAccessor = graph.GetDataProvider(BalloonLayouterCore.NodeGroupKey);
			HashMap groups;
			if (groupAccessor != null)
			{
				groups = new HashMap();
				INodeCursor cursor = graph.GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					object key = groupAccessor.GetValue(node);
					if (key != null)
					{
						// The first node seen with a key becomes that group's representative;
						// every later member gets one edge to it, so a group of four nodes yields
						// three added edges.
						if (groups.ContainsKey(key))
						{
							Vertex representative = (Vertex)groups.Get(key);
							// Skips pairs already joined so an existing edge is not doubled and
							// never marked as added.
							if (node.FindEdgeBetween(representative) == null)
							{
								Edge edge = graph.CreateEdge(node, representative);
								markers.SetBool(edge, true);
								addedEdges.Add(edge);
							}
						}
						else
						{
							groups.Put(key, node);
						}
					}
					cursor.Advance();
				}
			}
			ILayoutStep coreLayouter = this.CoreLayouter;
			// The wrapper reuses the marker map, so it can tell the added edges apart from the
			// graph's own edges.
			this.holder.CoreLayouter = new NodeGroupJoiner.RoutingWrapper(this, markers, coreLayouter);
			this.holder.Apply(graph);
			IEdgeCursor edgeCursor = addedEdges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				Edge added = edgeCursor.Edge;
				// Deletes only the edges this stage created; edges that existed before are never
				// in addedEdges.
				graph.RemoveEdge(added);
				edgeCursor.Advance();
			}
			graph.RegisterEdgeMap(markers);
			this.holder.CoreLayouter = coreLayouter;
		}

		private sealed class RoutingWrapper : LayoutStageBase
		{
			private readonly IMutablePropertyStore markers;

			private readonly ILayoutStep coreLayouter;

			private readonly NodeGroupJoiner owner;

			public RoutingWrapper(NodeGroupJoiner owner, IMutablePropertyStore markers, ILayoutStep coreLayouter)
			{
				this.owner = owner;
				this.markers = markers;
				this.coreLayouter = coreLayouter;
			}

			public override bool TryApply(LayoutGraph graph)
			{
				return true;
			}

			public override void Apply(LayoutGraph graph)
			{
				EdgeList2 hiddenEdges = new EdgeList2();
				// With routeEdges set, the core layouter sees only edges that are not marked; the
				// joining edges are taken out before it runs and put back afterwards, so the rest
				// of the holder still finds them.
				if (this.owner.routeEdges)
				{
					IEdgeCursor cursor = graph.GetEdgeCursor();
					while (cursor.IsValid)
					{
						Edge edge = cursor.Edge;
						if (this.markers.GetBoolValue(edge))
						{
							hiddenEdges.Add(edge);
							graph.RemoveEdgeSilently(edge);
						}
						cursor.Advance();
					}
				}
				this.coreLayouter.Apply(graph);
				if (this.owner.routeEdges)
				{
					// Restores the hidden edges in the order they were hidden.
					IEdgeCursor restoreCursor = hiddenEdges.GetCursor2();
					while (restoreCursor.IsValid)
					{
						Edge hidden = restoreCursor.Edge;
						graph.AddEdgeSilently(hidden);
						restoreCursor.Advance();
					}
				}
			}
		}
	}
}
