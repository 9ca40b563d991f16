/*
 * Spreads apart vertical edge segments that share nearly the same x and overlap in y, so parallel
 * orthogonal runs keep a preferred distance from each other and from nodes. Apply runs the core
 * layouter, then sweeps over vertical segments and node sides twice: once directly and once as the
 * core step of a PartitionOrientationStage for FlowLeftToRight. Both sweeps add pairwise order
 * votes to one shared sbyte matrix, and ComputeSegmentOrder turns those votes into per-edge ranks
 * for each segment direction. Two distribution sweeps follow in the same two settings: they group
 * close segments, bound them by nodes and already fixed segments, and let CompactionSolver pick
 * new x values, which are written back into the edge paths. The ranks must exist before any
 * distribution sweep, because SegmentOrderComparer reads them during solving.
 */
using System;
using System.Collections;
using Algorithms;
using App.Geometry;
using App.Maps;
using Collections;
using GraphAlgorithms;
using GraphLayout;

namespace OrthogonalRouting
{
	/// <summary>
	/// A layout stage whose properties configure the distribution. The fields graph, orientation,
	/// useGridOffsetX, upwardOrder and downwardOrder hold per-run state. Apply and the two pass
	/// stages set this state, and the sweep helpers read it, so the helpers only work inside an
	/// Apply call.
	/// </summary>
	internal class OrthogonalSegmentDistributor : LayoutStageBase
	{
		/// <summary>
		/// Base of every event sorted in a sweep: a kind code and a position along the sweep axis.
		/// The interior, east and west kinds drive the x sweeps over segments and node sides. The
		/// start and end kinds are used only by EndpointEvent for the y sweep inside a group.
		/// </summary>
		private abstract class SweepEvent : IComparable
		{
			internal const sbyte InteriorKind = 0;

			internal const sbyte EastSideKind = 1;

			internal const sbyte WestSideKind = 2;

			internal const sbyte StartKind = 3;

			internal const sbyte EndKind = 4;

			private sbyte kind;

			private double position;

			public virtual double GetPosition()
			{
				return position;
			}

			public virtual void SetPosition(double value)
			{
				position = value;
			}

			public virtual sbyte GetKind()
			{
				return kind;
			}

			public virtual void SetKind(sbyte value)
			{
				kind = value;
			}

			protected SweepEvent(sbyte kind, double position)
			{
				this.kind = kind;
				this.position = position;
			}

			/// <summary>
			/// Orders by position first. At equal positions the pairwise rules are: an east side
			/// sorts before an interior segment, an interior segment before a west side, and a west
			/// side before an east side. Any other pair of kinds counts as equal. Example: a
			/// segment at x = 50 compared with a node's east side at x = 50 gives 1, so the side
			/// comes first.
			/// </summary>
			public virtual int CompareTo(object o)
			{
				SweepEvent other = (SweepEvent)o;
				double difference = position - other.GetPosition();
				if (difference > 0.0)
				{
					return 1;
				}
				if (difference < 0.0)
				{
					return -1;
				}
				switch (GetKind())
				{
					case InteriorKind:
					{
						switch (other.GetKind())
						{
							case InteriorKind:
							{
								return 0;
							}
							case EastSideKind:
							{
								return 1;
							}
							case WestSideKind:
							{
								return -1;
							}
						}
						break;
					}
					case EastSideKind:
					{
						switch (other.GetKind())
						{
							case InteriorKind:
							{
								return -1;
							}
							case EastSideKind:
							{
								return 0;
							}
							case WestSideKind:
							{
								return 1;
							}
						}
						break;
					}
					case WestSideKind:
					{
						switch (other.GetKind())
						{
							case InteriorKind:
							{
								return 1;
							}
							case EastSideKind:
							{
								return -1;
							}
							case WestSideKind:
							{
								return 0;
							}
						}
						break;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Event for one vertical side of a node's layout rectangle. The side's segment runs from
		/// the rectangle's top y (FirstEndPoint) to its bottom y (SecondEndPoint), and the sweeps
		/// use those y values directly as the side's range.
		/// </summary>
		private class NodeSideEvent : SweepEvent
		{
			internal const sbyte RightSideInput = 0;

			internal const sbyte LeftSideInput = 1;

			private Vertex node;

			private LineSegment segment;

			public virtual Vertex GetNode()
			{
				return node;
			}

			public virtual LineSegment GetSegment()
			{
				return segment;
			}

			/// <summary>
			/// RightSideInput gives the east side at X + Width and LeftSideInput gives the west
			/// side at X, and the event position is that x. Any other side value leaves the kind at
			/// EastSideKind, the position at 0 and the segment null.
			/// </summary>
			internal NodeSideEvent(Vertex node, sbyte side)
				: base(EastSideKind, 0.0)
			{
				this.node = node;
				IRectangle bounds = ((LayoutGraph)(object)node.Graph).GetNodeLayout(node);
				Point2 topLeft = new Point2(bounds.X, bounds.Y);
				Point2 topRight = new Point2(bounds.X + bounds.Width, bounds.Y);
				Point2 bottomLeft = new Point2(bounds.X, bounds.Y + bounds.Height);
				Point2 bottomRight = new Point2(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				switch (side)
				{
					case RightSideInput:
					{
						SetKind(EastSideKind);
						segment = new LineSegment(topRight, bottomRight);
						SetPosition(segment.FirstEndPoint.X);
						break;
					}
					case LeftSideInput:
					{
						SetKind(WestSideKind);
						segment = new LineSegment(topLeft, bottomLeft);
						SetPosition(segment.FirstEndPoint.X);
						break;
					}
				}
			}

			public override string ToString()
			{
				string str = "Node: " + GetNode().Index;
				str = str + ", Side: " + ((GetKind() == EastSideKind) ? "EAST" : "WEST");
				return str;
			}
		}

		/// <summary>
		/// One end of a segment along the y axis. Sorting these events lets a single pass find runs
		/// of segments whose y ranges overlap.
		/// </summary>
		private class EndpointEvent : SweepEvent
		{
			private readonly SegmentInfo info;

			internal virtual SegmentInfo GetInfo()
			{
				return info;
			}

			internal EndpointEvent(sbyte kind, double position, SegmentInfo info)
				: base(kind, position)
			{
				this.info = info;
			}

			/// <summary>
			/// Uses the same position-first rule as the base class, but ties put an end before a
			/// start. Example: one segment ending at y = 40 and another starting at y = 40 do not
			/// count as overlapping, because the open count drops to zero before the second segment
			/// opens.
			/// </summary>
			public override int CompareTo(object o)
			{
				SweepEvent other = (SweepEvent)o;
				double difference = GetPosition() - other.GetPosition();
				if (difference > 0.0)
				{
					return 1;
				}
				if (difference < 0.0)
				{
					return -1;
				}
				switch (GetKind())
				{
					case StartKind:
					{
						switch (other.GetKind())
						{
							case StartKind:
							{
								return 0;
							}
							case EndKind:
							{
								return 1;
							}
						}
						break;
					}
					case EndKind:
					{
						switch (other.GetKind())
						{
							case StartKind:
							{
								return -1;
							}
							case EndKind:
							{
								return 0;
							}
						}
						break;
					}
				}
				return 0;
			}

			public override string ToString()
			{
				string str = "x = " + GetPosition();
				str = str + ", type = " + ((GetKind() == StartKind) ? "Start" : "End");
				return str;
			}
		}

		/// <summary>
		/// A vertical segment of one edge path, sorted as an interior event at the x of its first
		/// end point. segmentIndex is the index of its first point in the path list, so the segment
		/// spans points segmentIndex and segmentIndex + 1. sourceEnd and targetEnd mark the first
		/// and last segment of the path.
		/// </summary>
		private class SegmentInfo : SweepEvent
		{
			private LineSegment segment;

			internal Edge edge;

			private bool locked;

			private int segmentIndex;

			private readonly bool sourceEnd;

			private readonly bool targetEnd;

			public virtual LineSegment GetSegment()
			{
				return segment;
			}

			private bool HasPreviousSegment()
			{
				return GetSegmentIndex() > 0;
			}

			/// <summary>
			/// Looks at the bend into this segment. Returns true when the point before the
			/// segment's start has an x no greater than the start's x, meaning the path arrives
			/// from the west or runs straight. Example: for path points (0,0), (50,0), (50,80),
			/// segment 1 compares 0 &lt;= 50 and returns true. Without a previous segment the
			/// answer comes from PrefersWest, and a one-segment path yields true.
			/// </summary>
			public virtual bool PrefersEast()
			{
				ObjectLinkedList points = ((LayoutGraph)(object)GetEdge().Graph).GetPathList(edge);
				if (HasPreviousSegment())
				{
					ChainLink previousLink = points.GetCellAt(GetSegmentIndex() - 1);
					Point2 previous = (Point2)previousLink.Info;
					ChainLink currentLink = points.GetCellAt(GetSegmentIndex());
					Point2 current = (Point2)currentLink.Info;
					if (previous.X <= current.X)
					{
						return true;
					}
					return false;
				}
				if (HasNextSegment())
				{
					return PrefersWest();
				}
				return true;
			}

			/// <summary>
			/// A path with n points has n - 1 segments, so a segment has a successor only while its
			/// index is below n - 2.
			/// </summary>
			private bool HasNextSegment()
			{
				ObjectLinkedList points = ((LayoutGraph)(object)GetEdge().Graph).GetPathList(edge);
				return GetSegmentIndex() < points.Count - 2;
			}

			/// <summary>
			/// Looks at the bend out of this segment. Returns false when the point after the
			/// segment's end has an x at least the end's x (the path heads east or straight), and
			/// true when it heads west. A last segment falls back to PrefersEast. Neither fallback
			/// recurses again, because each one runs only when the other side exists.
			/// </summary>
			public virtual bool PrefersWest()
			{
				ObjectLinkedList points = ((LayoutGraph)(object)GetEdge().Graph).GetPathList(edge);
				if (HasNextSegment())
				{
					ChainLink nextLink = points.GetCellAt(GetSegmentIndex() + 1);
					Point2 next = (Point2)nextLink.Info;
					ChainLink afterNextLink = points.GetCellAt(GetSegmentIndex() + 2);
					Point2 afterNext = (Point2)afterNextLink.Info;
					if (next.X <= afterNext.X)
					{
						return false;
					}
					return true;
				}
				if (HasPreviousSegment())
				{
					return PrefersEast();
				}
				return true;
			}

			/// <summary>
			/// A segment with neighbours on both sides yields true only when its two preferences
			/// differ. Example: a path that arrives from the west and leaves to the east gives true
			/// and false, which differ, so the result is true. An end segment always yields true.
			/// DistributeSegments passes this result as the fixed flag of the segment's
			/// SpacingBound.
			/// </summary>
			public virtual bool CanMoveFreely()
			{
				if (HasPreviousSegment() && HasNextSegment())
				{
					if (HasPreviousSegment() && HasNextSegment() && PrefersEast() != PrefersWest())
					{
						return true;
					}
					return false;
				}
				return true;
			}

			public virtual Edge GetEdge()
			{
				return edge;
			}

			public virtual bool IsLocked()
			{
				return locked;
			}

			public virtual int GetSegmentIndex()
			{
				return segmentIndex;
			}

			public override string ToString()
			{
				string str = "Edge: " + edge.Source + " -> " + edge.Target + ", ";
				str = str + (IsLocked() ? "locked" : "unlocked");
				return str + " segment " + GetSegmentIndex() + ", " + segment.ToString();
			}

			public virtual bool IsSourceEnd()
			{
				return sourceEnd;
			}

			public virtual bool IsTargetEnd()
			{
				return targetEnd;
			}

			public SegmentInfo(sbyte kind, LineSegment segment, Edge edge, bool locked, int segmentIndex, bool sourceEnd, bool targetEnd)
				: base(kind, segment.FirstEndPoint.X)
			{
				this.segment = segment;
				this.edge = edge;
				this.locked = locked;
				this.segmentIndex = segmentIndex;
				this.sourceEnd = sourceEnd;
				this.targetEnd = targetEnd;
			}
		}

		/// <summary>
		/// One-dimensional spacing solver. Each item is an interval [lowerBound, upperBound] on one
		/// axis that needs a single position on the other axis. rightProfile is built from the
		/// lower boundary, and placing against it pushes items towards larger values. leftProfile
		/// stores the upper boundary negated, so the same Place routine pushes items towards
		/// smaller values. Call order: register items and boundaries, run SolveCompaction or
		/// SolveBothSides (both call Prepare), then read positions. Reset clears the items for
		/// another round.
		/// </summary>
		internal class CompactionSolver
		{
			/// <summary>
			/// A breakpoint of a profile. From lowerBound on, the profile's limit is position, and
			/// width and gap add clearance on top of it. isLeftSide carries the open flag of the
			/// interval end that created the cell, and Place compares it in its adjacency checks.
			/// </summary>
			private class ConstraintCell : ICloneable
			{
				internal readonly bool isLeftSide;

				internal readonly double lowerBound;

				internal double position;

				internal readonly double width;

				internal readonly double gap;

				/// <summary>
				/// A shallow copy is enough here, because every field is a double or a bool.
				/// </summary>
				public virtual object Clone()
				{
					return MemberwiseClone();
				}

				internal ConstraintCell(double lowerBound, double position)
					: this(lowerBound, position, 0.0, 0.0, true)
				{
				}

				internal ConstraintCell(double lowerBound, double position, double width, double gap)
					: this(lowerBound, position, width, gap, true)
				{
				}

				internal ConstraintCell(double lowerBound, double position, bool isLeftSide)
					: this(lowerBound, position, 0.0, 0.0, isLeftSide)
				{
				}

				internal ConstraintCell(double lowerBound, double position, double width, double gap, bool isLeftSide)
				{
					this.gap = gap;
					this.lowerBound = lowerBound;
					this.width = width;
					this.position = position;
					this.isLeftSide = isLeftSide;
				}
			}

			/// <summary>
			/// Sorts SpacingBounds into placement order. Bounds are ordered first by kind code:
			/// Both (0), SecondOnly (1), FirstOnly (2), Neither (3). Within one kind, identical
			/// intervals defer to the item comparer, or tie when it is null. Otherwise nesting and
			/// lowerBound decide.
			/// </summary>
			internal class CellComparer : IComparer
			{
				private IComparer itemComparer;

				public CellComparer(IComparer itemComparer)
				{
					this.itemComparer = itemComparer;
				}

				int IComparer.Compare(object x, object y)
				{
					SpacingBound first = (SpacingBound)x;
					SpacingBound second = (SpacingBound)y;
					sbyte firstKind = first.GetKind();
					sbyte secondKind = second.GetKind();
					if (firstKind != secondKind)
					{
						return firstKind - secondKind;
					}
					switch (firstKind)
					{
						// For Both, an interval nested inside another sorts before its container,
						// and other pairs go by the smaller lowerBound. Example: [10, 20] against
						// [0, 30] gives -1.
						case SpacingBound.Both:
						{
							if (first.lowerBound == second.lowerBound && first.upperBound == second.upperBound)
							{
								if (itemComparer == null)
								{
									return 0;
								}
								return itemComparer.Compare(first.GetItem(), second.GetItem());
							}
							if (first.lowerBound >= second.lowerBound && first.upperBound <= second.upperBound)
							{
								return -1;
							}
							if (second.lowerBound >= first.lowerBound && second.upperBound <= first.upperBound)
							{
								return 1;
							}
							if (first.lowerBound < second.lowerBound)
							{
								return -1;
							}
							if (second.lowerBound < first.lowerBound)
							{
								return 1;
							}
							return 0;
						}
						// For SecondOnly, a strictly nested interval sorts after its container.
						// With equal lower bounds, the larger upperBound sorts later; with equal
						// upper bounds, the larger lowerBound sorts later. All other pairs go by
						// lowerBound.
						case SpacingBound.SecondOnly:
						{
							if (first.lowerBound == second.lowerBound && first.upperBound == second.upperBound)
							{
								if (itemComparer == null)
								{
									return 0;
								}
								return itemComparer.Compare(first.GetItem(), second.GetItem());
							}
							if (first.lowerBound > second.lowerBound && first.upperBound < second.upperBound)
							{
								return 1;
							}
							if (second.lowerBound > first.lowerBound && second.upperBound < first.upperBound)
							{
								return -1;
							}
							if (second.lowerBound == first.lowerBound)
							{
								if (first.upperBound >= second.upperBound)
								{
									return 1;
								}
								return -1;
							}
							if (second.upperBound == first.upperBound)
							{
								if (first.lowerBound >= second.lowerBound)
								{
									return 1;
								}
								return -1;
							}
							if (first.lowerBound < second.lowerBound)
							{
								return -1;
							}
							if (second.lowerBound < first.lowerBound)
							{
								return 1;
							}
							return 0;
						}
						// FirstOnly returns the negation of every SecondOnly result except in the
						// identical-interval case.
						case SpacingBound.FirstOnly:
						{
							if (first.lowerBound == second.lowerBound && first.upperBound == second.upperBound)
							{
								if (itemComparer == null)
								{
									return 0;
								}
								return itemComparer.Compare(first.GetItem(), second.GetItem());
							}
							if (first.lowerBound > second.lowerBound && first.upperBound < second.upperBound)
							{
								return -1;
							}
							if (second.lowerBound > first.lowerBound && second.upperBound < first.upperBound)
							{
								return 1;
							}
							if (second.lowerBound == first.lowerBound)
							{
								if (first.upperBound >= second.upperBound)
								{
									return -1;
								}
								return 1;
							}
							if (second.upperBound == first.upperBound)
							{
								if (first.lowerBound >= second.lowerBound)
								{
									return -1;
								}
								return 1;
							}
							if (first.lowerBound < second.lowerBound)
							{
								return 1;
							}
							if (second.lowerBound < first.lowerBound)
							{
								return -1;
							}
							return 0;
						}
						// Neither follows the Both rules, except that identical intervals call the
						// item comparer with its arguments swapped, which reverses their order.
						case SpacingBound.Neither:
						{
							if (first.lowerBound == second.lowerBound && first.upperBound == second.upperBound)
							{
								if (itemComparer == null)
								{
									return 0;
								}
								return itemComparer.Compare(second.GetItem(), first.GetItem());
							}
							if (first.lowerBound >= second.lowerBound && first.upperBound <= second.upperBound)
							{
								return -1;
							}
							if (second.lowerBound >= first.lowerBound && second.upperBound <= first.upperBound)
							{
								return 1;
							}
							if (first.lowerBound < second.lowerBound)
							{
								return -1;
							}
							if (second.lowerBound < first.lowerBound)
							{
								return 1;
							}
							return 0;
						}
						default:
						{
							return 0;
						}
					}
				}
			}

			/// <summary>
			/// One item to place. It holds its interval, half its extent across the placement axis,
			/// its padding, optional offset limits, and the resulting placement, which is NaN until
			/// Place sets it. kind encodes which interval ends are open.
			/// </summary>
			internal class SpacingBound
			{
				internal const sbyte Both = 0;

				internal const sbyte FirstOnly = 2;

				internal const sbyte SecondOnly = 1;

				internal const sbyte Neither = 3;

				private readonly object item;

				internal readonly double lowerBound;

				internal readonly double upperBound;

				internal double placement;

				internal readonly double halfExtent;

				internal readonly double padding;

				private double leftOffset;

				private double rightOffset;

				internal readonly sbyte kind;

				private bool isFixed;

				/// <summary>
				/// Only Both and Neither bounds start unfixed; FirstOnly and SecondOnly bounds
				/// start fixed. AddFlaggedItem can override this through SetIsFixed.
				/// </summary>
				private SpacingBound(object item, double extent, double padding, double lowerBound, double upperBound, sbyte kind, double leftOffset, double rightOffset)
				{
					SetLeftOffset(leftOffset);
					SetRightOffset(rightOffset);
					halfExtent = extent * 0.5;
					this.padding = padding;
					this.item = item;
					SetPlacement(double.NaN);
					this.kind = kind;
					this.lowerBound = lowerBound;
					this.upperBound = upperBound;
					switch (kind)
					{
						case Both:
						case Neither:
						{
							SetFixedFlag(false);
							break;
						}
						default:
						{
							SetFixedFlag(true);
							break;
						}
					}
				}

				public virtual sbyte GetKind()
				{
					return kind;
				}

				/// <summary>
				/// The offsets default to double.MinValue and double.MaxValue. With these values
				/// the offset floor in Place and the right-offset check there have no effect.
				/// </summary>
				internal static SpacingBound Create(object item, double extent, double padding, double first, bool firstOpen, double second, bool secondOpen)
				{
					return CreateWithLimits(item, extent, padding, first, firstOpen, second, secondOpen, double.MinValue, double.MaxValue);
				}

				/// <summary>
				/// Normalises the interval so that lowerBound &lt;= upperBound, carrying each open
				/// flag with its end. The kind is then chosen as: both ends open gives Both, only
				/// the lower end open gives FirstOnly, only the upper end open gives SecondOnly,
				/// and no open end gives Neither. Example: first = 30 open and second = 10 closed
				/// become [10, 30] with kind SecondOnly.
				/// </summary>
				internal static SpacingBound CreateWithLimits(object item, double extent, double padding, double first, bool firstOpen, double second, bool secondOpen, double leftOffset, double rightOffset)
				{
					if (first > second)
					{
						return new SpacingBound(item, extent, padding, second, first, secondOpen ? (firstOpen ? Both : FirstOnly) : (firstOpen ? SecondOnly : Neither), leftOffset, rightOffset);
					}
					return new SpacingBound(item, extent, padding, first, second, firstOpen ? (secondOpen ? Both : FirstOnly) : (secondOpen ? SecondOnly : Neither), leftOffset, rightOffset);
				}

				public virtual void SetIsFixed(bool value)
				{
					SetFixedFlag(value);
				}

				public virtual bool IsFixed()
				{
					return isFixed;
				}

				public virtual void SetFixedFlag(bool value)
				{
					isFixed = value;
				}

				public virtual object GetItem()
				{
					return item;
				}

				public virtual double GetPlacement()
				{
					return placement;
				}

				public virtual void SetPlacement(double value)
				{
					placement = value;
				}

				public virtual double GetLeftOffset()
				{
					return leftOffset;
				}

				public virtual void SetLeftOffset(double value)
				{
					leftOffset = value;
				}

				public virtual double GetRightOffset()
				{
					return rightOffset;
				}

				public virtual void SetRightOffset(double value)
				{
					rightOffset = value;
				}
			}

			/// <summary>
			/// Bounds by key. Items from AddCell are keyed by their own key, and merged groups by
			/// their member list object.
			/// </summary>
			private zaldaNia.yFiles.Util.IMap boundsByKey;

			/// <summary>
			/// Neither bounds go into leftBounds and are placed against leftProfile; every other
			/// kind goes into rightBounds.
			/// </summary>
			private IObjectList leftBounds;

			private IObjectList rightBounds;

			/// <summary>
			/// Largest placement made so far. Reset sets it to -1, so HasSolution reports whether
			/// any placement above zero has happened since then.
			/// </summary>
			private double maxPlacement;

			/// <summary>
			/// Group member lists by group key. groups keeps the same lists in creation order, and
			/// groupByItem maps each member key to its list.
			/// </summary>
			private zaldaNia.yFiles.Util.IMap groupsByKey;

			private IObjectList groups;

			private zaldaNia.yFiles.Util.IMap groupByItem;

			private IObjectSet registeredKeys;

			private PiecewiseFunction upperBoundary;

			private PiecewiseFunction lowerBoundary;

			private double fallbackPosition;

			/// <summary>
			/// Largest overlap found between the two sides. Zero means that every item fit between
			/// the boundaries.
			/// </summary>
			private double totalCompaction;

			private double baseSpacing;

			private IComparer comparer;

			private double gridStep;

			private double gridOrigin;

			private IComparer cellComparer;

			private SpacingBound[] leftBoundArray;

			private SpacingBound[] rightBoundArray;

			private ObjectLinkedList leftProfile;

			private ObjectLinkedList rightProfile;

			private double minCoordinate;

			private double maxCoordinate;

			/// <summary>
			/// These two limits equal double.MinValue and double.MaxValue and stand for an
			/// unbounded side in the profiles.
			/// </summary>
			private double lowerLimit = -1.7976931348623157E+308;

			private double upperLimit = 1.7976931348623157E+308;

			private double defaultPadding = 10.0;

			/// <summary>
			/// While set, Place leaves any interval shorter than minSegmentWidth unplaced.
			/// </summary>
			private bool skipShortSegments = true;

			/// <summary>
			/// Distance along the interval axis within which Place treats a neighbouring breakpoint
			/// as touching an interval end.
			/// </summary>
			private double adjacencyTolerance = 1.0;

			private double minSegmentWidth = 0.5;

			public CompactionSolver()
			{
				groupsByKey = new HashMap();
				groups = new ObjectList();
				groupByItem = new HashMap();
				registeredKeys = new HashSet();
				boundsByKey = new HashMap(11);
				leftBounds = new ObjectList(62);
				rightBounds = new ObjectList(62);
			}

			public virtual double GetGridStep()
			{
				return gridStep;
			}

			public virtual void SetGridStep(double value)
			{
				gridStep = value;
			}

			public virtual double GetGridOrigin()
			{
				return gridOrigin;
			}

			public virtual void SetGridOrigin(double value)
			{
				gridOrigin = value;
			}

			public virtual IComparer GetComparer()
			{
				return comparer;
			}

			public virtual void SetComparer(IComparer value)
			{
				comparer = value;
			}

			internal virtual void SetLowerLimit(double value)
			{
				lowerLimit = value;
			}

			/// <summary>
			/// Clears the items, groups and totalCompaction but keeps settings such as the grid,
			/// the comparer and the boundaries. This lets DistributeSegments rebuild the same items
			/// with a new padding on each try.
			/// </summary>
			public virtual void Reset()
			{
				totalCompaction = 0.0;
				registeredKeys.Clear();
				groupByItem.Clear();
				groups.Clear();
				groupsByKey.Clear();
				boundsByKey.Clear();
				leftBounds.Clear();
				rightBounds.Clear();
				baseSpacing = 0.0;
				maxPlacement = -1.0;
			}

			public virtual double GetFallbackPosition()
			{
				return fallbackPosition;
			}

			public virtual void SetFallbackPosition(double value)
			{
				fallbackPosition = value;
			}

			public virtual double GetBaseSpacing()
			{
				return baseSpacing;
			}

			public virtual void SetBaseSpacing(double value)
			{
				baseSpacing = value;
			}

			public virtual PiecewiseFunction GetUpperBoundary()
			{
				return upperBoundary;
			}

			public virtual void SetUpperBoundary(PiecewiseFunction value)
			{
				upperBoundary = value;
			}

			public virtual PiecewiseFunction GetLowerBoundary()
			{
				return lowerBoundary;
			}

			public virtual void SetLowerBoundary(PiecewiseFunction value)
			{
				lowerBoundary = value;
			}

			/// <summary>
			/// Registers an item with zero extent and the default padding of 10.
			/// </summary>
			public virtual void AddItem(object key, double first, bool firstOpen, double second, bool secondOpen)
			{
				AddCell(key, 0.0, defaultPadding, first, firstOpen, second, secondOpen);
			}

			public virtual SpacingBound AddFlaggedItem(object key, double extent, double padding, double first, bool firstOpen, double second, bool secondOpen, bool isFixed)
			{
				SpacingBound bound = AddCell(key, extent, padding, first, firstOpen, second, secondOpen);
				bound.SetIsFixed(isFixed);
				return bound;
			}

			/// <summary>
			/// Swaps the ends so each open flag stays attached to its end before Create normalises
			/// the interval again. The bound is stored under its key and added to leftBounds or
			/// rightBounds by kind.
			/// </summary>
			public virtual SpacingBound AddCell(object key, double extent, double padding, double first, bool firstOpen, double second, bool secondOpen)
			{
				SpacingBound bound;
				if (first > second)
				{
					bound = SpacingBound.Create(key, extent, padding, second, secondOpen, first, firstOpen);
				}
				else
				{
					bound = SpacingBound.Create(key, extent, padding, first, firstOpen, second, secondOpen);
				}
				boundsByKey.Put(key, bound);
				if (bound.kind == SpacingBound.Neither)
				{
					leftBounds.Add(bound);
				}
				else
				{
					rightBounds.Add(bound);
				}
				registeredKeys.Add(key);
				return bound;
			}

			public virtual SpacingBound AddGroupedItem(object key, object groupKey, double first, bool firstOpen, double second, bool secondOpen)
			{
				return AddToGroup(key, groupKey, 0.0, defaultPadding, first, firstOpen, second, secondOpen);
			}

			/// <summary>
			/// Group members are not added to leftBounds or rightBounds. Prepare later merges each
			/// group into one bound, and positions of members are then read through that merged
			/// bound.
			/// </summary>
			public virtual SpacingBound AddToGroup(object key, object groupKey, double extent, double padding, double first, bool firstOpen, double second, bool secondOpen)
			{
				ObjectLinkedList group = (ObjectLinkedList)groupsByKey.Get(groupKey);
				if (group == null)
				{
					group = new ObjectLinkedList();
					groupsByKey.Put(groupKey, group);
					groups.Add(group);
				}
				SpacingBound bound = SpacingBound.Create(key, extent, padding, first, firstOpen, second, secondOpen);
				group.Add(bound);
				groupByItem.Put(key, group);
				return bound;
			}

			public virtual IObjectIterator GetRegisteredKeys()
			{
				return registeredKeys.GetIterator();
			}

			public virtual bool ContainsKey(object key)
			{
				return registeredKeys.Contains(key);
			}

			/// <summary>
			/// Returns true once the group registered under this group key has a merged bound,
			/// which Prepare creates.
			/// </summary>
			public virtual bool IsBlocked(object key)
			{
				object group = groupsByKey.Get(key);
				if (group != null)
				{
					return boundsByKey.ContainsKey(group);
				}
				return false;
			}

			/// <summary>
			/// Builds group bounds, copies both lists into arrays, records the overall coordinate
			/// range, sorts both arrays with CellComparer and builds fresh profiles. Both solve
			/// methods call it, so profiles from an earlier solve are replaced.
			/// </summary>
			public virtual void Prepare()
			{
				if (groupsByKey.Size() > 0)
				{
					BuildGroupBounds();
				}
				leftBoundArray = new SpacingBound[leftBounds.Count];
				rightBoundArray = new SpacingBound[rightBounds.Count];
				minCoordinate = double.MaxValue;
				maxCoordinate = double.MinValue;
				for (int i = leftBounds.Count - 1; i >= 0; i--)
				{
					SpacingBound bound = (SpacingBound)leftBounds.GetElementAt(i);
					maxCoordinate = Math.Max(maxCoordinate, bound.upperBound);
					minCoordinate = Math.Min(minCoordinate, bound.lowerBound);
					leftBoundArray[i] = bound;
				}
				for (int j = rightBounds.Count - 1; j >= 0; j--)
				{
					SpacingBound bound2 = (SpacingBound)rightBounds.GetElementAt(j);
					maxCoordinate = Math.Max(maxCoordinate, bound2.upperBound);
					minCoordinate = Math.Min(minCoordinate, bound2.lowerBound);
					rightBoundArray[j] = bound2;
				}
				cellComparer = new CellComparer(comparer);
				ArraySorter.Sort(leftBoundArray, cellComparer);
				ArraySorter.Sort(rightBoundArray, cellComparer);
				BuildProfiles();
			}

			/// <summary>
			/// Turns the boundaries into profiles with one cell per boundary segment. Sentinel
			/// cells are added at minCoordinate and maxCoordinate where a boundary starts after or
			/// ends before the item range. leftProfile stores negated upper-boundary values: a
			/// free-area value of 300 becomes -300, so larger placements there mean smaller real
			/// coordinates. With no boundary, a profile is just two unbounded sentinel cells.
			/// </summary>
			private void BuildProfiles()
			{
				leftProfile = new ObjectLinkedList();
				if (upperBoundary != null)
				{
					PiecewiseFunction.Segment firstSegment = upperBoundary.FirstSegment();
					if (upperBoundary.SegmentPosition(firstSegment) > minCoordinate)
					{
						leftProfile.AddFirst(new ConstraintCell(minCoordinate, -upperLimit, 0.0, baseSpacing, false));
					}
					PiecewiseFunction.Segment segment = upperBoundary.FirstSegment();
					while (segment != null)
					{
						double value = upperBoundary.SegmentValue(segment);
						double start = upperBoundary.SegmentPosition(segment);
						double limit;
						// double.MaxValue in the upper boundary means no limit on that side, so
						// the cell takes the unbounded constant, negated.
						if (value == double.MaxValue)
						{
							limit = -upperLimit;
						}
						else
						{
							limit = -value;
						}
						leftProfile.AddLast(new ConstraintCell(start, limit, 0.0, baseSpacing, false));
						segment = upperBoundary.NextSegment(segment);
					}
					PiecewiseFunction.Segment lastSegment = upperBoundary.LastSegment();
					if (upperBoundary.SegmentPosition(lastSegment) < maxCoordinate)
					{
						leftProfile.AddLast(new ConstraintCell(maxCoordinate, -upperLimit, 0.0, baseSpacing, false));
					}
				}
				else
				{
					leftProfile.AddFirst(new ConstraintCell(minCoordinate, -upperLimit, 0.0, baseSpacing, false));
					leftProfile.AddLast(new ConstraintCell(maxCoordinate, -upperLimit, 0.0, baseSpacing, false));
				}
				rightProfile = new ObjectLinkedList();
				if (lowerBoundary != null)
				{
					PiecewiseFunction.Segment firstSegment2 = lowerBoundary.FirstSegment();
					if (lowerBoundary.SegmentPosition(firstSegment2) > minCoordinate)
					{
						rightProfile.AddFirst(new ConstraintCell(minCoordinate, lowerLimit, 0.0, baseSpacing, false));
					}
					PiecewiseFunction.Segment segment2 = lowerBoundary.FirstSegment();
					while (segment2 != null)
					{
						double value2 = lowerBoundary.SegmentValue(segment2);
						double start2 = lowerBoundary.SegmentPosition(segment2);
						double limit2;
						// double.MinValue in the lower boundary means no limit on that side, so
						// the cell takes lowerLimit.
						if (value2 == double.MinValue)
						{
							limit2 = lowerLimit;
						}
						else
						{
							limit2 = value2;
						}
						rightProfile.AddLast(new ConstraintCell(start2, limit2, 0.0, baseSpacing, false));
						segment2 = lowerBoundary.NextSegment(segment2);
					}
					PiecewiseFunction.Segment lastSegment2 = lowerBoundary.LastSegment();
					if (lowerBoundary.SegmentPosition(lastSegment2) < maxCoordinate)
					{
						rightProfile.AddLast(new ConstraintCell(maxCoordinate, lowerLimit, 0.0, baseSpacing, true));
					}
				}
				else
				{
					rightProfile.AddFirst(new ConstraintCell(minCoordinate, lowerLimit, 0.0, baseSpacing, true));
					rightProfile.AddLast(new ConstraintCell(maxCoordinate, lowerLimit, 0.0, baseSpacing, true));
				}
			}

			/// <summary>
			/// Walks both profiles together by breakpoint, always stepping the profile whose next
			/// breakpoint is smaller. At each step it measures the room between the first profile's
			/// reach (position plus width) and the negated second profile's reach, minus the larger
			/// gap. It returns the smallest such slack, and a negative result is an overlap of that
			/// size. Example: right reach 100 and left cell position -130 (real 130) with gaps of
			/// 10 give a distance of 30 and a slack of 20.
			/// </summary>
			private double ComputeProfileDistance(ObjectLinkedList firstProfile, ObjectLinkedList secondProfile)
			{
				ChainLink firstLink = firstProfile.FirstCell;
				ChainLink secondLink = secondProfile.FirstCell;
				double maximum = double.MinValue;
				while (firstLink != null && secondLink != null)
				{
					ConstraintCell firstCell = (ConstraintCell)firstLink.Info;
					ConstraintCell secondCell = (ConstraintCell)secondLink.Info;
					double distance = -(secondCell.position + secondCell.width) - (firstCell.position + firstCell.width);
					maximum = Math.Max(maximum, Math.Max(firstCell.gap, secondCell.gap) - distance);
					if (firstLink.GetPrevious() != null && secondLink.GetPrevious() != null)
					{
						if (((ConstraintCell)firstLink.GetPrevious().Info).lowerBound < ((ConstraintCell)secondLink.GetPrevious().Info).lowerBound)
						{
							firstLink = firstLink.GetPrevious();
						}
						else
						{
							secondLink = secondLink.GetPrevious();
						}
					}
					else if (secondLink.GetPrevious() != null)
					{
						secondLink = secondLink.GetPrevious();
					}
					else
					{
						if (firstLink.GetPrevious() == null)
						{
							break;
						}
						firstLink = firstLink.GetPrevious();
					}
				}
				return -maximum;
			}

			/// <summary>
			/// Turns a negative slack into a positive overlap and keeps the result at least
			/// totalCompaction. A result equal to double.MinValue is reported as zero.
			/// </summary>
			public virtual double ComputeOverlap(ObjectLinkedList firstProfile, ObjectLinkedList secondProfile)
			{
				double overlap = Math.Max(totalCompaction, -ComputeProfileDistance(firstProfile, secondProfile));
				if (overlap == double.MinValue)
				{
					overlap = 0.0;
				}
				return overlap;
			}

			/// <summary>
			/// Places one class of bounds on its own. With both flags false it places every
			/// left-array bound against leftProfile. Otherwise it places only the right-array
			/// bounds whose kind matches the flags against rightProfile. Prepare must have run
			/// first.
			/// </summary>
			public virtual void ApplyPassSides(bool lowerOpen, bool upperOpen)
			{
				if (!lowerOpen && !upperOpen)
				{
					for (int i = 0; i < leftBoundArray.Length; i++)
					{
						SpacingBound bound = leftBoundArray[i];
						double leftOffset = bound.GetLeftOffset();
						double rightOffset = bound.GetRightOffset();
						// Mirrors the bound for the negated profile: the offsets swap and change
						// sign, Place runs, the placement is negated back, and the offsets are
						// restored. Example: offsets 20 and 80 become -80 and -20, and a mirrored
						// placement of -60 becomes 60.
						bound.SetRightOffset(-leftOffset);
						bound.SetLeftOffset(-rightOffset);
						Place(leftProfile, bound, 0.0, false);
						bound.SetPlacement(-bound.placement);
						bound.SetLeftOffset(leftOffset);
						bound.SetRightOffset(rightOffset);
					}
					return;
				}
				sbyte kind = lowerOpen ? (upperOpen ? SpacingBound.Both : SpacingBound.FirstOnly) : (upperOpen ? SpacingBound.SecondOnly : SpacingBound.Neither);
				for (int j = 0; j < rightBoundArray.Length; j++)
				{
					SpacingBound bound2 = rightBoundArray[j];
					if (bound2.kind == kind)
					{
						Place(rightProfile, rightBoundArray[j], 0.0, false);
					}
				}
			}

			/// <summary>
			/// Places every Neither bound leftwards and every other bound rightwards, then records
			/// how much the two filled profiles overlap.
			/// </summary>
			public virtual void SolveBothSides()
			{
				Prepare();
				for (int i = 0; i < leftBoundArray.Length; i++)
				{
					SpacingBound bound = leftBoundArray[i];
					double leftOffset = bound.GetLeftOffset();
					double rightOffset = bound.GetRightOffset();
					bound.SetRightOffset(-leftOffset);
					bound.SetLeftOffset(-rightOffset);
					Place(leftProfile, bound, 0.0, false);
					bound.SetPlacement(-bound.placement);
					bound.SetLeftOffset(leftOffset);
					bound.SetRightOffset(rightOffset);
				}
				for (int j = 0; j < rightBoundArray.Length; j++)
				{
					SpacingBound bound2 = rightBoundArray[j];
					Place(rightProfile, bound2, 0.0, false);
				}
				totalCompaction = Math.Max(totalCompaction, ComputeOverlap(rightProfile, leftProfile));
			}

			/// <summary>
			/// Two-stage solve. First, unfixed Neither bounds are placed leftwards and unfixed Both
			/// bounds rightwards into the real profiles. Then fixed bounds are placed twice on
			/// copies: rightwards on a copy of rightProfile to find their smallest position, then
			/// leftwards on a copy of leftProfile, and their final placement is the midpoint of the
			/// two. Overlap is measured after each stage. Unfixed FirstOnly and SecondOnly bounds
			/// are not placed here, so their placement stays NaN.
			/// </summary>
			public virtual void SolveCompaction()
			{
				Prepare();
				for (int i = 0; i < leftBoundArray.Length; i++)
				{
					SpacingBound bound = leftBoundArray[i];
					if (!bound.IsFixed())
					{
						double leftOffset = bound.GetLeftOffset();
						double rightOffset = bound.GetRightOffset();
						bound.SetRightOffset(-leftOffset);
						bound.SetLeftOffset(-rightOffset);
						Place(leftProfile, bound, 0.0, false);
						bound.SetPlacement(-bound.GetPlacement());
						bound.SetLeftOffset(leftOffset);
						bound.SetRightOffset(rightOffset);
					}
				}
				for (int j = 0; j < rightBoundArray.Length; j++)
				{
					SpacingBound bound2 = rightBoundArray[j];
					if (bound2.GetKind() == SpacingBound.Both && !bound2.IsFixed())
					{
						Place(rightProfile, bound2, 0.0, false);
					}
				}
				// The copies keep the trial placements of fixed bounds out of the real profiles,
				// which the overlap checks below still read.
				ObjectLinkedList leftCopy = CopyProfile(leftProfile);
				ObjectLinkedList rightCopy = CopyProfile(rightProfile);
				for (int k = 0; k < rightBoundArray.Length; k++)
				{
					SpacingBound bound3 = rightBoundArray[k];
					if (bound3.IsFixed())
					{
						Place(rightCopy, bound3, 0.0, false);
					}
				}
				// Fixed left-array bounds are also placed rightwards here, in reverse sort order,
				// because this stage looks for every fixed bound's smallest position whatever its
				// side.
				for (int l = leftBoundArray.Length - 1; l >= 0; l--)
				{
					SpacingBound bound4 = leftBoundArray[l];
					if (bound4.IsFixed())
					{
						Place(rightCopy, bound4, 0.0, false);
					}
				}
				// Overlap between everything placed rightwards and the unfixed items placed
				// leftwards.
				totalCompaction = Math.Max(totalCompaction, ComputeOverlap(rightCopy, leftProfile));
				for (int m = 0; m < leftBoundArray.Length; m++)
				{
					SpacingBound bound5 = leftBoundArray[m];
					if (bound5.IsFixed())
					{
						double leftOffset2 = bound5.GetLeftOffset();
						double rightOffset2 = bound5.GetRightOffset();
						bound5.SetRightOffset(-leftOffset2);
						bound5.SetLeftOffset(-rightOffset2);
						// previousPlacement is the smallest position found in the rightward stage.
						// Place uses it to keep the midpoint on the grid. Example: a rightward
						// position of 40 and a leftward position of 80 give a final placement of
						// 60.
						double previousPlacement = bound5.GetPlacement();
						Place(leftCopy, bound5, previousPlacement, true);
						bound5.SetPlacement(-bound5.GetPlacement());
						bound5.SetPlacement((bound5.placement + previousPlacement) * 0.5);
						bound5.SetLeftOffset(leftOffset2);
						bound5.SetRightOffset(rightOffset2);
					}
				}
				for (int n = rightBoundArray.Length - 1; n >= 0; n--)
				{
					SpacingBound bound6 = rightBoundArray[n];
					if (bound6.IsFixed())
					{
						double leftOffset3 = bound6.GetLeftOffset();
						double rightOffset3 = bound6.GetRightOffset();
						bound6.SetRightOffset(-leftOffset3);
						bound6.SetLeftOffset(-rightOffset3);
						double previousPlacement2 = bound6.GetPlacement();
						Place(leftCopy, bound6, previousPlacement2, true);
						bound6.SetPlacement(-bound6.GetPlacement());
						bound6.SetPlacement((bound6.GetPlacement() + previousPlacement2) * 0.5);
						bound6.SetLeftOffset(leftOffset3);
						bound6.SetRightOffset(rightOffset3);
					}
				}
				// Overlap between the unfixed items placed rightwards and everything placed
				// leftwards.
				totalCompaction = Math.Max(totalCompaction, ComputeOverlap(rightProfile, leftCopy));
			}

			/// <summary>
			/// Copies the list and replaces each cell with a clone. Position changes to a cell in
			/// one list, such as those ShiftBy makes, then do not show in the other list.
			/// </summary>
			private ObjectLinkedList CopyProfile(ObjectLinkedList profile)
			{
				ObjectLinkedList copy = new ObjectLinkedList((IObjectCollection)profile);
				ChainLink link = copy.FirstCell;
				while (link != null)
				{
					ConstraintCell cell = (ConstraintCell)link.Info;
					link.Info = cell.Clone();
					link = link.GetPrevious();
				}
				return copy;
			}

			public virtual double GetRightEdge(double coordinate)
			{
				return GetRightEdgeWithPadding(coordinate, 0.0);
			}

			/// <summary>
			/// Returns the limit of the right profile at a coordinate: the cell in effect there,
			/// plus the larger of its gap and the padding. A coordinate lying exactly on a
			/// breakpoint uses the cell that ends there.
			/// </summary>
			public virtual double GetRightEdgeWithPadding(double coordinate, double padding)
			{
				ConstraintCell cell = FindCellAt(rightProfile, coordinate);
				return cell.position + Math.Max(cell.gap, padding);
			}

			public virtual double GetLeftEdge(double coordinate)
			{
				return GetLeftEdgeWithPadding(coordinate, 0.0);
			}

			/// <summary>
			/// Mirror of the right-side lookup; the value is negated back into real coordinates.
			/// </summary>
			public virtual double GetLeftEdgeWithPadding(double coordinate, double padding)
			{
				ConstraintCell cell = FindCellAt(leftProfile, coordinate);
				return -(cell.position + Math.Max(cell.gap, padding));
			}

			public virtual double GetRightLimit(double start, double end, double padding)
			{
				return GetMaximumInRange(rightProfile, start, end, padding);
			}

			public virtual double GetLeftLimit(double start, double end, double padding)
			{
				return -GetMaximumInRange(leftProfile, start, end, padding);
			}

			/// <summary>
			/// Finds the cell in effect at start, then takes the largest position + max(gap,
			/// padding) over that cell and every later cell that begins before end. Returns NaN
			/// when no breakpoint lies beyond start.
			/// </summary>
			private double GetMaximumInRange(ObjectLinkedList profile, double start, double end, double padding)
			{
				ConstraintCell current = (ConstraintCell)profile.First;
				ConstraintCell firstBeyond = null;
				ChainLink link;
				for (link = profile.FirstCell.GetPrevious(); link != null; link = link.GetPrevious())
				{
					firstBeyond = (ConstraintCell)link.Info;
					if (!(firstBeyond.lowerBound <= start))
					{
						break;
					}
					current = firstBeyond;
				}
				if (link == null)
				{
					return double.NaN;
				}
				double maximum = current.position + Math.Max(current.gap, padding);
				for (; link != null; link = link.GetPrevious())
				{
					ConstraintCell cell = (ConstraintCell)link.Info;
					if (!(cell.lowerBound < end))
					{
						break;
					}
					maximum = Math.Max(maximum, cell.position + Math.Max(cell.gap, padding));
				}
				return maximum;
			}

			/// <summary>
			/// Returns the cell whose breakpoint is at or before the coordinate and whose
			/// successor's breakpoint is at or after it. Returns null when no such pair of cells
			/// exists.
			/// </summary>
			private ConstraintCell FindCellAt(ObjectLinkedList profile, double coordinate)
			{
				ConstraintCell result = (ConstraintCell)profile.First;
				for (ChainLink link = profile.FirstCell.GetPrevious(); link != null; link = link.GetPrevious())
				{
					ConstraintCell cell = (ConstraintCell)link.Info;
					if (result.lowerBound <= coordinate && !(cell.lowerBound < coordinate))
					{
						return result;
					}
					result = cell;
				}
				return null;
			}

			/// <summary>
			/// Moves everything tied to the upper side by offset: the upper boundary's values, the
			/// placements of placed Neither bounds, and the leftProfile positions. Those positions
			/// are subtracted because that profile is negated. An offset of zero returns at once.
			/// </summary>
			public virtual void ShiftBy(double offset)
			{
				if (offset == 0.0)
				{
					return;
				}
				if (upperBoundary != null)
				{
					upperBoundary.OffsetValues(offset);
				}
				for (int i = leftBounds.Count - 1; i >= 0; i--)
				{
					SpacingBound bound = (SpacingBound)leftBounds.GetElementAt(i);
					if (!double.IsNaN(bound.GetPlacement()))
					{
						bound.SetPlacement(bound.GetPlacement() + offset);
					}
				}
				ChainLink link = leftProfile.FirstCell;
				while (link != null)
				{
					ConstraintCell cell = (ConstraintCell)link.Info;
					cell.position -= offset;
					link = link.GetPrevious();
				}
			}

			public virtual double GetTotalCompaction()
			{
				return totalCompaction;
			}

			/// <summary>
			/// Merges each group into one bound that covers all its members. The interval runs from
			/// the smallest lower bound to the largest upper bound, and each end takes its open
			/// flag from the member that set it. Extent and padding take the members' maxima, and
			/// the offsets take the tightest limits. Example: a FirstOnly member [0, 10] and a
			/// Neither member [5, 20] give [0, 20] of kind FirstOnly. The merged bound is keyed by
			/// the group's list object.
			/// </summary>
			private void BuildGroupBounds()
			{
				for (int i = groups.Count - 1; i >= 0; i--)
				{
					double lower = double.MaxValue;
					double upper = double.MinValue;
					double leftOffset = double.MinValue;
					double rightOffset = double.MaxValue;
					bool lowerOpen = true;
					bool upperOpen = true;
					ObjectLinkedList group = (ObjectLinkedList)groups.GetElementAt(i);
					double padding = 0.0;
					double halfExtent = 0.0;
					for (ChainLink link = group.FirstCell; link != null; link = link.GetPrevious())
					{
						SpacingBound member = (SpacingBound)link.Info;
						leftOffset = Math.Max(leftOffset, member.GetLeftOffset());
						rightOffset = Math.Min(rightOffset, member.GetRightOffset());
						halfExtent = Math.Max(halfExtent, member.halfExtent);
						padding = Math.Max(padding, member.padding);
						if (member.lowerBound < lower)
						{
							lower = member.lowerBound;
							sbyte lowerKind = member.GetKind();
							lowerOpen = lowerKind == SpacingBound.FirstOnly || lowerKind == SpacingBound.Both;
						}
						if (member.upperBound > upper)
						{
							upper = member.upperBound;
							sbyte upperKind = member.GetKind();
							upperOpen = upperKind == SpacingBound.SecondOnly || upperKind == SpacingBound.Both;
						}
						registeredKeys.Add(member.GetItem());
					}
					SpacingBound bound = SpacingBound.Create(group, halfExtent * 2.0, padding, lower, lowerOpen, upper, upperOpen);
					bound.SetLeftOffset(leftOffset);
					bound.SetRightOffset(rightOffset);
					boundsByKey.Put(group, bound);
					if (bound.kind == SpacingBound.Neither)
					{
						leftBounds.Add(bound);
					}
					else
					{
						rightBounds.Add(bound);
					}
				}
			}

			public virtual bool HasSolution()
			{
				return maxPlacement > 0.0;
			}

			/// <summary>
			/// Resolves the key directly or through its group. An unplaced bound (NaN) yields
			/// fallbackPosition, which DistributeSegments sets to NaN.
			/// </summary>
			public virtual double GetCellPosition(object key)
			{
				double placement = FindBound(key).GetPlacement();
				if (double.IsNaN(placement))
				{
					return fallbackPosition;
				}
				return placement;
			}

			public virtual double GetCellStart(object key)
			{
				return FindBound(key).lowerBound;
			}

			public virtual double GetCellEnd(object key)
			{
				return FindBound(key).upperBound;
			}

			/// <summary>
			/// Expects a group key: it looks up the group's list and reads the position of the
			/// merged bound stored under that list.
			/// </summary>
			public virtual double GetItemPosition(object key)
			{
				return GetCellPosition(groupsByKey.Get(key));
			}

			/// <summary>
			/// Places one bound against a profile and updates the profile. The minimum placement is
			/// the largest clearance, position + width + max(gap, padding), over the cells the
			/// interval touches, widened by halfExtent. It is then raised to the left offset,
			/// snapped up to the grid, and shifted by halfExtent to the item's centre. Example: two
			/// cells at 40 and 60 with zero width and gap, padding 10 and no grid give 70. The
			/// covered cells are then replaced by the bound's own cells.
			/// </summary>
			private void Place(ObjectLinkedList profile, SpacingBound bound, double previousPlacement, bool centerOnGrid)
			{
				// An interval shorter than minSegmentWidth stays unplaced, so GetCellPosition
				// later reports the fallback position for it.
				if (skipShortSegments && Math.Abs(bound.upperBound - bound.lowerBound) < minSegmentWidth)
				{
					bound.SetPlacement(double.NaN);
					return;
				}
				sbyte kind = bound.GetKind();
				ConstraintCell startCell = new ConstraintCell(bound.lowerBound, 0.0, bound.halfExtent, bound.padding, kind == SpacingBound.Both || kind == SpacingBound.FirstOnly);
				ConstraintCell endCell = new ConstraintCell(bound.upperBound, 0.0, bound.halfExtent, bound.padding, kind == SpacingBound.SecondOnly || kind == SpacingBound.Both);
				ChainLink link = profile.FirstCell;
				ConstraintCell cell = (ConstraintCell)link.Info;
				double placement = cell.position + cell.width + Math.Max(cell.gap, bound.padding);
				ConstraintCell lastCovered = cell;
				// Skips cells lying before the interval start minus halfExtent. Here placement is
				// overwritten rather than maximised, so only the last skipped cell counts.
				while (bound.lowerBound - bound.halfExtent > cell.lowerBound + cell.width)
				{
					placement = cell.position + cell.width + Math.Max(cell.gap, bound.padding);
					lastCovered = cell;
					link = link.GetPrevious();
					cell = (ConstraintCell)link.Info;
				}
				placement = Math.Max(placement, bound.GetLeftOffset());
				// Cells that start inside the widened margin but before lowerBound still raise
				// placement.
				while (link != null)
				{
					if (bound.lowerBound <= cell.lowerBound)
					{
						break;
					}
					placement = Math.Max(placement, cell.position + cell.width + Math.Max(cell.gap, bound.padding));
					lastCovered = cell;
					link = link.GetPrevious();
					cell = (ConstraintCell)link.Info;
				}
				// The start cell is inserted after the last cell before the interval. Its content
				// is replaced once the placement is known.
				ChainLink inserted = profile.InsertAfter(startCell, link);
				// Cells starting within the interval are absorbed: each one raises placement and
				// is removed. The last of them is kept in lastCovered so the profile can resume
				// after upperBound.
				while (bound.upperBound >= cell.lowerBound)
				{
					lastCovered = cell;
					placement = Math.Max(cell.position + cell.width + Math.Max(cell.gap, bound.padding), placement);
					profile.RemoveCell(link);
					link = link.GetPrevious();
					if (link == null)
					{
						break;
					}
					cell = (ConstraintCell)link.Info;
				}
				// Cells just past upperBound, within halfExtent, still raise placement but stay in
				// the profile.
				while (link != null && bound.upperBound + bound.halfExtent > cell.lowerBound - cell.width)
				{
					placement = Math.Max(cell.position + cell.width + Math.Max(cell.gap, bound.padding), placement);
					link = link.GetPrevious();
					if (link != null)
					{
						cell = (ConstraintCell)link.Info;
					}
				}
				// A neighbour whose breakpoint lies within adjacencyTolerance of the interval
				// start, and whose open flag differs from the start's, makes the cell beyond it
				// count toward placement too.
				if (inserted.GetNext() != null)
				{
					ConstraintCell neighbour = (ConstraintCell)inserted.GetNext().Info;
					if (neighbour.lowerBound + adjacencyTolerance > bound.lowerBound && neighbour.isLeftSide != startCell.isLeftSide && inserted.GetNext().GetNext() != null)
					{
						neighbour = (ConstraintCell)inserted.GetNext().GetNext().Info;
						placement = Math.Max(placement, neighbour.position + neighbour.width + Math.Max(neighbour.gap, bound.padding));
					}
				}
				// The same check at the upper end. Here the neighbouring cell itself counts toward
				// placement.
				if (inserted.GetPrevious() != null)
				{
					ConstraintCell neighbour2 = (ConstraintCell)inserted.GetPrevious().Info;
					if (neighbour2.lowerBound - adjacencyTolerance < bound.upperBound && neighbour2.isLeftSide != endCell.isLeftSide)
					{
						placement = Math.Max(placement, neighbour2.position + neighbour2.width + Math.Max(neighbour2.gap, bound.padding));
					}
				}
				// Snaps up to the next grid line. Example: origin 5, step 10 and placement 23 give
				// ceil(1.8) = 2, so 25. With centerOnGrid, one more step is added when the
				// midpoint with previousPlacement falls off the grid; Math.Abs handles the sign of
				// the C# remainder.
				if (gridStep > 0.0)
				{
					placement = Math.Ceiling((placement - gridOrigin) / gridStep) * gridStep + gridOrigin;
					if (centerOnGrid && Math.Abs(((placement + previousPlacement) * 0.5 - gridOrigin) % gridStep) > 0.0)
					{
						placement += gridStep;
					}
				}
				// placement becomes the item's centre, and the new cell spans the item's full
				// extent.
				placement += bound.halfExtent;
				inserted.Info = new ConstraintCell(bound.lowerBound, placement, bound.halfExtent * 2.0, bound.padding, bound.kind == SpacingBound.FirstOnly || bound.kind == SpacingBound.Both);
				// The cell at upperBound takes lastCovered's values, so beyond the interval the
				// profile returns to what the bound covered.
				profile.InsertBefore(new ConstraintCell(bound.upperBound, lastCovered.position, lastCovered.width, lastCovered.gap, bound.kind == SpacingBound.Both || bound.kind == SpacingBound.SecondOnly), inserted);
				bound.SetPlacement(placement);
				// Records how far the placement exceeds the right offset. This only has an effect
				// when a finite right offset is set.
				if (placement - bound.GetRightOffset() > totalCompaction)
				{
					totalCompaction = Math.Max(totalCompaction, placement - bound.GetRightOffset());
				}
				maxPlacement = Math.Max(maxPlacement, placement);
			}

			/// <summary>
			/// Looks the key up directly, then through its group, and throws ArgumentException for
			/// a key that is found in neither place.
			/// </summary>
			private SpacingBound FindBound(object key)
			{
				SpacingBound bound = (SpacingBound)boundsByKey.Get(key);
				if (bound == null)
				{
					object group = groupByItem.Get(key);
					if (group != null)
					{
						return (SpacingBound)boundsByKey.Get(group);
					}
					throw new ArgumentException("No such key registered!");
				}
				return bound;
			}

			/// <summary>
			/// These accessors read and write skipShortSegments, the flag that makes Place skip
			/// short intervals. They do not touch gridStep.
			/// </summary>
			public virtual bool GetGridEnabled()
			{
				return skipShortSegments;
			}

			public virtual void SetGridEnabled(bool value)
			{
				skipShortSegments = value;
			}

			public virtual double GetMinSegmentWidth()
			{
				return minSegmentWidth;
			}

			public virtual void SetMinSegmentWidth(double value)
			{
				minSegmentWidth = value;
			}
		}

		/// <summary>
		/// Orders segments by the rank ComputeSegmentOrder gave their edge for the segment's
		/// direction, and lower ranks sort first. A segment whose first y is greater than or equal
		/// to its second y uses upwardOrder, any other uses downwardOrder. The arrays are null
		/// until ComputeSegmentOrder runs.
		/// </summary>
		private sealed class SegmentOrderComparer : IComparer
		{
			private readonly OrthogonalSegmentDistributor owner;

			public SegmentOrderComparer(OrthogonalSegmentDistributor owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				SegmentInfo first = (SegmentInfo)x;
				LineSegment firstSegment = first.GetSegment();
				bool firstUpward = firstSegment.FirstEndPoint.Y >= firstSegment.SecondEndPoint.Y;
				SegmentInfo second = (SegmentInfo)y;
				LineSegment secondSegment = second.GetSegment();
				bool secondUpward = secondSegment.FirstEndPoint.Y >= secondSegment.SecondEndPoint.Y;
				int firstRank = firstUpward ? owner.upwardOrder[first.edge.Index] : owner.downwardOrder[first.edge.Index];
				int secondRank = secondUpward ? owner.upwardOrder[second.edge.Index] : owner.downwardOrder[second.edge.Index];
				return firstRank - secondRank;
			}
		}

		/// <summary>
		/// Core step run under the PartitionOrientationStage during the first collection. It sets
		/// orientation so port candidate offsets are read for FlowLeftToRight, then adds votes to
		/// the shared matrix.
		/// </summary>
		private sealed class FirstPassStage : ILayoutStep
		{
			private readonly sbyte[] constraints;

			private readonly OrthogonalSegmentDistributor owner;

			public FirstPassStage(OrthogonalSegmentDistributor owner, sbyte[] constraints)
			{
				this.owner = owner;
				this.constraints = constraints;
			}

			public bool TryApply(LayoutGraph layoutGraph)
			{
				return true;
			}

			public void Apply(LayoutGraph layoutGraph)
			{
				owner.orientation = App.Maps.Direction.FlowLeftToRight;
				owner.CollectOrder(layoutGraph, constraints);
			}
		}

		/// <summary>
		/// Core step run under the second PartitionOrientationStage; it distributes segments with
		/// orientation set to FlowLeftToRight.
		/// </summary>
		private sealed class SecondPassStage : ILayoutStep
		{
			private readonly OrthogonalSegmentDistributor owner;

			public SecondPassStage(OrthogonalSegmentDistributor owner)
			{
				this.owner = owner;
			}

			public bool TryApply(LayoutGraph layoutGraph)
			{
				return true;
			}

			public void Apply(LayoutGraph layoutGraph)
			{
				owner.orientation = App.Maps.Direction.FlowLeftToRight;
				owner.Distribute(layoutGraph);
			}
		}

		/// <summary>
		/// Fallback used when no affected-edges provider is registered, so that every edge counts
		/// as affected.
		/// </summary>
		private sealed class EdgeTypeFilter : DataProviderBase2
		{
			public override bool GetBoolValue(object item)
			{
				if (item is Edge)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Tolerance for three checks: treating a segment as vertical, matching a path end to a
		/// fixed port, and the compaction left over in DistributeSegments.
		/// </summary>
		private const double Epsilon = 0.001;

		public static readonly object DefaultAffectedEdgesKey;

		/// <summary>
		/// Graph of the current Apply call. ComputeSegmentOrder reads its edge count, and
		/// DistributeSegments writes paths through it.
		/// </summary>
		private LayoutGraph graph;

		private bool lockFirstAndLastSegment;

		private IComparer segmentComparer;

		/// <summary>
		/// Rank per edge index for segments of each direction, filled by ComputeSegmentOrder and
		/// read by SegmentOrderComparer.
		/// </summary>
		private int[] upwardOrder;

		private int[] downwardOrder;

		private object affectedEdgesKey;

		private bool gridEnabled;

		private double preferredDistance = 10.0;

		private double gridWidth = 10.0;

		private double gridOffsetX;

		private double gridOffsetY;

		/// <summary>
		/// Chooses the grid origin: gridOffsetX in the direct pass and gridOffsetY in the pass
		/// under the orientation stage.
		/// </summary>
		private bool useGridOffsetX;

		private bool gridWidthAdjustable;

		private bool preferredDistanceAdjustable;

		/// <summary>
		/// Direction passed to PortCandidate offsets when checking whether a path end sits on a
		/// fixed port.
		/// </summary>
		private App.Maps.Direction orientation;

		public OrthogonalSegmentDistributor()
		{
			affectedEdgesKey = DefaultAffectedEdgesKey;
			gridWidthAdjustable = true;
			preferredDistanceAdjustable = true;
			segmentComparer = new SegmentOrderComparer(this);
		}

		public virtual object AffectedEdgesDpKey
		{
			get
			{
				return affectedEdgesKey;
			}
			set
			{
				affectedEdgesKey = value;
			}
		}

		public virtual bool PreferredDistanceAdjustable
		{
			get
			{
				return preferredDistanceAdjustable;
			}
			set
			{
				preferredDistanceAdjustable = value;
			}
		}

		public virtual bool GridWidthAdjustable
		{
			get
			{
				return gridWidthAdjustable;
			}
			set
			{
				gridWidthAdjustable = value;
			}
		}

		public virtual bool GridEnabled
		{
			get
			{
				return gridEnabled;
			}
			set
			{
				gridEnabled = value;
			}
		}

		public virtual double GridWidth
		{
			get
			{
				return gridWidth;
			}
			set
			{
				gridWidth = value;
			}
		}

		public virtual void SetGridOffset(double offsetX, double offsetY)
		{
			gridOffsetX = offsetX;
			gridOffsetY = offsetY;
		}

		public virtual double GridOffsetX
		{
			get
			{
				return gridOffsetX;
			}
		}

		public virtual double GridOffsetY
		{
			get
			{
				return gridOffsetY;
			}
		}

		public virtual bool LockFirstAndLastSegment
		{
			get
			{
				return lockFirstAndLastSegment;
			}
			set
			{
				lockFirstAndLastSegment = value;
			}
		}

		public virtual double PreferredDistance
		{
			get
			{
				return preferredDistance;
			}
			set
			{
				preferredDistance = value;
			}
		}

		/// <summary>
		/// Reports whatever the core layouter reports; with no core layouter the stage can always
		/// run.
		/// </summary>
		public override bool TryApply(LayoutGraph layoutGraph)
		{
			ILayoutStep coreLayouter = CoreLayouter;
			if (coreLayouter != null)
			{
				return coreLayouter.TryApply(layoutGraph);
			}
			return true;
		}

		/// <summary>
		/// The vote matrix has one entry per unordered pair of order nodes. Each edge gives two
		/// nodes, one per segment direction, so E edges give 2E(2E-1)/2 entries. Example: 3 edges
		/// give 6 nodes and 15 entries. A graph without edges skips every pass.
		/// </summary>
		public override void Apply(LayoutGraph layoutGraph)
		{
			graph = layoutGraph;
			LayoutCore(layoutGraph);
			if (layoutGraph.EdgeCount != 0)
			{
				int endCount = layoutGraph.EdgeTally * 2;
				sbyte[] constraints = new sbyte[endCount * (endCount - 1) / 2];
				orientation = App.Maps.Direction.TopToBottom;
				CollectOrder(layoutGraph, constraints);
				PartitionOrientationStage firstStage = new PartitionOrientationStage(App.Maps.Direction.FlowLeftToRight);
				firstStage.CoreLayouter = new FirstPassStage(this, constraints);
				firstStage.Apply(layoutGraph);
				// Both collection passes must finish before the ranks are computed, since each
				// pass adds votes to the same matrix.
				ComputeSegmentOrder(constraints);
				useGridOffsetX = true;
				orientation = App.Maps.Direction.TopToBottom;
				Distribute(layoutGraph);
				PartitionOrientationStage secondStage = new PartitionOrientationStage(App.Maps.Direction.FlowLeftToRight);
				useGridOffsetX = false;
				secondStage.CoreLayouter = new SecondPassStage(this);
				secondStage.Apply(layoutGraph);
			}
		}

		/// <summary>
		/// Builds segment events and node-side events, sorts them along x, and sweeps them to add
		/// order votes.
		/// </summary>
		private void CollectOrder(LayoutGraph layoutGraph, sbyte[] constraints)
		{
			IObjectList events = CreateSegmentEvents(layoutGraph);
			events.AddAll(CreateNodeEvents(layoutGraph));
			CollectionUtils.SortList(events);
			CollectOrderSweep(events, constraints);
		}

		/// <summary>
		/// Builds segment events and node-side events, sorts them along x, and sweeps them to move
		/// segments.
		/// </summary>
		private void Distribute(LayoutGraph layoutGraph)
		{
			IObjectList events = CreateSegmentEvents(layoutGraph);
			events.AddAll(CreateNodeEvents(layoutGraph));
			CollectionUtils.SortList(events);
			DistributeSweep(events);
		}

		/// <summary>
		/// Sweeps the events in x order. A segment joins the current group while it lies within 5
		/// of the group's first x. A farther segment, or any node side, first flushes the group to
		/// DistributeGroup. Example: for segments at x = 100, 103 and 106, 103 joins and 106 starts
		/// a new group. blockedArea holds, per y, the x of the latest node side or fixed segment
		/// and limits later groups on the left.
		/// </summary>
		private void DistributeSweep(IObjectList sortedEvents)
		{
			IObjectList group = new ObjectList();
			double groupPosition = double.MinValue;
			PiecewiseFunction blockedArea = new PiecewiseFunction(double.MinValue);
			for (int i = 0; i < sortedEvents.Count; i++)
			{
				SweepEvent sweepEvent = (SweepEvent)sortedEvents.GetElementAt(i);
				sbyte kind = sweepEvent.GetKind();
				if (kind == SweepEvent.InteriorKind)
				{
					if (Math.Abs(sweepEvent.GetPosition() - groupPosition) < 5.0)
					{
						group.Add(sweepEvent);
					}
					else
					{
						if (group.Count > 0)
						{
							DistributeGroup(group, blockedArea, i, sortedEvents);
						}
						group.Add(sweepEvent);
						groupPosition = sweepEvent.GetPosition();
					}
				}
				else if (kind == SweepEvent.WestSideKind)
				{
					if (group.Count > 0)
					{
						DistributeGroup(group, blockedArea, i, sortedEvents);
					}
					NodeSideEvent westSide = (NodeSideEvent)sweepEvent;
					// A west side blocks its node's y range widened by 2 at each end. An east side
					// uses the exact range and assigns the node's right x over it.
					blockedArea.AssignRange(westSide.GetSegment().FirstEndPoint.Y - 2.0, westSide.GetSegment().SecondEndPoint.Y + 2.0, sweepEvent.GetPosition());
				}
				else if (kind == SweepEvent.EastSideKind)
				{
					if (group.Count > 0)
					{
						DistributeGroup(group, blockedArea, i, sortedEvents);
					}
					NodeSideEvent eastSide = (NodeSideEvent)sweepEvent;
					blockedArea.AssignRange(eastSide.GetSegment().FirstEndPoint.Y, eastSide.GetSegment().SecondEndPoint.Y, sweepEvent.GetPosition());
				}
			}
			// The final flush passes eventIndex = Count, so ComputeFreeArea finds no events to its
			// right.
			DistributeGroup(group, blockedArea, sortedEvents.Count, sortedEvents);
		}

		/// <summary>
		/// Uses the same grouping as DistributeSweep, but node sides set no limits, and only groups
		/// of two or more reach CollectGroupOrder.
		/// </summary>
		private void CollectOrderSweep(IObjectList sortedEvents, sbyte[] constraints)
		{
			IObjectList group = new ObjectList();
			double groupPosition = double.MinValue;
			for (int i = 0; i < sortedEvents.Count; i++)
			{
				SweepEvent sweepEvent = (SweepEvent)sortedEvents.GetElementAt(i);
				sbyte kind = sweepEvent.GetKind();
				if (kind == SweepEvent.InteriorKind)
				{
					if (Math.Abs(sweepEvent.GetPosition() - groupPosition) < 5.0)
					{
						group.Add(sweepEvent);
					}
					else
					{
						if (group.Count > 1)
						{
							CollectGroupOrder(group, constraints);
						}
						group.Clear();
						group.Add(sweepEvent);
						groupPosition = sweepEvent.GetPosition();
					}
				}
				else if (kind == SweepEvent.WestSideKind)
				{
					if (group.Count > 1)
					{
						CollectGroupOrder(group, constraints);
					}
					group.Clear();
				}
				else if (kind == SweepEvent.EastSideKind)
				{
					if (group.Count > 1)
					{
						CollectGroupOrder(group, constraints);
					}
					group.Clear();
				}
			}
			if (group.Count > 1)
			{
				CollectGroupOrder(group, constraints);
			}
			group.Clear();
		}

		/// <summary>
		/// Turns the vote matrix into ranks. Nodes 0 to E-1 stand for the upward segments of each
		/// edge and nodes E to 2E-1 for the downward ones. A positive entry (j, k) adds the edge
		/// j→k, a negative entry adds k→j, and zero adds no edge.
		/// </summary>
		private void ComputeSegmentOrder(sbyte[] constraints)
		{
			Graph2 orderGraph = new Graph2();
			Vertex[] endNodes = new Vertex[graph.EdgeTally * 2];
			for (int i = 0; i < graph.EdgeTally * 2; i++)
			{
				endNodes[i] = orderGraph.CreateNode();
			}
			for (int j = 1; j < graph.EdgeTally * 2; j++)
			{
				for (int k = 0; k < j; k++)
				{
					sbyte constraint = constraints[j * (j - 1) / 2 + k];
					if (constraint > 0)
					{
						orderGraph.CreateEdge(endNodes[j], endNodes[k]);
					}
					else if (constraint < 0)
					{
						orderGraph.CreateEdge(endNodes[k], endNodes[j]);
					}
				}
			}
			int[] ranks = new int[orderGraph.NodeTally];
			int half = orderGraph.NodeTally / 2;
			bool changed = true;
			// Repeatedly computes topological indices and looks for the first edge whose source
			// index is below its target's. It removes that edge and the edge from the target's
			// partner to the source's partner, then starts over. UpdateConstraint writes every
			// vote twice, the second time for both reversed directions with the opposite sign, so
			// edges come in these mirrored pairs and are removed together.
			while (changed)
			{
				changed = false;
				GraphSorting.ComputeTopologicalIndices(orderGraph, ranks);
				IEdgeCursor edgeCursor = orderGraph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					int sourceIndex = edge.Source.Index;
					int targetIndex = edge.Target.Index;
					if (ranks[sourceIndex] >= ranks[targetIndex])
					{
						edgeCursor.Advance();
						continue;
					}
					// The partner of node i is the same edge in the other direction: i + half
					// below half, i - half otherwise.
					sourceIndex = ((sourceIndex < half) ? (sourceIndex + half) : (sourceIndex - half));
					targetIndex = ((targetIndex < half) ? (targetIndex + half) : (targetIndex - half));
					orderGraph.RemoveEdge(edge);
					orderGraph.RemoveEdge(endNodes[sourceIndex].FindInEdgeFrom(endNodes[targetIndex]));
					changed = true;
					break;
				}
			}
			// Orders the nodes with a priority queue over remaining in-degrees. Sources start in
			// the queue. A node whose partner has no value yet gets the next fresh positive
			// priority. A node whose partner already has a value gets that value negated as its
			// priority.
			IIntPriorityQueue queue = new Algorithms.IntPriorityQueue(orderGraph);
			int nextPriority = 1;
			int[] remainingInDegree = new int[orderGraph.NodeTally];
			for (int l = 0; l < ranks.Length; l++)
			{
				ranks[l] = 0;
			}
			for (int m = 0; m < endNodes.Length; m++)
			{
				Vertex node = endNodes[m];
				if (node.InDegree == 0)
				{
					int partner = (m >= half) ? (m - half) : (m + half);
					if (ranks[partner] == 0)
					{
						ranks[m] = nextPriority;
						queue.Add(node, nextPriority++);
						continue;
					}
					ranks[m] = -ranks[partner];
					queue.Add(node, ranks[m]);
				}
				else
				{
					remainingInDegree[m] = node.InDegree;
				}
			}
			int nextRank = 1;
			// Each removal assigns the next sequential rank. A target is queued when its last
			// incoming edge is consumed, which is when the count was 1 before the decrement.
			while (!queue.Empty)
			{
				Vertex current = queue.RemoveMin();
				ranks[current.Index] = nextRank++;
				for (Edge outEdge = current.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					Vertex target = outEdge.Target;
					int inDegree = remainingInDegree[target.Index];
					remainingInDegree[target.Index]--;
					if (inDegree == 1)
					{
						Vertex partnerNode = (target.Index >= half) ? endNodes[target.Index - half] : endNodes[target.Index + half];
						if (ranks[partnerNode.Index] == 0)
						{
							ranks[target.Index] = nextPriority;
							queue.Add(target, nextPriority++);
						}
						else
						{
							queue.Add(target, -ranks[partnerNode.Index]);
						}
					}
				}
			}
			// The ranks are negated, so a node removed later gets a smaller value and its segments
			// sort earlier in SegmentOrderComparer. Example: the node removed first gets -1, the
			// node removed third gets -3.
			for (int n = 0; n < ranks.Length; n++)
			{
				ranks[n] = -ranks[n];
			}
			// The first E ranks belong to upward segments and the next E to downward ones,
			// matching the index offset used in UpdateConstraint.
			upwardOrder = new int[graph.EdgeTally];
			downwardOrder = new int[graph.EdgeTally];
			Array.Copy(ranks, 0, upwardOrder, 0, upwardOrder.Length);
			Array.Copy(ranks, upwardOrder.Length, downwardOrder, 0, downwardOrder.Length);
		}

		private ITypedAccessor GetAffectedEdges(LayoutGraph layoutGraph)
		{
			ITypedAccessor accessor = layoutGraph.GetDataProvider(affectedEdgesKey);
			if (accessor == null)
			{
				accessor = new EdgeTypeFilter();
			}
			return accessor;
		}

		/// <summary>
		/// Handles one group of near-equal x. A lone segment only blocks its range. Otherwise
		/// locked segments block their ranges and the rest are swept by y: segments whose ranges
		/// overlap, directly or through a chain, form a run. Each run of two or more is spread
		/// between blockedArea and a free area built from the events to the right, with 10 added at
		/// each y end. The group is cleared in every case.
		/// </summary>
		private void DistributeGroup(IObjectList group, PiecewiseFunction blockedArea, int eventIndex, IObjectList sortedEvents)
		{
			if (group.Count < 2)
			{
				if (group.Count > 0)
				{
					SegmentInfo single = (SegmentInfo)group.GetElementAt(0);
					BlockSegment(blockedArea, single);
				}
				group.Clear();
				return;
			}
			IObjectList endpoints = new ObjectList(group.Count * 2);
			IObjectIterator iterator = group.GetIterator();
			while (iterator.HasNext)
			{
				SegmentInfo info = (SegmentInfo)iterator.Next();
				if (info.IsLocked())
				{
					BlockSegment(blockedArea, info);
					continue;
				}
				double firstY = info.GetSegment().FirstEndPoint.Y;
				double secondY = info.GetSegment().SecondEndPoint.Y;
				if (firstY <= secondY)
				{
					endpoints.Add(new EndpointEvent(SweepEvent.StartKind, firstY, info));
					endpoints.Add(new EndpointEvent(SweepEvent.EndKind, secondY, info));
				}
				else
				{
					endpoints.Add(new EndpointEvent(SweepEvent.StartKind, secondY, info));
					endpoints.Add(new EndpointEvent(SweepEvent.EndKind, firstY, info));
				}
			}
			CollectionUtils.SortList(endpoints);
			// minY restarts with each run, while maxY keeps the largest end seen, which in this
			// sorted sweep is the current run's end.
			int openCount = 0;
			double minY = 0.0;
			double maxY = double.MinValue;
			IObjectList overlapping = new ObjectList();
			IObjectIterator endpointIterator = endpoints.GetIterator();
			while (endpointIterator.HasNext)
			{
				EndpointEvent endpoint = (EndpointEvent)endpointIterator.Next();
				if (endpoint.GetKind() == SweepEvent.StartKind)
				{
					if (openCount == 0)
					{
						minY = endpoint.GetPosition();
					}
					else
					{
						minY = Math.Min(endpoint.GetPosition(), minY);
					}
					overlapping.Add(endpoint.GetInfo());
					openCount++;
					continue;
				}
				openCount--;
				maxY = Math.Max(endpoint.GetPosition(), maxY);
				if (openCount == 0)
				{
					if (overlapping.Count > 1)
					{
						PiecewiseFunction freeArea = ComputeFreeArea(eventIndex, sortedEvents, overlapping, minY - 10.0, maxY + 10.0);
						DistributeSegments(overlapping, blockedArea, freeArea);
					}
					overlapping.Clear();
				}
			}
			group.Clear();
		}

		/// <summary>
		/// Assigns the segment's x over its y range in blockedArea, so later groups are placed to
		/// the right of it.
		/// </summary>
		private void BlockSegment(PiecewiseFunction blockedArea, SegmentInfo info)
		{
			double firstY = info.GetSegment().FirstEndPoint.Y;
			double secondY = info.GetSegment().SecondEndPoint.Y;
			double top = Math.Min(firstY, secondY);
			double bottom = Math.Max(firstY, secondY);
			blockedArea.AssignRange(top, bottom, info.GetSegment().FirstEndPoint.X);
		}

		/// <summary>
		/// Same y sweep as DistributeGroup, but it skips locked segments without blocking them and
		/// turns each overlapping run into order votes.
		/// </summary>
		private void CollectGroupOrder(IObjectList group, sbyte[] constraints)
		{
			IObjectList endpoints = new ObjectList(group.Count * 2);
			IObjectIterator iterator = group.GetIterator();
			while (iterator.HasNext)
			{
				SegmentInfo info = (SegmentInfo)iterator.Next();
				if (!info.IsLocked())
				{
					double firstY = info.GetSegment().FirstEndPoint.Y;
					double secondY = info.GetSegment().SecondEndPoint.Y;
					if (firstY <= secondY)
					{
						endpoints.Add(new EndpointEvent(SweepEvent.StartKind, firstY, info));
						endpoints.Add(new EndpointEvent(SweepEvent.EndKind, secondY, info));
					}
					else
					{
						endpoints.Add(new EndpointEvent(SweepEvent.StartKind, secondY, info));
						endpoints.Add(new EndpointEvent(SweepEvent.EndKind, firstY, info));
					}
				}
			}
			CollectionUtils.SortList(endpoints);
			int openCount = 0;
			IObjectList overlapping = new ObjectList();
			IObjectIterator endpointIterator = endpoints.GetIterator();
			while (endpointIterator.HasNext)
			{
				EndpointEvent endpoint = (EndpointEvent)endpointIterator.Next();
				if (endpoint.GetKind() == SweepEvent.StartKind)
				{
					overlapping.Add(endpoint.GetInfo());
					openCount++;
					continue;
				}
				openCount--;
				if (openCount == 0)
				{
					if (overlapping.Count > 1)
					{
						AddOrderConstraints(overlapping, constraints);
					}
					overlapping.Clear();
				}
			}
		}

		/// <summary>
		/// Builds the right-hand limit for a run from the events after startIndex. If any segment
		/// is a path's first or last, the scan may reach the right side of that end's node plus 1.
		/// Otherwise it stops at reach: the x of the event before startIndex plus PreferredDistance
		/// times (count + 1). Example: 3 segments, distance 10 and a last event at 200 give reach
		/// 240. Node sides met before stopping are clipped to [minY, maxY] and applied as limits.
		/// </summary>
		private PiecewiseFunction ComputeFreeArea(int startIndex, IObjectList sortedEvents, IObjectList segments, double minY, double maxY)
		{
			int count = segments.Count;
			double limit = double.MinValue;
			IObjectIterator iterator = segments.GetIterator();
			while (iterator.HasNext)
			{
				SegmentInfo info = (SegmentInfo)iterator.Next();
				Edge edge = info.GetEdge();
				if (info.IsSourceEnd())
				{
					IRectangle sourceBounds = ((LayoutGraph)(object)edge.Graph).GetNodeLayout(edge.Source);
					double sourceRight = sourceBounds.X + sourceBounds.Width;
					limit = Math.Max(limit, sourceRight + 1.0);
				}
				if (info.IsTargetEnd())
				{
					IRectangle targetBounds = ((LayoutGraph)(object)edge.Graph).GetNodeLayout(edge.Target);
					double targetRight = targetBounds.X + targetBounds.Width;
					limit = Math.Max(limit, targetRight + 1.0);
				}
			}
			PiecewiseFunction freeArea = new PiecewiseFunction(double.MaxValue);
			double reach = ((SweepEvent)sortedEvents.GetElementAt(startIndex - 1)).GetPosition() + PreferredDistance * (count + 1);
			double position = reach;
			for (int i = startIndex; i < sortedEvents.Count; i++)
			{
				SweepEvent sweepEvent = (SweepEvent)sortedEvents.GetElementAt(i);
				position = sweepEvent.GetPosition();
				if (limit > double.MinValue)
				{
					if (position > limit)
					{
						break;
					}
				}
				else if (position > reach)
				{
					break;
				}
				sbyte kind = sweepEvent.GetKind();
				if (kind == SweepEvent.WestSideKind)
				{
					NodeSideEvent westSide = (NodeSideEvent)sweepEvent;
					double top = westSide.GetSegment().FirstEndPoint.Y;
					double bottom = westSide.GetSegment().SecondEndPoint.Y;
					if (bottom > minY && top < maxY)
					{
						top = Math.Max(minY, top);
						bottom = Math.Min(bottom, maxY);
						freeArea.ApplyMinRange(top, bottom, sweepEvent.GetPosition());
					}
				}
				else if (kind == SweepEvent.EastSideKind)
				{
					NodeSideEvent eastSide = (NodeSideEvent)sweepEvent;
					double top2 = eastSide.GetSegment().FirstEndPoint.Y - 2.0;
					double bottom2 = eastSide.GetSegment().SecondEndPoint.Y + 2.0;
					if (bottom2 > minY && top2 < maxY)
					{
						top2 = Math.Max(top2, minY);
						bottom2 = Math.Min(bottom2, maxY);
						freeArea.ApplyMinRange(top2, bottom2, sweepEvent.GetPosition());
					}
				}
			}
			// Applies the x where the scan stopped, or reach when no event was examined, over the
			// whole y range widened by 20, so the free area always has a finite value.
			freeArea.ApplyMinRange(minY - 20.0, maxY + 20.0, position);
			return freeArea;
		}

		/// <summary>
		/// Tries to fit the segments between the blocked and free areas. After each solve the
		/// padding shrinks by the remaining compaction divided by (count + 1); when the grid is on
		/// and adjustable, the grid step is halved and the padding tries restart. If compaction
		/// above Epsilon remains at the end, nothing moves. Otherwise every placed, unlocked
		/// segment gets its new x in its path.
		/// </summary>
		private void DistributeSegments(IObjectList segments, PiecewiseFunction blockedArea, PiecewiseFunction freeArea)
		{
			CompactionSolver solver = new CompactionSolver();
			solver.SetFallbackPosition(double.NaN);
			solver.SetComparer(segmentComparer);
			if (gridEnabled)
			{
				solver.SetGridStep(gridWidth);
				solver.SetGridOrigin(useGridOffsetX ? gridOffsetX : gridOffsetY);
			}
			double distance;
			double gridStep = gridWidth;
			int iterations = 0;
			do
			{
				distance = PreferredDistance;
				do
				{
					solver.Reset();
					IObjectIterator iterator = segments.GetIterator();
					while (iterator.HasNext)
					{
						SegmentInfo info = (SegmentInfo)iterator.Next();
						LineSegment segment = info.GetSegment();
						// The lower-end open flag is PrefersEast and the upper-end open flag is
						// PrefersWest, attached to the first and second end points. CanMoveFreely
						// becomes the fixed flag.
						solver.AddFlaggedItem(info, 0.0, distance, segment.FirstEndPoint.Y, info.PrefersEast(), segment.SecondEndPoint.Y, info.PrefersWest(), info.CanMoveFreely());
					}
					solver.SetUpperBoundary(freeArea);
					solver.SetLowerBoundary(blockedArea);
					solver.SolveCompaction();
					double compaction = solver.GetTotalCompaction();
					int count = segments.Count;
					// Example: padding 10, 3 segments and compaction 8 give 10 - 8/4 = 8 for the
					// next try.
					distance -= compaction / (count + 1);
					iterations++;
				}
				while (preferredDistanceAdjustable && solver.GetTotalCompaction() > Epsilon && distance > 0.1 && iterations <= 20);
				gridStep /= 2.0;
				solver.SetGridStep(gridStep);
			}
			while (gridEnabled && gridWidthAdjustable && solver.GetTotalCompaction() > 0.0 && gridStep >= 1.0);
			if (solver.GetTotalCompaction() > Epsilon)
			{
				return;
			}
			IObjectIterator resultIterator = segments.GetIterator();
			while (resultIterator.HasNext)
			{
				SegmentInfo info2 = (SegmentInfo)resultIterator.Next();
				double x = solver.GetCellPosition(info2);
				Edge edge = info2.GetEdge();
				if (!info2.IsLocked() && !double.IsNaN(x))
				{
					ObjectLinkedList points = ((LayoutGraph)(object)edge.Graph).GetPathList(edge);
					ChainLink startLink = points.GetCellAt(info2.GetSegmentIndex());
					Point2 start = (Point2)startLink.Info;
					ChainLink endLink = points.GetCellAt(info2.GetSegmentIndex() + 1);
					Point2 end = (Point2)endLink.Info;
					start = new Point2(x, start.YCoord);
					end = new Point2(x, end.YCoord);
					double top = Math.Min(start.YCoord, end.YCoord);
					double bottom = Math.Max(start.YCoord, end.YCoord);
					// Ranges longer than 4 are shrunk by 1 at each end before blocking. Example: y
					// 0..10 blocks 1..9.
					if (top + 2.0 < bottom - 2.0)
					{
						top += 1.0;
						bottom -= 1.0;
					}
					blockedArea.ApplyMaxRange(top, bottom, x);
					startLink.Info = start;
					endLink.Info = end;
					graph.SetPath(edge, points);
				}
			}
			solver.Reset();
		}

		/// <summary>
		/// Uses a CompactionSolver only to build SpacingBounds with padding 10, so CellComparer can
		/// rank each pair of segments from different edges; nothing is solved. Neither bounds are
		/// placed against the negated profile, so a pair of two Neither bounds has its order
		/// negated. Every vote is also written with the opposite sign for both reversed directions.
		/// </summary>
		private void AddOrderConstraints(IObjectList segments, sbyte[] constraints)
		{
			CompactionSolver solver = new CompactionSolver();
			CompactionSolver.SpacingBound[] bounds = new CompactionSolver.SpacingBound[segments.Count];
			int index = 0;
			IObjectIterator iterator = segments.GetIterator();
			while (iterator.HasNext)
			{
				SegmentInfo info = (SegmentInfo)iterator.Next();
				LineSegment segment = info.GetSegment();
				bounds[index] = solver.AddCell(info, 0.0, 10.0, segment.FirstEndPoint.Y, info.PrefersEast(), segment.SecondEndPoint.Y, info.PrefersWest());
				index++;
			}
			IComparer comparer = new CompactionSolver.CellComparer(null);
			int edgeCount = graph.EdgeTally;
			for (int i = 0; i < bounds.Length; i++)
			{
				CompactionSolver.SpacingBound first = bounds[i];
				for (int j = i + 1; j < bounds.Length; j++)
				{
					CompactionSolver.SpacingBound second = bounds[j];
					int firstIndex = ((SegmentInfo)first.GetItem()).edge.Index;
					int secondIndex = ((SegmentInfo)second.GetItem()).edge.Index;
					if (firstIndex != secondIndex)
					{
						int order = comparer.Compare(first, second);
						SegmentInfo firstInfo = (SegmentInfo)first.GetItem();
						LineSegment firstSegment = firstInfo.GetSegment();
						bool firstUpward = firstSegment.FirstEndPoint.Y >= firstSegment.SecondEndPoint.Y;
						SegmentInfo secondInfo = (SegmentInfo)second.GetItem();
						LineSegment secondSegment = secondInfo.GetSegment();
						bool secondUpward = secondSegment.FirstEndPoint.Y >= secondSegment.SecondEndPoint.Y;
						if (first.kind == CompactionSolver.SpacingBound.Neither && second.kind == CompactionSolver.SpacingBound.Neither)
						{
							order = -order;
						}
						UpdateConstraint(firstIndex, secondIndex, firstUpward, secondUpward, edgeCount, order, constraints);
						UpdateConstraint(firstIndex, secondIndex, !firstUpward, !secondUpward, edgeCount, -order, constraints);
					}
				}
			}
		}

		/// <summary>
		/// Maps each edge to its order node, adding edgeCount for a downward segment. It then
		/// stores the vote at the lower-triangular position of the pair, swapping indices and sign
		/// so the first index is larger. Example: nodes 3 and 1 use position 3*2/2 + 1 = 4. Votes
		/// saturate at the sbyte limits, and a zero order writes nothing.
		/// </summary>
		private void UpdateConstraint(int firstIndex, int secondIndex, bool firstUpward, bool secondUpward, int edgeCount, int order, sbyte[] constraints)
		{
			if (!firstUpward)
			{
				firstIndex += edgeCount;
			}
			if (!secondUpward)
			{
				secondIndex += edgeCount;
			}
			if (firstIndex < secondIndex)
			{
				int swap = secondIndex;
				secondIndex = firstIndex;
				firstIndex = swap;
				order = -order;
			}
			if (order != 0)
			{
				int position = firstIndex * (firstIndex - 1) / 2 + secondIndex;
				sbyte value = constraints[position];
				if (order > 0)
				{
					if (value >= sbyte.MaxValue)
					{
						return;
					}
					constraints[position] = (sbyte)(value + 1);
				}
				else if (value > sbyte.MinValue)
				{
					constraints[position] = (sbyte)(value - 1);
				}
			}
		}

		/// <summary>
		/// Two events per node, one for each vertical side.
		/// </summary>
		private IObjectList CreateNodeEvents(LayoutGraph layoutGraph)
		{
			IObjectList events = new ObjectList(layoutGraph.NodeTally * 2);
			INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				events.Add(new NodeSideEvent(node, NodeSideEvent.RightSideInput));
				events.Add(new NodeSideEvent(node, NodeSideEvent.LeftSideInput));
				nodeCursor.Advance();
			}
			return events;
		}

		/// <summary>
		/// Visits each edge once through its target's in-edges and numbers its segments from 0;
		/// lastIndex is the point count minus 2. Only segments whose two end x values differ by
		/// less than Epsilon become events. Every segment advances the index, so segmentIndex
		/// always matches the path.
		/// </summary>
		private IObjectList CreateSegmentEvents(LayoutGraph layoutGraph)
		{
			ITypedAccessor affectedEdges = GetAffectedEdges(layoutGraph);
			IObjectList events = new ObjectList();
			ITypedAccessor sourceConstraints = layoutGraph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			ITypedAccessor targetConstraints = layoutGraph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			ITypedAccessor sourceCandidates = layoutGraph.GetDataProvider(PortCandidate.SourceKey);
			ITypedAccessor targetCandidates = layoutGraph.GetDataProvider(PortCandidate.TargetKey);
			INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					int segmentIndex = 0;
					int lastIndex = layoutGraph.GetPath(edge).PointCount() - 2;
					ILineSegmentHolder segmentCursor = layoutGraph.GetPath(edge).GetSegments();
					while (segmentCursor.IsValid)
					{
						LineSegment segment = segmentCursor.LineSegment;
						// A segment is locked when its edge is not affected, or when it is a first
						// or last segment and LockFirstAndLastSegment is set. A first segment is
						// also locked when its source end has a strong port constraint or sits on
						// a fixed port candidate, and a last segment likewise at its target end. A
						// single-segment edge checks both ends.
						bool locked = false;
						if (!affectedEdges.GetBoolValue(edge))
						{
							locked = true;
						}
						else if (lockFirstAndLastSegment && (segmentIndex == 0 || segmentIndex + 1 == segmentCursor.Size))
						{
							locked = true;
						}
						else if (segmentIndex == 0)
						{
							bool sourceFixed = HasStrongPortConstraint(edge, sourceConstraints) || IsAtFixedPortCandidate(layoutGraph, edge, sourceCandidates, true);
							locked = sourceFixed;
							if (!sourceFixed && segmentIndex == lastIndex)
							{
								locked = (HasStrongPortConstraint(edge, targetConstraints) || IsAtFixedPortCandidate(layoutGraph, edge, targetCandidates, false));
							}
						}
						else if (segmentIndex == lastIndex)
						{
							locked = (HasStrongPortConstraint(edge, targetConstraints) || IsAtFixedPortCandidate(layoutGraph, edge, targetCandidates, false));
						}
						if (Math.Abs(segment.FirstEndPoint.X - segment.SecondEndPoint.X) < Epsilon)
						{
							events.Add(new SegmentInfo(SweepEvent.InteriorKind, segment, edge, locked, segmentIndex, segmentIndex == 0, segmentIndex == lastIndex));
						}
						segmentCursor.Advance();
						segmentIndex++;
					}
					edgeCursor.Advance();
				}
				nodeCursor.Advance();
			}
			return events;
		}

		/// <summary>
		/// Returns true when a fixed candidate's port point matches the path end within Epsilon in
		/// both coordinates. The port point is the node's centre plus the candidate's offset for
		/// the current orientation. A missing provider or missing candidate value gives false.
		/// </summary>
		private bool IsAtFixedPortCandidate(LayoutGraph layoutGraph, Edge edge, ITypedAccessor candidates, bool atSource)
		{
			if (candidates != null)
			{
				IObjectCollection candidateCollection = CollectionUtils.AsCollection(candidates.GetValue(edge));
				if (candidateCollection == null)
				{
					return false;
				}
				IObjectIterator iterator = candidateCollection.GetIterator();
				while (iterator.HasNext)
				{
					PortCandidate candidate = (PortCandidate)iterator.Next();
					if (candidate.Fixed)
					{
						IRectangle bounds;
						Point2 endPoint;
						if (atSource)
						{
							bounds = layoutGraph.GetNodeLayout(edge.Source);
							endPoint = layoutGraph.GetPath(edge).First;
						}
						else
						{
							bounds = layoutGraph.GetNodeLayout(edge.Target);
							endPoint = layoutGraph.GetPath(edge).Last;
						}
						double portX = bounds.X + 0.5 * bounds.Width + candidate.GetXOffsetAt(orientation);
						double portY = bounds.Y + 0.5 * bounds.Height + candidate.GetYOffsetAt(orientation);
						double x = endPoint.X;
						double y = endPoint.Y;
						if (Math.Abs(portX - x) < Epsilon && Math.Abs(portY - y) < Epsilon)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true only when a PortSide value exists for the edge and is marked strong.
		/// </summary>
		private bool HasStrongPortConstraint(Edge edge, ITypedAccessor constraints)
		{
			if (constraints != null)
			{
				PortSide constraint = (PortSide)constraints.GetValue(edge);
				if (constraint != null && constraint.Strong)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the data provider key that the stage reads by default to find affected edges.
		/// </summary>
		static OrthogonalSegmentDistributor()
		{
			DefaultAffectedEdgesKey = "y.layout.router.OrthogonalSegmentDistributionStage.AFFECTED_EDGES";
		}
	}
}
