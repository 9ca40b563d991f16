using System;
using System.Collections.Generic;
using App.Geometry;
using App.Maps;
using Geometry;
using GraphAlgorithms;
using TreeLayout;

namespace GraphLayout
{
	/// <summary>
	/// The pieces the tree placers lay edges out with (TreeLayoutBase's CreateEdgeLayout and
	/// CreateEdgeEndpoints). Written from their callers: the classes were in no file. Both work in
	/// the placer's own frame (the wrappers' frame, facing upwards) and build orthogonal routes by
	/// moves in the four directions (North is up, y grows downward).
	/// </summary>
	internal static class EdgeRouting
	{
		/// <summary>
		/// The point a parent's edges are gathered at (a bus line, the point below the parent).
		/// </summary>
		internal class ParentAnchor
		{
			internal readonly Point2 Point;

			internal ParentAnchor(Point2 point)
			{
				Point = point;
			}
		}

		/// <summary>
		/// The route of one edge from a child's connector up to its parent. Each Extend moves the
		/// route's end along one direction until it is level with the parent's center (reference 0)
		/// or with the anchor (reference 1); Finish writes the route into the edge.
		/// </summary>
		internal class EdgeLayoutPath
		{
			private readonly TreeLayoutBase.OrientationMatrix matrix;

			private readonly LayoutGraph graph;

			private readonly Edge edge;

			private readonly LayoutNodeWrapper childLayout;

			private readonly List<Point2> points = new List<Point2>();

			private ParentAnchor anchor;

			internal EdgeLayoutPath(TreeLayoutBase.OrientationMatrix matrix, LayoutGraph graph, Edge edge, LayoutNodeWrapper childLayout)
			{
				this.matrix = matrix;
				this.graph = graph;
				this.edge = edge;
				this.childLayout = childLayout;
				points.Add(new Point2(childLayout.GetConnectorX(), childLayout.GetConnectorY()));
			}

			internal virtual void SetAnchor(ParentAnchor anchor)
			{
				this.anchor = anchor;
			}

			internal virtual void ExtendNorth(int reference)
			{
				Extend(false, reference);
			}

			internal virtual void ExtendSouth(int reference)
			{
				Extend(false, reference);
			}

			internal virtual void ExtendEast(int reference)
			{
				Extend(true, reference);
			}

			internal virtual void ExtendWest(int reference)
			{
				Extend(true, reference);
			}

			/// <summary>
			/// The child's connector as the wrapper has it now: the placers move the child after
			/// making the path, so the route starts from where the connector stands at the first move.
			/// </summary>
			internal virtual Point2 GetConnector()
			{
				return new Point2(childLayout.GetConnectorX(), childLayout.GetConnectorY());
			}

			/// <summary>
			/// The vertical run the route takes from the child's connector to the parent's center
			/// level (reference 0) or the anchor's (reference 1), as a border over y at the
			/// connector's x: the placers add it to the child's outline (ShrinkToOuterSides) so the
			/// next subtrees keep their spacing from the edge too. The leading border is asked for
			/// children that meet the anchor going south, the trailing one going north; the run is
			/// the same line.
			/// </summary>
			internal virtual PiecewiseFunction GetLeadingBorder(int reference)
			{
				return VerticalRun(reference);
			}

			internal virtual PiecewiseFunction GetTrailingBorder(int reference)
			{
				return VerticalRun(reference);
			}

			private PiecewiseFunction VerticalRun(int reference)
			{
				Point2 connector = GetConnector();
				double level = Level(false, reference);
				return new PiecewiseFunction(Math.Min(connector.YCoord, level), Math.Max(connector.YCoord, level), connector.XCoord);
			}

			private double Level(bool horizontal, int reference)
			{
				if (reference == 1 && anchor != null)
				{
					return horizontal ? anchor.Point.XCoord : anchor.Point.YCoord;
				}
				BoxExtent parent = new BoxExtent(matrix.GetInverse(), graph.GetNodeLayout(edge.Source));
				return horizontal ? parent.GetAnchorX() : parent.GetY() + parent.GetHeight() / 2.0;
			}

			private void Extend(bool horizontal, int reference)
			{
				if (points.Count == 1)
				{
					points[0] = GetConnector();
				}
				Point2 last = points[points.Count - 1];
				double target;
				if (reference == 1 && anchor != null)
				{
					target = horizontal ? anchor.Point.XCoord : anchor.Point.YCoord;
				}
				else
				{
					BoxExtent parent = new BoxExtent(matrix.GetInverse(), graph.GetNodeLayout(edge.Source));
					target = horizontal ? parent.GetAnchorX() : parent.GetY() + parent.GetHeight() / 2.0;
				}
				Point2 next = horizontal ? new Point2(target, last.YCoord) : new Point2(last.XCoord, target);
				if (next.XCoord != last.XCoord || next.YCoord != last.YCoord)
				{
					points.Add(next);
				}
			}

			/// <summary>
			/// Sets the edge's bends: the route's points from the parent down (those inside the
			/// parent's box dropped), then the child's connector bends; the edge leaves the parent
			/// where the route's last run meets its border.
			/// </summary>
			internal virtual void Finish()
			{
				BoxExtent parent = new BoxExtent(matrix.GetInverse(), graph.GetNodeLayout(edge.Source));
				int count = points.Count;
				while (count > 1 && Inside(parent, points[count - 1]))
				{
					count--;
				}
				IPathLayout path = graph.GetEdgeLayout(edge);
				path.ClearPoints();
				for (int i = count - 1; i >= 1; i--)
				{
					Point2 point = ToGraph(points[i]);
					path.AddPoint(point.XCoord, point.YCoord);
				}
				childLayout.GetOriginalShape().CopyBendPointsTo(path);
				Point2 first = path.GetPointCount() > 0 ? path.GetPoint(0) : graph.GetTargetPointAbs(edge);
				double cx = graph.GetCenterX(edge.Source), cy = graph.GetCenterY(edge.Source);
				double halfWidth = graph.GetWidth(edge.Source) / 2.0, halfHeight = graph.GetHeight(edge.Source) / 2.0;
				if (first.XCoord == cx && first.YCoord != cy)
				{
					graph.SetSourcePointRel(edge, new Point2(0.0, first.YCoord > cy ? halfHeight : -halfHeight));
				}
				else if (first.YCoord == cy && first.XCoord != cx)
				{
					graph.SetSourcePointRel(edge, new Point2(first.XCoord > cx ? halfWidth : -halfWidth, 0.0));
				}
				else
				{
					graph.SetSourcePointRel(edge, new Point2(0.0, 0.0));
				}
			}

			private static bool Inside(BoxExtent box, Point2 point)
			{
				return point.XCoord > box.GetX() && point.XCoord < box.GetX() + box.GetWidth() && point.YCoord > box.GetY() && point.YCoord < box.GetY() + box.GetHeight();
			}

			/// <summary>
			/// From the placer's frame back to the graph's, as the wrappers' Apply turns shapes.
			/// </summary>
			private Point2 ToGraph(Point2 point)
			{
				return new Point2(point.XCoord * matrix.GetValue(0, 0) + point.YCoord * matrix.GetValue(1, 0), point.XCoord * matrix.GetValue(0, 1) + point.YCoord * matrix.GetValue(1, 1));
			}
		}

		/// <summary>
		/// Where a node's incoming edge attaches to its subtree: from the node's port the subtree's
		/// connector is moved, run by run, to a border of the node's own box (reference 0) or of
		/// the whole subtree (reference 1). Each move adds a bend to the subtree's connector, so the
		/// parent's edge meets the subtree at its outer end. The four Anchor moves go east
		/// (AnchorAtCenter), west (AnchorAtBorder), north (AnchorAtConnector) and south
		/// (AnchorAtCorner); the Extend moves are the last run of the connector.
		/// </summary>
		internal class EdgeEndpointPair
		{
			private readonly LayoutNodeWrapper nodeLayout;

			private readonly LayoutNodeWrapper subtreeLayout;

			internal EdgeEndpointPair(LayoutNodeWrapper nodeLayout, LayoutNodeWrapper subtreeLayout)
			{
				this.nodeLayout = nodeLayout;
				this.subtreeLayout = subtreeLayout;
			}

			internal virtual void AnchorAtCenter(int reference, bool bend)
			{
				Move(1, 0, reference, bend);
			}

			internal virtual void AnchorAtBorder(int reference, bool bend)
			{
				Move(-1, 0, reference, bend);
			}

			internal virtual void AnchorAtConnector(int reference, bool bend)
			{
				Move(0, -1, reference, bend);
			}

			internal virtual void AnchorAtCorner(int reference, bool bend)
			{
				Move(0, 1, reference, bend);
			}

			internal virtual void ExtendNorth(int reference)
			{
				Move(0, -1, reference, true);
			}

			internal virtual void ExtendEast(int reference)
			{
				Move(1, 0, reference, true);
			}

			internal virtual void ExtendSouth(int reference)
			{
				Move(0, 1, reference, true);
			}

			internal virtual void ExtendWest(int reference)
			{
				Move(-1, 0, reference, true);
			}

			/// <summary>
			/// Moves the connector in the direction (dx, dy) onto that side of the reference box;
			/// without bend nothing is added (the connector stays where it is).
			/// </summary>
			private void Move(int dx, int dy, int reference, bool bend)
			{
				if (!bend)
				{
					return;
				}
				RectangleBase box = (reference == 0 ? nodeLayout : subtreeLayout).GetBounds();
				double x = subtreeLayout.GetConnectorX();
				double y = subtreeLayout.GetConnectorY();
				if (dx != 0)
				{
					x = dx > 0 ? box.MaxX : box.MinX;
				}
				else
				{
					y = dy > 0 ? box.MaxY : box.MinY;
				}
				if (x != subtreeLayout.GetConnectorX() || y != subtreeLayout.GetConnectorY())
				{
					subtreeLayout.MoveBy(x, y);
				}
			}
		}
	}
}
