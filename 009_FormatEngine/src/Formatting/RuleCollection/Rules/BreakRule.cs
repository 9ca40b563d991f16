/*
 * Groups tokens where a break may be made, under a break type, an optional item count, a name and
 * a Performed flag, with a fresh Id from IdProvider set in the constructor. The break points sit
 * in a hash set, so adding a token twice keeps one copy.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Rules
{
    internal class BreakRule : IAlignmentWithId
    {
        private readonly HashSet<TSqlParserToken> m_BreakPoints = new HashSet<TSqlParserToken>();

        public BreakRule()
        {
            Id = IdProvider.Next();
        }

        public IEnumerable<TSqlParserToken> BreakPoints
        {
            // Sorted by source offset each time it is enumerated, because the hash set has no
            // defined order.
            get { return m_BreakPoints.OrderBy(point => point.Offset); }
        }

        public int Id { get; private set; }

        public BreakType BreakType { get; set; }
        public int? ItemCount { get; set; }
        public string Name { get; set; }
        public bool Performed { get; set; }

        public void AddBreakPoint(TSqlParserToken breakPoint)
        {
            m_BreakPoints.Add(breakPoint);
        }

        public override string ToString()
        {
            // The hash set is listed in its own order, not by offset.
            if (m_BreakPoints.Count >= 2)
            {
                return string.Format("{0} on [{1}]", BreakType, string.Join(", ", m_BreakPoints.Select(point => point.Text)));
            }
            if (m_BreakPoints.Count >= 1)
            {
                return string.Format("{0} on {1}", BreakType, m_BreakPoints.ElementAt(0).Text);
            }
            return string.Format("{0} (no BreakPoint tokens)", BreakType);
        }
    }
}
