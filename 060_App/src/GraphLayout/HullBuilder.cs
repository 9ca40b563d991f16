/*
 * Builds a convex chain incrementally from points sorted in reverse order of the factory's
 * comparer, and checks a chain against a point set. BuildHull keeps a circular linked list. For
 * each new distinct point it walks outward from the last inserted vertex, using the factory's
 * orientation tests to find the vertices the point replaces. IsConvexChain tests every chain edge
 * against every point.
 */
using System;
using System.Collections;
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class HullBuilder
	{
		/// <summary>
		/// Swaps the comparison arguments, which reverses the wrapped comparer's order.
		/// </summary>
		internal class ReversedComparer : IComparer
		{
			internal IComparer innerComparer;

			public ReversedComparer(IComparer innerComparer)
			{
				this.innerComparer = innerComparer;
			}

			int IComparer.Compare(object x, object y)
			{
				return this.innerComparer.Compare(y, x);
			}
		}

		internal static ObjectLinkedList BuildHull(IExpressionFactory factory, IObjectCollection points)
		{
			ObjectLinkedList sorted = new ObjectLinkedList(points);
			ObjectLinkedList hull = new ObjectLinkedList();
			sorted.SortWith(new HullBuilder.ReversedComparer(factory.GetAddOperator()));
			if (sorted.Empty)
			{
				return hull;
			}
			object last = sorted.PopFirst();
			hull.AddLast(last);
			// Drops copies of the first point so that the second seed vertex is distinct; input
			// whose points are all equal yields a one-point list.
			while (!sorted.Empty && last.Equals(sorted.First))
			{
				sorted.PopFirst();
			}
			if (sorted.Empty)
			{
				return hull;
			}
			last = sorted.PopFirst();
			ChainLink current = hull.AddLast(last);
			GraphAlgorithms.ICursor cursor = sorted.GetCursor();
			while (cursor.IsValid)
			{
				object point = cursor.Current;
				// A point equal to the one just handled is skipped, so adjacent duplicates in the
				// sorted order are ignored.
				if (!point.Equals(last))
				{
					last = point;
					if (hull.Count == 2 && factory.IsInRange(hull.First, hull.Last, point))
					{
						current.Info = point;
					}
					else
					{
						// Walks backward while IsWithin fails and forward while IsBetween fails,
						// removes every vertex strictly between the two stops, then inserts the
						// point before lower.
						ChainLink lower = current;
						while (!factory.IsWithin(hull.GetPreviousCircular(lower).Info, lower.Info, point))
						{
							lower = hull.GetPreviousCircular(lower);
						}
						ChainLink upper = current;
						while (!factory.IsBetween(hull.GetNextCircular(upper).Info, upper.Info, point))
						{
							upper = hull.GetNextCircular(upper);
						}
						while (upper != hull.GetNextCircular(lower))
						{
							hull.RemoveCell(hull.GetNextCircular(lower));
						}
						current = hull.InsertBefore(point, lower);
					}
				}
				cursor.Advance();
			}
			return hull;
		}

		public static bool IsConvexChain(IExpressionFactory factory, IObjectCollection points, IObjectCollection chain)
		{
			bool result;
			if (chain.Count < 3)
			{
				result = true;
			}
			else
			{
				int index = 0;
				object[] vertices = chain.ToArray();
				// previous starts at the last vertex, so the first edge tested is the closing edge
				// from last to first.
				object previous = vertices[vertices.Length - 1];
				while (index < chain.Count)
				{
					object vertex = vertices[index];
					IObjectIterator iterator = points.GetIterator();
					while (iterator.HasNext)
					{
						object point = iterator.Next();
						if (factory.IsBetween(previous, vertex, point))
						{
							result = false;
							return result;
						}
					}
					previous = vertex;
					index++;
				}
				result = true;
			}
			return result;
		}
	}
}
