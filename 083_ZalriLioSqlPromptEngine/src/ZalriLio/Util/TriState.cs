/*
 * Represents a three-valued logic value held in one sbyte, -1 for False, 0 for Unknown and 1 for
 * True, so default(TriState) equals Unknown. Instances come only from the three static fields, the
 * implicit bool conversion and the operators, which keep the value within that range.
 */
using System;

namespace ZalriLio.Util
{
    /// <summary>
    /// TriState typesafe enum, <see href="http://www.javaworld.com/javaworld/javaqa/2003-05/01-qa-0509-tristate.html">details</see>
    /// </summary>
    public struct TriState
    {
        public static readonly TriState False = new TriState(-1);
        public static readonly TriState Unknown = new TriState(0);
        public static readonly TriState True = new TriState(1);
        private readonly sbyte _value;

        private TriState(sbyte value)
        {
            _value = value;
        }

        public static implicit operator TriState(bool value)
        {
            return value ? True : False;
        }

        public static bool operator ==(TriState x, TriState y)
        {
            return x._value == y._value;
        }

        public static bool operator !=(TriState x, TriState y)
        {
            return x._value != y._value;
        }

        public override bool Equals(object obj)
        {
            return obj is TriState && _value == ((TriState) obj)._value;
        }

        public override int GetHashCode()
        {
            return _value;
        }

        public override string ToString()
        {
            return IsTrue ? "True" : IsFalse ? "False" : "Unknown";
        }

        /// <summary>
        /// Matches True and False ignoring case under the invariant culture; any other text,
        /// including null, yields Unknown.
        /// </summary>
        public static TriState Parse(string value)
        {
            if (string.Equals(value, "True", StringComparison.InvariantCultureIgnoreCase))
            {
                return True;
            }
            return string.Equals(value, "False", StringComparison.InvariantCultureIgnoreCase) ? False : Unknown;
        }

        public bool IsKnown
        {
            get { return _value != 0; }
        }

        public bool IsTrue
        {
            get { return _value > 0; }
        }

        public bool IsFalse
        {
            get { return _value < 0; }
        }

        public static TriState operator &(TriState x, TriState y)
        {
            // AND is the minimum
            return new TriState(Math.Min(x._value, y._value));
        }

        public static TriState operator |(TriState x, TriState y)
        {
            // OR is the maximum
            return new TriState(Math.Max(x._value, y._value));
        }

        /// <summary>
        /// Negated product: True^True gives -(1*1) = -1, False; True^False gives 1, True; any
        /// Unknown operand gives 0.
        /// </summary>
        public static TriState operator ^(TriState x, TriState y)
        {
            // Making Unknown absorbing
            return new TriState((sbyte) (-x._value*y._value));
        }

        public static TriState operator !(TriState x)
        {
            return new TriState((sbyte) -x._value);
        }

        /// <summary>
        /// An if on Unknown takes the else branch, because operator true holds only for True.
        /// </summary>
        public static bool operator true(TriState x)
        {
            return x.IsTrue;
        }

        /// <summary>
        /// With this operator, x &amp;&amp; y short-circuits only when x is False; Unknown
        /// &amp;&amp; y still evaluates y and combines through operator &amp;.
        /// </summary>
        public static bool operator false(TriState x)
        {
            return x.IsFalse;
        }
    }
}
