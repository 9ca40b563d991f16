using System;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    /// <summary>
    /// A node that represents a repetition with the child nested
    /// between at least min and infinity times inclusive.
    /// </summary>
    internal class RERepeatMany : RERepeat
    {
        public RERepeatMany(RENode re, int min) : base(re, min, int.MaxValue)
        {
        }

        /// <summary>
        /// Setting this caps the open upper bound at min+value, so listing and counting work over a
        /// finite range.
        /// </summary>
        public override int MaxExtraRepeats
        {
            set
            {
                m_Max = m_Min + value;
                base.MaxExtraRepeats = value;
            }
        }

        public override string ToString()
        {
            return String.Format("({0}){{{1},}}", m_Re, m_Min);
        }

        /// <summary>
        /// The upper bound is taken as min+extraRepeats copies of the child's longest string,
        /// clamped to int.MaxValue.
        /// </summary>
        public override int GetMaxLength(int extraRepeats)
        {
            var repeats = m_Min + extraRepeats;
            return (int)Math.Min((ulong)m_Re.GetMaxLength(extraRepeats) * (ulong)repeats, int.MaxValue);
        }

        public override REUnary CloneUnary(RENode re)
        {
            return new RERepeatMany(re, m_Min);
        }
    }
}
