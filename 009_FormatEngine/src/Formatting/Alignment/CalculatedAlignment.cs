/*
 * Holds the layout result for a single token: line breaks before it, spacing on each side, the
 * planned Column and the ActualColumn, and the anchor token and offset used by relative alignment;
 * RelativeAligner and AlignmentProvider write into the same instance after it is created.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment
{
    internal class CalculatedAlignment
    {
        public int LinesBefore { get; set; }
        public bool SpaceAfter { get; set; }
        public bool SpaceBefore { get; set; }
        public int Column { get; set; }
        public bool TabStop { get; set; }
        public bool CollapseIfShort { get; set; }
        public int ActualColumn { get; set; }
        public TSqlParserToken RelativelyAlignedToToken { get; set; }
        public int RelativeAlignmentOffset { get; set; }
        public TSqlParserToken Token { get; }
        public OffsetIfBrokenRule OffsetIfBroken { get; set; }
        private HashSet<int> AppliedAlignments { get; } = new HashSet<int>();

        public CalculatedAlignment(TSqlParserToken token)
        {
            Token = token;
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls, arguments included, from builds without DEBUG, so
        /// AppliedAlignments only collects rule ids in debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        public void AddAppliedAlignment(int id)
        {
            AppliedAlignments.Add(id);
        }

        public override string ToString()
        {
            // Columns are printed zero-padded to three digits, e.g. Column 7 as 007.
            return $"Lines: {LinesBefore}, Spaces: {(SpaceBefore ? 1 : 0)} => {(SpaceAfter ? 1 : 0)}, TabStop: {(TabStop ? 1 : 0)}, Column: {Column:000}, ActualColumn: {ActualColumn:000}, Text: {Token.Text}";
        }
    }
}
