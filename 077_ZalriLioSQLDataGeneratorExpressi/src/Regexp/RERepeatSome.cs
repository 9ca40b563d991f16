/*
 * Repeats its child between m_Min and m_Max times; the single-number constructor fixes both, and
 * ToString prints {n} or {min,max}.
 */
using System;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE which matches its child between a minimum and a maximum number of times
    internal class RERepeatSome : RERepeat
    {
        public RERepeatSome(RENode re, int num) : base(re, num, num) {}
        public RERepeatSome(RENode re, int min, int max) : base(re, min, max) {}

	public override REUnary CloneUnary(RENode re)
        {
            return new RERepeatSome(re, m_Min, m_Max);
        }
        public override string ToString()
        {
            return string.Format(
                m_Min==m_Max ? "({0}){{{1}}}" : "({0}){{{1},{2}}}", 
                m_Re, m_Min, m_Max);
        }
        public override int GetMaxLength(int extraRepeats)
        {
            int max = m_Max;
            // The 64-bit product cannot overflow and is capped at int.MaxValue: a child of length
            // 5 repeated up to 3 times gives 15.
            return (int)Math.Min((ulong)m_Re.GetMaxLength(extraRepeats) * (ulong)max, int.MaxValue);
        }
    }
}
