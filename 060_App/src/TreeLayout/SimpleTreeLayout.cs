/*
 * Performs a minimal subtree layout: for a non-leaf node it creates and registers a layout for the
 * target of each edge from the node's in-edge cursor, absorbs it into the node's layout and routes
 * that edge with a northward segment. Incoming ports are then anchored by direction and side code.
 * Its layout context walks every descendant of the root and records this layout object for each
 * one in a backing map.
 */
using App.Maps;
using GraphAlgorithms;
using GraphLayout;

namespace TreeLayout
{
	internal class SimpleTreeLayout : TreeLayoutBase
	{
		public SimpleTreeLayout() : base(OrientationMatrix.Identity)
		{
		}

		/// <summary>
		/// Every node reports direction -2, which matches no case in AssignPorts, so when that
		/// value is passed only the final Commit runs for a non-root node.
		/// </summary>
		protected override sbyte ComputeDirection(Vertex node)
		{
			return -2;
		}

		protected override LayoutNodeWrapper LayoutSubtree(Vertex node, sbyte direction)
		{
			LayoutNodeWrapper nodeLayout = this.CreateNodeLayout(node);
			if (node.OutDegree == 0U) // this node is leaf ?
			{
				this.AssignPorts(node, direction, nodeLayout);
				return nodeLayout;
			}
			// The cursor comes from EnumerateInEdgeList and each edge's Target is taken; each
			// child is absorbed before its edge is routed, and is committed before its path is
			// finished.
			IEdgeCursor cursor = node.EnumerateInEdgeList();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				Vertex target = edge.Target;
				LayoutNodeWrapper childLayout = this.CreateAndRegisterNodeLayout(target);
				nodeLayout.AbsorbShape(childLayout);
				EdgeRouting.EdgeLayoutPath path = this.CreateEdgeLayout(edge, childLayout);
				path.ExtendNorth(0);
				childLayout.Commit();
				path.Finish();
				cursor.Advance();
			}
			this.AssignPorts(node, direction, nodeLayout);
			return nodeLayout;
		}

		private void AssignPorts(Vertex node, sbyte direction, LayoutNodeWrapper nodeLayout)
		{
			// The root returns before any endpoints are created, so nothing is committed for it
			// here.
			if (node.FirstInEdge == null) // this subtree is a root tree
			{
				return;
			}
			App.Maps.PortSide incomingSide = this.GetIncomingSide(node);
			EdgeRouting.EdgeEndpointPair endpoints = this.CreateEdgeEndpoints(node, nodeLayout);
			// Side codes without a case add no anchors, but the direction's extension still runs.
			switch (direction)
			{
			case 0:
				switch ((uint)incomingSide.Side)
				{
				case 2U:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtBorder(0, true);
					break;
				case 4U:
					endpoints.AnchorAtCenter(0, true);
					break;
				case 8U:
					endpoints.AnchorAtBorder(0, true);
					break;
				}
				endpoints.ExtendNorth(1);
				break;
			case 1:
				switch ((uint)incomingSide.Side)
				{
				case 1U:
					endpoints.AnchorAtConnector(1, true);
					break;
				case 2U:
					endpoints.AnchorAtCorner(0, true);
					break;
				case 4U:
					break;
				case 8U:
					endpoints.AnchorAtBorder(0, true);
					endpoints.AnchorAtConnector(1, true);
					break;
				}
				endpoints.ExtendEast(1);
				break;
			case 2:
				switch ((uint)incomingSide.Side)
				{
				case 1U:
					endpoints.AnchorAtConnector(0, true);
					endpoints.AnchorAtBorder(1, true);
					break;
				case 4U:
					endpoints.AnchorAtCenter(0, true);
					break;
				case 8U:
					endpoints.AnchorAtBorder(1, true);
					break;
				}
				endpoints.ExtendSouth(1);
				break;
			case 3:
				switch ((uint)incomingSide.Side)
				{
				case 1U:
					endpoints.AnchorAtConnector(0, true);
					break;
				case 2U:
					endpoints.AnchorAtCorner(0, true);
					break;
				case 4U:
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(1, true);
					break;
				}
				endpoints.ExtendWest(1);
				break;
			}
			nodeLayout.Commit();
		}

		/// <summary>
		/// Returns a new visitor bound to this layout and the given root.
		/// </summary>
		public override ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph graph, Vertex root)
		{
			return new SimpleTreeLayout.TraversalVisitor(this, root);
		}

		private sealed class TraversalVisitor : ILayoutContext
		{
			public TraversalVisitor(SimpleTreeLayout owner, Vertex root)
			{
				this.owner = owner;
				this.root = root;
			}

			public void Apply(IBackingMap map, IBackingMap secondMap, IBackingMap thirdMap)
			{
				this.VisitDescendants(this.root, map);
			}

			/// <summary>
			/// This is a depth-first walk over out-edges in which every descendant, but not the
			/// root itself, is mapped to the owner layout; the recursion depth equals the tree
			/// height.
			/// </summary>
			internal void VisitDescendants(Vertex node, IBackingMap map)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					map.SetObject(edge.Target, this.owner);
					this.VisitDescendants(edge.Target, map);
				}
			}

			public void Reset()
			{
			}

			private readonly Vertex root;

			private readonly SimpleTreeLayout owner;
		}
	}
}
