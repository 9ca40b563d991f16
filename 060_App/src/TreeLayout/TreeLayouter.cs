/*
 * Computes a subtree's shape from its children's already computed shapes. The children are placed
 * left to right with at least minimumSubtreeDistance between them. The parent is then moved to X =
 * (rightmost border + subtree distance) / 2, at minimumRootDistance above the children's top. Each
 * child edge is bent at a shared junction level halfway between. Prepare writes 0 for the root's
 * direct children, and non-root nodes get extra bend points chosen by placement.
 */
using System;
using System.Collections;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;

namespace TreeLayout
{
	internal class TreeLayouter : ILayoutStage
	{
		/// <summary>
		/// Only the root's direct children get 0; deeper nodes are left untouched.
		/// </summary>
		public virtual void Prepare(Vertex root, IBackingMap map)
		{
			for (Edge edge = root.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex target = edge.Target;
				map.SetInt(target, 0x0);
			}
		}

		public virtual IComparer CreateComparer()
		{
			return new TargetPositionComparer();
		}

		public virtual GenericTreeLayouter.SubtreeShape Compute(ITypedAccessor nodeShapes, ITypedAccessor subtreeShapes, LayoutGraph graph, Vertex node, LayerPlacement placement)
		{
			GenericTreeLayouter.SubtreeShape shape = (GenericTreeLayouter.SubtreeShape)nodeShapes.GetValue(node);  // box container for result of computation of inner and outer subtrees
			if (node.OutDegree == 0) // leaf ?
			{
				return shape;
			}
			PiecewiseFunction lowestBorder = new PiecewiseFunction(0.0); // lowest point of inner tree that was processed so far
			PiecewiseFunction rightBorder = new PiecewiseFunction(0.0); // rightmost border of inner tree
			double subtreeDistance = this.minimumSubtreeDistance; // horizontal separation between inner subtrees
			double upperBorder = 3.4028234663852886E+38; // upper border of inner subtrees layout
			Edge edge = node.FirstOutEdge;
			while (edge != null)
			{
				Vertex target = edge.Target;
				// Each child edge starts with an empty point list; its bends are copied into the
				// edge layout in the second loop.
				graph.SetPoints(edge, new ObjectLinkedList());
				GenericTreeLayouter.SubtreeShape childShape = (GenericTreeLayouter.SubtreeShape)subtreeShapes.GetValue(target); // box container for result of computation of this inner tree
				// The child is shifted vertically by the minimum difference between its side-2
				// border line and lowestBorder.
				double verticalOffset = childShape.GetBorderLine(2).MinimumDifference(lowestBorder); // separation of this inner subtree w.r.t. inner tree layout processed so far
				childShape.Translate(0.0, verticalOffset);
				// The horizontal shift uses the smaller of the outline gap and the connector's
				// distance past rightBorder's maximum, less subtreeDistance: gaps 50 and 80 with
				// distance 30 move the child 20 left, leaving 30.
				double leftBorder = rightBorder.MinimumDifference(childShape.GetBorderLine(3)); // leftmost border of inner subtree
				double connectorOffset = childShape.ConnectorX - rightBorder.MaxValue;
				childShape.Translate(-(Math.Min(leftBorder, connectorOffset) - subtreeDistance), 0.0);
				// rightBorder grows by the child's side-1 outline and by its connector X up to
				// level 20, so the next child keeps clear of both.
				rightBorder.ApplyMax(childShape.GetBorderLine(1));
				rightBorder.ApplyMax(new PiecewiseFunction(double.MinValue, 20.0, childShape.ConnectorX));
				// By the end of the loop, upperBorder is the smallest MinY over all children.
				upperBorder = Math.Min(upperBorder, childShape.MinY);
				edge = edge.NextOutEdge;
			}
			double maxValue = rightBorder.MaxValue;
			// For example, a rightmost border of 170 and a distance of 30 give a root X of 100;
			// the shape moves by 100 minus the node's center X.
			double rootX = (maxValue + subtreeDistance) * 0.5;
			double rootWidth = graph.GetCenterX(node); // box width of root node
			double rootBottom = shape.MaxY; // lower border of root node
			// The root's bottom lands minimumRootDistance above upperBorder: with upperBorder 100,
			// bottom 40 and distance 30, the shift is 30, the bottom moves to 70, and the junction
			// lies at 85.
			shape.Translate(rootX - rootWidth, upperBorder - rootBottom - this.minimumRootDistance);
			rootBottom += upperBorder - rootBottom - this.minimumRootDistance;
			double junctionY = upperBorder - this.minimumRootDistance * 0.5; // level of junction point
			Edge childEdge = node.FirstOutEdge;
			while (childEdge != null)
			{
				Vertex childTarget = childEdge.Target;
				GenericTreeLayouter.SubtreeShape childShape2 = (GenericTreeLayouter.SubtreeShape)subtreeShapes.GetValue(childTarget);
				// Each child edge gets a vertical leg from its connector to junctionY and a
				// horizontal leg over to the parent's source X, after which the parent shape takes
				// over the child's borders.
				childShape2.AddSegmentBorders(childShape2.ConnectorX, childShape2.ConnectorY, childShape2.ConnectorX, junctionY);
				childShape2.AddBendPoint(childShape2.ConnectorX, junctionY);
				childShape2.AddSegmentBorders(childShape2.ConnectorX, childShape2.ConnectorY, graph.GetSourcePointAbs(childEdge).XCoord, junctionY);
				childShape2.AddBendPoint(graph.GetSourcePointAbs(childEdge).XCoord, junctionY);
				childShape2.CopyBendPointsTo(graph.GetEdgeLayout(childEdge));
				shape.CopyBordersFrom(childShape2);
				childEdge = childEdge.NextOutEdge;
			}
			// Placement values without a case add no bend points.
			if (node.InDegree > 0U) // this node is not at the root of a graph
			{
				switch (placement)
				{
				case LayerPlacement.Next:
					shape.AddBendPoint(shape.ConnectorX, shape.MinY - this.MinimumSubtreeDistance);
					shape.AddBendPoint(shape.MaxX, shape.ConnectorY);
					shape.AddBendSegments();
					break;
				case LayerPlacement.Beyond:
					shape.AddBendPoint(shape.ConnectorX, shape.MinY - this.MinimumSubtreeDistance);
					shape.AddBendPoint(shape.MinX - this.MinimumSubtreeDistance, shape.ConnectorY);
					shape.AddBendPoint(shape.ConnectorX, shape.MaxY);
					shape.AddBendSegments();
					break;
				case LayerPlacement.Farthest:
					shape.AddBendPoint(shape.ConnectorX, shape.MinY - this.MinimumSubtreeDistance);
					shape.AddBendPoint(shape.MinX, shape.ConnectorY);
					shape.AddBendSegments();
					break;
				}
			}
			return shape;
		}

		/// <summary>
		/// No context is supplied for this stage.
		/// </summary>
		public virtual ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph graph, Vertex root)
		{
			return null;
		}

		public virtual double MinimumRootDistance
		{
			get
			{
				return this.minimumRootDistance;
			}
			set
			{
				this.minimumRootDistance = value;
			}
		}

		public virtual double MinimumSubtreeDistance
		{
			get
			{
				return this.minimumSubtreeDistance;
			}
			set
			{
				this.minimumSubtreeDistance = value;
			}
		}

		/// <summary>
		/// Both distances default to 30 layout units.
		/// </summary>
		private double minimumSubtreeDistance = 30.0;

		private double minimumRootDistance = 30.0;
	}
}
