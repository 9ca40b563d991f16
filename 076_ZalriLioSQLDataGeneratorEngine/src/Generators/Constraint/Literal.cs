/*
 * Atom holding one comparable value, printed in single quotes, e.g. 42 prints as '42'.
 */
#region Using Statements

using System;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class Literal : Atom
    {
        public Literal(IComparable value)
        {
            Value = value;
        }

        public IComparable Value { get; }

        public override string ToString()
        {
            return $"'{Value}'";
        }
    }
}
