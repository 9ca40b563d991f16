/*
 * Base for nodes that repeat one child between m_Min and m_Max times, supporting full enumeration,
 * random generation and selection by index across all allowed lengths. The constructor fixes the
 * bounds and caches Count; ResetCounts recomputes it, and RERepeatMany changes m_Max before
 * calling the base setter. Counts saturate at uint.MaxValue instead of overflowing, and
 * Index(uint) orders shorter repetitions before longer ones.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    /// <summary>
    /// The base class for regular expression nodes that represent
    /// repetition of the child node.
    /// </summary>
    internal abstract class RERepeat : REUnary
    {
        protected readonly int m_Min;
        private uint m_Count;

        protected int m_Max;

        public RERepeat(RENode re, int min, int max)
        {
            m_Re = re;
            m_Min = min;
            m_Max = max;
            CalculateCounts();
        }

        public override uint Count
        {
            get { return m_Count; }
        }

        public override IEnumerator<string> GetValues()
        {
            // Lists every value with m_Min repetitions first, then each longer length up to m_Max.
            for (int i = m_Min; i <= m_Max; i++)
            {
                IEnumerator<string> iter = GetValues(i);
                while (iter.MoveNext())
                {
                    yield return iter.Current;
                }
            }
        }

        public override string GetRandomValue(Random r)
        {
            // Random.Next excludes its upper bound, and the complements map [~max, -min) onto
            // [min, max] without computing max+1, which would overflow for int.MaxValue. For
            // example, min 2 and max 5 draw from -6..-3, giving 5..2.
            int n = ~r.Next(~m_Max, -m_Min);
            var sb = new StringBuilder(n);
            var strings = new string[n];
            for (int i = 0; i < n; i++)
            {
                strings[i] = m_Re.GetRandomValue(r);
            }
            return StringConcat(strings);
        }

        public override string Index(uint u)
        {
            var result = new List<string>();
            uint count = m_Re.Count;
            for (int i = 0; i < m_Max; i++)
            {
                // Skip optional items
                if (i >= m_Min)
                {
                    // Each optional position costs one index value to include. With a child of two
                    // values a and b, and min 0, max 2, u=0 gives "", 1 gives "a", 2 gives "b" and
                    // 3 gives "aa".
                    if (u == 0)
                    {
                        break;
                    }
                    u = u - 1;
                }
                
                // Mixed-radix digit: the remainder picks the child value, and the quotient carries
                // on to the next position.
                uint j = u % count;
                u /= count;
                result.Add(m_Re.Index(j));
            }
            result.Reverse();
            return StringConcat(result.ToArray());
        }

        public override string Index(Chooser c)
        {
            uint u = c.Next(Count);
            c = c.UnChoose(u, Count);

            var result = new List<string>();
            int cutoff = 0;
            for (int i = 0; i < m_Max; i++)
            {
                // Skip optional items
                if (i >= m_Min)
                {
                    if (c.IsExhausted())
                    {
                        if (cutoff == 0)
                        {
                            // Once the chooser has run out, a stopping position between here and
                            // m_Max is drawn once and reused for the rest of the loop.
                            cutoff = (int) (i + c.Next((uint)(m_Max - i + 1)));
                        }
                        if (i == cutoff)
                        {
                            break;
                        }
                    }
                    else if (c.TestZeroWithDecrement())
                    {
                        break;
                    }
                }

                result.Add(m_Re.Index(c));
            }
            result.Reverse();
            return StringConcat(result.ToArray());
        }

        protected override void ResetCounts()
        {
            CalculateCounts();
        }

        private IEnumerator<string> GetValues(int n)
        {
            var i = n;
            if (i == 0)
            {
                yield return "";
            }
            else
            {
                IEnumerator<string> iter = GetValues(n - 1);
                while (iter.MoveNext())
                {
                    foreach (string m_ReValue in m_Re)
                    {
                        // For each string with n-1 repetitions, every child value is appended, so
                        // the last position varies fastest.
                        yield return StringAdd(iter.Current, m_ReValue);
                    }
                }
            }
        }

        private uint GetCount()
        {
            uint total = 0;
            uint count = m_Re.Count;
            switch (count)
            {
                case 0:
                    return 0;
                case 1:
                    // A child with one value gives one string per allowed length, so the count is
                    // the number of lengths.
                    return (uint) (m_Max - m_Min + 1);
                default:
                    // If count^max already saturates, the total would too, so the geometric sum is
                    // skipped.
                    if (MathUtil.PowClamp(count, (uint) m_Max) == uint.MaxValue)
                    {
                        return uint.MaxValue;
                    }
                    uint sum = MathUtil.PowClamp(count, (uint) m_Min);
                    // Sums count^min through count^max; for count 2, min 1 and max 3 this gives
                    // 2+4+8 = 14.
                    for (int i = m_Min; i <= m_Max; i++)
                    {
                        total = MathUtil.AddClamp(total, sum);
                        sum = MathUtil.MulClamp(sum, count);
                        if (total == uint.MaxValue) break;
                    }
                    return total;
            }
        }

        private void CalculateCounts()
        {
            m_Count = GetCount();
        }
    }
}
