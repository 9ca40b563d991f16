/*
 * Runs the core layout, then deletes bend points that lie on a straight line with their
 * neighbours. Each path is framed by its absolute source and target points so the end bends are
 * tested too. A triple counts as collinear either exactly or after every coordinate is rounded to
 * Scale decimal digits. Only edges that lost a bend are written back.
 */
using App.Geometry;
using GraphAlgorithms;
using GraphLayout;

namespace App.Maps
{
	using System;

	/// <summary>
	/// Runs the core layout and then removes collinear bend points from the edge paths,
	/// also comparing the points rounded to <see cref="Scale"/> decimal digits.
	/// </summary>
	internal class CollinearBendRemover : LayoutStageBase
	{
	    /// <summary>
	    /// Number of decimal digits used by Round; the default 2 gives a factor of 10^2 = 100.
	    /// </summary>
	    private double scale = 2;

		public override bool TryApply(LayoutGraph graph)
		{
			return true;
		}

		public virtual double Scale
		{
			get { return scale; }
			set { scale = value; }
		}

		public override void Apply(LayoutGraph graph)
		{
			LayoutCore(graph);
			var cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				var edge = cursor.Edge;
				var path = graph.GetEdgeLayout(edge);
				if (path.GetPointCount() >= 1)
				{
					var points = new ObjectLinkedList();
					points.Add(graph.GetSourcePointAbs(edge));
					int num;
					for (num = 0; num < path.GetPointCount(); num++)
					{
						points.Add(path.GetPoint(num));
					}
					points.Add(graph.GetTargetPointAbs(edge));
					var count = points.Count;
					var firstCell = points.FirstCell;
					var first = (Point2) firstCell.Info;
					// One bend plus the two end points gives at least three cells, so the first
					// triple always exists.
					var middleCell = firstCell.GetPrevious();
					var middle = (Point2) middleCell.Info;
					var next = middleCell.GetPrevious();
					while (next != null)
					{
						var last = (Point2) next.Info;
						var next2 = next.GetPrevious();
						if (GeometryUtils.AreCollinear(first, middle, last))
						{
							points.RemoveCell(middleCell);
						}
						else if (GeometryUtils.AreCollinear(Round(first), Round(middle), Round(last)))
						{
							points.RemoveCell(middleCell);
						}
						else
						{
							// Only a kept bend becomes the new anchor. After a removal the anchor
							// stays, so a run of collinear bends collapses into one segment.
							firstCell = middleCell;
							first = middle;
						}
						middleCell = next;
						middle = last;
						next = next2;
					}
					if (count != points.Count)
					{
						// The end points were added only for the tests and are dropped before the
						// bends are stored.
						points.PopFirst();
						points.PopLast();
						graph.SetPoints(edge, points);
					}
				}
				cursor.Advance();
			}
		}

		private Point2 Round(Point2 point)
		{
			var num = Math.Pow(10.0, scale);
			// With scale 2, x = 1.2345 becomes 123.45, then 123, then 1.23.
			var x = UtilityHelpers.RoundToEven(point.X*num)/num;
			var y = UtilityHelpers.RoundToEven(point.Y*num)/num;
			return new Point2(x, y);
		}
	}
}
