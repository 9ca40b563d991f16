/*
 * Keeps time ranges in a SortedList ordered by Start and merges overlapping ranges as they are
 * added. It reports which parts of a query range are uncovered, whether one stored range covers
 * it, and drops time up to a cutoff. MaxTime tracks the greatest End ever added and is not lowered
 * by DeleteBefore.
 */
using System;
using System.Collections.Generic;
namespace ZalriLio.SQLBackup.Engine
{
	internal class DateRangeSet
	{
		private DateTime m_maxTime = System.DateTime.MinValue;

		private SortedList<DateRange, bool> ranges = new SortedList<DateRange, bool>();

		public DateTime MaxTime
		{
			get
			{
				return this.m_maxTime;
			}
		}

		public void Add(DateRange range)
		{
			// Changes go to a copy swapped in at the end, since removing from ranges while
			// enumerating its Keys would throw.
			SortedList<DateRange, bool> sortedList = new SortedList<DateRange, bool>(this.ranges);
			bool merging = false;
			foreach (DateRange current in this.ranges.Keys)
			{
				DateRangeIntersect dateRangeIntersect = current.Intersect(range);
				if (dateRangeIntersect == DateRangeIntersect.Contains)
				{
					return;
				}
				if (dateRangeIntersect == DateRangeIntersect.None)
				{
					if (merging)
					{
						break;
					}
				}
				else
				{
					// Example: with 1..5 and 8..12 stored, adding 4..9 first meets 1..5 as
					// ContainsStart and grows to 1..9. It then meets 8..12 as ContainsEnd, grows
					// to 1..12 and stops scanning, since later ranges start after 8.
					if (dateRangeIntersect == DateRangeIntersect.ContainsEnd)
					{
						sortedList.Remove(current);
						range.Union(current);
						break;
					}
					if (dateRangeIntersect == DateRangeIntersect.Contained)
					{
						sortedList.Remove(current);
					}
					else
					{
						merging = true;
						sortedList.Remove(current);
						range.Union(current);
					}
				}
			}
			sortedList.Add(range, true);
			if (range.End > this.m_maxTime)
			{
				this.m_maxTime = range.End;
			}
			this.ranges = sortedList;
		}

		public SortedList<DateRange, bool> FindGaps(DateRange range)
		{
			SortedList<DateRange, bool> sortedList = new SortedList<DateRange, bool>();
			foreach (DateRange current in this.ranges.Keys)
			{
				DateRangeIntersect dateRangeIntersect = current.Intersect(range);
				if (dateRangeIntersect == DateRangeIntersect.Contains)
				{
					return sortedList;
				}
				if (dateRangeIntersect != DateRangeIntersect.Contained)
				{
					if (dateRangeIntersect == DateRangeIntersect.ContainsEnd)
					{
						sortedList.Add(new DateRange(range.Start, current.Start - new TimeSpan(1L)), true);
						return sortedList;
					}
					if (dateRangeIntersect == DateRangeIntersect.ContainsStart)
					{
						range.Start = current.End + new TimeSpan(1L);
					}
					if (dateRangeIntersect == DateRangeIntersect.None && range.End < current.Start)
					{
						sortedList.Add(range, true);
						return sortedList;
					}
				}
				else
				{
					// Gaps end one tick before a stored range starts and resume one tick after it
					// ends. For example, stored 10..20 and query 5..25 give the gaps 5..(10 minus
					// a tick) and (20 plus a tick)..25.
					sortedList.Add(new DateRange(range.Start, current.Start - new TimeSpan(1L)), true);
					range.Start = current.End + new TimeSpan(1L);
				}
			}
			sortedList.Add(range, true);
			return sortedList;
		}

		public void DeleteBefore(DateTime before)
		{
			SortedList<DateRange, bool> sortedList = new SortedList<DateRange, bool>();
			foreach (DateRange current in this.ranges.Keys)
			{
				if (current.Start > before)
				{
					sortedList.Add(current, true);
				}
				else
				{
					if (current.End > before)
					{
						sortedList.Add(new DateRange(new DateTime(before.Ticks + 1L), current.End), true);
					}
				}
			}
			this.ranges = sortedList;
		}

		public bool Covers(DateRange range)
		{
			foreach (DateRange current in this.ranges.Keys)
			{
				DateRangeIntersect dateRangeIntersect = current.Intersect(range);
				if (dateRangeIntersect == DateRangeIntersect.Contains)
				{
					return true;
				}
				if (dateRangeIntersect == DateRangeIntersect.ContainsEnd)
				{
					return false;
				}
				// Stored ranges are sorted by start, so once one starts after the query ends, none
				// later can cover it.
				if (dateRangeIntersect == DateRangeIntersect.None && range.End < current.Start)
				{
					break;
				}
			}
			return false;
		}
	}
}
