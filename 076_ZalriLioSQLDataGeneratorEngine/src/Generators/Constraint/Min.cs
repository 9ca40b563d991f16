/*
 * A range bounded only below; And intersects it with another range, widening to an Interval when
 * the other has an upper end.
 */
#region Using Statements

using System;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class Min : Range
    {
        public Min(IComparable from, bool includeFrom)
        {
            From = from;
            FromIncluded = includeFrom;
        }

        public Min(IComparable from)
            : this(from, true)
        {
        }

        public override IComparable From { get; }

        public override bool FromIncluded { get; }

        public override bool ToIncluded => false;

        public override bool HasFrom => true;

        public override bool HasTo => false;

        public override IComparable To => throw new NotImplementedException();

        public override Range And(Range other)
        {
            if (other.HasTo)
            {
                // Building an Interval from this lower end and the other's upper end, then
                // intersecting with the other again, also applies the other's lower end if it has
                // one.
                return new Interval(From, FromIncluded, other.To, other.ToIncluded).And(other);
            }

            if (other.HasFrom)
            {
                IComparable newFrom;
                bool newFromIncluded;
                Max(out newFrom, out newFromIncluded, From, FromIncluded, other.From, other.FromIncluded);
                return new Min(newFrom, newFromIncluded);
            }

            // The other has no ends, as with FullRange, so this range is already the result.
            return this;
        }
    }
}
