/*
 * Places a node's children in four groups around it. Prepare gives the first half of the children
 * direction 2 and the rest direction 0. LayoutSubtree splits the edges by index into four groups.
 * It places the second and first groups with the upper line against the right and left borders. It
 * then places the fourth and third groups with a lower line two spacings down, against borders
 * half a spacing on either side of the root's connector. Every child edge is anchored one spacing
 * below the root, and each child shape is committed and absorbed into the root's shape.
 * PlaceConnectors then anchors the root's own endpoints by direction and incoming side.
 */
using System;
using System.Collections;
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
namespace TreeLayout
{
	internal class BalancedChildPlacer : TreeLayoutBase
	{
		public BalancedChildPlacer() : base(TreeLayoutBase.OrientationMatrix.Identity)
		{
		}

		public BalancedChildPlacer(TreeLayoutBase.OrientationMatrix modificationMatrix) : base(modificationMatrix)
		{
		}

		/// <summary>
		/// Child directions are assigned in Prepare instead; this override only throws.
		/// </summary>
		protected override sbyte ComputeDirection(Vertex localRoot)
		{
			throw new InvalidOperationException("Should not reach");
		}

		public override void Prepare(Vertex localRoot, IBackingMap directions)
		{
			// Example: 5 children give half 2, so the first two get ApplyModification(2) and the
			// other three ApplyModification(0); an odd count puts the extra child in the second
			// half.
			int half = localRoot.OutDegree / 2;
			// The graph field is set only for the loop and cleared in finally, even if the loop
			// throws.
			this.graph = (LayoutGraph)localRoot.Graph;
			try
			{
				int index = 0;
				for (Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Vertex child = edge.Target;
					directions.SetInt(child, this.ApplyModification((sbyte)((index < half) ? 2 : 0)));
					index++;
				}
			}
			finally
			{
				this.graph = null;
			}
		}

		protected override LayoutNodeWrapper LayoutSubtree(Vertex localRoot, sbyte direction)
		{
			LayoutNodeWrapper result = this.CreateNodeLayout(localRoot);
			// A leaf has no children to place, so only its connectors are set.
			if (localRoot.OutDegree == 0)
			{
				this.PlaceConnectors(localRoot, direction, result);
			}
			else
			{
				// The upper line sits at the root's bottom and the lower line two spacings below
				// it. The connector borders lie half a spacing either side of the connector x, one
				// spacing apart.
				PiecewiseFunction upperLine = new PiecewiseFunction(result.GetMaxY());
				PiecewiseFunction lowerLine = new PiecewiseFunction(result.GetMaxY() + this.spacing + this.spacing);
				PiecewiseFunction rightBorder = new PiecewiseFunction(result.GetMaxX());
				PiecewiseFunction leftBorder = new PiecewiseFunction(result.GetMinX());
				PiecewiseFunction connectorLeft = new PiecewiseFunction(result.GetConnectorX() - this.spacing / 2.0);
				PiecewiseFunction connectorRight = new PiecewiseFunction(result.GetConnectorX() + this.spacing / 2.0);
				App.Maps.PortSide incomingSide = this.GetIncomingSide(localRoot);
				// An incoming side at east or south pushes the right border out by one spacing;
				// west pushes the left border out by one spacing.
				if (incomingSide.AtEast || incomingSide.AtSouth)
				{
					rightBorder.OffsetValues(this.spacing);
				}
				if (incomingSide.AtWest)
				{
					leftBorder.OffsetValues(-this.spacing);
				}
				// One anchor, one spacing below the root at the connector x, is shared by every
				// child edge.
				EdgeRouting.ParentAnchor anchor = new EdgeRouting.ParentAnchor(new Point2(result.GetConnectorX(), result.GetMaxY() + this.spacing));
				// Example with 7 children: firstHalf 3, secondHalf 4, firstQuarter 1, thirdQuarter
				// 2. Index 0 goes to the first group, 1–2 to the second, 3–4 to the third, 5–6 to
				// the fourth.
				int firstHalf = localRoot.OutDegree / 2;
				int secondHalf = localRoot.OutDegree - firstHalf;
				int firstQuarter = firstHalf / 2;
				int thirdQuarter = secondHalf / 2;
				EdgeList2 firstGroup = new EdgeList2();
				EdgeList2 secondGroup = new EdgeList2();
				EdgeList2 thirdGroup = new EdgeList2();
				EdgeList2 fourthGroup = new EdgeList2();
				int index = 0;
				for (IEdgeCursor cursor = localRoot.EnumerateInEdgeList(); cursor.IsValid; cursor.Advance())
				{
					Edge edge = cursor.Edge;
					if (index < firstHalf)
					{
						if (index < firstQuarter)
						{
							firstGroup.Add(edge);
						}
						else
						{
							secondGroup.Add(edge);
						}
					}
					else if (index < firstHalf + thirdQuarter)
					{
						thirdGroup.Add(edge);
					}
					else
					{
						fourthGroup.Add(edge);
					}
					index++;
				}
				// The second group is placed first. Each child goes with the upper line, shrinks
				// to its edge's leading border, and is set against the shared rightBorder. Its
				// path extends south then west.
				LayoutNodeWrapper lastSecond = null;
				IEdgeCursor secondCursor = secondGroup.GetCursor2();
				while (secondCursor.IsValid)
				{
					Edge edge = secondCursor.Edge;
					LayoutNodeWrapper childShape = this.CreateAndRegisterNodeLayout(edge.Target);
					EdgeRouting.EdgeLayoutPath path = this.CreateEdgeLayout(edge, childShape);
					path.SetAnchor(anchor);
					childShape.PlaceAtPort2(upperLine);
					PiecewiseFunction border = path.GetLeadingBorder(1);
					childShape.ShrinkToOuterSides(border);
					childShape.PlaceAtPort3Gap(rightBorder, this.spacing);
					childShape.ExpandToSide1(rightBorder);
					path.ExtendSouth(1);
					path.ExtendWest(0);
					path.Finish();
					lastSecond = childShape;
					childShape.Commit();
					result.AbsorbShape(childShape);
					secondCursor.Advance();
				}
				// The first group mirrors the second group, using leftBorder and the opposite port
				// and side calls.
				LayoutNodeWrapper lastFirst = null;
				IEdgeCursor firstCursor = firstGroup.GetCursor2();
				while (firstCursor.IsValid)
				{
					Edge edge = firstCursor.Edge;
					LayoutNodeWrapper childShape = this.CreateAndRegisterNodeLayout(edge.Target);
					EdgeRouting.EdgeLayoutPath path = this.CreateEdgeLayout(edge, childShape);
					path.SetAnchor(anchor);
					childShape.PlaceAtPort2(upperLine);
					PiecewiseFunction border = path.GetLeadingBorder(1);
					childShape.ShrinkToOuterSides(border);
					childShape.PlaceAtPort1Gap(leftBorder, this.spacing);
					childShape.ExpandToSide3(leftBorder);
					path.ExtendSouth(1);
					path.ExtendWest(0);
					path.Finish();
					lastFirst = childShape;
					childShape.Commit();
					result.AbsorbShape(childShape);
					firstCursor.Advance();
				}
				// When both upper groups exist, the span between the last first-group child's
				// right edge and the last second-group child's left edge is passed to
				// ShrinkToSide2, at one spacing beyond the upper line's maximum.
				if (lastSecond != null && lastFirst != null && lastFirst != lastSecond)
				{
					PiecewiseFunction gap = new PiecewiseFunction(lastFirst.GetMaxX(), lastSecond.GetMinX(), upperLine.MaxValue + this.spacing);
					result.ShrinkToSide2(gap);
				}
				// The fourth group goes with the lower line, shrinks to the trailing border, and
				// is set against connectorLeft; its paths extend north then west.
				LayoutNodeWrapper lastFourth = null;
				IEdgeCursor fourthCursor = fourthGroup.GetCursor2();
				while (fourthCursor.IsValid)
				{
					Edge edge = fourthCursor.Edge;
					LayoutNodeWrapper childShape = this.CreateAndRegisterNodeLayout(edge.Target);
					EdgeRouting.EdgeLayoutPath path = this.CreateEdgeLayout(edge, childShape);
					path.SetAnchor(anchor);
					childShape.PlaceAtPort0(lowerLine);
					PiecewiseFunction border = path.GetTrailingBorder(1);
					childShape.ShrinkToOuterSides(border);
					childShape.PlaceAtPort3Gap(connectorLeft, this.spacing);
					childShape.ExpandToSide1(connectorLeft);
					path.ExtendNorth(1);
					path.ExtendWest(0);
					path.Finish();
					lastFourth = childShape;
					childShape.Commit();
					result.AbsorbShape(childShape);
					fourthCursor.Advance();
				}
				// The third group mirrors the fourth group against connectorRight.
				LayoutNodeWrapper lastThird = null;
				IEdgeCursor thirdCursor = thirdGroup.GetCursor2();
				while (thirdCursor.IsValid)
				{
					Edge edge = thirdCursor.Edge;
					LayoutNodeWrapper childShape = this.CreateAndRegisterNodeLayout(edge.Target);
					EdgeRouting.EdgeLayoutPath path = this.CreateEdgeLayout(edge, childShape);
					path.SetAnchor(anchor);
					childShape.PlaceAtPort0(lowerLine);
					PiecewiseFunction border = path.GetTrailingBorder(1);
					childShape.ShrinkToOuterSides(border);
					childShape.PlaceAtPort1Gap(connectorRight, this.spacing);
					childShape.ExpandToSide3(connectorRight);
					path.ExtendNorth(1);
					path.ExtendWest(0);
					path.Finish();
					lastThird = childShape;
					childShape.Commit();
					result.AbsorbShape(childShape);
					thirdCursor.Advance();
				}
				if (lastFourth != null && lastThird != null && lastThird != lastFourth)
				{
					double gapStart = lastThird.GetMaxX();
					double gapEnd = lastFourth.GetMinX();
					// Unlike the upper groups, the gap is applied only when it has positive width;
					// with lastThird max x 40 and lastFourth min x 30 it is skipped.
					if (gapStart < gapEnd)
					{
						PiecewiseFunction gap = new PiecewiseFunction(gapStart, gapEnd, upperLine.MaxValue + this.spacing);
						result.ShrinkToSide2(gap);
					}
				}
				// Connectors are placed only after every child has been absorbed into the shape.
				this.PlaceConnectors(localRoot, direction, result);
			}
			return result;
		}

		/// <summary>
		/// Commits the shape, then anchors endpoints only if the node has an incoming edge.
		/// Direction 0–3 picks a final ExtendNorth, East, South or West, and the incoming side
		/// value 8, 2 or 4 picks the anchors. Direction 0 has no default and never anchors endpoint
		/// 1; other direction values skip anchoring.
		/// </summary>
		private void PlaceConnectors(Vertex localRoot, sbyte direction, LayoutNodeWrapper shape)
		{
			EdgeRouting.EdgeEndpointPair endpoints = this.CreateEdgeEndpoints(localRoot, shape);
			shape.Commit();
			if (localRoot.FirstInEdge != null)
			{
				App.Maps.PortSide incomingSide = this.GetIncomingSide(localRoot);
				switch (direction)
				{
				case 0:
					switch ((int)incomingSide.Side)
					{
					case 8:
						endpoints.AnchorAtBorder(0, true);
						break;
					case 2:
						endpoints.AnchorAtCorner(0, true);
						endpoints.AnchorAtCenter(0, true);
						break;
					case 4:
						endpoints.AnchorAtCenter(0, true);
						break;
					}
					endpoints.ExtendNorth(1);
					break;
				case 1:
					switch ((int)incomingSide.Side)
					{
					case 8:
						endpoints.AnchorAtBorder(0, true);
						endpoints.AnchorAtConnector(1, true);
						break;
					case 2:
						endpoints.AnchorAtCorner(0, true);
						endpoints.AnchorAtCenter(0, true);
						endpoints.AnchorAtConnector(1, true);
						break;
					case 4:
						endpoints.AnchorAtCenter(0, true);
						endpoints.AnchorAtConnector(1, true);
						break;
					default:
						endpoints.AnchorAtConnector(1, true);
						break;
					}
					endpoints.ExtendEast(1);
					break;
				case 2:
					switch ((int)incomingSide.Side)
					{
					case 8:
						endpoints.AnchorAtBorder(0, true);
						endpoints.AnchorAtConnector(1, true);
						endpoints.AnchorAtBorder(1, true);
						break;
					case 2:
						endpoints.AnchorAtCorner(0, true);
						endpoints.AnchorAtCenter(0, true);
						endpoints.AnchorAtConnector(1, true);
						endpoints.AnchorAtCenter(1, true);
						break;
					case 4:
						endpoints.AnchorAtCenter(0, true);
						endpoints.AnchorAtConnector(1, true);
						endpoints.AnchorAtCenter(1, true);
						break;
					default:
						endpoints.AnchorAtConnector(1, true);
						endpoints.AnchorAtBorder(1, true);
						break;
					}
					endpoints.ExtendSouth(1);
					break;
				case 3:
					switch ((int)incomingSide.Side)
					{
					case 8:
						endpoints.AnchorAtBorder(0, true);
						endpoints.AnchorAtConnector(1, true);
						break;
					case 2:
						endpoints.AnchorAtCorner(0, true);
						endpoints.AnchorAtCenter(0, true);
						endpoints.AnchorAtConnector(1, true);
						break;
					case 4:
						endpoints.AnchorAtCenter(0, true);
						endpoints.AnchorAtConnector(1, true);
						break;
					default:
						endpoints.AnchorAtConnector(1, true);
						break;
					}
					endpoints.ExtendWest(1);
					break;
				}
				// Committed again so the anchoring done above is kept in the shape.
				shape.Commit();
			}
		}

		/// <summary>
		/// No comparer is supplied, so group membership follows the edges' existing order.
		/// </summary>
		public override IComparer CreateComparer()
		{
			return null;
		}
	}
}
