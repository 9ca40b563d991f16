/*
 * Orders the edges that meet at the Origin vertex by the shape of their routed paths near that
 * vertex, for sorting through IComparer. Compare reads each edge's point list from the layout,
 * starting at the end that touches Origin, and sorts the edge into one of three classes: straight,
 * bending back, or bending forward. It ranks those classes, then breaks ties by coordinate or by
 * how far the first bend lies from Origin's center.
 */
using System;
using System.Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout;

internal class EdgeOrderComparer : IComparer
{
	private const double Epsilon = 1E-07;

	internal LayoutGraph Layout;

	internal Vertex Origin;

	public EdgeOrderComparer(LayoutGraph layout, Vertex origin)
	{
		Layout = layout;
		Origin = origin;
	}

	/// <summary>
	/// Resulting order: bent-back edges first, then straight edges, then edges that bend forward.
	/// Two straight edges with different orientations compare equal.
	/// </summary>
	int IComparer.Compare(object x, object y)
	{
		int firstCount = 0;
		int secondCount = 0;
		int index = 0;
		double firstDistance = 0.0;
		double secondDistance = 0.0;
		Edge firstEdge = (Edge)x;
		Edge secondEdge = (Edge)y;
		bool firstLeaves = (object)Origin == firstEdge.Source;
		bool secondLeaves = (object)Origin == secondEdge.Source;
		ObjectLinkedList firstPath = Layout.GetPathList(firstEdge);
		firstCount = firstPath.Count;
		bool firstStraight = firstCount == 2;
		// If Origin is the source, the path is walked from index 0 upward; otherwise it is walked
		// from the last index downward. Either way the start point is the Origin end.
		index = (firstLeaves ? 0 : (firstCount - 1));
		Point2 firstStart = (Point2)firstPath.GetAt(index);
		index += (firstLeaves ? 1 : (-1));
		Point2 firstNext = (Point2)firstPath.GetAt(index);
		bool firstVertical = IsVertical(firstStart, firstNext);
		bool firstBendsBack = false;
		if (!firstStraight)
		{
			index = index + (firstLeaves ? 1 : (-1));
			Point2 firstAfter = (Point2)firstPath.GetAt(index);
			firstBendsBack = BendsBack(firstStart, firstNext, firstAfter);
		}
		ObjectLinkedList secondPath = Layout.GetPathList(secondEdge);
		secondCount = secondPath.Count;
		bool secondStraight = secondCount == 2;
		index = (secondLeaves ? 0 : (secondCount - 1));
		Point2 secondStart = (Point2)secondPath.GetAt(index);
		index += (secondLeaves ? 1 : (-1));
		Point2 secondNext = (Point2)secondPath.GetAt(index);
		bool secondVertical = IsVertical(secondStart, secondNext);
		bool secondBendsBack = false;
		if (!secondStraight)
		{
			index = index + (secondLeaves ? 1 : (-1));
			Point2 secondAfter = (Point2)secondPath.GetAt(index);
			secondBendsBack = BendsBack(secondStart, secondNext, secondAfter);
		}
		if (firstStraight && secondStraight)
		{
			if (firstVertical != secondVertical)
			{
				return 0;
			}
			// Vertical straight edges are ordered by the X of their Origin-end point, horizontal
			// ones by its Y.
			double firstCoordinate = (firstVertical ? firstStart.XCoord : firstStart.YCoord);
			double secondCoordinate = (secondVertical ? secondStart.XCoord : secondStart.YCoord);
			if (firstCoordinate < secondCoordinate)
			{
				return -1;
			}
			if (firstCoordinate > secondCoordinate)
			{
				return 1;
			}
			return 0;
		}
		if (firstStraight)
		{
			if (!secondBendsBack)
			{
				return -1;
			}
			return 1;
		}
		if (secondStraight)
		{
			if (!firstBendsBack)
			{
				return 1;
			}
			return -1;
		}
		if (firstBendsBack && !secondBendsBack)
		{
			return -1;
		}
		if (!firstBendsBack && secondBendsBack)
		{
			return 1;
		}
		// When both edges bend the same way, the distance of the first bend from Origin's center
		// decides. The nearer bend comes first when bending back, the farther one when bending
		// forward.
		firstDistance = DistanceFromOrigin(firstNext, firstVertical);
		secondDistance = DistanceFromOrigin(secondNext, secondVertical);
		if (firstBendsBack)
		{
			if (firstDistance < secondDistance)
			{
				return -1;
			}
			if (firstDistance > secondDistance)
			{
				return 1;
			}
			return 0;
		}
		if (secondDistance < firstDistance)
		{
			return -1;
		}
		if (secondDistance > firstDistance)
		{
			return 1;
		}
		return 0;
	}

	private double DistanceFromOrigin(Point2 point, bool vertical)
	{
		if (vertical)
		{
			return Math.Abs(point.YCoord - Layout.GetCenterY(Origin));
		}
		return Math.Abs(point.XCoord - Layout.GetCenterX(Origin));
	}

	/// <summary>
	/// For a vertical first segment, the edge bends back when the third point's X is at most the
	/// bend's X; for a horizontal segment, when its Y is. Example: (0,0),(0,10),(-5,10) is vertical
	/// and -5 &lt;= 0, so it bends back.
	/// </summary>
	private bool BendsBack(Point2 start, Point2 next, Point2 after)
	{
		if (Math.Abs(start.XCoord - next.XCoord) < Math.Abs(start.YCoord - next.YCoord))
		{
			return after.XCoord <= next.XCoord;
		}
		return after.YCoord <= next.YCoord;
	}

	private bool IsVertical(Point2 start, Point2 next)
	{
		return Math.Abs(start.XCoord - next.XCoord) < Math.Abs(start.YCoord - next.YCoord);
	}
}
