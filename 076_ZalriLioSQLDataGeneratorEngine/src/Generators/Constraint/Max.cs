/*
 * A range bounded only above; And intersects it with another range, widening to an Interval when
 * the other has a lower end.
 */
#region Using Statements

using System;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class Max : Range
    {
        public Max(IComparable to, bool includeTo)
        {
            To = to;
            ToIncluded = includeTo;
        }

        public Max(IComparable to)
            : this(to, true)
        {
        }

        public override IComparable To { get; }

        public override bool ToIncluded { get; }

        public override bool FromIncluded => false;

        public override bool HasFrom => false;

        public override bool HasTo => true;

        public override IComparable From => throw new NotImplementedException();

        public override Range And(Range other)
        {
            if (other.HasFrom)
            {
                // Building an Interval from the other's lower end and this upper end, then
                // intersecting with the other again, also applies the other's upper end if it has
                // one.
                return new Interval(other.From, other.FromIncluded, To, ToIncluded).And(other);
            }

            if (other.HasTo)
            {
                IComparable newTo;
                bool newToIncluded;
                Min(out newTo, out newToIncluded, To, ToIncluded, other.To, other.ToIncluded);
                return new Max(newTo, newToIncluded);
            }

            // The other has no ends, as with FullRange, so this range is already the result.
            return this;
        }
    }
}
