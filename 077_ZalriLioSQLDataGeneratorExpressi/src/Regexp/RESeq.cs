/*
 * Represents a concatenation of child nodes. Its count is the product of the children's counts,
 * saturating at uint.MaxValue. Enumeration yields the cartesian product with the first child
 * varying slowest, random generation joins one random value per child, and Index decodes a number
 * as mixed-radix digits with the last child as the least significant digit. The count is cached at
 * construction and refreshed by ResetCounts.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    /// <summary>
    /// A RETree implementation representing a sequential node.
    /// </summary>
    internal class RESeq : RETree
    {
        private uint m_Count;

        public RESeq(params RENode[] nodes)
        {
            m_Nodes = nodes;
            CalculateCounts();
        }

        public RENode[] Nodes
        {
            get { return m_Nodes; }
        }

        public override uint Count
        {
            get { return m_Count; }
        }

        public override RETree CloneTree(RENode[] nodes)
        {
            return new RESeq(nodes);
        }

        public override string ToString()
        {
            var sb = new StringBuilder(m_Nodes.Length*2 + 1);
            sb.Append("(");
            var iter = m_Nodes.GetEnumerator();
            if (iter.MoveNext())
            {
                // Children are written back to back with no separator; the first/rest split has no
                // effect on the output.
                sb.Append(iter.Current);
            }
            while (iter.MoveNext())
            {
                sb.Append(iter.Current);
            }
            sb.Append(")");
            return sb.ToString();
        }

        public override IEnumerator<string> GetValues()
        {
            return GetValues(0);
        }

        public override string GetRandomValue(Random r)
        {
            var strings = new string[m_Nodes.Length];
            int i = 0;
            foreach (var re in m_Nodes)
            {
                strings[i++] = re.GetRandomValue(r);
            }
            return StringConcat(strings);
        }

        public override int GetMaxLength(int extraRepeats)
        {
            var total = 0UL;
            foreach (var node in m_Nodes)
            {
                total += (ulong)node.GetMaxLength(extraRepeats);
            }
            total = Math.Min(total, int.MaxValue);
            return (int) total;
        }

        public override string Index(uint u)
        {
            var count = m_Nodes.Length;
            var result = new string[count];
            // With child counts [2,3] and u=4, the last child gets 4%3=1 and u becomes 1, then the
            // first child gets 1%2=1, so both take their second value.
            for (int i = count - 1; i >= 0; i--)
            {
                var node = m_Nodes[i];
                var n = node.Count;
                var j = u % n;
                u /= n;
                result[i] = node.Index(j);
            }
            return StringConcat(result);
        }

        public override string Index(Chooser c)
        {
            var count = m_Nodes.Length;
            var result = new string[count];
            for (int i = count - 1; i >= 0; i--)
            {
                var node = m_Nodes[i];
                // All children draw from the same chooser, last child first, so the order of draws
                // is fixed by this reverse loop.
                result[i] = node.Index(c); 
            }
            return StringConcat(result);
        }

        protected override void ResetCounts()
        {
            CalculateCounts();
        }

        private void CalculateCounts()
        {
            m_Count = 1;
            foreach (var node in m_Nodes)
            {
                // Stops at saturation, since multiplying further cannot lower the clamped value.
                m_Count = MathUtil.MulClamp(m_Count, node.Count);
                if (m_Count == uint.MaxValue)
                {
                    break;
                }
            }
        }

        private IEnumerator<string> GetValues(int i)
        {
            if (i == m_Nodes.Length)
            {
                yield return "";
            }
            else
            {
                // Recurses over the remaining children for each value of child i, ending with ""
                // after the last child, which yields the full product in order.
                foreach (string prefix in m_Nodes[i])
                {
                    IEnumerator<string> iter = GetValues(i + 1);
                    while (iter.MoveNext())
                    {
                        yield return StringAdd(prefix, iter.Current);
                    }
                }
            }
        }
    }
}
