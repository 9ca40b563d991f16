/*
 * Lays out a rooted tree recursively, one subtree per LayoutSubtree call, tracking the occupied
 * area with piecewise border functions. After the node itself is placed, its first, third, fifth…
 * children form an upper row, and each second, fourth… child is dropped beneath its two neighbours
 * and moved left. Each child's layout is registered, its edge is routed with a northward segment,
 * and its shape is merged into a combined children shape. The parent is aligned over the children,
 * clipped to their connector span and made to absorb that shape. AssignPorts then anchors the
 * incoming edge's endpoints by direction and incoming side code.
 */
using System;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;

namespace TreeLayout
{
	internal class AlignedTreeLayout : TreeLayoutBase
	{
		public AlignedTreeLayout() : this(OrientationMatrix.Identity)
		{
		}

		public AlignedTreeLayout(OrientationMatrix modificationMatrix) : base(modificationMatrix)
		{
			// Center is the default; RootAlignment can replace it, and it is read again on every
			// LayoutSubtree call.
			this.rootAlignment = Alignment.Center;
		}

		/// <summary>
		/// Every node reports direction 0, which selects the northward case in AssignPorts when
		/// that value is passed through.
		/// </summary>
		protected override sbyte ComputeDirection(Vertex node)
		{
			return 0;
		}

		protected override LayoutNodeWrapper LayoutSubtree(Vertex node, sbyte direction)
		{
			LayoutNodeWrapper nodeLayout = this.CreateNodeLayout(node);
			// A leaf has no children to arrange, so only its incoming edge ports are set.
			if (node.OutDegree == 0U) // this node is leaf ?
			{
				this.AssignPorts(node, direction, nodeLayout);
				return nodeLayout;
			}
			PiecewiseFunction lowestBorder = new PiecewiseFunction(0.0); // current lowest point
			PiecewiseFunction rightBorder = new PiecewiseFunction(0.0); // current rightmost point
			PiecewiseFunction leftBorder = new PiecewiseFunction(lowestBorder.MaxValue); // current leftmost point
			nodeLayout.PlaceAtPort2Gap(lowestBorder, this.spacing);
			nodeLayout.Apply();
			// These start at extreme values so the first connector X replaces both; together they
			// give the horizontal span the parent's bounds must cover.
			double minConnector = 3.4028234663852886E+38; // lowest point so far
			double maxConnector = -3.4028234663852886E+38; // upper border of subtree
			Edge firstOutEdge = node.FirstOutEdge;
			// The first child is placed outside the loop as the left end of the upper row, and its
			// connector fixes y, the level used for the parent's bounds.
			LayoutNodeWrapper childrenLayout = this.CreateAndRegisterNodeLayout(firstOutEdge.Target);
			childrenLayout.Commit();
			childrenLayout.PlaceAtPort0Gap(lowestBorder, this.spacing / 2.0);
			childrenLayout.PlaceAtPort3Gap(rightBorder, this.spacing / 2.0);
			EdgeRouting.EdgeLayoutPath firstPath = this.CreateEdgeLayout(firstOutEdge, childrenLayout);
			firstPath.ExtendNorth(0);
			firstPath.Finish();
			minConnector = Math.Min(minConnector, childrenLayout.GetConnectorX());
			maxConnector = Math.Max(maxConnector, childrenLayout.GetConnectorX());
			double y = firstPath.GetConnector().Y; // Y-coordinate of connector of this subtree
			childrenLayout.Commit();
			// Growing the right and left borders by this child makes later siblings keep clear of
			// it.
			childrenLayout.ExpandToSide1(rightBorder);
			childrenLayout.ExpandToSide2(leftBorder);
			LayoutNodeWrapper previousLayout = childrenLayout;
			// Each pass handles a pair: nextOutEdge goes below, followingEdge (if any) continues
			// the upper row, and edge then jumps two children ahead; with four children the passes
			// handle (2nd, 3rd) and then (4th, none).
			Edge edge = node.FirstOutEdge;
			while (edge != null)
			{
				Edge nextOutEdge = edge.NextOutEdge;
				if (nextOutEdge == null)
				{
					break;
				}
				Edge followingEdge = nextOutEdge.NextOutEdge;
				LayoutNodeWrapper nextLayout = this.CreateAndRegisterNodeLayout(nextOutEdge.Target);
				LayoutNodeWrapper followingLayout = null;
				if (followingEdge != null)
				{
					followingLayout = this.CreateAndRegisterNodeLayout(followingEdge.Target);
				}
				PiecewiseFunction limit;
				// The following sibling is placed on the upper row first, so the lower sibling can
				// drop below both neighbours: previous bottom 40 and following bottom 55 give a
				// flat limit of 55.
				if (followingLayout != null)
				{
					followingLayout.PlaceAtPort0Gap(lowestBorder, this.spacing / 2.0);
					limit = new PiecewiseFunction(Math.Max(previousLayout.GetMaxY(), followingLayout.GetMaxY()));
				}
				else
				{
					limit = new PiecewiseFunction(previousLayout.GetMaxY());
				}
				// Once dropped below the limit with a half-spacing gap, the child is offset left
				// by the smaller of its outline gap and its connector gap to rightBorder, minus
				// half a spacing.
				nextLayout.PlaceAtPort0Gap(limit, this.spacing / 2.0);
				double gapToBorder = rightBorder.MinimumDifference(nextLayout.GetPoint(3));
				double gapToConnector = rightBorder.MinimumDifference(new PiecewiseFunction(lowestBorder.MaxValue, limit.MaxValue, nextLayout.GetConnectorX()));
				nextLayout.OffsetXLeft(Math.Min(gapToBorder, gapToConnector) - this.spacing / 2.0);
				// Raising rightBorder to this connector X only between the upper row and the limit
				// reserves the band its edge crosses, so the following sibling, placed next
				// against rightBorder, lands to its right.
				rightBorder.ApplyMaxRange(lowestBorder.MaxValue, limit.MaxValue, nextLayout.GetConnectorX());
				if (followingLayout != null)
				{
					followingLayout.PlaceAtPort3Gap(rightBorder, this.spacing / 2.0);
					EdgeRouting.EdgeLayoutPath followingPath = this.CreateEdgeLayout(followingEdge, followingLayout);
					followingPath.ExtendNorth(0);
					followingPath.Finish();
					minConnector = Math.Min(minConnector, followingLayout.GetConnectorX());
					maxConnector = Math.Max(maxConnector, followingLayout.GetConnectorX());
					followingLayout.Commit();
					followingLayout.ExpandToSide1(rightBorder);
					followingLayout.ExpandToSide2(leftBorder);
					// Both siblings' shapes are merged into childrenLayout, which the parent
					// absorbs at the end.
					childrenLayout.AbsorbShape(followingLayout);
				}
				EdgeRouting.EdgeLayoutPath nextPath = this.CreateEdgeLayout(nextOutEdge, nextLayout);
				nextPath.ExtendNorth(0);
				nextPath.Finish();
				minConnector = Math.Min(minConnector, nextLayout.GetConnectorX());
				maxConnector = Math.Max(maxConnector, nextLayout.GetConnectorX());
				nextLayout.Commit();
				nextLayout.ExpandToSide2(leftBorder);
				nextLayout.ExpandToSide1(rightBorder);
				childrenLayout.AbsorbShape(nextLayout);
				edge = followingEdge;
				// The following sibling becomes the left neighbour of the next lower child; this
				// is null only when the loop is about to end.
				previousLayout = followingLayout;
			}
			// Only after all children are placed is the parent aligned against the registered
			// layouts; its X extent then widens the connector span so the bounds cover both the
			// node and the connectors.
			this.rootAlignment.Align(nodeLayout, this.nodeLayouts, this.spacing / 2.0);
			minConnector = Math.Min(minConnector, nodeLayout.GetMinX());
			maxConnector = Math.Max(maxConnector, nodeLayout.GetMaxX());
			// The parent is limited on side 0 by a flat function at the first child's connector
			// level across that span, then merged with its children's shape.
			PiecewiseFunction bounds = new PiecewiseFunction(minConnector, maxConnector, y);
			nodeLayout.ShrinkToSide0(bounds);
			nodeLayout.AbsorbShape(childrenLayout);
			this.AssignPorts(node, direction, nodeLayout);
			return nodeLayout;
		}

		/// <summary>
		/// Endpoints are created and committed before the root check, so the root also gets
		/// endpoints; other nodes add anchors by direction and incoming side code, then one
		/// extension toward that direction's side and a final commit.
		/// </summary>
		private void AssignPorts(Vertex node, sbyte direction, LayoutNodeWrapper nodeLayout)
		{
			EdgeRouting.EdgeEndpointPair endpoints = this.CreateEdgeEndpoints(node, nodeLayout);
			nodeLayout.Commit();
			if (node.FirstInEdge == null) // this subtree is a root tree
			{
				return;
			}
			App.Maps.PortSide incomingSide = this.GetIncomingSide(node);
			// In direction 0, any code other than 8, 2 or 4 adds no anchors; directions 1 to 3
			// have a default branch that anchors at least the connector, and every branch still
			// gets its direction's extension.
			switch (direction)
			{
			case 0:
				switch ((uint)incomingSide.Side)
				{
				case 8U:
					endpoints.AnchorAtBorder(0, true);
					break;
				case 2U:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtCenter(0, true);
					break;
				case 4U:
					endpoints.AnchorAtCenter(0, true);
					break;
				case 1U:
				case 3U:
					break;
				}
				endpoints.ExtendNorth(1);
				break;
			case 1:
				switch ((uint)incomingSide.Side)
				{
				case 8U:
					endpoints.AnchorAtBorder(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				case 2U:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				case 4U:
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				default:
					endpoints.AnchorAtConnector(0, true);
					break;
				}
				endpoints.ExtendEast(1);
				break;
			case 2:
				switch ((uint)incomingSide.Side)
				{
				case 8U:
					endpoints.AnchorAtBorder(0, true);
					endpoints.AnchorAtConnector(0, true);
					endpoints.AnchorAtBorder(1, true);
					break;
				case 2U:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(0, true);
					endpoints.AnchorAtCenter(1, true);
					break;
				case 4U:
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(0, true);
					endpoints.AnchorAtCenter(1, true);
					break;
				default:
					endpoints.AnchorAtConnector(0, true);
					endpoints.AnchorAtBorder(1, true);
					break;
				}
				endpoints.ExtendSouth(1);
				break;
			case 3:
				switch ((uint)incomingSide.Side)
				{
				case 2U:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtBorder(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				case 4U:
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				case 1U:
					endpoints.AnchorAtConnector(0, true);
					break;
				case 8U:
				default:
					endpoints.AnchorAtBorder(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				}
				endpoints.ExtendWest(1);
				break;
			}
			nodeLayout.Commit();
		}

		public virtual TreeLayoutBase.Alignment RootAlignment
		{
			get
			{
				return this.rootAlignment;
			}
			set
			{
				this.rootAlignment = value;
			}
		}

		private TreeLayoutBase.Alignment rootAlignment;
	}
}
