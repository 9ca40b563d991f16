/*
 * Reports pairs of bounding-box holders whose boxes overlap, by sweeping along x. Each box with
 * nonnegative width and height becomes a y interval with a start event at its left and an end
 * event at its right, sorted by position. The sweep queries an index of active y intervals before
 * inserting on a start event and removes on an end event, so a pair is reported when the
 * later-starting box finds the earlier one still active. The index stores intervals in 15 bucket
 * lists forming a binary tree and recycles removed list cells through a free list.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using GraphLayout;
using GraphAlgorithms;

namespace App.Geometry
{
	internal class IntervalSweep
	{
		internal interface IIntervalIndex
		{
			void Insert(SweepInterval interval);

			void Remove(SweepInterval interval);

			void Query(SweepInterval interval, IIntervalVisitor visitor);
		}

		internal static class SweepKind
		{
			public const int Start = 0;

			public const int End = 1;
		}

		internal class SweepEvent
		{
			internal readonly double Position;

			internal readonly int Kind;

			internal readonly SweepInterval Interval;

			public SweepEvent(double position, int kind, SweepInterval interval)
			{
				Interval = interval;
				Position = position;
				Kind = kind;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual double GetPosition()
			{
				return Position;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual int GetKind()
			{
				return Kind;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual SweepInterval GetInterval()
			{
				return Interval;
			}
		}

		/// <summary>
		/// At equal x, start events come before end events, so boxes whose edges just touch are
		/// active together and get reported.
		/// </summary>
		internal class SweepEventComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				SweepEvent first = (SweepEvent)x;
				SweepEvent second = (SweepEvent)y;
				if (first.Position < second.Position)
				{
					return -1;
				}
				if (first.Position > second.Position)
				{
					return 1;
				}
				if (first.Kind == 1 && second.Kind == 0)
				{
					return 1;
				}
				if (first.Kind == 0 && second.Kind == 1)
				{
					return -1;
				}
				return 0;
			}

			public override bool Equals(object @object)
			{
				return false;
			}
		}

		internal class SweepInterval
		{
			internal readonly double Start;

			internal readonly double End;

			internal readonly int Kind;

			internal object Payload;

			/// <summary>
			/// Set by Insert and needed by Remove to unlink the interval from its bucket.
			/// </summary>
			internal ChainLink Cell;

			public SweepInterval(double start, double end, object payload)
			{
				Start = start;
				End = end;
				Kind = 0;
				Payload = payload;
			}

			public SweepInterval(double start, double end, object payload, int kind)
			{
				Start = start;
				End = end;
				Kind = kind;
				Payload = payload;
			}
		}

		/// <summary>
		/// Node i of the Buckets tree has children 2i+1 and 2i+2, and indices from LeafStart on are
		/// leaves (7 to 14 for 15 buckets). An interval is kept at the first node whose split value
		/// it contains, or at a leaf.
		/// </summary>
		internal class SegmentTreeIndex : IIntervalIndex
		{
			internal ObjectLinkedList[] Buckets;

			/// <summary>
			/// Head of a free list of unlinked cells chained through their Info fields; Remove
			/// pushes onto it and Insert takes from it before allocating.
			/// </summary>
			internal ChainLink LastCell;

			internal readonly double Minimum;

			internal readonly double Maximum;

			internal readonly double Span;

			internal readonly int LeafStart;

			internal SegmentTreeIndex(double minimum, double maximum, int bucketCount)
			{
				Buckets = new ObjectLinkedList[bucketCount];
				for (int i = 0; i < Buckets.Length; i++)
				{
					Buckets[i] = new ObjectLinkedList();
				}
				Minimum = minimum;
				Maximum = maximum;
				Span = maximum - minimum + 1.0;
				LeafStart = Buckets.Length / 2;
			}

			public virtual void Insert(SweepInterval interval)
			{
				int index = 0;
				double low = Minimum;
				double high = Maximum;
				// Goes left while the interval ends below the split value and right while it
				// starts above it; otherwise it contains the split value and stays here.
				while (index < LeafStart)
				{
					double middle = 0.5 * (high - low);
					if (interval.End < middle)
					{
						index = (index << 1) + 1;
						high = middle;
					}
					else
					{
						if (!(interval.Start > middle))
						{
							break;
						}
						index = (index << 1) + 2;
						low = middle;
					}
				}
				if (LastCell != null)
				{
					// The next free cell must be read before Info is overwritten with the
					// interval.
					ChainLink nextFree = (ChainLink)LastCell.Info;
					LastCell.Info = interval;
					Buckets[index].RelinkLast(LastCell);
					interval.Cell = LastCell;
					LastCell = nextFree;
					return;
				}
				interval.Cell = Buckets[index].AddLast(interval);
			}

			/// <summary>
			/// The interval must be currently inserted; the same descent as Insert finds its
			/// bucket.
			/// </summary>
			public virtual void Remove(SweepInterval interval)
			{
				int index = 0;
				double low = Minimum;
				double high = Maximum;
				while (index < LeafStart)
				{
					double middle = 0.5 * (high - low);
					if (interval.End < middle)
					{
						index = (index << 1) + 1;
						high = middle;
						continue;
					}
					if (!(interval.Start > middle))
					{
						break;
					}
					index = (index << 1) + 2;
					low = middle;
				}
				Buckets[index].RemoveCell(interval.Cell);
				interval.Cell.Info = LastCell;
				LastCell = interval.Cell;
			}

			/// <summary>
			/// Intervals stored at a node get an inclusive overlap test before the search follows
			/// the query's side; when the query contains the split value, every interval stored
			/// here contains it too, so all are reported untested and both children are searched.
			/// The query's payload is always passed first.
			/// </summary>
			internal virtual void ReportOverlaps(SweepInterval interval, IIntervalVisitor visitor, int index, double low, double high)
			{
				double middle = 0.5 * (high - low);
				object payload = interval.Payload;
				if (index < LeafStart)
				{
					if (interval.End < middle)
					{
						for (ChainLink cell = Buckets[index].FirstCell; cell != null; cell = cell.GetPrevious())
						{
							SweepInterval stored = (SweepInterval)cell.Info;
							if (stored.End >= interval.Start && stored.Start <= interval.End)
							{
								visitor.Report(payload, stored.Payload);
							}
						}
						ReportOverlaps(interval, visitor, (index << 1) + 1, low, middle);
						return;
					}
					if (interval.Start > middle)
					{
						for (ChainLink cell = Buckets[index].FirstCell; cell != null; cell = cell.GetPrevious())
						{
							SweepInterval stored = (SweepInterval)cell.Info;
							if (stored.End >= interval.Start && stored.Start <= interval.End)
							{
								visitor.Report(payload, stored.Payload);
							}
						}
						ReportOverlaps(interval, visitor, (index << 1) + 2, middle, high);
						return;
					}
					for (ChainLink cell = Buckets[index].FirstCell; cell != null; cell = cell.GetPrevious())
					{
						SweepInterval stored = (SweepInterval)cell.Info;
						visitor.Report(payload, stored.Payload);
					}
					ReportOverlaps(interval, visitor, (index << 1) + 1, low, middle);
					ReportOverlaps(interval, visitor, (index << 1) + 2, middle, high);
				}
				else
				{
					for (ChainLink cell = Buckets[index].FirstCell; cell != null; cell = cell.GetPrevious())
					{
						SweepInterval stored = (SweepInterval)cell.Info;
						if (stored.End >= interval.Start && stored.Start <= interval.End)
						{
							visitor.Report(payload, stored.Payload);
						}
					}
				}
			}

			public virtual void Query(SweepInterval interval, IIntervalVisitor visitor)
			{
				ReportOverlaps(interval, visitor, 0, Minimum, Maximum);
			}
		}

		public interface IIntervalVisitor
		{
			void Report(object first, object second);
		}

		internal const int BucketCount = 15;

		/// <summary>
		/// Querying before inserting keeps a box from being paired with itself and makes the
		/// later-starting holder the first argument.
		/// </summary>
		public static void SweepIntersections(ObjectLinkedList items, IIntervalVisitor visitor)
		{
			SweepEvent[] events = CreateSortedEventArray(items);
			double minimum = double.MaxValue;
			double maximum = double.MinValue;
			// The y range covers only boxes with nonnegative height and bounds the split values of
			// the index.
			for (ChainLink cell = items.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Rectangle2 box = ((IBoundingBoxHolder)cell.Info).BoundingBox;
				double height = box.heightValue;
				if (height >= 0.0)
				{
					minimum = System.Math.Min(minimum, box.Top);
					maximum = System.Math.Max(maximum, box.Top + height);
				}
			}
			IIntervalIndex index = new SegmentTreeIndex(minimum, maximum, BucketCount);
			for (int i = 0; i < events.Length; i++)
			{
				SweepEvent sweepEvent = events[i];
				switch (sweepEvent.Kind)
				{
				case 0:
					index.Query(sweepEvent.Interval, visitor);
					index.Insert(sweepEvent.Interval);
					break;
				case 1:
					index.Remove(sweepEvent.Interval);
					break;
				}
			}
		}

		protected static ObjectLinkedList CreateEventList(ObjectLinkedList items)
		{
			ObjectLinkedList events = new ObjectLinkedList();
			GraphAlgorithms.ICursor cursor = items.GetCursor();
			while (cursor.IsValid)
			{
				IBoundingBoxHolder holder = (IBoundingBoxHolder)cursor.Current;
				Rectangle2 box = holder.BoundingBox;
				double height = box.heightValue;
				double width = box.widthValue;
				if (!(height < 0.0) && !(width < 0.0))
				{
					SweepInterval interval = new SweepInterval(box.Top, box.Top + height, holder);
					SweepEvent startEvent = new SweepEvent(box.Left, 0, interval);
					SweepEvent endEvent = new SweepEvent(box.Left + width, 1, interval);
					events.Add(startEvent);
					events.Add(endEvent);
				}
				cursor.Advance();
			}
			events.SortWith(new SweepEventComparer());
			return events;
		}

		/// <summary>
		/// Boxes with a negative width or height produce no events and are never reported.
		/// </summary>
		internal static SweepEvent[] CreateSortedEventArray(ObjectLinkedList items)
		{
			ObjectLinkedList events = new ObjectLinkedList();
			GraphAlgorithms.ICursor cursor = items.GetCursor();
			while (cursor.IsValid)
			{
				IBoundingBoxHolder holder = (IBoundingBoxHolder)cursor.Current;
				Rectangle2 box = holder.BoundingBox;
				double height = box.heightValue;
				double width = box.widthValue;
				if (!(height < 0.0) && !(width < 0.0))
				{
					SweepInterval interval = new SweepInterval(box.Top, box.Top + height, holder);
					SweepEvent startEvent = new SweepEvent(box.Left, 0, interval);
					SweepEvent endEvent = new SweepEvent(box.Left + width, 1, interval);
					events.Add(startEvent);
					events.Add(endEvent);
				}
				cursor.Advance();
			}
			SweepEvent[] array = new SweepEvent[events.Count];
			events.CopyToTypedArray(array);
			ArraySorter.Sort(array, new SweepEventComparer());
			return array;
		}
	}
}
