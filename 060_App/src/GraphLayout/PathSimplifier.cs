/*
 * Reduces a list of Point2 objects to the cells of an incrementally built hull. Simplify sorts the
 * points, seeds the hull with the first point and the next point that differs from it, and then
 * handles each later point unless it equals the point before it. For each such point it walks
 * circularly from the last inserted cell to find where the turn direction changes on each side,
 * cuts the cells in between and inserts the point. PointComparer orders points by X, then by Y.
 */
using System.Collections;
using App.Geometry;
using GraphAlgorithms;

namespace GraphLayout
{
	internal sealed class PathSimplifier
	{
		public static ObjectLinkedList Simplify(ObjectLinkedList list)
		{
			ObjectLinkedList sorted = new ObjectLinkedList(list.GetCursor());
			ObjectLinkedList hull = new ObjectLinkedList();
			sorted.SortNatural();
			if (sorted.Empty)
			{
				return hull;
			}
			Point2 p = (Point2) sorted.PopFirst();
			hull.AddLast(p);
			// Copies of the first point are skipped so that the hull's second cell differs from
			// it; if every point equals the first, a one-cell list is returned.
			while (!sorted.Empty && p.Equals(sorted.First))
			{
				sorted.PopFirst();
			}
			if (sorted.Empty)
			{
				return hull;
			}
			p = (Point2) sorted.PopFirst();
			ChainLink last = hull.AddLast(p);
			Point2 p2;
			GraphAlgorithms.ICursor cursor = sorted.GetCursor();
			while (cursor.IsValid)
			{
				p2 = (Point2) cursor.Current;
				if (!p2.Equals(p))
				{
					p = p2;
					// While the hull holds only two cells, a collinear point replaces the second
					// cell instead of adding a third.
					if (hull.Count == 2 && GeometryUtils.AreCollinear((Point2) hull.First, (Point2) hull.Last, p2))
					{
						last.Info = p2;
					}
					else
					{
						ChainLink lower;
						// lower walks backwards until (previous, lower, p2) turns clockwise and
						// upper walks forward until (next, upper, p2) turns counter-clockwise; the
						// cells between them are cut and p2 becomes the new last.
						for (lower = last; !GeometryUtils.IsClockwise((Point2) hull.GetPreviousCircular(lower).Info, (Point2) lower.Info, p2); lower = hull.GetPreviousCircular(lower))
						{
						}
						ChainLink upper;
						for (upper = last; !GeometryUtils.IsCounterClockwise((Point2) hull.GetNextCircular(upper).Info, (Point2) upper.Info, p2); upper = hull.GetNextCircular(upper))
						{
						}
						while (upper != hull.GetNextCircular(lower))
						{
							hull.RemoveCell(hull.GetNextCircular(lower));
						}
						last = hull.InsertBefore(p2, lower);
					}
				}
				cursor.Advance();
			}
			return hull;
		}

		/// <summary>
		/// Example: (1,5) sorts before (2,0), and (1,2) before (1,3); equal X and Y give 0.
		/// </summary>
		internal sealed class PointComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				Point2 first = (Point2) x;
				Point2 second = (Point2) y;
				if (first.X < second.X)
				{
					return -1;
				}
				if (first.X > second.X)
				{
					return 1;
				}
				if (first.Y < second.Y)
				{
					return -1;
				}
				if (first.Y > second.Y)
				{
					return 1;
				}
				return 0;
			}
		}
	}
}
