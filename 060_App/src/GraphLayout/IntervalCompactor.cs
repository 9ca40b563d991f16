/*
 * Assigns each interval a coordinate on a second axis so that nearby intervals, widened by their
 * half widths and margins, stack without collision against two step-shaped profiles built from
 * optional boundary functions. Registered intervals, plus one combined interval per linked group,
 * are swept along the axis and cut into clusters. Each cluster gets a preference graph that is
 * made acyclic, solved and used to sort it. The sorted cluster is then split: the front part is
 * stacked upward on upperProfile, and the rest is mirrored onto lowerProfile so it grows downward,
 * each placement raising the profile it used. BuildConstraintGraph, run directly or through
 * Compact, must come before any placement, ShiftAll or profile query, because it creates rows and
 * both profiles.
 */
using System;
using System.Collections;
using Algorithms;
using App.Geometry;
using Collections;
using GraphAlgorithms;
using zaldaNia.yFiles.Util;
namespace GraphLayout
{
	internal class IntervalCompactor
	{
			/// <summary>
			/// Orders intervals by ascending Position. A NaN difference fails both tests and yields
			/// 0, so an interval without a Position compares equal to any other.
			/// </summary>
			private sealed class PositionComparer : IComparer
		{
			#region IComparer Members

			int IComparer.Compare(object x
				, object y)
			{
				if (x == y)
					return 0;

				Interval first = (Interval)x
					;
				Interval second = (Interval)y
					;
				double difference = first.Position - second.Position;
				if (difference < 0.0)
					return -1;

				return difference > 0.0 ? 1 : 0;
			}

			#endregion
		}

		/// <summary>
		/// Orders sweep events by coordinate only. Events at equal coordinates compare equal, so at
		/// a tie ArraySorter decides whether a start or an end comes first, and with it whether two
		/// just-touching intervals share a row.
		/// </summary>
		private sealed class EventCoordinateComparer : IComparer
		{
			#region IComparer Members

			int IComparer.Compare(object x
				, object y)
			{
				double difference = ((SweepEvent)x).Coordinate - ((SweepEvent)y).Coordinate;
				if (difference > 0.0)
					return 1;

				return difference < 0.0 ? -1 : 0;
			}

			#endregion
		}

			/// <summary>
			/// One endpoint of an interval widened by Margin and HalfWidth; IsStart tells an
			/// opening event from a closing one.
			/// </summary>
			private sealed class SweepEvent
		{
			internal Interval Interval;
			internal double Coordinate;
			internal bool IsStart;
			internal int Index;
		}


		/// <summary>
		/// One step of a profile. From Position onward the profile has height Value, widened by
		/// Extent (a half width) and kept Margin away from other intervals. IsOpen carries the open
		/// flag of the interval end that created the step. Value is writable because ShiftAll moves
		/// lower-profile steps in place.
		/// </summary>
		private sealed class Segment
		{
			internal readonly bool IsOpen;
			internal readonly double Position;
			internal double Value;
			internal readonly double Extent;
			internal readonly double Margin;

			/// <summary>
			/// The shorter constructors default Extent and Margin to 0 and IsOpen to true.
			/// </summary>
			internal Segment(double position, double value)
										: this(position, value, 0.0, 0.0, true)
			{
			}

			internal Segment(double position, double value, double extent, double margin)
												: this(position, value, extent, margin, true)
			{
			}

			internal Segment(double position, double value, bool isOpen)
										: this(position, value, 0.0, 0.0, isOpen)
			{
			}

			internal Segment(double position, double value, double extent, double margin, bool isOpen)
			{
				Margin = margin;
				Position = position;
				Extent = extent;
				Value = value;
				IsOpen = isOpen;
			}
		}

		/// <summary>
		/// Sorts intervals first by Direction ascending (0, 1, 2, 3), then by how they nest within
		/// that direction. For direction 0 a strictly nested interval comes before its container;
		/// for direction 3 the container comes first.
		/// </summary>
		private class IntervalOrderComparer : IComparer
		{
			#region IComparer Members

			int IComparer.Compare(object x
				, object y)
			{
				Interval first = (Interval)x;
				Interval second = (Interval)y;
				sbyte b = first.GetDirection();
				sbyte b2 = second.GetDirection();
				// Direction difference: 1 against 3 gives -2, so every direction-1 interval
				// precedes every direction-3 interval.
				if (b != b2)
					return b - b2;

				switch (b)
				{
					case 0:
						if (first.Start > second.Start && first.End < second.End)
							return -1;

						if (first.Start <= second.Start && first.End >= second.End)
							return 1;

						if (first.End < second.Start)
							return -1;

						if (first.End >= second.Start)
							return 1;

						break;
					// Only End open: the interval that starts and ends earlier comes first, and
					// under strict containment the contained one comes first.
					case 1:
						if (first.Start < second.Start && first.End < second.End)
							return -1;

						if (first.Start >= second.Start && first.End >= second.End)
							return 1;

						if (first.Start == second.Start)
							return first.End < second.End ? -1 : 1;

						if (first.End == second.End)
							return first.Start < second.Start ? -1 : 1;

						return first.Start < second.Start ? 1 : -1;
					// Only Start open: the interval that starts and ends later comes first, and
					// under strict containment the container comes first.
					case 2:
						if (first.Start > second.Start && first.End > second.End)
							return -1;

						if (first.Start <= second.Start && first.End <= second.End)
							return 1;

						if (first.Start == second.Start)
							return first.End > second.End ? -1 : 1;

						if (first.End == second.End)
							return first.Start > second.Start ? -1 : 1;

						return first.Start <= second.Start ? -1 : 1;
					case 3:
						if (first.Start < second.Start && first.End > second.End)
							return -1;

						if (first.Start > second.Start && first.End < second.End)
							return 1;

						if (first.End < second.Start)
							return 1;

						if (second.End < first.Start)
							return -1;

						break;
				}

				// Fallback ordering is by Start, then End. The Start difference recomputed inside
				// is 0 at that point, so equal Start and End give 0.
				double difference = first.Start - second.Start;
				if (difference == 0.0)
				{
					difference = first.End - second.End;
					if (difference == 0.0)
					{
						difference = first.Start - second.Start;
						if (difference > 0.0)
							return -1;

						return difference < 0.0 ? 1 : 0;
					}

					return difference > 0.0 ? 1 : -1;
				}

				return difference > 0.0 ? 1 : -1;
			}

			#endregion
		}

		/// <summary>
		/// A registered interval: the span Start..End it occupies along the sweep axis, a width of
		/// 2*HalfWidth across it, margins, an allowed range MinPosition..MaxPosition, and the
		/// resulting Position. Position is NaN until placed and again after culling.
		/// </summary>
		internal class Interval
		{
			public readonly object Key;

			public readonly double Start;

			public readonly double End;

			public double Position;

			internal readonly double HalfWidth;

			/// <summary>
			/// LeftMargin, RightMargin, MinPosition and MaxPosition are writable because mirrored
			/// placement swaps and negates them around a PlaceInterval call and restores them
			/// afterwards.
			/// </summary>
			internal double LeftMargin;

			internal double RightMargin;

			/// <summary>
			/// The larger of the two margins. The sweep, the conflict test and CompareIntervals use
			/// this single value for both sides.
			/// </summary>
			internal readonly double Margin;

			public double MinPosition;

			public double MaxPosition;

			/// <summary>
			/// Direction values are 0 for both ends open, 1 for only End open, 2 for only Start
			/// open and 3 for neither. The code below compares against these numbers directly.
			/// </summary>
			public const sbyte BothDirections = 0x00;

			public const sbyte FirstDirectionOnly = 0x02;

			public const sbyte SecondDirectionOnly = 0x01;

			public const sbyte NoDirection = 0x03;

			public readonly sbyte Direction;

			/// <summary>
			/// Slot of the interval in the row the sweep is building, -1 until its start event is
			/// seen. It is not cleared between rows, so readers must check that the row slot still
			/// holds this interval.
			/// </summary>
			internal int Index = -1;

			[System.Runtime.CompilerServices.SpecialName]
			public virtual sbyte GetDirection()
			{
				return Direction;
			}

			/// <summary>
			/// Creates an interval with no position limits: MinPosition and MaxPosition sit at the
			/// extremes of double.
			/// </summary>
			internal static Interval CreateWithMargins(object key, double size, double start, bool startOpen, double end, bool endOpen, double leftMargin, double rightMargin)
			{
				return CreateWithAllMargins(key, size, start, startOpen, end, endOpen, double.MinValue, double.MaxValue, leftMargin, rightMargin);
			}

			/// <summary>
			/// Normalises the span so Start &lt;= End and derives Direction from the open flags of
			/// the resulting ends. With start 8 open and end 3 closed, the span becomes 3..8 with
			/// its End open, giving Direction 1.
			/// </summary>
			internal static Interval CreateWithAllMargins(object key, double size, double start, bool startOpen, double end, bool endOpen, double minPosition, double maxPosition, double leftMargin, double rightMargin)
			{
				if (start > end)
				{
					return new Interval(key, size, end, start, endOpen ? startOpen ? (sbyte)0 : (sbyte)2 : startOpen ? (sbyte)1 : (sbyte)3, minPosition, maxPosition, leftMargin, rightMargin);
				}

				return new Interval(key, size, start, end, startOpen ? endOpen ? (sbyte)0 : (sbyte)2 : endOpen ? (sbyte)1 : (sbyte)3, minPosition, maxPosition, leftMargin, rightMargin);
			}

			/// <summary>
			/// Position starts as NaN, which GetPosition reports as baseOffset.
			/// </summary>
			internal Interval(object key, double size, double start, double end, sbyte direction, double minPosition, double maxPosition, double leftMargin, double rightMargin)
			{
				Margin = Math.Max(leftMargin, rightMargin);
				LeftMargin = leftMargin;
				RightMargin = rightMargin;
				MinPosition = minPosition;
				MaxPosition = maxPosition;
				HalfWidth = size * 0.5;
				Key = key;
				Position = double.NaN;
				Direction = direction;
				Start = start;
				End = end;
			}
		}

		/// <summary>
		/// Key to interval. Once CreateLinkedGroups has run, this also maps each group list to its
		/// combined interval.
		/// </summary>
		private IMap intervalsByKey;
		/// <summary>
		/// The intervals the sweep in BuildConstraintGraph works on. Linked-item members never
		/// enter it; only their combined interval does.
		/// </summary>
		private IObjectList intervals;

		/// <summary>
		/// Largest Position PlaceInterval has assigned. Reset sets it to -1, and HasPositiveCycle
		/// reports whether it exceeds 0.
		/// </summary>
		private double maxAssignedPosition;

		/// <summary>
		/// Link object to the list of member intervals added through AddLinkedItemCore.
		/// </summary>
		private IMap groupsByLink = new HashMap();
		/// <summary>
		/// The same group lists as groupsByLink, in creation order, for CreateLinkedGroups to walk.
		/// </summary>
		private IObjectList groups = new ObjectList();
		/// <summary>
		/// Member key to its group list, so FindInterval can resolve a member to the group's
		/// combined interval.
		/// </summary>
		private IMap groupsByMember = new HashMap();
		/// <summary>
		/// Keys that ContainsKey and GetKeys report: plain interval keys when added, member keys
		/// when CreateLinkedGroups runs.
		/// </summary>
		private IObjectSet keys = new HashSet();
		/// <summary>
		/// Optional boundary functions that BuildProfiles turns into the two profiles. A null
		/// boundary gives a flat profile at the position limit.
		/// </summary>
		private PiecewiseFunction lowerBoundary;
		private PiecewiseFunction upperBoundary;
		/// <summary>
		/// Each entry is an object[3] of first key, second key and weight, as stored by
		/// AddConstraint.
		/// </summary>
		private ObjectList constraints;
		private readonly System.Collections.IComparer orderComparer;

		/// <summary>
		/// Floor of the upper profile and, negated, ceiling of the lower one. Nothing in this class
		/// assigns maximumPosition, so it keeps its initial value.
		/// </summary>
		private double minimumPosition = double.MinValue;
		private double maximumPosition = double.MaxValue;
		
		/// <summary>
		/// One sorted Interval[] per cluster found by the sweep; null until BuildConstraintGraph
		/// runs.
		/// </summary>
		private IObjectList rows;
		/// <summary>
		/// Margin given to intervals added through AddItem and AddLinkedItem.
		/// </summary>
		private double defaultMargin = 10.0;

		private bool cullShortIntervals = true;

		/// <summary>
		/// Reported by GetPosition for intervals that have no position.
		/// </summary>
		private double baseOffset;

		/// <summary>
		/// Distance within which PlaceInterval treats a neighbouring step as touching an interval's
		/// end.
		/// </summary>
		private double proximityTolerance = 1.0;

		private double minimumIntervalSize = 0.5;

		/// <summary>
		/// Clusters larger than this get no conflict graph, and hence no independent-set offsets.
		/// </summary>
		private int denseRowLimit = 20;

		/// <summary>
		/// Passed to the flow solver as its iteration limit.
		/// </summary>
		private int iterationLimit = 100;

		/// <summary>
		/// Once the conflict graph holds more edges than this, it is dropped.
		/// </summary>
		private int profileEdgeLimit = 100;

		/// <summary>
		/// Caps the number of ordering edges per cluster; user constraints count towards it.
		/// </summary>
		private int constraintCountLimit = 500;

		/// <summary>
		/// Step lists ordered by Position. lowerProfile holds negated heights, so the same
		/// PlaceInterval code can fill both.
		/// </summary>
		private ObjectLinkedList lowerProfile;
		private ObjectLinkedList upperProfile;

		/// <summary>
		/// Largest overshoot of a placed interval past its MaxPosition; after Compact it also
		/// includes the profile gap.
		/// </summary>
		private double requiredExtent;

		/// <summary>
		/// Margin on the boundary steps built by BuildProfiles; Reset sets it to 0.
		/// </summary>
		private double spacing;
		/// <summary>
		/// Smallest Start and largest End over all intervals. The sweep computes them, and
		/// BuildProfiles uses them to pad the profiles at both ends.
		/// </summary>
		private double minStart;
		private double maxEnd;

		public IntervalCompactor()
		{
			constraints = new ObjectList();
			orderComparer = new IntervalOrderComparer();
			intervalsByKey = new HashMap(11);
			intervals = new ObjectList(62);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double MinimumPosition()
		{
			return minimumPosition;
		}

		/// <summary>
		/// Takes effect at the next BuildConstraintGraph, when BuildProfiles reads it.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetMinimumPosition(double value)
		{
			minimumPosition = value;
		}

		/// <summary>
		/// Clears all intervals, groups, constraints and rows, and sets spacing and requiredExtent
		/// to 0. Boundaries, limits, baseOffset and the two profiles are left as they are.
		/// </summary>
		public virtual void Reset()
		{
			requiredExtent = 0.0;
			keys.Clear();
			groupsByMember.Clear();
			groups.Clear();
			groupsByLink.Clear();
			intervalsByKey.Clear();
			constraints.Clear();
			intervals.Clear();
			spacing = 0.0;
			maxAssignedPosition = -1.0;
			rows = null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double BaseOffset()
		{
			return baseOffset;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetBaseOffset(double value)
		{
			baseOffset = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Spacing()
		{
			return spacing;
		}

		/// <summary>
		/// BuildProfiles reads this as the margin of boundary steps, so it must be set before
		/// BuildConstraintGraph.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetSpacing(double value)
		{
			spacing = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual PiecewiseFunction LowerBoundary()
		{
			return lowerBoundary;
		}

		/// <summary>
		/// ShiftAll offsets this function's values in place.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetLowerBoundary(PiecewiseFunction value)
		{
			lowerBoundary = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual PiecewiseFunction UpperBoundary()
		{
			return upperBoundary;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetUpperBoundary(PiecewiseFunction value)
		{
			upperBoundary = value;
		}

		/// <summary>
		/// Adds a zero-width interval with defaultMargin on both sides.
		/// </summary>
		public virtual void AddItem(object key, double start, bool startOpen, double end
			, bool endOpen)
		{
			AddInterval(key, 0.0, defaultMargin, start, startOpen, end, endOpen);
		}

		public virtual Interval GetInterval(object key)
		{
			return (Interval)intervalsByKey.Get(key);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual IObjectIterator Intervals()
		{
			// Iterates the map entries, so combined group intervals keyed by their group list are
			// included.
			return intervalsByKey.GetEntries().GetIterator();
		}

		public virtual Interval AddInterval(object key, double size, double margin, double start
			, bool startOpen, double end, bool endOpen)
		{
			return AddIntervalWithBounds(key, size, margin, margin, start, startOpen, end, endOpen);
		}

		/// <summary>
		/// Swaps the endpoints together with their open flags when start &gt; end, so the stored
		/// interval has Start &lt;= End.
		/// </summary>
		public virtual Interval AddIntervalWithBounds(object key, double size, double leftMargin, double rightMargin
			, double start, bool startOpen, double end, bool endOpen)
		{
			Interval interval = ((start > end) ? Interval.CreateWithMargins(key, size, end, endOpen, start, startOpen, leftMargin, rightMargin) : Interval.CreateWithMargins(key, size, start, startOpen, end, endOpen, leftMargin, rightMargin));
			intervalsByKey.Put(key, interval);
			intervals.Add(interval);
			keys.Add(key);
			return interval;
		}

		public virtual Interval AddLinkedItem(object key, object link, double start, bool startOpen, double end
			, bool endOpen)
		{
			return AddLinkedItemCore(key, link, 0.0, defaultMargin, start, startOpen, end, endOpen);
		}

		/// <summary>
		/// Adds a member to the group for link, creating the group on first use. The member is not
		/// placed on its own; when the constraint graph is built, CreateLinkedGroups merges it into
		/// one interval for the group. Both margins get the same value.
		/// </summary>
		public virtual Interval AddLinkedItemCore(object key, object link, double size, double margin, double start, bool startOpen, double end, bool endOpen)
		{
			ObjectLinkedList group = (ObjectLinkedList)groupsByLink.Get(link);
			if (group == null)
			{
				group = new ObjectLinkedList();
				groupsByLink.Put(link, group);
				groups.Add(group);
			}

			Interval interval = Interval.CreateWithMargins(key, size, start, startOpen, end, endOpen, margin, margin);
			group.Add(interval);
			groupsByMember.Put(key, group);
			return interval;
		}

		/// <summary>
		/// Records a preference from first to second. It becomes a graph edge first→second of
		/// weight 3 only when both intervals fall in the same cluster and the weight is positive;
		/// the weight value is otherwise not used.
		/// </summary>
		public virtual void AddConstraint(object first, object second, int weight)
		{
			constraints.Add(new object[3]
			{
				first,
				second,
				weight
			});
		}

		public virtual IObjectIterator GetKeys()
		{
			return keys.GetIterator();
		}

		public virtual bool ContainsKey(object key)
		{
			return keys.Contains(key);
		}

		/// <summary>
		/// Takes a link object, not a member key. It is true only once CreateLinkedGroups has
		/// stored the combined interval for that link's group.
		/// </summary>
		public virtual bool IsLinked(object key)
		{
			object group = groupsByLink.Get(key);
			if (group != null)
			{
				return intervalsByKey.ContainsKey(group);
			}

			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int IterationLimit()
		{
			return iterationLimit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetIterationLimit(int value)
		{
			iterationLimit = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int ProfileEdgeLimit()
		{
			return profileEdgeLimit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetProfileEdgeLimit(int value)
		{
			profileEdgeLimit = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int DenseRowLimit()
		{
			return denseRowLimit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetDenseRowLimit(int value)
		{
			denseRowLimit = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int ConstraintCountLimit()
		{
			return constraintCountLimit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetConstraintCountLimit(int value)
		{
			constraintCountLimit = value;
		}

		/// <summary>
		/// Merges linked groups, sweeps the widened intervals into clusters, orders each cluster
		/// through an acyclic preference graph and a solver, then builds both profiles. The sweep
		/// counts open widened intervals, and a cluster closes whenever the count returns to 0.
		/// Example, with no half width and margin 10: A 0..10 gives events -10 and 20, B 25..40
		/// gives 15 and 50. The order start A, start B, end A, end B keeps the count above 0 until
		/// 50, so A and B share one cluster.
		/// </summary>
		public virtual void BuildConstraintGraph()
		{
			if (groupsByLink.Size() > 0)
			{
				CreateLinkedGroups();
			}

			IComparer positionComparer = new PositionComparer();
			rows = new ObjectList();
			Interval[] array = new Interval[intervals.Count];
			minStart = double.MaxValue;
			maxEnd = double.MinValue;
			// Records the overall span for BuildProfiles while copying the list into an array.
			for (int i = intervals.Count - 1; i >= 0; i--)
			{
				Interval interval = (Interval)intervals.GetElementAt(i);
				maxEnd = Math.Max(maxEnd, interval.End);
				minStart = Math.Min(minStart, interval.Start);
				array[i] = interval;
			}

			Interval[] sorted = new Interval[array.Length];
			Array.Copy(array, 0, sorted, 0, array.Length);
			SweepEvent[] events = new SweepEvent[sorted.Length * 2];
			for (int i = 0; i < sorted.Length; i++)
			{
				Interval interval = sorted[i];
				SweepEvent startEvent = new SweepEvent();
				// Events sit at the interval's ends widened by Margin and HalfWidth, so intervals
				// closer than their margins join one cluster.
				startEvent.Coordinate = interval.Start - interval.Margin - interval.HalfWidth;
				startEvent.IsStart = true;
				startEvent.Interval = interval;
				events[i * 2] = startEvent;
				SweepEvent endEvent = new SweepEvent();
				endEvent.Coordinate = interval.End + interval.Margin + interval.HalfWidth;
				endEvent.IsStart = false;
				endEvent.Interval = interval;
				events[i * 2 + 1] = endEvent;
			}

			ArraySorter.Sort(events, new EventCoordinateComparer());
			int openCount = 0;
			ObjectList row = new ObjectList(sorted.Length);
			for (int j = 0; j < events.Length; j++)
			{
				SweepEvent sweepEvent = events[j];
				if (sweepEvent.IsStart)
				{
					openCount++;
					// Index is the slot in the current row, used below to map constraints and
					// graph nodes to row entries.
					sweepEvent.Interval.Index = row.Count;
					row.Add(sweepEvent.Interval);
				}
				else
				{
					openCount--;
					if (openCount != 0)
					{
						continue;
					}

					// A single-interval cluster skips all graph work and keeps Position NaN until
					// it is placed.
					int count = row.Count;
					if (count > 1)
					{
						Vertex[] nodes = new Vertex[count];
						Graph2 graph = new Graph2();
						Graph2 conflictGraph = new Graph2();
						IMutableStore conflictNodeIntervals;
						Vertex[] conflictNodes;
						// Large clusters skip the conflict graph; later steps test whether
						// conflictGraph is null.
						if (count > denseRowLimit)
						{
							conflictGraph = null;
							conflictNodeIntervals = null;
							conflictNodes = null;
						}
						else
						{
							conflictNodeIntervals = conflictGraph.CreateNodeMap();
							conflictNodes = new Vertex[row.Count];
						}

						IMutablePropertyStore edgeWeights = graph.CreateEdgeMap();
						IMutablePropertyStore edgeCosts = graph.CreateEdgeMap();
						for (int k = 0; k < count; k++)
						{
							nodes[k] = graph.CreateNode();
							if (conflictGraph != null)
							{
								conflictNodeIntervals.SetObject(conflictNodes[k] = conflictGraph.CreateNode(), row.GetElementAt(k));
							}
						}

						// User constraints get the highest weight, 3, equal to the strongest
						// relation CompareIntervals returns.
						int maxWeight = 3;
						int constraintCount = 0;
						IObjectIterator iterator = constraints.GetIterator();
						while (iterator.HasNext)
						{
							object[] constraint = (object[])iterator.Next();
							Interval first = GetInterval(constraint[0]);
							Interval second = GetInterval(constraint[1]);
							// Both intervals must belong to the current cluster. The Index range
							// test plus the identity test reject an Index of -1 or one left over
							// from an earlier cluster.
							if (first != null && second != null && first.Index >= 0 && first.Index < count && row.GetElementAt(first.Index) == first && second.Index >= 0 && second.Index < count && row.GetElementAt(second.Index) == second)
							{
								int weight = UtilityHelpers.ConvertToInt32((IConvertible)constraint[2]);
								if (weight > 0)
								{
									Edge edge = graph.CreateEdge(nodes[first.Index], nodes[second.Index]);
									constraintCount++;
									edgeWeights.SetInt(edge, maxWeight);
									edgeCosts.SetInt(edge, 1);
									// The conflict graph takes at most one edge per pair, in
									// either direction.
									if (conflictGraph != null && !conflictGraph.HasEdge(conflictNodes[first.Index], conflictNodes[second.Index]) && !conflictGraph.HasEdge(conflictNodes[second.Index], conflictNodes[first.Index]))
									{
										conflictGraph.CreateEdge(conflictNodes[first.Index], conflictNodes[second.Index]);
									}
								}
							}
						}

						// The pair scan runs while conflicts are still tracked or the ordering
						// edge budget is not used up.
						if (conflictGraph != null || constraintCount < constraintCountLimit)
						{
							for (int l = 0; l < count; l++)
							{
								Interval outer = (Interval)row.GetElementAt(l);
								for (int m = l + 1; m < count; m++)
								{
									Interval inner = (Interval)row.GetElementAt(m);
									// The widened ranges overlap. The conflict is cleared only
									// when the plain ranges plus half widths are apart and the two
									// facing ends are both open or both closed. Example: outer
									// lies right of inner, outer Start is open (0 or 2) and inner
									// End is open (0 or 1).
									if (conflictGraph != null && outer.End + outer.Margin + outer.HalfWidth > inner.Start - inner.Margin - inner.HalfWidth && outer.Start - outer.Margin - outer.HalfWidth < inner.End + inner.Margin + inner.HalfWidth)
									{
										bool conflicting = true;
										if (outer.Start - outer.HalfWidth > inner.End + inner.HalfWidth)
										{
											if (outer.Direction == 0 || outer.Direction == 2)
											{
												if (inner.Direction == 1 || inner.Direction == 0)
												{
													conflicting = false;
												}
											}
											else if (inner.Direction == 3 || inner.Direction == 2)
											{
												conflicting = false;
											}
										}
										else if (inner.Start - inner.HalfWidth > outer.End + outer.HalfWidth)
										{
											if (outer.Direction == 0 || outer.Direction == 1)
											{
												if (inner.Direction == 2 || inner.Direction == 0)
												{
													conflicting = false;
												}
											}
											else if (inner.Direction == 3 || inner.Direction == 1)
											{
												conflicting = false;
											}
										}

										if (conflicting && conflictNodes[l].FindEdgeBetween(conflictNodes[m]) == null)
										{
											conflictGraph.CreateEdge(conflictNodes[l], conflictNodes[m]);
											// Dropping the graph here means this cluster gets no
											// independent-set offsets.
											if (conflictGraph.EdgeTally > profileEdgeLimit)
											{
												conflictGraph = null;
											}
										}
									}

									// The relation's sign picks the edge direction and its
									// absolute value, 1 to 3, becomes the weight. A relation of -2
									// gives an edge from inner to outer with weight 2.
									if (constraintCount < constraintCountLimit)
									{
										int relation = CompareIntervals(outer, inner);
										if (relation != 0)
										{
											constraintCount++;
											if (relation > 0)
											{
												Edge edge = graph.CreateEdge(nodes[l], nodes[m]);
												edgeWeights.SetInt(edge, relation);
												edgeCosts.SetInt(edge, 1);
											}
											else
											{
												Edge edge = graph.CreateEdge(nodes[m], nodes[l]);
												edgeWeights.SetInt(edge, -relation);
												edgeCosts.SetInt(edge, 1);
											}
										}
									}
								}
							}
						}

						if (graph.EdgeTally > 0)
						{
							int[] weightCounts = new int[maxWeight + 1];
							int nodeCount = graph.NodeTally;
							EdgeList2 cycle = null;
							// Each non-empty edge list BuildSearchTree returns is handled as a
							// cycle. Its lowest-weight edge (the first found on ties) is
							// redirected to a fresh sink node, and a new edge from the old target
							// to that sink carries the negated weight. Sink nodes have only
							// incoming edges, so these edges never rejoin a cycle. weightCounts
							// tallies the cut edges by weight.
							while (!(cycle = EdgeAlgorithms.BuildSearchTree(graph, true)).Empty)
							{
								Edge weakest = cycle.FirstEdge();
								int minWeight = edgeWeights.GetIntValue(weakest);
								IEdgeCursor edgeCursor = cycle.GetCursor2();
								while (edgeCursor.IsValid)
								{
									Edge candidate = edgeCursor.Edge;
									int candidateWeight = edgeWeights.GetIntValue(candidate);
									if (candidateWeight < minWeight)
									{
										minWeight = candidateWeight;
										weakest = candidate;
									}

									edgeCursor.Advance();
								}

								Vertex splitNode = graph.CreateNode();
								Edge splitEdge = graph.CreateEdge(weakest.Target, splitNode);
								edgeWeights.SetInt(splitEdge, -minWeight);
								weightCounts[minWeight]++;
								graph.SetEdgeEnds(weakest, weakest.Source, splitNode);
							}

							// A new root gets a weight-0 edge to each of the first nodeCount nodes
							// the cursor yields; nodeCount is the node count before any sink was
							// added.
							Vertex root = graph.CreateNode();
							INodeCursor nodeCursor = graph.GetNodeCursor();
							while (nodeCursor.IsValid)
							{
								if (nodeCount <= 0)
								{
									break;
								}

								nodeCount--;
								Vertex node = nodeCursor.Node;
								if (node != root)
								{
									Edge rootEdge = graph.CreateEdge(root, node);
									edgeWeights.SetInt(rootEdge, 0);
								}

								nodeCursor.Advance();
							}

							int[] weightFactors = new int[maxWeight + 1];
							weightFactors[0] = 1;
							for (int weightIndex = 1; weightIndex <= maxWeight; weightIndex++)
							{
								// Each factor outweighs all cut edges of lower weight taken
								// together. For example, two cut edges of weight 1 give factor[1]
								// = 2*1+1 = 3, so one weight-2 edge counts 3 against their
								// combined 2. The loop runs up to maxWeight, so factor[3] is set
								// too.
								weightFactors[weightIndex] = weightCounts[weightIndex] * weightFactors[weightIndex - 1] + 1;
							}

							// Only the split edges get a length, the weightFactors entry for their
							// cut weight. Every other edge keeps length 0 from the zeroed array.
							IMutableStore nodePositions = MapFactory.NodeMapFromInts(new int[graph.NodeCount]);
							IMutablePropertyStore edgeLengths = MapFactory.EdgeMapFromInts(new int[graph.EdgeCount]);
							IEdgeCursor allEdges = graph.GetEdgeCursor();
							while (allEdges.IsValid)
							{
								Edge edge = allEdges.Edge;
								int weight = edgeWeights.GetIntValue(edge);
								if (weight < 0)
								{
									edgeLengths.SetInt(edge, weightFactors[-weight]);
								}

								allEdges.Advance();
							}

							// nodePositions is read back below as one integer per original node
							// and becomes the Position of the matching row interval.
							FlowSolver.ComputeMaxFlowWithLimit(graph, nodePositions, edgeLengths, edgeCosts, iterationLimit);
							for (int index = 0; index < nodes.Length; index++)
							{
								Vertex node = nodes[index];
								Interval interval = (Interval)row.GetElementAt(index);
								interval.Position = nodePositions.GetIntValue(node);
								// Quarter-unit nudges move both-open intervals down and closed
								// intervals up relative to others with the same integer, so the
								// Position sort puts them first and last.
								if (interval.Direction == 0)
								{
									interval.Position -= 0.25;
								}
								else if (interval.Direction == 3)
								{
									interval.Position += 0.25;
								}
							}
						}

						if (conflictGraph != null && conflictGraph.EdgeTally < profileEdgeLimit)
						{
							// Offsets per independent set stay below 0.2, under the 0.25 nudge.
							// With 4 sets the step is 0.05, giving offsets 0, 0.05, 0.10 and 0.15,
							// which separates conflicting intervals that share a solver value.
							// Positions still NaN stay NaN.
							NodeList[] independentSets = IndependentSetPartitioner.PartitionIntoIndependentSets(conflictGraph);
							double step = 0.2 / (double)independentSets.Length;
							for (int setIndex = 0; setIndex < independentSets.Length; setIndex++)
							{
								INodeCursor setCursor = independentSets[setIndex].GetNodeCursor();
								while (setCursor.IsValid)
								{
									Vertex node = setCursor.Node;
									Interval interval = (Interval)conflictNodeIntervals.GetValue(node);
									interval.Position += step * (double)setIndex;
									setCursor.Advance();
								}
							}
						}
					}

					// The row is copied out and cleared for the next cluster. It is sorted by
					// direction and nesting first and by Position second; where Positions compare
					// equal, the first order survives only if ArraySorter keeps equal elements in
					// place.
					Interval[] rowIntervals = (Interval[])row.CopyToTypedArray(new Interval[row.Count]);
					row.Clear();
					ArraySorter.Sort(rowIntervals, orderComparer);
					ArraySorter.Sort(rowIntervals, positionComparer);
					rows.Add(rowIntervals);
				}
			}

			BuildProfiles();
		}

		/// <summary>
		/// Returns a signed weight from -3 to 3 for an edge between two intervals in a cluster:
		/// positive for first→second, negative for second→first, 0 for none. Pairs whose
		/// margin-widened ranges do not meet get 0. In mixed-direction pairs, edges run out of a
		/// direction-0 interval with weight 3, then into a direction-3 one. A pair of directions 1
		/// and 2 is decided by which endpoints lie within the smaller margin of each other.
		/// </summary>
		private int CompareIntervals(Interval first, Interval second)
		{
			if (first.End + first.Margin < second.Start - second.Margin)
			{
				return 0;
			}

			if (first.Start - first.Margin > second.End + second.Margin)
			{
				return 0;
			}

			if (second.GetDirection() == first.GetDirection())
			{
				switch (second.GetDirection())
				{
					// Both ends open: when first contains second, the edge runs from second to
					// first with weight 2. When second strictly contains first, it runs from first
					// to second. Partial overlaps get no edge.
					case 0:
						if (first.Start <= second.Start)
						{
							if (first.End >= second.End)
							{
								return -2;
							}

							return 0;
						}

						if (first.End < second.End)
						{
							return 2;
						}

						return 0;
					// Only End open. Containment gives weight 1, with the direction set by which
					// ends are close. Example: first 0..50 contains second 5..20 with margins 10;
					// the starts differ by 5 (close) and the ends by 30 (not close), giving 1.
					// Staggered pairs give ±2, with the edge leaving the interval that starts and
					// ends first.
					case 1:
						if (first.Start <= second.Start && first.End >= second.End)
						{
							bool startClose = IsClose(first.Start, first.Margin, second.Start, second.Margin);
							bool endClose = IsClose(first.End, first.Margin, second.End, second.Margin);
							if (startClose && !endClose)
							{
								return 1;
							}

							if (endClose && !startClose)
							{
								return -1;
							}

							return 0;
						}

						if (second.Start <= first.Start && second.End >= first.End)
						{
							bool startClose = IsClose(first.Start, first.Margin, second.Start, second.Margin);
							bool endClose = IsClose(first.End, first.Margin, second.End, second.Margin);
							if (startClose && !endClose)
							{
								return -1;
							}

							if (endClose && !startClose)
							{
								return 1;
							}

							return 0;
						}

						if (first.Start <= second.Start && first.End <= second.End)
						{
							return 2;
						}

						if (second.Start <= first.Start && second.End <= first.End)
						{
							return -2;
						}

						break;
					// Only Start open: the same tests as direction 1, with every sign flipped.
					case 2:
						if (first.Start <= second.Start && first.End >= second.End)
						{
							bool startClose = IsClose(first.Start, first.Margin, second.Start, second.Margin);
							bool endClose = IsClose(first.End, first.Margin, second.End, second.Margin);
							if (startClose && !endClose)
							{
								return -1;
							}

							if (endClose && !startClose)
							{
								return 1;
							}

							return 0;
						}

						if (second.Start <= first.Start && second.End >= first.End)
						{
							bool startClose = IsClose(first.Start, first.Margin, second.Start, second.Margin);
							bool endClose = IsClose(first.End, first.Margin, second.End, second.Margin);
							if (startClose && !endClose)
							{
								return 1;
							}

							if (endClose && !startClose)
							{
								return -1;
							}

							return 0;
						}

						if (first.Start <= second.Start && first.End <= second.End)
						{
							return -2;
						}

						if (second.Start <= first.Start && second.End <= first.End)
						{
							return 2;
						}

						break;
					// No end open, mirroring case 0: containment gives an edge first→second, and
					// strict nesting gives second→first.
					case 3:
						if (first.Start <= second.Start)
						{
							if (first.End >= second.End)
							{
								return 2;
							}

							return 0;
						}

						if (first.End < second.End)
						{
							return -2;
						}

						return 0;
				}
			}
			else
			{
				if (second.GetDirection() == 0)
				{
					return -3;
				}

				if (first.GetDirection() == 0)
				{
					return 3;
				}

				if (second.GetDirection() == 3)
				{
					return 3;
				}

				if (first.GetDirection() == 3)
				{
					return -3;
				}

				// Only direction 1 against direction 2 remains. For first of direction 2: close
				// starts alone give 2 and close ends alone give -2. Both close give 1 when the
				// starts are nearer, -1 when the ends are, and 0 on a tie. The branch after it
				// handles first of direction 1 with the signs flipped.
				bool startClose = IsClose(first.Start, first.Margin, second.Start, second.Margin);
				bool endClose = IsClose(first.End, first.Margin, second.End, second.Margin);
				if (first.GetDirection() == 2)
				{
					if (startClose)
					{
						if (!endClose)
						{
							return 2;
						}

						double startDistance = Math.Abs(first.Start - second.Start);
						double endDistance = Math.Abs(first.End - second.End);
						if (startDistance == endDistance)
						{
							return 0;
						}

						if (startDistance > endDistance)
						{
							return -1;
						}

						return 1;
					}

					if (endClose)
					{
						return -2;
					}

					return 0;
				}

				if (startClose)
				{
					if (!endClose)
					{
						return -2;
					}

					double startDistance = Math.Abs(first.Start - second.Start);
					double endDistance = Math.Abs(first.End - second.End);
					if (startDistance == endDistance)
					{
						return 0;
					}

					if (startDistance > endDistance)
					{
						return 1;
					}

					return -1;
				}

				if (endClose)
				{
					return 2;
				}
			}

			return 0;
		}

		/// <summary>
		/// True when two coordinates are nearer than the smaller of their margins. 100 and 104 with
		/// margins 10 and 5 give 4 &lt; 5, so true; with 3 in place of 5 it is false.
		/// </summary>
		private bool IsClose(double first, double firstMargin, double second, double secondMargin)
		{
			return Math.Abs(first - second) < Math.Min(firstMargin, secondMargin);
		}

		/// <summary>
		/// Turns the boundary functions into step lists covering at least minStart..maxEnd, each
		/// step using spacing as its margin. Lower-boundary values are negated, with
		/// double.MaxValue replaced by maximumPosition first. Upper-boundary values are copied,
		/// with double.MinValue replaced by minimumPosition. Padding steps beyond a boundary's
		/// first or last segment take that replacement value.
		/// </summary>
		private void BuildProfiles()
		{
			lowerProfile = new ObjectLinkedList();
			if (lowerBoundary != null)
			{
				PiecewiseFunction.Segment first = lowerBoundary.FirstSegment();
				if (lowerBoundary.SegmentPosition(first) > minStart)
				{
					lowerProfile.AddFirst(new Segment(minStart, -maximumPosition, 0.0, spacing, false));
				}

				PiecewiseFunction.Segment segment = lowerBoundary.FirstSegment();
				while (segment != null)
				{
					double value = lowerBoundary.SegmentValue(segment);
					double position = lowerBoundary.SegmentPosition(segment);
					double profileValue = ((!(value == double.MaxValue)) ? (0.0 - value) : (0.0 - maximumPosition));
					lowerProfile.AddLast(new Segment(position, profileValue, 0.0, spacing, false));
					segment = lowerBoundary.NextSegment(segment);
				}

				PiecewiseFunction.Segment last = lowerBoundary.LastSegment();
				if (lowerBoundary.SegmentPosition(last) < maxEnd)
				{
					lowerProfile.AddLast(new Segment(maxEnd, -maximumPosition, 0.0, spacing, false));
				}
			}
			else
			{
				lowerProfile.AddFirst(new Segment(minStart, -maximumPosition, 0.0, spacing, false));
				lowerProfile.AddLast(new Segment(maxEnd, -maximumPosition, 0.0, spacing, false));
			}

			upperProfile = new ObjectLinkedList();
			if (upperBoundary != null)
			{
				PiecewiseFunction.Segment first = upperBoundary.FirstSegment();
				if (upperBoundary.SegmentPosition(first) > minStart)
				{
					upperProfile.AddFirst(new Segment(minStart, minimumPosition, 0.0, spacing, false));
				}

				PiecewiseFunction.Segment segment = upperBoundary.FirstSegment();
				while (segment != null)
				{
					double value = upperBoundary.SegmentValue(segment);
					double position = upperBoundary.SegmentPosition(segment);
					double profileValue = ((!(value == double.MinValue)) ? value : minimumPosition);
					upperProfile.AddLast(new Segment(position, profileValue, 0.0, spacing, false));
					segment = upperBoundary.NextSegment(segment);
				}

				PiecewiseFunction.Segment last = upperBoundary.LastSegment();
				// The upper profile's padding step at maxEnd is flagged open, while the lower
				// profile's padding steps are closed.
				if (!(upperBoundary.SegmentPosition(last) < maxEnd))
				{
					return;
				}

				upperProfile.AddLast(new Segment(maxEnd, minimumPosition, 0.0, spacing, true));
			}
			else
			{
				upperProfile.AddFirst(new Segment(minStart, minimumPosition, 0.0, spacing, true));
				upperProfile.AddLast(new Segment(maxEnd, minimumPosition, 0.0, spacing, true));
			}
		}

		/// <summary>
		/// Builds a copy of a profile in which each step whose IsOpen equals openSide is moved by
		/// its Extent plus the larger of its margin and the previous step's. A step down moves
		/// right and a step up moves left, so raised parts widen. The first step is added twice,
		/// once shifted left. A second pass merges steps that now meet or cross: the last kept step
		/// takes the later value with the larger extent and margin, and the later cell is removed.
		/// GetPrevious moves forward here and GetNext moves back.
		/// </summary>
		private static ObjectLinkedList ExpandProfile(ObjectLinkedList profile, bool openSide)
		{
			ObjectLinkedList expanded = new ObjectLinkedList();
			ChainLink cell = profile.FirstCell;
			Segment first = (Segment)cell.Info;
			Segment previous;
			expanded.Add(previous = new Segment(first.Position - ((openSide == first.IsOpen) ? (first.Extent + first.Margin) : 0.0), first.Value, first.Extent, first.Margin, first.IsOpen));
			while (cell != null)
			{
				Segment current = (Segment)cell.Info;
				int direction = ((current.Value < previous.Value) ? 1 : (-1));
				double shift = ((openSide == current.IsOpen) ? ((double)direction * (current.Extent + Math.Max(current.Margin, previous.Margin))) : 0.0);
				expanded.Add(previous = new Segment(current.Position + shift, current.Value, current.Extent, current.Margin, current.IsOpen));
				cell = cell.GetPrevious();
			}

			cell = expanded.FirstCell;
			previous = (Segment)cell.Info;
			cell = cell.GetPrevious();
			while (cell != null)
			{
				Segment current = (Segment)cell.Info;
				if (current.Position <= previous.Position)
				{
					cell.GetNext().Info = new Segment(previous.Position, current.Value, Math.Max(previous.Extent, current.Extent), Math.Max(previous.Margin, current.Margin), current.IsOpen);
					expanded.RemoveCell(cell);
				}
				else
				{
					previous = current;
				}

				cell = cell.GetPrevious();
			}

			return expanded;
		}

		/// <summary>
		/// Walks both widened profiles together by position. On each pair of current steps it
		/// measures the distance from the top of the upward stack to the bottom of the mirrored
		/// stack, undoing the lower profile's negation. It returns the negated largest shortfall
		/// against max(minimumGap, either margin). Example: upper top 30 and lower bottom 50 give
		/// distance 20; a required gap of 25 leaves a shortfall of 5, so the result is -5.
		/// </summary>
		private double ComputeProfileGap(double minimumGap)
		{
			ChainLink upperCell = ExpandProfile(upperProfile, true).FirstCell;
			ChainLink lowerCell = ExpandProfile(lowerProfile, false).FirstCell;
			double maxGap = double.MinValue;
			while (upperCell != null && lowerCell != null)
			{
				Segment upper = (Segment)upperCell.Info;
				Segment lower = (Segment)lowerCell.Info;
				double distance = 0.0 - (lower.Value + lower.Extent) - (upper.Value + upper.Extent);
				maxGap = Math.Max(maxGap, Math.Max(minimumGap, Math.Max(upper.Margin, lower.Margin)) - distance);
				// Advances whichever profile's next step starts first, the lower one on ties. Once
				// the other profile is exhausted, it keeps stepping the longer one alone.
				if (upperCell.GetPrevious() != null && lowerCell.GetPrevious() != null)
				{
					if (((Segment)upperCell.GetPrevious().Info).Position < ((Segment)lowerCell.GetPrevious().Info).Position)
					{
						upperCell = upperCell.GetPrevious();
					}
					else
					{
						lowerCell = lowerCell.GetPrevious();
					}
				}
				else if (lowerCell.GetPrevious() != null)
				{
					lowerCell = lowerCell.GetPrevious();
				}
				else
				{
					if (upperCell.GetPrevious() == null)
					{
						break;
					}

					upperCell = upperCell.GetPrevious();
				}
			}

			return 0.0 - maxGap;
		}

		/// <summary>
		/// Takes the larger of the stored overshoot and the shortfall from ComputeProfileGap, which
		/// is 5 in that method's example. ShiftAll by this amount lowers every lower-profile value
		/// by it, widening each measured distance by the same amount. A result of double.MinValue
		/// becomes 0.
		/// </summary>
		public virtual double GetRequiredExtent(double minimumGap)
		{
			double extent = Math.Max(requiredExtent, -ComputeProfileGap(minimumGap));
			if (extent == double.MinValue)
			{
				extent = 0.0;
			}

			return extent;
		}

		/// <summary>
		/// In each row, places only the leading run of direction-0 intervals upward on
		/// upperProfile, stopping at the first interval of another direction.
		/// </summary>
		public virtual void PlaceLowerIntervals()
		{
			IObjectIterator iterator = rows.GetIterator();
			while (iterator.HasNext)
			{
				Interval[] row = (Interval[])iterator.Next();
				for (int i = 0; i < row.Length && row[i].Direction == 0; i++)
				{
					Interval interval = row[i];
					PlaceInterval(upperProfile, interval);
				}
			}
		}

		/// <summary>
		/// Places the trailing run of direction-3 intervals of each row on lowerProfile. Because
		/// that profile stores negated heights, the limits are negated and swapped and the margins
		/// swapped before the call. The result is then negated back and the fields restored.
		/// MinPosition 10 and MaxPosition 40 become -40 and -10 during the call.
		/// </summary>
		public virtual void PlaceUpperIntervals()
		{
			IObjectIterator iterator = rows.GetIterator();
			while (iterator.HasNext)
			{
				Interval[] row = (Interval[])iterator.Next();
				for (int i = row.Length - 1; i >= 0 && row[i].Direction == 3; i--)
				{
					Interval interval = row[i];
					double minPosition = interval.MinPosition;
					double maxPosition = interval.MaxPosition;
					double leftMargin = interval.LeftMargin;
					double rightMargin = interval.RightMargin;
					interval.MaxPosition = -minPosition;
					interval.MinPosition = -maxPosition;
					interval.RightMargin = leftMargin;
					interval.LeftMargin = rightMargin;
					PlaceInterval(lowerProfile, interval);
					interval.Position = 0.0 - interval.Position;
					interval.MinPosition = minPosition;
					interval.MaxPosition = maxPosition;
					interval.RightMargin = rightMargin;
					interval.LeftMargin = leftMargin;
				}
			}
		}

		/// <summary>
		/// Places the rest of each row, split at FindSplitIndex. It skips the leading direction-0
		/// run up to the split and the trailing direction-3 run beyond it; PlaceLowerIntervals and
		/// PlaceUpperIntervals place those runs when they lie on the matching side of the split.
		/// The part beyond the split is mirrored onto lowerProfile, as in PlaceUpperIntervals.
		/// </summary>
		public virtual void PlaceAllIntervals()
		{
			IObjectIterator iterator = rows.GetIterator();
			while (iterator.HasNext)
			{
				Interval[] row = (Interval[])iterator.Next();
				int split = FindSplitIndex(row);
				int i = 0;
				while (i <= split && row[i].Direction == 0)
				{
					i++;
				}

				for (; i <= split; i++)
				{
					Interval interval = row[i];
					PlaceInterval(upperProfile, interval);
				}

				int j = row.Length - 1;
				while (j > split && row[j].Direction == 3)
				{
					j--;
				}

				for (; j > split; j--)
				{
					Interval interval = row[j];
					double minPosition = interval.MinPosition;
					double maxPosition = interval.MaxPosition;
					double leftMargin = interval.LeftMargin;
					double rightMargin = interval.RightMargin;
					interval.LeftMargin = rightMargin;
					interval.RightMargin = leftMargin;
					interval.MaxPosition = 0.0 - minPosition;
					interval.MinPosition = 0.0 - maxPosition;
					PlaceInterval(lowerProfile, interval);
					interval.Position = 0.0 - interval.Position;
					interval.LeftMargin = leftMargin;
					interval.RightMargin = rightMargin;
					interval.MinPosition = minPosition;
					interval.MaxPosition = maxPosition;
				}
			}
		}

		/// <summary>
		/// Returns the last index to place on upperProfile. With no direction-3 interval, or none
		/// of direction 0, it is the index just before the first direction-3 interval (the last
		/// index when there is none). Otherwise it lies halfway between the last direction-0 and
		/// the first direction-3 interval: 1 and 6 give 1 + 5/2 = 3 by integer division.
		/// </summary>
		private int FindSplitIndex(Interval[] row)
		{
			int lastBoth = -1;
			int firstNone = row.Length;
			for (int i = 0; i < row.Length; i++)
			{
				Interval interval = row[i];
				if (interval.Direction == 0)
				{
					lastBoth = i;
				}
				else if (interval.Direction == 3 && firstNone == row.Length)
				{
					firstNone = i;
				}
			}

			if (firstNone == row.Length)
			{
				return firstNone - 1;
			}

			if (lastBoth < 0)
			{
				return firstNone - 1;
			}

			return Math.Min(row.Length - 1, lastBoth + (firstNone - lastBoth) / 2);
		}

		/// <summary>
		/// Builds the rows and profiles, then for each row places indices 0..split upward and the
		/// rest mirrored, and fills positions left at ±double.MaxValue. It then folds the profile
		/// gap at zero minimum into requiredExtent. Order matters because each PlaceInterval raises
		/// the profile the next interval lands on.
		/// </summary>
		public virtual void Compact()
		{
			BuildConstraintGraph();
			IObjectIterator iterator = rows.GetIterator();
			while (iterator.HasNext)
			{
				Interval[] row = (Interval[])iterator.Next();
				int split = FindSplitIndex(row);
				for (int i = 0; i <= split; i++)
				{
					Interval interval = row[i];
					PlaceInterval(upperProfile, interval);
				}

				// Works back to front, so the last interval in Position order lands first on the
				// lower profile.
				for (int j = row.Length - 1; j > split; j--)
				{
					Interval interval = row[j];
					double minPosition = interval.MinPosition;
					double maxPosition = interval.MaxPosition;
					double leftMargin = interval.LeftMargin;
					double rightMargin = interval.RightMargin;
					interval.LeftMargin = rightMargin;
					interval.RightMargin = leftMargin;
					interval.MaxPosition = 0.0 - minPosition;
					interval.MinPosition = 0.0 - maxPosition;
					PlaceInterval(lowerProfile, interval);
					interval.Position = 0.0 - interval.Position;
					interval.LeftMargin = leftMargin;
					interval.RightMargin = rightMargin;
					interval.MinPosition = minPosition;
					interval.MaxPosition = maxPosition;
				}

				FillUnboundedPositions(row);
			}

			requiredExtent = Math.Max(requiredExtent, GetRequiredExtent(0.0));
		}

		/// <summary>
		/// An interval placed where a profile is still at double.MinValue comes out at
		/// ±double.MaxValue, because adding finite margins leaves double.MinValue unchanged. Those
		/// at double.MaxValue are stacked upward above the highest finite position in row order.
		/// Those at double.MinValue are stacked downward below the lowest, in reverse order. Each
		/// step uses the larger facing margin plus both half widths. NaN positions are ignored.
		/// </summary>
		private void FillUnboundedPositions(Interval[] row)
		{
			Interval lowest = null;
			Interval highest = null;
			bool hasUnbounded = false;
			for (int i = 0; i < row.Length; i++)
			{
				Interval interval = row[i];
				double position = interval.Position;
				if (double.IsNaN(position))
				{
					continue;
				}

				if (position < double.MaxValue && interval.Position > double.MinValue)
				{
					if (lowest == null)
					{
						lowest = interval;
					}
					else if (lowest.Position > interval.Position)
					{
						lowest = interval;
					}

					if (highest == null)
					{
						highest = interval;
					}
					else if (highest.Position < interval.Position)
					{
						highest = interval;
					}
				}
				else
				{
					hasUnbounded = true;
				}
			}

			if (!hasUnbounded)
			{
				return;
			}

			// With no finite interval, upward stacking starts from a zero-size interval at
			// upperBoundary.MaxValue, so upperBoundary must then be non-null.
			if (highest == null)
			{
				highest = new Interval(null, 0.0, 0.0, 0.0, 3, double.MinValue, double.MaxValue, 0.0, 0.0);
				highest.Position = upperBoundary.MaxValue;
			}

			for (int j = 0; j < row.Length; j++)
			{
				Interval interval = row[j];
				if (interval.Position == double.MaxValue)
				{
					// Example: highest at 40 with RightMargin 10 and HalfWidth 5, and an interval
					// with LeftMargin 8 and HalfWidth 3, give 40 + 10 + 5 + 3 = 58, unless
					// MinPosition is larger.
					interval.Position = Math.Max(interval.MinPosition, highest.Position + Math.Max(highest.RightMargin, interval.LeftMargin) + highest.HalfWidth + interval.HalfWidth);
					highest = interval;
				}
			}

			if (lowest == null)
			{
				lowest = new Interval(null, 0.0, 0.0, 0.0, 3, double.MinValue, double.MaxValue, 0.0, 0.0);
				lowest.Position = lowerBoundary.MinValue;
			}

			for (int i = row.Length - 1; i >= 0; i--)
			{
				Interval interval = row[i];
				if (interval.Position == double.MinValue)
				{
					interval.Position = Math.Min(interval.MaxPosition, lowest.Position - Math.Max(lowest.LeftMargin, interval.RightMargin) - (lowest.HalfWidth + interval.HalfWidth));
					lowest = interval;
				}
			}
		}

		public virtual double GetMaxPosition(double position)
		{
			return GetMaxPositionWithMargin(position, 0.0);
		}

		/// <summary>
		/// Value of the upper-profile step covering position, plus the larger of that step's margin
		/// and the given margin.
		/// </summary>
		public virtual double GetMaxPositionWithMargin(double position, double margin)
		{
			Segment segment = FindSegment(upperProfile, position);
			return segment.Value + Math.Max(segment.Margin, margin);
		}

		public virtual double GetMinPosition(double position)
		{
			return GetMinPositionWithMargin(position, 0.0);
		}

		/// <summary>
		/// The same lookup on the lower profile, negated back to a real coordinate.
		/// </summary>
		public virtual double GetMinPositionWithMargin(double position, double margin)
		{
			Segment segment = FindSegment(lowerProfile, position);
			return 0.0 - (segment.Value + Math.Max(segment.Margin, margin));
		}

		public virtual double GetMaxPositionInRange(double from, double to, double margin)
		{
			return MaxValueInRange(upperProfile, from, to, margin);
		}

		public virtual double GetMinPositionInRange(double from, double to, double margin)
		{
			return 0.0 - MaxValueInRange(lowerProfile, from, to, margin);
		}

		/// <summary>
		/// Finds the step in force at from, meaning the last one whose Position is at most from. It
		/// then takes the largest Value plus margin over that step and every later step starting
		/// before to, and returns NaN when no step starts after from. Example: steps at 0 (value
		/// 5), 10 (value 12) and 20 (value 3), range 4..15, margin 1, step margins 0, give max(6,
		/// 13) = 13.
		/// </summary>
		private double MaxValueInRange(ObjectLinkedList profile, double from, double to, double margin)
		{
			Segment segment = (Segment)profile.First;
			ChainLink cell = profile.FirstCell.GetPrevious();
			Segment current = null;
			for (; cell != null; cell = cell.GetPrevious())
			{
				current = (Segment)cell.Info;
				if (!(current.Position <= from))
				{
					break;
				}

				segment = current;
			}

			if (cell == null)
			{
				return double.NaN;
			}

			double result = segment.Value + Math.Max(segment.Margin, margin);
			for (; cell != null; cell = cell.GetPrevious())
			{
				Segment next = (Segment)cell.Info;
				if (!(next.Position < to))
				{
					break;
				}

				// Margin comes from the step being read.
				result = Math.Max(result, next.Value + Math.Max(next.Margin, margin));
			}

			return result;
		}

		/// <summary>
		/// Returns the step whose Position is at most position while the next step's is at least
		/// it; on an exact boundary the earlier step wins. It returns null when position lies
		/// outside the first and last step positions or the profile has only one step.
		/// </summary>
		private Segment FindSegment(ObjectLinkedList profile, double position)
		{
			Segment segment = (Segment)profile.First;
			for (ChainLink cell = profile.FirstCell.GetPrevious(); cell != null; cell = cell.GetPrevious())
			{
				Segment next = (Segment)cell.Info;
				if (segment.Position <= position && next.Position >= position)
				{
					return segment;
				}

				segment = next;
			}

			return null;
		}

		/// <summary>
		/// Moves the mirrored side of every row, the intervals after the split, by offset. The
		/// lower boundary function moves with it, and the lower profile's stored negated values
		/// drop by offset. NaN positions stay NaN. Needs rows and lowerProfile, so
		/// BuildConstraintGraph must have run.
		/// </summary>
		public virtual void ShiftAll(double offset)
		{
			if (offset == 0.0)
			{
				return;
			}

			if (lowerBoundary != null)
			{
				lowerBoundary.OffsetValues(offset);
			}

			IObjectIterator iterator = rows.GetIterator();
			while (iterator.HasNext)
			{
				Interval[] row = (Interval[])iterator.Next();
				int split = FindSplitIndex(row);
				for (int i = split + 1; i < row.Length; i++)
				{
					Interval interval = row[i];
					if (!double.IsNaN(interval.Position))
					{
						interval.Position += offset;
					}
				}
			}

			for (ChainLink cell = lowerProfile.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Segment segment = (Segment)cell.Info;
				segment.Value -= offset;
			}
		}

		/// <summary>
		/// Builds one combined interval per group, keyed by the group list. Its span runs from the
		/// smallest member Start to the largest End, and its open flags come from the members that
		/// set those extremes (the first one on ties). Half width and both margins are the members'
		/// maxima, and the position range is the intersection of theirs. Member keys join keys, but
		/// members stay out of intervals.
		/// </summary>
		private void CreateLinkedGroups()
		{
			for (int index = groups.Count - 1; index >= 0; index--)
			{
				double start = double.MaxValue;
				double end = double.MinValue;
				double minPosition = double.MinValue;
				double maxPosition = double.MaxValue;
				bool startOpen = true;
				bool endOpen = true;
				ObjectLinkedList group = (ObjectLinkedList)groups.GetElementAt(index);
				double leftMargin = 0.0;
				double rightMargin = 0.0;
				double halfWidth = 0.0;
				for (ChainLink cell = group.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Interval member = (Interval)cell.Info;
					minPosition = Math.Max(minPosition, member.MinPosition);
					maxPosition = Math.Min(maxPosition, member.MaxPosition);
					halfWidth = Math.Max(halfWidth, member.HalfWidth);
					rightMargin = Math.Max(rightMargin, member.RightMargin);
					leftMargin = Math.Max(leftMargin, member.LeftMargin);
					if (member.Start < start)
					{
						start = member.Start;
						sbyte direction = member.GetDirection();
						startOpen = direction == 2 || direction == 0;
					}

					if (member.End > end)
					{
						end = member.End;
						sbyte direction = member.GetDirection();
						endOpen = direction == 1 || direction == 0;
					}

					keys.Add(member.Key);
				}

				Interval combined = Interval.CreateWithMargins(group, halfWidth * 2.0, start, startOpen, end, endOpen, leftMargin, rightMargin);
				combined.MinPosition = minPosition;
				combined.MaxPosition = maxPosition;
				intervalsByKey.Put(group, combined);
				intervals.Add(combined);
			}
		}

		/// <summary>
		/// True once any PlaceInterval call has assigned a position above 0 since construction or
		/// the last Reset.
		/// </summary>
		public virtual bool HasPositiveCycle()
		{
			return maxAssignedPosition > 0.0;
		}

		/// <summary>
		/// Resolves member keys to their group's interval through FindInterval, which throws
		/// ArgumentException for unknown keys. An unplaced or culled interval reports baseOffset.
		/// </summary>
		public virtual double GetPosition(object key)
		{
			double position = FindInterval(key).Position;
			if (double.IsNaN(position))
			{
				return baseOffset;
			}

			return position;
		}

		public virtual double GetLowerBound(object key)
		{
			return FindInterval(key).Start;
		}

		public virtual double GetUpperBound(object key)
		{
			return FindInterval(key).End;
		}

		/// <summary>
		/// Takes a link object. groupsByLink returns its group list, which is also the key of the
		/// group's combined interval.
		/// </summary>
		public virtual double GetPositionByKey(object key)
		{
			return GetPosition(groupsByLink.Get(key));
		}

		/// <summary>
		/// Stacks one interval on a profile. It walks the steps near Start..End and lifts the
		/// interval above each step it must clear, by that step's Value + Extent + the larger
		/// margin. It then replaces the covered steps with one step at the interval's height, plus
		/// a step at End that restores the previous height. Steps outside the span count only where
		/// their IsOpen differs from the facing end; steps inside always count. It also updates
		/// requiredExtent and maxAssignedPosition.
		/// </summary>
		private void PlaceInterval(ObjectLinkedList profile, Interval interval)
		{
			if (cullShortIntervals)
			{
				// Short spans are skipped with Position NaN, and closed width counts only for
				// directions 0 and 3. A span of 0.3 with HalfWidth 0.25 gives 0.3 + 0.5 = 0.8 for
				// direction 0 and is placed; for direction 1 it stays 0.3 and is culled at the
				// default 0.5.
				double closedWidth = ((interval.Direction == 3 || interval.Direction == 0) ? (interval.HalfWidth * 2.0) : 0.0);
				if (Math.Abs(interval.End - interval.Start) + closedWidth < minimumIntervalSize)
				{
					interval.Position = double.NaN;
					return;
				}
			}

			sbyte b = interval.GetDirection();
			// Both probes use RightMargin; LeftMargin is what the interval keeps from the steps it
			// rests on.
			Segment startSegment = new Segment(interval.Start, 0.0, interval.HalfWidth, interval.RightMargin, b == 0 || b == 2);
			Segment endSegment = new Segment(interval.End, 0.0, interval.HalfWidth, interval.RightMargin, b == 1 || b == 0);
			ChainLink cell = profile.FirstCell;
			Segment current = (Segment)cell.Info;
			Segment last = current;
			// Starts from the first step's height and never below MinPosition - HalfWidth, because
			// HalfWidth is added back at the end to give the centre.
			double margin = Math.Max(interval.LeftMargin, current.Margin);
			double position = current.Value + current.Extent + margin;
			position = Math.Max(position, interval.MinPosition - interval.HalfWidth);
			// Skips steps whose reach ends before the interval's widened start; they do not raise
			// the position.
			while (interval.Start - interval.HalfWidth - margin > current.Position + current.Extent)
			{
				last = current;
				cell = cell.GetPrevious();
				current = (Segment)cell.Info;
				margin = Math.Max(interval.LeftMargin, current.Margin);
			}

			// Steps before Start but within reach lift the position only when their open flag
			// differs from the interval's start flag; the step before each such step is counted
			// too.
			while (cell != null && interval.Start > current.Position)
			{
				if (startSegment.IsOpen != current.IsOpen)
				{
					if (cell.GetNext() != null)
					{
						Segment neighbor = (Segment)cell.GetNext().Info;
						position = Math.Max(position, neighbor.Value + neighbor.Extent + Math.Max(interval.LeftMargin, neighbor.Margin));
					}

					position = Math.Max(position, current.Value + current.Extent + Math.Max(current.Margin, interval.LeftMargin));
				}

				last = current;
				cell = cell.GetPrevious();
				current = (Segment)cell.Info;
			}

			// The step in force at Start always counts. The new start step goes in just before the
			// first step at or after Start.
			position = Math.Max(position, last.Value + last.Extent + Math.Max(last.Margin, interval.LeftMargin));
			ChainLink inserted = profile.InsertAfter(startSegment, cell);
			// Steps from Start to End are covered: each lifts the position unconditionally and is
			// removed. last keeps the final covered step for the restoring step at End.
			while (cell != null && interval.End >= current.Position)
			{
				last = current;
				double coveredValue = current.Value;
				position = Math.Max(coveredValue + current.Extent + Math.Max(current.Margin, interval.LeftMargin), position);
				profile.RemoveCell(cell);
				cell = cell.GetPrevious();
				if (cell == null)
				{
					break;
				}

				current = (Segment)cell.Info;
			}

			margin = Math.Max(interval.LeftMargin, current.Margin);
			// Steps after End within the widened end lift the position only when their open flag
			// differs from the interval's end flag.
			while (cell != null && interval.End + interval.HalfWidth + margin > current.Position - current.Extent)
			{
				if (endSegment.IsOpen != current.IsOpen)
				{
					position = Math.Max(current.Value + current.Extent + margin, position);
				}

				cell = cell.GetPrevious();
				if (cell == null)
				{
					break;
				}

				current = (Segment)cell.Info;
				margin = Math.Max(interval.LeftMargin, current.Margin);
			}

			// Within proximityTolerance, a neighbouring step with the opposite open flag adds one
			// more step to the lift: on the start side the step beyond it counts, on the end side
			// the neighbour itself.
			if (inserted.GetNext() != null)
			{
				Segment neighbor = (Segment)inserted.GetNext().Info;
				if (neighbor.Position + proximityTolerance > interval.Start && neighbor.IsOpen != startSegment.IsOpen && inserted.GetNext().GetNext() != null)
				{
					neighbor = (Segment)inserted.GetNext().GetNext().Info;
					position = Math.Max(position, neighbor.Value + neighbor.Extent + Math.Max(neighbor.Margin, interval.LeftMargin));
				}
			}

			if (inserted.GetPrevious() != null)
			{
				Segment neighbor = (Segment)inserted.GetPrevious().Info;
				if (neighbor.Position - proximityTolerance < interval.End && neighbor.IsOpen != endSegment.IsOpen)
				{
					position = Math.Max(position, neighbor.Value + neighbor.Extent + Math.Max(neighbor.Margin, interval.LeftMargin));
				}
			}

			// Up to here position is the bottom edge; adding HalfWidth stores the centre. Bottom
			// 12 with HalfWidth 3 gives 15, and the new step's Extent of 3 puts its top at 18 for
			// the next interval.
			position += interval.HalfWidth;
			inserted.Info = new Segment(interval.Start, position, interval.HalfWidth, interval.RightMargin, (interval.Direction == 2 || interval.Direction == 0) ? true : false);
			profile.InsertBefore(new Segment(interval.End, last.Value, last.Extent, last.Margin, (interval.Direction == 0 || interval.Direction == 1) ? true : false), inserted);
			interval.Position = position;
			// Overshoot past MaxPosition grows requiredExtent: a position of 50 with MaxPosition
			// 45 makes it at least 5.
			if (position - interval.MaxPosition > requiredExtent)
			{
				requiredExtent = Math.Max(requiredExtent, position - interval.MaxPosition);
			}

			maxAssignedPosition = Math.Max(maxAssignedPosition, position);
		}

		/// <summary>
		/// Looks up a plain key first, then a member key through its group. The member path returns
		/// null until CreateLinkedGroups has run; unknown keys throw ArgumentException.
		/// </summary>
		private Interval FindInterval(object key)
		{
			Interval interval = (Interval)intervalsByKey.Get(key);
			if (interval == null)
			{
				object group = groupsByMember.Get(key);
				if (group != null)
				{
					return (Interval)intervalsByKey.Get(group);
				}

				throw new ArgumentException("No such key registered!");
			}

			return interval;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool CullShortIntervals()
		{
			return cullShortIntervals;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetCullShortIntervals(bool value)
		{
			cullShortIntervals = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double MinimumIntervalSize()
		{
			return minimumIntervalSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetMinimumIntervalSize(double value)
		{
			minimumIntervalSize = value;
		}
	}
}
