/*
 * Generates strings matching any one of its child nodes, numbering values by laying the children's
 * ranges end to end. CalculateCounts keeps running totals in uint and records a new start point
 * wherever a total wraps, which saturates Count. Index(uint) searches only the first unwrapped
 * run, while Index(Chooser) first picks a run and then searches inside it.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE which matches either of several alternatives
    internal class REAlt : RETree
    {
        /// <summary>
        /// Entry k is the possibly wrapped sum of the counts of the first k children; children with
        /// counts 2 and 3 give {0, 2, 5}.
        /// </summary>
        private uint[] m_AccumulatedCounts;
        private uint m_Count;
        /// <summary>
        /// Indices into m_AccumulatedCounts where a run of unwrapped totals begins; the array opens
        /// with 1 and closes with Nodes.Length + 1, so two entries mean no overflow.
        /// </summary>
        private int[] m_StartPoints;

        public RENode[] Nodes { get { return m_Nodes; } }

        public REAlt(params RENode[] nodes) { m_Nodes = nodes; }

        public override RETree CloneTree(RENode[] nodes)
        {
            return new REAlt(nodes);
        }

        public override uint Count
        {
            get
            {
                if (m_AccumulatedCounts == null) CalculateCounts();
                return m_Count;
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(m_Nodes.Length * 2 + 1);
            sb.Append("(");
            IEnumerator<RENode> i = ((IEnumerable<RENode>)m_Nodes).GetEnumerator();
            while (i.MoveNext())
            {
                sb.Append(i.Current);
                while (i.MoveNext())
                {
                    sb.Append("|");
                    sb.Append(i.Current);
                }
            }
            sb.Append(")");
            return sb.ToString();
        }
        public override IEnumerator<string> GetValues()
        {
            foreach (RENode node in m_Nodes)
                foreach (string val in node)
                    yield return val;
        }
        public override string GetRandomValue(Random r)
        {
            // Every alternative is equally likely, whatever its number of values.
            int x = r.Next(m_Nodes.Length);
            return m_Nodes[x].GetRandomValue(r);
        }
        public override int GetMaxLength(int extraRepeats)
        {
            int length = 0;
            foreach (RENode n in m_Nodes)
                length = Math.Max(length, n.GetMaxLength(extraRepeats));
            return length;
        }
        public override string Index(uint i)
        {
            if (m_AccumulatedCounts == null) CalculateCounts();
            if (i >= m_Count) throw new ArgumentOutOfRangeException();

            // With totals {0, 2, 5}, i = 3 misses, x becomes 1, and offset 1 goes to the second
            // child.
            int x = Array.BinarySearch<uint>(
                m_AccumulatedCounts, 0, m_StartPoints[1], i);
            x = x < 0 ? ~x - 1 : x;
            i -= m_AccumulatedCounts[x];
            return m_Nodes[x].Index(i);
        }
        public override string Index(Chooser c)
        {
            if (m_AccumulatedCounts == null) CalculateCounts();

            int j = m_StartPoints.Length - 1;
            int start;
            uint i = c.Next(Count);

            if (j > 1)
            {
                // Split into more and less probable parts.
                if (i < m_AccumulatedCounts[m_AccumulatedCounts.Length - 1])
                    // Infinite AccumulatedCounts means the less probable
                    // part is empty.
                    start = (int)c.Next((uint)j);
                else
                    start = (int)c.Next((uint)(j - 1));
            }
            else
            {
                start = 0;
            }

            // If i lies below every total in the run, x lands on the child whose addition wrapped,
            // and the unsigned subtraction still yields the offset into it.
            int x1 = m_StartPoints[start];
            int x2 = m_StartPoints[start + 1];
            int x = Array.BinarySearch<uint>(m_AccumulatedCounts, x1, x2 - x1, i);
            x = x < 0 ? ~x - 1 : x;
            if (x == x1 - 1) i -= m_AccumulatedCounts[x1 - 1];
            else i -= m_AccumulatedCounts[x];
            RENode node = m_Nodes[x];
            return node.Index(c.UnChoose(i, node.Count));
        }

        protected override void ResetCounts()
        {
            CalculateCounts();
        }

        private void CalculateCounts()
        {
            m_AccumulatedCounts = new uint[m_Nodes.Length + 1];
            List<int> startPoints = new List<int>();
            uint accCount = 0;
            m_AccumulatedCounts[0] = 0;
            startPoints.Add(1);
            for (int i = 0; i < m_Nodes.Length; i++)
            {
                RENode node = m_Nodes[i];
                uint newAccCount = accCount + node.Count;
                // A smaller sum means uint wrapped, so a new run starts here.
                if (newAccCount < accCount) startPoints.Add(i + 1);
                accCount = newAccCount;
                m_AccumulatedCounts[i + 1] = accCount;
            }
            startPoints.Add(m_Nodes.Length + 1);
            m_StartPoints = startPoints.ToArray();
            // Any wrap makes the exact count unrepresentable, so it saturates.
            if (m_StartPoints.Length > 2)
                m_Count = uint.MaxValue;
            else
                m_Count = accCount;
        }
    }
}
