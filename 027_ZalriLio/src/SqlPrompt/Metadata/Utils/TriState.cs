/*
 * Three-valued logic stored as -1, 0 and 1: & takes the minimum, | the maximum, ^ the negated
 * product and ! the negation. So False & Unknown is False, True | Unknown is True, and ^ with
 * Unknown gives Unknown. A default TriState holds 0, which is Unknown.
 */
#pragma warning disable 659

using System;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public struct TriState
    {
//ncrunch: no coverage start
        // constants
        public static readonly TriState False = new TriState(-1);
        public static readonly TriState Unknown = new TriState(0);
        public static readonly TriState True = new TriState(1);

        public static implicit operator TriState(bool value)
        {
            return value ? True : False;
        }

        public static bool operator ==(TriState x, TriState y)
        {
            return x.m_Value == y.m_Value;
        }

        public static bool operator !=(TriState x, TriState y)
        {
            return x.m_Value != y.m_Value;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TriState))
            {
                return false;
            }
            return m_Value == ((TriState)obj).m_Value;
        }

        public override string ToString()
        {
            if (IsTrue)
            {
                return "True";
            }
            if (IsFalse)
            {
                return "False";
            }
            return "Unknown";
        }
//ncrunch: no coverage end

        public bool? AsBool
        {
            get
            {
                // Unknown maps to null.
                return IsTrue ? true : IsFalse ? (bool?)false : null;
            }
        }

        /// <summary>
        /// Matches "true" or "false" in any letter case; anything else, null included, gives
        /// Unknown.
        /// </summary>
        public static TriState Parse(string value)
        {
            if (String.Equals(value, "True", StringComparison.InvariantCultureIgnoreCase))
            {
                return True;
            }
            if (String.Equals(value, "False", StringComparison.InvariantCultureIgnoreCase))
            {
                return False;
            }
            return Unknown;
        }

        readonly sbyte m_Value;

        TriState(sbyte value)
        {
            m_Value = value;
        }

        public bool IsKnown
        {
            get { return m_Value != 0; }
        }

        public bool IsTrue
        {
            get { return m_Value > 0; }
        }

        public bool IsFalse
        {
            get { return m_Value < 0; }
        }

        public static TriState operator &(TriState x, TriState y)
        {
            return new TriState(Math.Min(x.m_Value, y.m_Value));
        }

        public static TriState operator |(TriState x, TriState y)
        {
            return new TriState(Math.Max(x.m_Value, y.m_Value));
        }

        /// <summary>
        /// True ^ True is -(1*1) = -1, which is False, while True ^ False is 1, which is True.
        /// </summary>
        public static TriState operator ^(TriState x, TriState y)
        {
            return new TriState((sbyte)(-x.m_Value * y.m_Value));
        }

        /// <summary>
        /// Negating 0 leaves Unknown unchanged.
        /// </summary>
        public static TriState operator !(TriState x)
        {
            return new TriState((sbyte)(-x.m_Value));
        }

        /// <summary>
        /// Together with operator false, this makes x &amp;&amp; y return x when false(x) holds and
        /// x &amp; y otherwise. Unknown answers neither test, so both sides get combined.
        /// </summary>
        public static bool operator true(TriState x)
        {
            return x.IsTrue;
        }

        public static bool operator false(TriState x)
        {
            return x.IsFalse;
        }

        public override int GetHashCode()
        {
            return m_Value; // It's either -1 (false), 0 (unknown) or 1 (true) given how it is constructed
        }
    }
}
