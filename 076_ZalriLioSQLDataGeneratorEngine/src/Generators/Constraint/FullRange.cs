/*
 * An unbounded range: From and To throw, so callers must check HasFrom and HasTo first, and And
 * returns the other range unchanged.
 */
using System;
namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class FullRange : Range
    {
        public override bool FromIncluded => false;

        public override bool ToIncluded => false;

        public override bool HasFrom => false;

        public override bool HasTo => false;

        public override IComparable From => throw new NotImplementedException();

        public override IComparable To => throw new NotImplementedException();

        public override Range And(Range other)
        {
            return other;
        }
    }
}
