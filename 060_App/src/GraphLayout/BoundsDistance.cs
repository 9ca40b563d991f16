/*
 * Static geometry helpers that relate rectangles to each other, to segments and to points, keeping
 * no state. OverlapRatio calls Intersection only once the boxes are known to intersect.
 * EdgeFitScore and RectangleGap find where a segment meets a box border through
 * GetIntersectionPoints. EdgeFitScore and PointToRectDistance measure through
 * PointToSegmentDistance.
 */
using App.Geometry;
using GraphAlgorithms;

using System;

namespace GraphLayout {
	internal class BoundsDistance {
		private const int DistanceWeight = 3;

		private const int LengthWeight = 1;

		/// <summary>
		/// Containment or equality gives 1 and disjoint boxes give 0. Otherwise the larger of the
		/// two ratios is the overlap over the smaller area: two 10x10 boxes shifted 5 apart overlap
		/// in 50 and give 0.5.
		/// </summary>
		internal static double OverlapRatio(Rectangle2 first, Rectangle2 second) {
			if ( first.Contains(second) || second.Contains(first) || second.Equals(first) ) {
				return 1.0;
			}
			if ( !Rectangle2.Intersects(first, second) ) {
				return 0.0;
			}
			Rectangle2 overlap = BoundsDistance.Intersection(first, second);
			double overlapArea = overlap.widthValue * overlap.heightValue;
			double firstRatio = overlapArea / ( first.widthValue * first.heightValue );
			double secondRatio = overlapArea / ( second.widthValue * second.heightValue );
			return Math.Max(firstRatio, secondRatio);
		}

		/// <summary>
		/// Valid only for overlapping boxes, since disjoint ones give a negative width or height.
		/// Example: (0,0,10,10) and (5,2,10,10) give (5,2,5,8).
		/// </summary>
		internal static Rectangle2 Intersection(Rectangle2 first, Rectangle2 second) {
			double left = Math.Max(first.Left, second.Left);
			double top = Math.Max(first.Top, second.Top);
			double width = Math.Min(first.Left + first.widthValue, second.Left + second.widthValue) - left;
			double height = Math.Min(first.Top + first.heightValue, second.Top + second.heightValue) - top;
			return new Rectangle2(left, top, width, height);
		}

		/// <summary>
		/// Returns 0 when the segment misses the box. Otherwise it weights 3:1 the inside piece's
		/// distance from the center against how short that piece is, so a segment grazing the
		/// border scores above one crossing the middle.
		/// </summary>
		internal static double EdgeFitScore(Rectangle2 box, LineSegment segment) {
			if ( !segment.IntersectsBox(box) ) {
				return 0.0;
			}
			Point2 center = new Point2(box.Left + box.widthValue * 0.5, box.Top + box.heightValue * 0.5);
			LineSegment halfDiagonal = new LineSegment(center, box.Location);
			double maxDistance = halfDiagonal.GetReversedScope();
			double diagonal = Math.Sqrt(box.widthValue * box.widthValue + box.heightValue * box.heightValue);
			LineSegment inside;
			Point2[] crossings = BoundsDistance.GetIntersectionPoints(box, segment);
			// No crossing is treated as the segment lying fully inside. One crossing gives a piece
			// from the inside endpoint to that crossing. Otherwise the first two crossings bound
			// the piece.
			if ( crossings == null ) {
				inside = segment;
			} else {
				if ( crossings.Length == 1 ) {
					Point2 endPoint;
					if ( box.Contains(segment.FirstEndPoint) ) {
						endPoint = segment.FirstEndPoint;
					} else {
						endPoint = segment.SecondEndPoint;
					}
					inside = new LineSegment(endPoint, crossings[0]);
				} else {
					inside = new LineSegment(crossings[0], crossings[1]);
				}
			}
			double lengthScore = 1.0 - inside.GetReversedScope() / diagonal;
			double centerScore = BoundsDistance.PointToSegmentDistance(inside, center) / maxDistance;
			return ( 3.0 * centerScore + 1.0 * lengthScore ) / 4.0;
		}

		/// <summary>
		/// Collects side crossings, then any corners the segment passes through, and returns null
		/// instead of an empty array when nothing is found.
		/// </summary>
		private static Point2[] GetIntersectionPoints(Rectangle2 box, LineSegment segment) {
			Point2 topLeft = box.Location;
			Point2 bottomLeft = new Point2(topLeft.XCoord, topLeft.YCoord + box.Height);
			Point2 bottomRight = new Point2(bottomLeft.XCoord + box.Width, bottomLeft.YCoord);
			Point2 topRight = new Point2(bottomRight.XCoord, topLeft.YCoord);
			ObjectLinkedList points = new ObjectLinkedList();
			LineSegment leftSide = new LineSegment(topLeft, bottomLeft);
			Point2 crossing = LineSegment.IntersectSegments(leftSide, segment);
			if ( crossing != null ) {
				points.Add(crossing);
			}
			LineSegment rightSide = new LineSegment(topRight, bottomRight);
			crossing = LineSegment.IntersectSegments(rightSide, segment);
			if ( crossing != null ) {
				points.Add(crossing);
			}
			LineSegment topSide = new LineSegment(topLeft, topRight);
			crossing = LineSegment.IntersectSegments(topSide, segment);
			if ( crossing != null ) {
				points.Add(crossing);
			}
			LineSegment bottomSide = new LineSegment(bottomLeft, bottomRight);
			crossing = LineSegment.IntersectSegments(bottomSide, segment);
			if ( crossing != null ) {
				points.Add(crossing);
			}
			if ( segment.ContainsPoint(topLeft) ) {
				points.Add(topLeft);
			}
			if ( segment.ContainsPoint(topRight) ) {
				points.Add(topRight);
			}
			if ( segment.ContainsPoint(bottomLeft) ) {
				points.Add(bottomLeft);
			}
			if ( segment.ContainsPoint(bottomRight) ) {
				points.Add(bottomRight);
			}
			if ( !points.Empty ) {
				Point2[] hits = new Point2[points.Count];
				int index = 0;
				for ( GraphAlgorithms.ICursor cursor = points.GetCursor(); cursor.IsValid; cursor.Advance() ) {
					hits[index++] = (Point2)cursor.Current;
				}
				return hits;
			}
			return null;
		}

		/// <summary>
		/// Takes the first border point each box reports on the line between their centers and
		/// returns the distance between those points; intersecting boxes give 0.
		/// </summary>
		internal static double RectangleGap(Rectangle2 first, Rectangle2 second) {
			if ( Rectangle2.Intersects(first, second) ) {
				return 0.0;
			}
			Point2 firstCenter = new Point2(first.X + first.Width * 0.5, first.Y + first.Height * 0.5);
			Point2 secondCenter = new Point2(second.X + second.Width * 0.5, second.Y + second.Height * 0.5);
			LineSegment centerLine = new LineSegment(firstCenter, secondCenter);
			Point2 firstBorder = BoundsDistance.GetIntersectionPoints(first, centerLine)[0];
			Point2 secondBorder = BoundsDistance.GetIntersectionPoints(second, centerLine)[0];
			return Point2.Distance(firstBorder, secondBorder);
		}

		/// <summary>
		/// Outside the box the nearest point lies on a side, so the smallest of the four
		/// point-to-side distances is returned.
		/// </summary>
		internal static double PointToRectDistance(Rectangle2 box, Point2 point) {
			if ( box.Contains(point) ) {
				return 0.0;
			}
			Point2 topLeft = box.Location;
			Point2 bottomLeft = new Point2(topLeft.XCoord, topLeft.YCoord + box.Height);
			Point2 bottomRight = new Point2(bottomLeft.XCoord + box.Width, bottomLeft.YCoord);
			Point2 topRight = new Point2(bottomRight.XCoord, topLeft.YCoord);
			double distance = 1.7976931348623157E+308;
			LineSegment leftSide = new LineSegment(topLeft, bottomLeft);
			distance = Math.Min(distance, BoundsDistance.PointToSegmentDistance(leftSide, point));
			LineSegment rightSide = new LineSegment(topRight, bottomRight);
			distance = Math.Min(distance, BoundsDistance.PointToSegmentDistance(rightSide, point));
			LineSegment topSide = new LineSegment(topLeft, topRight);
			distance = Math.Min(distance, BoundsDistance.PointToSegmentDistance(topSide, point));
			LineSegment bottomSide = new LineSegment(bottomLeft, bottomRight);
			distance = Math.Min(distance, BoundsDistance.PointToSegmentDistance(bottomSide, point));
			return distance;
		}

		/// <summary>
		/// The segment start is shifted to the origin. A non-positive dot product means the point
		/// lies before the start, so the distance to the start remains. Otherwise the vector is
		/// flipped toward the end, and a second non-positive dot means the point lies past the end.
		/// Between the ends the squared projection is removed, leaving the perpendicular distance.
		/// Example: (0,0)-(10,0) with (5,3) gives 25 + 9 - 25 = 9, so 3.
		/// </summary>
		internal static double PointToSegmentDistance(LineSegment segment, Point2 point) {
			double x1 = segment.FirstEndPoint.XCoord;
			double x2 = segment.SecondEndPoint.XCoord;
			double y1 = segment.FirstEndPoint.YCoord;
			double y2 = segment.SecondEndPoint.YCoord;
			double px = point.X;
			double py = point.Y;
			x2 -= x1;
			y2 -= y1;
			px -= x1;
			py -= y1;
			double projectedSquared = 0.0;
			double dot = px * x2 + py * y2;
			if ( dot > 0.0 ) {
				px = x2 - px;
				py = y2 - py;
				dot = px * x2 + py * y2;
				if ( dot <= 0.0 ) {
					projectedSquared = 0.0;
				} else {
					projectedSquared = dot * dot / ( x2 * x2 + y2 * y2 );
				}
			}
			double distanceSquared = px * px + py * py - projectedSquared;
			// Rounding can push the subtraction below zero, where Math.Sqrt would give NaN.
			if ( distanceSquared < 0.0 ) {
				return 0.0;
			}
			return Math.Sqrt(distanceSquared);
		}
	}
}
