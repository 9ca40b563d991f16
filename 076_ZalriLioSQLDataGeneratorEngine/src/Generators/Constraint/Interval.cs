/*
 * A range with both ends set, each open or closed. The factory methods name the four end
 * combinations, and And intersects it with any other Range, giving an Interval, a SpecificValue or
 * a NoValue.
 */
#region Using Statements

using System;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class Interval : Range
    {
        public Interval(IComparable from, bool includeFrom, IComparable to, bool includeTo)
        {
            From = from;
            To = to;
            FromIncluded = includeFrom;
            ToIncluded = includeTo;
        }

        /// <summary>
        /// The two-argument form is closed at both ends.
        /// </summary>
        public Interval(IComparable from, IComparable to)
            : this(from, true, to, true)
        {
        }

        public override IComparable From { get; }

        public override IComparable To { get; }

        public override bool FromIncluded { get; }

        public override bool ToIncluded { get; }

        public override bool HasFrom => true;

        public override bool HasTo => true;

        public static Interval Closed(IComparable from, IComparable to)
        {
            return new Interval(from, true, to, true);
        }

        public static Interval Open(IComparable from, IComparable to)
        {
            return new Interval(from, false, to, false);
        }

        public static Interval OpenClose(IComparable from, IComparable to)
        {
            return new Interval(from, false, to, true);
        }

        public static Interval CloseOpen(IComparable from, IComparable to)
        {
            return new Interval(from, true, to, false);
        }

        public override Range And(Range other)
        {
            IComparable newFrom = From;
            IComparable newTo = To;
            bool newFromIncluded = FromIncluded;
            bool newToIncluded = ToIncluded;

            // Only the ends the other range has are combined; a Min, say, leaves this upper end as
            // it is.
            if (other.HasFrom)
            {
                Max(out newFrom, out newFromIncluded, From, FromIncluded, other.From, other.FromIncluded);
            }

            if (other.HasTo)
            {
                Min(out newTo, out newToIncluded, To, ToIncluded, other.To, other.ToIncluded);
            }
            int compare;
            try
            {
                // CompareTo on bounds of mismatched types throws ArgumentException; that case is
                // taken as from below to, so a plain Interval is returned.
                compare = newFrom.CompareTo(newTo);
            }
            catch (ArgumentException) 
            {
                compare = -1;
            }
            // Any positive result (from above to) is normalised to 1 and is treated as empty by
            // the checks below.
            if (compare > 0)
            {
                compare = 1;
            }
            if (compare < 0)
            {
                return new Interval(newFrom, newFromIncluded, newTo, newToIncluded);
            }
            // Equal ends form a single value only when both are closed, e.g. [5, 5] becomes
            // SpecificValue(5) while [5, 5) or (5, 5] becomes NoValue.
            if (compare == 0 && newFromIncluded && newToIncluded)
            {
                return new SpecificValue(newFrom);
            }
            return new NoValue();
        }
    }
}
