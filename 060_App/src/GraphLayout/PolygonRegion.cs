/*
 * Stores a polygon as vertices plus one segment per consecutive vertex pair and classifies points
 * against it. The constructor asks DetermineOrientation for the turn at the lowest vertex, then
 * either records it or stores the vertices reversed so the stored order has orientation 0. It also
 * keeps the extreme points in x and y as a bounding box. ClassifyPoint tests the box, then contact
 * with a segment, then parity of crossings, and RegionOf turns that code into a sign that depends
 * on the recorded orientation. All geometric work goes through the IValueOperations object.
 */
using System;
using System.Collections;
using Collections;

namespace GraphLayout;

internal class PolygonRegion
{
	/// <summary>
	/// Result codes: boundary and unknown share 0, interior and odd interior share 1; ClassifyPoint
	/// returns 0, 1 or 2 with these meanings.
	/// </summary>
	public const int BoundaryRegion = 0;

	public const int InteriorRegion = 1;

	public const int UnknownRegion = 0;

	public const int InteriorRegionOdd = 1;

	public const int ExteriorRegion = 2;

	protected IValueOperations operations;

	private object[] vertices;

	private object[] segments;

	private object minX;

	private object maxX;

	private object minY;

	private object maxY;

	internal int orientation;

	public PolygonRegion(object[] points, bool keepOrientation, IValueOperations operations)
	{
		// Must be set before DetermineOrientation runs, since that virtual method reads
		// operations.
		this.operations = operations;
		bool reverse = false;
		// An empty points array throws here, at points[0].
		int detected = DetermineOrientation(points);
		if (keepOrientation)
		{
			orientation = detected;
		}
		else
		{
			orientation = 0;
			if (detected == 1)
			{
				reverse = true;
			}
		}
		int count = points.Length;
		vertices = new object[count];
		segments = new object[count];
		// With PredicateKernel these are its x and y comparers, so minX through maxY hold whole
		// points that are extreme on each axis, not coordinates.
		IComparer xComparer = this.operations.GetSubtractOperator();
		IComparer yComparer = this.operations.GetMultiplyOperator();
		minX = points[0];
		maxX = points[0];
		minY = points[0];
		maxY = points[0];
		for (int i = 0; i < count; i++)
		{
			object point = points[i];
			// When reversing, input point i goes to slot count-i-1 and its segment runs to the
			// previous input point, so each stored segment still joins a stored vertex to the next
			// one: input A, B, C becomes C, B, A with segments C-B, B-A, A-C.
			if (reverse)
			{
				vertices[count - i - 1] = point;
				segments[count - i - 1] = this.operations.Multiply(point, points[(i - 1 + count) % count]);
			}
			else
			{
				vertices[i] = point;
				segments[i] = this.operations.Multiply(point, points[(i + 1) % count]);
			}
			if (xComparer.Compare(point, minX) < 0)
			{
				minX = point;
			}
			if (xComparer.Compare(point, maxX) > 0)
			{
				maxX = point;
			}
			if (yComparer.Compare(point, minY) < 0)
			{
				minY = point;
			}
			if (yComparer.Compare(point, maxY) > 0)
			{
				maxY = point;
			}
		}
	}

	public virtual int ClassifyPoint(object point)
	{
		IComparer comparer = operations.GetSubtractOperator();
		IComparer yComparer = operations.GetMultiplyOperator();
		int fromMinX = comparer.Compare(point, minX);
		int fromMaxX = comparer.Compare(point, maxX);
		int fromMinY = yComparer.Compare(point, minY);
		int fromMaxY = yComparer.Compare(point, maxY);
		// Anything outside the inclusive bounding box is exterior (2) without looking at segments.
		if (fromMinX >= 0 && fromMaxX <= 0 && fromMinY >= 0 && fromMaxY <= 0)
		{
			for (int i = 0; i < segments.Length; i++)
			{
				// With PredicateKernel IsLess is PointPair.Contains, so a point lying on any
				// segment is boundary (0) before parity counting starts.
				if (operations.IsLess(segments[i], point))
				{
					return 0;
				}
			}
			IComparer xComparer = operations.GetSubtractOperator();
			int crossings = 0;
			for (int j = 0; j < segments.Length; j++)
			{
				object segment = segments[j];
				// With PredicateKernel Square and Abs give a segment's first and second endpoints;
				// segments whose ends have equal x are skipped, and the swap puts the smaller-x
				// end first.
				object start = operations.Square(segment);
				object end = operations.Abs(segment);
				int order = xComparer.Compare(start, end);
				if (order != 0)
				{
					if (order > 0)
					{
						object swap = start;
						start = end;
						end = swap;
					}
					// The half-open x range [start, end) keeps a vertex shared by two segments
					// from being counted twice. With PredicateKernel and positive w, Clamp < 0
					// means the point is clockwise of the left-to-right segment, that is, below
					// it.
					if (xComparer.Compare(start, point) <= 0 && xComparer.Compare(point, end) < 0 && operations.Clamp(start, end, point) < 0)
					{
						crossings++;
					}
				}
			}
			// Odd means interior: for a point inside a square, its bottom and top sides span the
			// point's x but only the bottom lies below, so the count is 1.
			if (crossings % 2 != 0)
			{
				return 1;
			}
			return 2;
		}
		return 2;
	}

	public virtual int RegionOf(object point)
	{
		// Boundary maps to 0; with orientation 0 interior gives 1 and exterior -1, and a nonzero
		// orientation swaps both signs. Any other code throws.
		int region = ClassifyPoint(point);
		switch (region)
		{
		default:
			throw new Exception("Illegal return value of regionOf: " + region);
		case 0:
			return 0;
		case 1:
			if (orientation != 0)
			{
				return -1;
			}
			return 1;
		case 2:
			if (orientation != 0)
			{
				return 1;
			}
			return -1;
		}
	}

	public virtual object[] CollectSegments(object segment)
	{
		ObjectList list = new ObjectList();
		for (int i = 0; i < segments.Length; i++)
		{
			// Keeps the non-null results of Min against every stored segment, in segment order;
			// with PredicateKernel Min is PointPair.FindIntersection.
			object result = operations.Min(segment, segments[i]);
			if (result != null)
			{
				list.Add(result);
			}
		}
		return list.ToArray();
	}

	public virtual int GetOrientation()
	{
		return orientation;
	}

	protected virtual int DetermineOrientation(object[] points)
	{
		int count = points.Length;
		object lowest = points[0];
		int index = 0;
		// With PredicateKernel this is the x-then-y comparer, so the chosen vertex has the
		// smallest x, ties broken by y, and further ties keep the earliest index.
		IComparer comparer = operations.GetAddOperator();
		for (int i = 1; i < count; i++)
		{
			object candidate = points[i];
			if (comparer.Compare(candidate, lowest) < 0)
			{
				lowest = candidate;
				index = i;
			}
		}
		int previousIndex = ((index <= 0) ? (points.Length - 1) : (index - 1));
		object previous = points[previousIndex];
		int turn = 0;
		object current;
		// The first pass pairs lowest with itself, giving a zero turn; the loop then walks
		// forward, wrapping with % count, past points collinear with previous and lowest, and
		// stops at a nonzero turn or on reaching previous again by reference.
		do
		{
			current = points[index++ % count];
			turn = operations.Clamp(previous, lowest, current);
		}
		while (turn == 0 && current != previous);
		// With PredicateKernel and positive w a negative turn is clockwise, reported as 1;
		// counterclockwise or fully collinear input gives 0.
		if (turn < 0)
		{
			return 1;
		}
		return 0;
	}
}
