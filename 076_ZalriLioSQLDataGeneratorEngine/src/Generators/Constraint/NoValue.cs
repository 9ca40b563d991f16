/*
 * The empty range: And returns it whatever the argument, and its placeholder ends are 0, both
 * excluded, with HasFrom and HasTo set.
 */
#region Using Statements

using System;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class NoValue : Range
    {
        public override IComparable From => 0;

        public override IComparable To => 0;

        public override bool FromIncluded => false;

        public override bool ToIncluded => false;

        public override bool HasFrom => true;

        public override bool HasTo => true;

        public override Range And(Range range)
        {
            return this;
        }
    }
}
