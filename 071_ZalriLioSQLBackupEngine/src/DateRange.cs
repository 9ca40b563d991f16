/*
 * A mutable pair of times with inclusive ends. Intersect classifies where another range lies
 * relative to this one, DoIntersect turns that into the overlap, and Union widens this range in
 * place. Ordering and equality look only at Start, which lets DateRangeSet key a SortedList by
 * start time.
 */
using System;
namespace ZalriLio.SQLBackup.Engine
{
	internal struct DateRange : IComparable<DateRange>, IEquatable<DateRange>
	{
		public DateTime Start;

		public DateTime End;

		public DateRange(DateTime _start, DateTime _end)
		{
			this.Start = _start;
			this.End = _end;
		}

		public DateRangeIntersect Intersect(DateRange other)
		{
			bool startInside = other.Start >= this.Start && other.Start <= this.End;
			bool endInside = other.End >= this.Start && other.End <= this.End;
			DateRangeIntersect result;
			if (startInside && endInside)
			{
				result = DateRangeIntersect.Contains;
			}
			else
			{
				if (endInside)
				{
					result = DateRangeIntersect.ContainsEnd;
				}
				else
				{
					if (startInside)
					{
						result = DateRangeIntersect.ContainsStart;
					}
					else
					{
						// Example with this 10..20: other 12..18 is Contains, 5..15 is
						// ContainsEnd, 15..25 is ContainsStart, 5..25 is Contained and 25..30 is
						// None. 10..25 is ContainsStart because the bounds are inclusive.
						if (other.Start < this.Start && other.End > this.End)
						{
							result = DateRangeIntersect.Contained;
						}
						else
						{
							result = DateRangeIntersect.None;
						}
					}
				}
			}
			return result;
		}

		public DateRange DoIntersect(DateRange other)
		{
			DateRangeIntersect dateRangeIntersect = this.Intersect(other);
			DateRange result;
			switch (dateRangeIntersect)
			{
			case DateRangeIntersect.Contained:
				result = this;
				return result;
			case DateRangeIntersect.ContainsEnd:
				result = new DateRange(this.Start, other.End);
				return result;
			case DateRangeIntersect.ContainsStart:
				result = new DateRange(other.Start, this.End);
				return result;
			case DateRangeIntersect.Contains:
				result = other;
				return result;
			}
			throw new ArgumentOutOfRangeException("other", "No intersection");
		}

		/// <summary>
		/// Mutates this, so when called on a copy held in a variable, only that copy changes.
		/// </summary>
		public void Union(DateRange other)
		{
			if (other.Start < this.Start)
			{
				this.Start = other.Start;
			}
			if (other.End > this.End)
			{
				this.End = other.End;
			}
		}

		public int CompareTo(DateRange other)
		{
			return this.Start.CompareTo(other.Start);
		}

		public bool Equals(DateRange other)
		{
			// Ranges with equal Start compare equal whatever their End.
			return this.Start == other.Start;
		}

		public override string ToString()
		{
			return this.Start + " - " + this.End;
		}
	}
}
