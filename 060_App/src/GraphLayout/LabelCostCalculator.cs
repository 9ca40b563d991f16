/*
 * Scores candidate label positions by turning several measures into one weighted average. The
 * constructor walks every RouteGroup once. It gives each PlacedLabel a dense integer id, records
 * its group, finds the reference area and precomputes two distance scores per label.
 * AddNodeOverlap and AddEdgeOverlap then add overlap amounts into arrays indexed by id. GetCost
 * combines all of these, plus an optional inner ILabelMeasurer, into the average. Overlaps count
 * only if they are added before GetCost is asked about a label, and every label passed in needs an
 * entry in labelIds, because its id is used as an array index.
 */
using System;
using System.Drawing;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using zaldaNia.yFiles.Util;

namespace GraphLayout
{
	internal class LabelCostCalculator : ILabelMeasurer
	{
		private const double MaxPathDistance = 100.0;

		private const double MinPlacementDistance = 100.0;

		/// <summary>
		/// Keeps the low three bits of PreferredPlacement. Each of the three flags below is one
		/// bit, and only a value equal to exactly one of them earns a placement score.
		/// </summary>
		private const int PlacementMask = 7;

		private const int PlaceAtSource = 1;

		private const int PlaceAtTarget = 2;

		private const int PlaceAtCenter = 4;

		// Maps labels to their id.
		private IMap labelIds;

		// Maps labels to their group.
		private IMap labelGroups;

		// Indexed by label id: the overlap of that label with nodes.
		private double[] nodeOverlaps;

		// Indexed by label id: the overlap of that label with edges.
		private double[] edgeOverlaps;

		// The area of the largest label.
		private double maxLabelArea;

		// Indexed by label id: the closeness of that label to the path of its edge.
		private double[] pathProximity;

		// Indexed by label id: the closeness of that label to its preferred placement.
		private double[] placementProximity;

		/// <summary>
		/// Optional second measure whose cost is blended into GetCost.
		/// </summary>
		private ILabelMeasurer inner;

		/// <summary>
		/// Default weights. Each scales one term in GetCost, and all seven are summed into its
		/// divisor, so the defaults give a divisor of 10.5.
		/// </summary>
		private double innerWeight = 1.0;

		private double nodeOverlapWeight = 3.0;

		private double edgeOverlapWeight = 1.5;

		private double areaWeight = 1.0;

		private double crowdingWeight = 2.0;

		private double edgeDistanceWeight = 1.0;

		private double nodeDistanceWeight = 1.0;

		public LabelCostCalculator(RouteGroup[] groups, LayoutGraph graph)
		{
			labelIds = new HashMap();
			labelGroups = new HashMap();
			maxLabelArea = GetMaxLabelArea(groups);
			// The order matters here: the ids and the count must exist before the arrays are
			// sized, and ComputeProximities writes into those arrays by id. Both overlap arrays
			// start at zero.
			int count = AssignLabelIds(groups);
			nodeOverlaps = new double[count];
			edgeOverlaps = new double[count];
			pathProximity = new double[count];
			placementProximity = new double[count];
			ComputeProximities(groups, graph);
		}

		public virtual double InnerWeight
		{
			get
			{
				return innerWeight;
			}
			set
			{
				innerWeight = value;
			}
		}

		public virtual double NodeOverlapWeight
		{
			get
			{
				return nodeOverlapWeight;
			}
			set
			{
				nodeOverlapWeight = value;
			}
		}

		public virtual double NodeDistanceWeight
		{
			get
			{
				return nodeDistanceWeight;
			}
			set
			{
				nodeDistanceWeight = value;
			}
		}

		public virtual double EdgeOverlapWeight
		{
			get
			{
				return edgeOverlapWeight;
			}
			set
			{
				edgeOverlapWeight = value;
			}
		}

		public virtual double AreaWeight
		{
			get
			{
				return areaWeight;
			}
			set
			{
				areaWeight = value;
			}
		}

		public virtual double CrowdingWeight
		{
			get
			{
				return crowdingWeight;
			}
			set
			{
				crowdingWeight = value;
			}
		}

		public virtual double EdgeDistanceWeight
		{
			get
			{
				return edgeDistanceWeight;
			}
			set
			{
				edgeDistanceWeight = value;
			}
		}

		/// <summary>
		/// Write-only. When it is left null, GetCost skips the inner term, but innerWeight still
		/// counts in the divisor.
		/// </summary>
		public virtual ILabelMeasurer Inner
		{
			set
			{
				inner = value;
			}
		}

		// Determines the weighted cost of the given label.
		public virtual double GetCost(PlacedLabel label)
		{
			// Dividing by the sum of all weights makes the result an average. With the default
			// weights and no inner measure, a label whose other terms are all 1 scores 9.5 / 10.5
			// ≈ 0.905.
			double totalWeight = innerWeight + nodeOverlapWeight + edgeOverlapWeight + edgeDistanceWeight + crowdingWeight + areaWeight + nodeDistanceWeight;
			// All weights zero returns 0 instead of dividing by zero.
			if (totalWeight == 0.0)
			{
				return 0.0;
			}

			double cost = 0.0;
			if (inner != null && innerWeight > 0.0)
			{
				cost += inner.GetCost(label) * innerWeight;
			}

			int id = UtilityHelpers.ConvertToInt32((IConvertible)(int?)labelIds.Get(label));
			cost += placementProximity[id] * edgeDistanceWeight;
			cost += pathProximity[id] * nodeDistanceWeight;
			double term = 0.0;
			_ = label.EdgeOverlapPenalty;
			// An accumulated overlap x of at most 1 maps to 1 - x, and anything above 1 maps to 0.
			// For example, 0.3 gives 0.7 and 1.4 gives 0.
			term = ((!(edgeOverlaps[id] > 1.0)) ? (1.0 - edgeOverlaps[id]) : 0.0);
			cost += term * edgeOverlapWeight;
			_ = label.NodeOverlapPenalty;
			term = ((!(nodeOverlaps[id] > 1.0)) ? (1.0 - nodeOverlaps[id]) : 0.0);
			cost += term * nodeOverlapWeight;
			RouteGroup group = (RouteGroup)labelGroups.Get(label);
			// A group holding 4 candidates contributes 0.25. The label was recorded in this group,
			// so the count is at least 1.
			term = 1.0 / (double)group.Items.Count;
			cost += term * crowdingWeight;
			// Area relative to the largest first-label area. A 20 x 10 label against a maximum of
			// 400 gives 0.5.
			term = label.Height * label.Width / maxLabelArea;
			cost += term * areaWeight;
			return cost / totalWeight;
		}

		// Determines how close the corners of the label lie to the path of its edge.
		private double GetPathProximity(LayoutGraph graph, PlacedLabel label)
		{
			// Only edge labels score here; any other owner gets 0.
			ILabelBoxHolder owner = label.Owner;
			if (owner is IEdgeLabelHolder)
			{
				Point2 topLeft = label.BoundingBox.Location;
				Point2 topRight = new Point2(topLeft.X + label.BoundingBox.Width, topLeft.Y);
				Point2 bottomLeft = new Point2(topLeft.X, topLeft.Y + label.BoundingBox.Height);
				Point2 bottomRight = new Point2(topRight.X, bottomLeft.Y);
				Point2[] corners = new Point2[4] { topLeft, topRight, bottomLeft, bottomRight };
				double minDistance = double.MaxValue;
				Edge edge = graph.GetEdgeOfLabel((IEdgeLabelHolder)owner);
				PointPath path = graph.GetPath(edge);
				IPointHolder points = path.GetPointIterator();
				Point2 previous = points.Point;
				points.Advance();
				// Checks all four corners against each pair of consecutive path points and keeps
				// the smallest distance found.
				while (points.IsValid)
				{
					LineSegment segment = new LineSegment(previous, points.Point);
					for (int i = 0; i < corners.Length; i++)
					{
						double distance = BoundsDistance.PointToSegmentDistance(segment, corners[i]);
						if (distance < minDistance)
						{
							minDistance = distance;
						}
					}

					previous = points.Point;
					points.Advance();
				}

				// Linear falloff over 100 units: a nearest corner 25 away scores 0.75, and
				// anything beyond 100 scores 0.
				if (minDistance > 100.0)
				{
					return 0.0;
				}

				return 1.0 - minDistance / 100.0;
			}

			return 0.0;
		}

		/// <summary>
		/// Sums GetReversedScope over all segments of the edge path. The result sets the scoring
		/// range in GetPlacementProximity.
		/// </summary>
		private double GetPathLength(LayoutGraph graph, Edge edge)
		{
			PointPath path = graph.GetPath(edge);
			double length = 0.0;
			ILineSegmentHolder segments = path.GetSegments();
			while (segments.IsValid)
			{
				LineSegment segment = segments.LineSegment;
				length += segment.GetReversedScope();
				segments.Advance();
			}

			return length;
		}

		// Determines how close the label lies to its preferred placement on the edge.
		private double GetPlacementProximity(LayoutGraph graph, PlacedLabel label)
		{
			ILabelBoxHolder owner = label.Owner;
			if (owner is IEdgeLabelHolder)
			{
				Edge edge = graph.GetEdgeOfLabel((IEdgeLabelHolder)owner);
				double pathLength = GetPathLength(graph, edge);
				// The range grows with the edge, to at least 100 or a fifth of the path, whichever
				// is larger. An 800-long path gives 160.
				double range = Math.Max(100.0, pathLength * 0.2);
				Rectangle2 boundingBox = label.BoundingBox;
				IEdgeLabelHolder labelHolder = (IEdgeLabelHolder)owner;
				// Only the values 1, 2 and 4 have a case. Any other masked value, such as 3 or 0,
				// falls through to 0.
				switch ((int)labelHolder.PreferredPlacement & PlacementMask)
				{
					case PlaceAtSource:
						{
							Rectangle2 nodeBounds = graph.GetRectangle(edge.Source);
							double distance = BoundsDistance.RectangleGap(boundingBox, nodeBounds);
							if (distance > range)
							{
								return 0.0;
							}

							// Divided by the range, so a distance of 60 within range 100 scores
							// 1 - 60 / 100 = 0.4.
							return 1.0 - distance / range;
						}
					case PlaceAtTarget:
						{
							Rectangle2 nodeBounds = graph.GetRectangle(edge.Target);
							double distance = BoundsDistance.RectangleGap(boundingBox, nodeBounds);
							if (distance > range)
							{
								return 0.0;
							}

							return 1.0 - distance / range;
						}
					case PlaceAtCenter:
						{
							PointPath path = graph.GetPath(edge);
							// Passes floor((pointCount - 1) * 0.5) to GetSegment; with 5 points
							// that index is 2. The label is then measured against that segment's
							// midpoint.
							int middle = (int)Math.Floor((double)(path.PointCount() - 1) * 0.5);
							LineSegment segment = path.GetSegment(middle);
							Point2 point = Point2.Midpoint(segment.FirstEndPoint, segment.SecondEndPoint);
							double distance = BoundsDistance.PointToRectDistance(boundingBox, point);
							if (distance > range)
							{
								return 0.0;
							}

							return 1.0 - distance / range;
						}
				}
			}

			return 0.0;
		}

		/// <summary>
		/// Runs once from the constructor, after the ids exist, and fills both proximity arrays by
		/// id.
		/// </summary>
		private void ComputeProximities(RouteGroup[] groups, LayoutGraph graph)
		{
			for (int i = 0; i < groups.Length; i++)
			{
				RouteGroup group = groups[i];
				GraphAlgorithms.ICursor cursor = group.Items.GetCursor();
				while (cursor.IsValid)
				{
					PlacedLabel label = (PlacedLabel)cursor.Current;
					int id = UtilityHelpers.ConvertToInt32((IConvertible)(int?)labelIds.Get(label));
					pathProximity[id] = GetPathProximity(graph, label);
					placementProximity[id] = GetPlacementProximity(graph, label);
					cursor.Advance();
				}
			}
		}

		// Assigns each label an id and records its group.
		private int AssignLabelIds(RouteGroup[] groups)
		{
			// Ids run from 0 to count - 1 in group order, then list order, so the returned count
			// sizes every per-id array.
			int count = 0;
			for (int i = 0; i < groups.Length; i++)
			{
				RouteGroup group = groups[i];
				GraphAlgorithms.ICursor cursor = group.Items.GetCursor();
				while (cursor.IsValid)
				{
					PlacedLabel label = (PlacedLabel)cursor.Current;
					labelIds.Put(label, count++);
					labelGroups.Put(label, group);
					cursor.Advance();
				}
			}

			return count;
		}

		/// <summary>
		/// Adds to the label's running node overlap, so calls for several nodes sum. GetCost maps
		/// that sum to 0 once it exceeds 1.
		/// </summary>
		internal virtual void AddNodeOverlap(PlacedLabel label, Vertex node, Rectangle2 bounds)
		{
			int id = UtilityHelpers.ConvertToInt32((IConvertible)(int?)labelIds.Get(label));
			double overlap = BoundsDistance.OverlapRatio(label.BoundingBox, bounds);
			nodeOverlaps[id] += overlap;
		}

		/// <summary>
		/// Adds to the label's running edge overlap, summed the same way as node overlap and read
		/// by GetCost.
		/// </summary>
		internal virtual void AddEdgeOverlap(PlacedLabel label, Edge edge, LineSegment segment)
		{
			int id = UtilityHelpers.ConvertToInt32((IConvertible)(int?)labelIds.Get(label));
			double overlap = BoundsDistance.EdgeFitScore(label.BoundingBox, segment);
			edgeOverlaps[id] += overlap;
		}

		// Determines the area of the largest first label among the groups.
		private double GetMaxLabelArea(RouteGroup[] groups)
		{
			// Empty groups are skipped; if every group is empty, the result stays 0.
			double maxArea = 0.0;
			for (int i = 0; i < groups.Length; i++)
			{
				ObjectLinkedList labels = groups[i].Items;
				if (!labels.Empty)
				{
					PlacedLabel label = (PlacedLabel)labels.First;
					double area = label.Height * label.Width;
					if (area > maxArea)
					{
						maxArea = area;
					}
				}
			}

			return maxArea;
		}
	}
}
