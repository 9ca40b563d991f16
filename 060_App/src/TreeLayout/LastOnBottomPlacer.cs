/*
 * Places a node's children alternately on the two sides of a vertical line through the parent's
 * connector, with the last child optionally centered below the others. Prepare runs first and
 * writes a direction for each child into the given map: 0 for the bottom child, and 1 and 3
 * alternating for the rest. ComputeDirection is therefore never used. LayoutSubtree then places
 * the children in edge order against per-side floor and border functions. ConfigureIncomingEdge
 * anchors each node's incoming edge according to its direction and port side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

namespace TreeLayout
{
	internal class LastOnBottomPlacer : TreeLayoutBase
	{
		/// <summary>
		/// When false, no child is centered below; every child takes the next side in turn.
		/// </summary>
		private bool placeLastOnBottom = true;

		public LastOnBottomPlacer() : this(TreeLayoutBase.OrientationMatrix.Identity)
		{
		}

		public LastOnBottomPlacer(TreeLayoutBase.OrientationMatrix modificationMatrix) : base(modificationMatrix)
		{
		}

		public override void Prepare(Vertex node, IBackingMap directionMap)
		{
			// The graph field is set only while Prepare runs and is cleared in finally, even when
			// a call throws.
			this.graph = (LayoutGraph)node.Graph;
			try
			{
				int lastIndex = node.OutDegree - 1;
				int index = 0;
				bool firstSide = true;
				for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					Vertex target = outEdge.Target;
					sbyte direction;
					// Example with four children and the flag on: directions 1, 3, 1, 0; with the
					// flag off: 1, 3, 1, 3. Each value passes through ApplyModification before it
					// is stored.
					if (this.placeLastOnBottom && index == lastIndex)
					{
						direction = 0;
					}
					else if (firstSide)
					{
						direction = 1;
					}
					else
					{
						direction = 3;
					}
					firstSide = !firstSide;
					directionMap.SetInt(target, this.ApplyModification(direction));
					index++;
				}
			}
			finally
			{
				this.graph = null;
			}
		}

		/// <summary>
		/// Directions come from Prepare instead, so this override is never meant to be reached.
		/// </summary>
		protected override sbyte ComputeDirection(Vertex node)
		{
			throw new InvalidOperationException("Should not be called");
		}

		protected override LayoutNodeWrapper LayoutSubtree(Vertex node, sbyte direction)
		{
			LayoutNodeWrapper nodeLayout = this.CreateNodeLayout(node);
			LayoutNodeWrapper result = this.CreateNodeLayout(node);
			// A leaf has nothing to place, so only its incoming edge is set up.
			if (node.OutDegree == 0)
			{
				this.ConfigureIncomingEdge(node, direction, nodeLayout);
				return nodeLayout;
			}
			Edge firstEdge = node.FirstOutEdge;
			if (firstEdge == null)
			{
				return nodeLayout;
			}
			Point2 connector = this.TransformPosition(firstEdge);
			// Both floors start half a spacing below the bottom of a fresh wrapper that holds the
			// parent alone.
			PiecewiseFunction leftFloor = new PiecewiseFunction(double.MinValue, double.MaxValue, result.GetMaxY() + this.spacing / 2.0);
			PiecewiseFunction rightFloor = new PiecewiseFunction(double.MinValue, double.MaxValue, result.GetMaxY() + this.spacing / 2.0);
			// Both borders start at the parent's connector X, so side children keep a spacing gap
			// from that line.
			PiecewiseFunction leftBorder = new PiecewiseFunction(double.MinValue, double.MaxValue, connector.X);
			PiecewiseFunction rightBorder = new PiecewiseFunction(double.MinValue, double.MaxValue, connector.X);
			bool placeLeft = true;
			int lastIndex = node.OutDegree - 1;
			int index = 0;
			IEdgeCursor cursor = node.EnumerateInEdgeList();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				Vertex target = edge.Target;
				LayoutNodeWrapper childLayout = this.CreateAndRegisterNodeLayout(target);
				if (this.placeLastOnBottom && index == lastIndex)
				{
					// The bottom child is first centered under the connector. It is then moved by
					// the smaller of its two floor distances minus spacing, so it keeps a gap of
					// spacing from the nearer floor. Example: distances 50 and 30 with spacing 10
					// move it by 20.
					double dist = connector.X - childLayout.GetConnectorX();
					childLayout.ShiftX(dist);
					double leftDistance = childLayout.GetDistanceToIndex(0, leftFloor);
					double rightDistance = childLayout.GetDistanceToIndex(0, rightFloor);
					double dist2 = Math.Min(leftDistance, rightDistance) - this.spacing;
					childLayout.OffsetYUp(dist2);
					EdgeRouting.EdgeLayoutPath path = this.CreateEdgeLayout(edge, childLayout);
					childLayout.Commit();
					path.Finish();
				}
				else if (placeLeft)
				{
					// A left child is set beside the left border and its edge is extended east.
					// After commit it is moved below the left floor, and the floor then grows to
					// include it, so the next left child goes below it.
					childLayout.PlaceAtPort1Gap(leftBorder, this.spacing);
					EdgeRouting.EdgeLayoutPath leftPath = this.CreateEdgeLayout(edge, childLayout);
					leftPath.ExtendEast(0);
					childLayout.Commit();
					childLayout.PlaceAtPort0Gap(leftFloor, this.spacing);
					leftPath.Finish();
					childLayout.ExpandToSide2(leftFloor);
					// The side flag toggles only for side children, so the centered child does not
					// disturb the alternation.
					placeLeft = !placeLeft;
				}
				else
				{
					childLayout.PlaceAtPort3Gap(rightBorder, this.spacing);
					EdgeRouting.EdgeLayoutPath rightPath = this.CreateEdgeLayout(edge, childLayout);
					rightPath.ExtendWest(0);
					childLayout.Commit();
					childLayout.PlaceAtPort0Gap(rightFloor, this.spacing);
					rightPath.Finish();
					childLayout.ExpandToSide2(rightFloor);
					placeLeft = !placeLeft;
				}
				// Every child's shape is merged into the parent's result, whatever branch placed
				// it.
				nodeLayout.AbsorbShape(childLayout);
				index++;
				cursor.Advance();
			}
			this.ConfigureIncomingEdge(node, direction, nodeLayout);
			return nodeLayout;
		}

		/// <summary>
		/// Does nothing for a node without an incoming edge. In direction 2, East and every side
		/// without its own case share the center anchor at index 1. A direction outside 0 to 3 only
		/// gets the final commit.
		/// </summary>
		private void ConfigureIncomingEdge(Vertex node, sbyte direction, LayoutNodeWrapper nodeLayout)
		{
			if (node.FirstInEdge == null)
			{
				return;
			}
			App.Maps.PortSide incomingSide = this.GetIncomingSide(node);
			EdgeRouting.EdgeEndpointPair endpoints = this.CreateEdgeEndpoints(node, nodeLayout);
			switch (direction)
			{
			case 0:
				switch (incomingSide.Side)
				{
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtCenter(0, true);
					break;
				case SideKind.East:
					endpoints.AnchorAtCenter(0, true);
					break;
				case SideKind.West:
					endpoints.AnchorAtBorder(0, true);
					break;
				}
				break;
			case 1:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(0, true);
					break;
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					break;
				case SideKind.West:
					endpoints.AnchorAtBorder(0, true);
					endpoints.AnchorAtConnector(1, true);
					break;
				}
				break;
			case 2:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(0, true);
					endpoints.AnchorAtBorder(1, true);
					break;
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtCenter(1, true);
					break;
				case SideKind.West:
					endpoints.AnchorAtBorder(1, true);
					break;
				case SideKind.East:
				default:
					endpoints.AnchorAtCenter(1, true);
					break;
				}
				break;
			case 3:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(0, true);
					break;
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					break;
				case SideKind.East:
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(0, true);
					break;
				}
				break;
			}
			nodeLayout.Commit();
		}

		public virtual bool PlaceLastOnBottom
		{
			get
			{
				return this.placeLastOnBottom;
			}
			set
			{
				this.placeLastOnBottom = value;
			}
		}

		/// <summary>
		/// Returns no comparer, so this placer supplies none for ordering children.
		/// </summary>
		public override IComparer CreateComparer()
		{
			return null;
		}
	}
}
