/*
 * Keeps the edge segments that run through one region, whose axis range, offset range and
 * orientation come from the LinkedSegment base, plus two estimate lists and a list of overlaps. A
 * Segment entry has its coord on the axis range and its span clipped to the offset range. Overlaps
 * are the reverse: entries from the crossing direction whose coord lies in the offset range and
 * whose span is clipped to the axis range. Adding, moving and overlap insertion walk the lists by
 * coord and skip an entry already held for the same edge at that coord.
 */
using System;
using App.Geometry;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class SegmentRegister : LinkedSegment
	{
		/// <summary>
		/// One edge's piece at a fixed coord, spanning from..to. The constructor swaps the bounds
		/// so from is never above to. Coord and port stay mutable for moves and port assignment.
		/// </summary>
		internal class Segment
		{
			public readonly Edge edge;

			public double coord;

			public readonly double from;

			public readonly double to;

			public LineSegment port;

			private readonly SegmentRegister owner;

			public Segment(SegmentRegister owner, Edge edge, double coord, double from, double to)
			{
				this.owner = owner;
				this.edge = edge;
				this.coord = coord;
				double upper = global::System.Math.Max(from, to);
				this.from = global::System.Math.Min(from, to);
				this.to = upper;
			}

			internal void SetCoord(double value)
			{
				coord = value;
			}

			public virtual LineSegment Port()
			{
				return port;
			}

			public virtual void SetPort(LineSegment value)
			{
				port = value;
			}

			public override string ToString()
			{
				return "[e=" + edge + "; coord=" + coord + "; from=" + from + "; to=" + to + "]";
			}
		}

		/// <summary>
		/// Pairs a coord with a length and is kept in the forward or backward estimate list. Node
		/// and direction are plain fields left to the caller.
		/// </summary>
		internal class EstimateCoord
		{
			public double coord;

			public double length;

			public Vertex node;

			public bool direction;

			private readonly SegmentRegister owner;

			public EstimateCoord(SegmentRegister owner, double coord, double length)
			{
				this.owner = owner;
				this.coord = coord;
				this.length = length;
			}

			public override string ToString()
			{
				return "c=" + coord + "/l=" + length;
			}
		}

		/// <summary>
		/// Created by the first AddSegment that falls in the axis range. Until then, OpenCursor and
		/// FindSegment return null, FirstCoord and LastCoord return NaN, and removals do nothing.
		/// </summary>
		private ObjectLinkedList segments;

		/// <summary>
		/// Index 0 holds forward estimates and index 1 backward ones. Each list is created on the
		/// first AddEstimate for that direction.
		/// </summary>
		private ObjectLinkedList[] estimates;

		private bool reversed;

		private ObjectLinkedList overlaps;

		/// <summary>
		/// Set only when this register created the overlap list itself; ClearOverlaps checks it.
		/// </summary>
		private bool overlapsCreated;

		/// <summary>
		/// -1 means no cached count; CountCrossings returns any other value without scanning.
		/// </summary>
		private int crossingCount = -1;

		public SegmentRegister(double startAxis, double endAxis, double startOffset, double endOffset, bool isVertical)
			: base(startAxis, endAxis, startOffset, endOffset, isVertical)
		{
			estimates = new ObjectLinkedList[2];
		}

		/// <summary>
		/// Ignored unless coord lies in [start axis, end axis]. The span is put in ascending order
		/// and clipped to the offsets: with offsets 0..10, from 12 and to -3 become from 0 and to
		/// 10.
		/// </summary>
		public virtual void AddSegment(Edge edge, double coord, double from, double to)
		{
			if (coord >= GetStartAxis() && !(coord > GetEndAxis()))
			{
				double lower = global::System.Math.Min(from, to);
				to = global::System.Math.Max(from, to);
				from = lower;
				if (from < GetStartOffset())
				{
					from = GetStartOffset();
				}
				if (to > GetEndOffset())
				{
					to = GetEndOffset();
				}
				Segment segment = null;
				if (segments == null)
				{
					segments = new ObjectLinkedList();
					segment = new Segment(this, edge, coord, from, to);
					segments.Add(segment);
				}
				else
				{
					bool found = false;
					// Walks past entries with a smaller coord. An entry with an equal coord and
					// the same edge means the segment is already held, so nothing is added. The
					// first entry with a larger coord takes the new segment through InsertAfter.
					for (ChainLink cell = segments.FirstCell; cell != null; cell = segments.GetNextCell(cell))
					{
						if (found)
						{
							break;
						}
						double cellCoord = ((Segment)cell.Info).coord;
						if (cellCoord < coord)
						{
							continue;
						}
						if (cellCoord != coord)
						{
							segment = new Segment(this, edge, coord, from, to);
							segments.InsertAfter(segment, cell);
							found = true;
							continue;
						}
						Edge cellEdge = ((Segment)cell.Info).edge;
						if (cellEdge != edge)
						{
							continue;
						}
						found = true;
					}
					// No entry with a larger coord and no duplicate was met, so the segment goes
					// to the end.
					if (!found)
					{
						segment = new Segment(this, edge, coord, from, to);
						segments.Add(segment);
					}
				}
			}
		}

		public virtual void PrintSegments()
		{
			if (segments != null)
			{
				global::System.Console.Out.WriteLine("rp = " + this);
				for (GraphAlgorithms.ICursor cursor = segments.GetCursor(); cursor.IsValid; cursor.Advance())
				{
					global::System.Console.Out.WriteLine("  reg seg = " + (Segment)cursor.Current);
				}
			}
		}

		public virtual GraphAlgorithms.ICursor OpenCursor()
		{
			return segments?.GetCursor();
		}

		/// <summary>
		/// Removes only the first segment at coord that touches the start offset (atStart) or the
		/// end offset (otherwise). The test uses exact double equality, so clipped ends match, but
		/// ends that merely lie near the boundary do not.
		/// </summary>
		public virtual void RemoveSegmentsAt(double coord, bool atStart)
		{
			if (segments == null)
			{
				return;
			}
			double startOffset = GetStartOffset();
			double endOffset = GetEndOffset();
			bool removed = false;
			GraphAlgorithms.ICursor cursor = segments.GetCursor();
			while (cursor.IsValid)
			{
				if (removed)
				{
					break;
				}
				Segment segment = (Segment)cursor.Current;
				if (((!atStart) ? (segment.to == endOffset) : (segment.from == startOffset)) && coord == segment.coord)
				{
					segments.RemoveAt(cursor);
					removed = true;
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Like RemoveSegmentsAt, but the segment must also belong to edge.
		/// </summary>
		public virtual void RemoveSegmentFor(Edge edge, double coord, bool atStart)
		{
			if (segments == null)
			{
				return;
			}
			double startOffset = GetStartOffset();
			double endOffset = GetEndOffset();
			bool removed = false;
			GraphAlgorithms.ICursor cursor = segments.GetCursor();
			while (cursor.IsValid)
			{
				if (removed)
				{
					break;
				}
				Segment segment = (Segment)cursor.Current;
				if (((!atStart) ? (segment.to == endOffset) : (segment.from == startOffset)) && edge == segment.edge && coord == segment.coord)
				{
					segments.RemoveAt(cursor);
					removed = true;
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Matches by reference, not by value, and removes at most one entry.
		/// </summary>
		public virtual void RemoveSegment(Segment target)
		{
			if (segments != null)
			{
				bool removed = false;
				GraphAlgorithms.ICursor cursor = segments.GetCursor();
				while (cursor.IsValid)
				{
					if (removed)
					{
						break;
					}
					Segment segment = (Segment)cursor.Current;
					if (segment == target)
					{
						segments.RemoveAt(cursor);
						removed = true;
					}
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// Returns the first segment of edge, in list order, that reaches the start offset
		/// (atStart) or the end offset; null when none does.
		/// </summary>
		public virtual Segment FindSegment(Edge edge, bool atStart)
		{
			if (segments == null)
			{
				return null;
			}
			Segment result = null;
			double startOffset = GetStartOffset();
			double endOffset = GetEndOffset();
			bool found = false;
			GraphAlgorithms.ICursor cursor = segments.GetCursor();
			while (cursor.IsValid)
			{
				if (found)
				{
					break;
				}
				Segment segment = (Segment)cursor.Current;
				if (((!atStart) ? (segment.to == endOffset) : (segment.from == startOffset)) && edge == segment.edge)
				{
					result = segment;
					found = true;
				}
				cursor.Advance();
			}
			return result;
		}

		/// <summary>
		/// The result is overwritten while scanning, so the last entry of edge in list order wins,
		/// whatever its ends.
		/// </summary>
		public virtual Segment FindLastSegment(Edge edge)
		{
			if (segments == null)
			{
				return null;
			}
			Segment result = null;
			double startOffset = GetStartOffset();
			double endOffset = GetEndOffset();
			GraphAlgorithms.ICursor cursor = segments.GetCursor();
			while (cursor.IsValid)
			{
				Segment segment = (Segment)cursor.Current;
				if (edge == segment.edge)
				{
					result = segment;
				}
				cursor.Advance();
			}
			return result;
		}

		/// <summary>
		/// Builds a new Segment with the original's edge and coord. Its span comes from the two
		/// points along the offset direction (Y when vertical, X otherwise), clipped to the
		/// offsets. The new segment takes the original's cell, so its list position stays the same.
		/// If original is not in the list nothing changes, and callers holding original keep the
		/// old object.
		/// </summary>
		public virtual void ReplaceSegment(Segment original, Point2 first, Point2 second)
		{
			if (segments == null)
			{
				return;
			}
			double lower;
			double upper;
			if (vertical)
			{
				lower = global::System.Math.Min(first.YCoord, second.YCoord);
				upper = global::System.Math.Max(first.YCoord, second.YCoord);
			}
			else
			{
				lower = global::System.Math.Min(first.XCoord, second.XCoord);
				upper = global::System.Math.Max(first.XCoord, second.XCoord);
			}
			lower = global::System.Math.Max(lower, GetStartOffset());
			upper = global::System.Math.Min(upper, GetEndOffset());
			Segment replacement = new Segment(this, original.edge, original.coord, lower, upper);
			bool replaced = false;
			for (ChainLink cell = segments.FirstCell; cell != null; cell = segments.GetNextCell(cell))
			{
				if (replaced)
				{
					break;
				}
				if (cell.Info == original)
				{
					cell.Info = replacement;
					replaced = true;
				}
			}
		}

		/// <summary>
		/// Ignored when coord is outside the axis range or equals the current coord. A move to a
		/// smaller coord inserts the segment ahead first and then removes a matching cell further
		/// on. A move to a larger coord unlinks the segment by reference first, then searches
		/// onward from there and appends it if no larger coord follows.
		/// </summary>
		public virtual void MoveSegment(Segment segment, double coord)
		{
			if (segments == null)
			{
				return;
			}
			if (coord >= GetStartAxis() && !(coord > GetEndAxis()))
			{
				if (coord == segment.coord)
				{
					return;
				}
				bool done = false;
				if (coord < segment.coord)
				{
					ChainLink cell = segments.FirstCell;
					while (cell != null)
					{
						if (done)
						{
							break;
						}
						double cellCoord = ((Segment)cell.Info).coord;
						if (cellCoord < coord)
						{
							cell = segments.GetNextCell(cell);
						}
						else if (cellCoord == coord)
						{
							Edge cellEdge = ((Segment)cell.Info).edge;
							if (cellEdge != segment.edge)
							{
								cell = segments.GetNextCell(cell);
							}
							else
							{
								done = true;
							}
						}
						else
						{
							segment.SetCoord(coord);
							ChainLink saved = cell;
							segments.InsertAfter(segment, cell);
							cell = saved;
							done = true;
						}
					}
					// Starting from the cell where the first pass stopped, unlinks the first cell
					// whose edge matches the segment's edge.
					done = false;
					while (cell != null && !done)
					{
						Segment current = (Segment)cell.Info;
						if (current.edge == segment.edge)
						{
							segments.RemoveCell(cell);
							done = true;
						}
						else
						{
							cell = segments.GetNextCell(cell);
						}
					}
					return;
				}
				ChainLink next = segments.FirstCell;
				while (next != null)
				{
					if (done)
					{
						break;
					}
					Segment current = (Segment)next.Info;
					if (current == segment)
					{
						segments.RemoveCell(next);
						done = true;
					}
					else
					{
						next = segments.GetNextCell(next);
					}
				}
				done = false;
				while (next != null)
				{
					if (done)
					{
						break;
					}
					double nextCoord = ((Segment)next.Info).coord;
					if (nextCoord < coord)
					{
						next = segments.GetNextCell(next);
						continue;
					}
					if (nextCoord == coord)
					{
						Edge nextEdge = ((Segment)next.Info).edge;
						if (nextEdge == segment.edge)
						{
							done = true;
						}
						else
						{
							next = segments.GetNextCell(next);
						}
						continue;
					}
					segment.SetCoord(coord);
					next = segments.InsertAfter(segment, next);
					done = true;
				}
				// No larger coord follows, so the segment goes to the end of the list with its new
				// coord.
				if (!done)
				{
					segment.SetCoord(coord);
					segments.Add(segment);
				}
			}
		}

		/// <summary>
		/// NaN signals an empty or never-created list. Test for it with double.IsNaN, since NaN
		/// compares unequal to everything.
		/// </summary>
		public virtual double LastCoord()
		{
			if (segments != null && !segments.Empty)
			{
				Segment segment = (Segment)segments.Last;
				return segment.coord;
			}
			return double.NaN;
		}

		public virtual double FirstCoord()
		{
			if (segments != null && !segments.Empty)
			{
				Segment segment = (Segment)segments.First;
				return segment.coord;
			}
			return double.NaN;
		}

		/// <summary>
		/// Forward selects list 0 and backward selects list 1; a list never created counts as 0.
		/// </summary>
		public virtual int CountEstimates(bool forward)
		{
			int index = ((!forward) ? 1 : 0);
			if (estimates[index] == null)
			{
				return 0;
			}
			return estimates[index].Count;
		}

		public virtual EstimateCoord AddEstimate(double coord, double length, bool forward)
		{
			int index = ((!forward) ? 1 : 0);
			if (estimates[index] == null)
			{
				estimates[index] = new ObjectLinkedList();
			}
			EstimateCoord estimate = new EstimateCoord(this, coord, length);
			estimates[index].Add(estimate);
			return estimate;
		}

		/// <summary>
		/// Removes at most one estimate per direction: the first whose coord equals coord exactly.
		/// </summary>
		public virtual void RemoveEstimates(double coord)
		{
			for (int i = 0; i < 2; i++)
			{
				if (estimates[i] == null)
				{
					continue;
				}
				GraphAlgorithms.ICursor cursor = estimates[i].GetCursor();
				while (cursor.IsValid)
				{
					EstimateCoord estimate = (EstimateCoord)cursor.Current;
					if (coord == estimate.coord)
					{
						estimates[i].RemoveAt(cursor);
						break;
					}
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// May return null if no estimate was ever added in that direction.
		/// </summary>
		public virtual ObjectLinkedList GetEstimates(bool forward)
		{
			int index = ((!forward) ? 1 : 0);
			return estimates[index];
		}

		public virtual void PrintEstimates(bool forward)
		{
			global::System.Console.Out.WriteLine("____DEBUG_printEstCoordsSpaceInfos()");
			int index = ((!forward) ? 1 : 0);
			if (estimates[index] == null)
			{
				global::System.Console.Out.WriteLine("  no estimated coords[" + index + "] available");
			}
			else
			{
				global::System.Console.Out.WriteLine("  estimated coords[" + index + "] = " + estimates[index]);
			}
		}

		public virtual bool Reversed()
		{
			return reversed;
		}

		public virtual void SetReversed(bool value)
		{
			reversed = value;
		}

		/// <summary>
		/// Empties the list but keeps it allocated, so GetEstimates then returns an empty list
		/// rather than null.
		/// </summary>
		public virtual void ClearEstimates(bool forward)
		{
			int index = ((!forward) ? 1 : 0);
			if (estimates[index] != null)
			{
				estimates[index].Clear();
			}
		}

		/// <summary>
		/// Accepts a segment from the crossing direction. Its coord must lie in [start offset, end
		/// offset], and its span must overlap the open axis range. The stored copy is clipped to
		/// the axis range: with axis 5..15, a span of 0..8 is kept as 5..8, and a span ending
		/// exactly at 5 is rejected.
		/// </summary>
		public virtual void AddOverlap(Segment segment)
		{
			if (segment.coord >= GetStartOffset() && !(segment.coord > GetEndOffset()) && !(segment.to <= GetStartAxis()) && !(segment.from >= GetEndAxis()))
			{
				double lower = global::System.Math.Max(GetStartAxis(), segment.from);
				double upper = global::System.Math.Min(GetEndAxis(), segment.to);
				Segment overlap = null;
				if (overlaps == null)
				{
					overlaps = new ObjectLinkedList();
					overlap = new Segment(this, segment.edge, segment.coord, lower, upper);
					overlaps.Add(overlap);
					overlapsCreated = true;
					return;
				}
				// Same placement and duplicate rule as AddSegment: an equal coord with the same
				// edge means the overlap is already stored.
				bool found = false;
				ChainLink cell = overlaps.FirstCell;
				while (cell != null)
				{
					if (found)
					{
						break;
					}
					double cellCoord = ((Segment)cell.Info).coord;
					if (cellCoord < segment.coord)
					{
						cell = overlaps.GetNextCell(cell);
						continue;
					}
					if (cellCoord == segment.coord)
					{
						Edge cellEdge = ((Segment)cell.Info).edge;
						if (cellEdge != segment.edge)
						{
							cell = overlaps.GetNextCell(cell);
							continue;
						}
						found = true;
					}
					else
					{
						overlap = new Segment(this, segment.edge, segment.coord, lower, upper);
						cell = overlaps.InsertAfter(overlap, cell);
						found = true;
					}
				}
				if (!found)
				{
					overlap = new Segment(this, segment.edge, segment.coord, lower, upper);
					overlaps.Add(overlap);
				}
			}
		}

		/// <summary>
		/// True when an overlap of another edge at the same coord covers position, ends included.
		/// The scan stops at the first overlap with a larger coord, so it expects the list in
		/// ascending coord order.
		/// </summary>
		public virtual bool HasOverlapAt(double position, double coord, Edge edge)
		{
			if (overlaps == null)
			{
				return false;
			}
			bool done = false;
			bool result = false;
			GraphAlgorithms.ICursor cursor = overlaps.GetCursor();
			while (cursor.IsValid)
			{
				if (done)
				{
					break;
				}
				Segment overlap = (Segment)cursor.Current;
				if (overlap.coord == coord && overlap.edge != edge)
				{
					if (position >= overlap.from && position <= overlap.to)
					{
						done = true;
						result = true;
					}
				}
				else if (overlap.coord > coord)
				{
					done = true;
				}
				cursor.Advance();
			}
			return result;
		}

		public virtual void ClearOverlaps()
		{
			if (overlaps != null && overlapsCreated)
			{
				overlaps.Clear();
			}
		}

		/// <summary>
		/// Counts distinct coords by counting each segment whose coord exceeds the largest seen so
		/// far. The scan starts just below the start axis so the first in-range segment counts;
		/// coords 2, 2, 5 give 2. The segments list must already exist.
		/// </summary>
		public virtual int CountCrossings(ITypedAccessor first, ITypedAccessor second)
		{
			if (crossingCount != -1)
			{
				return crossingCount;
			}
			int count = 0;
			double lastCoord = GetStartAxis() - 1.0;
			GraphAlgorithms.ICursor cursor = segments.GetCursor();
			while (cursor.IsValid)
			{
				Segment segment = (Segment)cursor.Current;
				if (segment.coord > lastCoord)
				{
					count++;
					lastCoord = segment.coord;
				}
				cursor.Advance();
			}
			return count;
		}
	}
}
