/*
 * Places tokens relative to an anchor token whose alignment is already in the shared map. At
 * construction it records, for each anchor named by a relative rule in the trie, the anchor's
 * length and whether that rule is right-aligned. DoRelativeAlignment then turns a token's rule
 * into a Column and into an offset from the anchor's ActualColumn, both stored on the token's
 * CalculatedAlignment so later passes can recompute the position from the anchor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment
{
    internal class RelativeAligner
    {
        /// <summary>
        /// Keyed by anchor token; entries are removed only on the fall-through path of
        /// GetRelativeAlignmentColumn.
        /// </summary>
        private readonly Dictionary<TSqlParserToken, UnresolvedAlignment> m_RelativeAlignmentTokens = new Dictionary<TSqlParserToken, UnresolvedAlignment>();
        private readonly Dictionary<TSqlParserToken, CalculatedAlignment> m_CalculatedAlignmentsMap;
        private readonly LayoutOptions        m_Options;
        private readonly TabBehaviourHelper   m_TabBehaviourHelper;

        public RelativeAligner(Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap, AlignmentTrie alignmentScopes, LayoutOptions options)
        {
            m_CalculatedAlignmentsMap = calculatedAlignmentsMap;
            m_Options                 = options;
            m_TabBehaviourHelper      = new TabBehaviourHelper(m_Options);

            // When several ranges share an anchor, only the first rule enumerated is kept, so its
            // length and right-alignment flag apply to every token aligned to that anchor.
            foreach (var alignment in alignmentScopes.Where(alignment => alignment.Alignments.Relative?.AlignmentAnchor.Token != null))
            {
                var relativeRule            = alignment.Alignments.Relative;
                var relativeAlignmentTokens = relativeRule.AlignmentAnchor;
                if (!m_RelativeAlignmentTokens.ContainsKey(relativeAlignmentTokens.Token))
                {
                    m_RelativeAlignmentTokens.Add(relativeAlignmentTokens.Token, CreateUnresolved(relativeRule));
                }
            }
        }

        private static UnresolvedAlignment CreateUnresolved(RelativeAlignmentRule relativeAlignmentRule)
        {
            // IsRightAligned records only whether the registering rule is RightAligned;
            // RightAlignedToStart does not set it.
            return new UnresolvedAlignment(relativeAlignmentRule.AlignmentAnchor.Length, relativeAlignmentRule.Alignment == AlignmentType.RightAligned);
        }

        /// <summary>
        /// rangeWithAlignments must carry a Relative rule, since it is dereferenced unchecked; the
        /// offset defaults to 0 when there is no Offset rule.
        /// </summary>
        public void DoRelativeAlignment(TSqlParserToken token, CalculatedAlignment alignment, IRangeWithAlignments rangeWithAlignments)
        {
            var rules = rangeWithAlignments.Alignments;
            var relativeAlignment = rules.Relative;
            var offsetRule = rules.Offset;
            var offset = offsetRule?.Offset ?? 0;

            alignment.RelativelyAlignedToToken = relativeAlignment.AlignmentAnchor.Token;
            alignment.RelativeAlignmentOffset = offset;

            // Without an OffsetIfBroken rule the token is offset; when that rule says not to, only
            // the anchor and raw offset are kept and Column is left unchanged.
            var shouldOffset = alignment.OffsetIfBroken?.ShouldOffset ?? true;

            alignment.AddAppliedAlignment(relativeAlignment.Id);

            if (!shouldOffset)
            {
                return;
            }

            if (offsetRule != null)
                alignment.AddAppliedAlignment(offsetRule.Id);

            // A token that is its own anchor, or whose anchor has new lines, keeps its Column;
            // otherwise the computed column is stored and the offset is rewritten as the distance
            // from the anchor's current ActualColumn, e.g. Column 17 against an anchor at 10 gives
            // 7.
            if (!IsSelfAligned(relativeAlignment, token) && !relativeAlignment.AlignmentAnchor.Token.HasNewLines())
            {
                alignment.Column = GetRelativeAlignmentColumn(token, relativeAlignment, alignment, offset);
                // The anchor must already be in the map, that is, handled before this token, or
                // the indexer throws KeyNotFoundException.
                var anchor = m_CalculatedAlignmentsMap[relativeAlignment.AlignmentAnchor.Token];
                alignment.RelativeAlignmentOffset = alignment.Column - anchor.ActualColumn;
            }
        }

        public static bool IsSelfAligned(RelativeAlignmentRule relativeAlignment, TSqlParserToken token)
            => relativeAlignment.AlignmentAnchor.Token == token;

        private int GetRelativeAlignmentColumn(TSqlParserToken                      token,
                                               RelativeAlignmentRule  relativeAlignmentRule,
                                               CalculatedAlignment calculatedAlignment,
                                               int                                  offset)
        {
            UnresolvedAlignment unresolved;
            var alignmentAnchorToken = relativeAlignmentRule.AlignmentAnchor.Token;
            // Anchors not registered in the constructor yield column 0.
            if (m_RelativeAlignmentTokens.TryGetValue(alignmentAnchorToken, out unresolved))
            {
                var relativeAlignment = m_CalculatedAlignmentsMap[alignmentAnchorToken];

                // A left-aligned anchor span starts at ActualColumn and extends AlignmentLength; a
                // right-aligned one ends at ActualColumn plus the anchor's text length and extends
                // AlignmentLength back. E.g. anchor at 10 with length 6 gives left 10 and right
                // 16; right-aligned with 4-character text gives right 14 and left 8.
                var left = relativeAlignment.ActualColumn;
                var right = relativeAlignment.ActualColumn + unresolved.AlignmentLength;
                if (unresolved.IsRightAligned)
                {
                    right = relativeAlignment.ActualColumn + alignmentAnchorToken.Text.Length;
                    left = right - unresolved.AlignmentLength;
                }

                switch (relativeAlignmentRule.Alignment)
                {
                    // Each case returns; with left 10, right 16 and offset 1, LeftAligned gives
                    // 11, LeftAlignedToEnd gives 17 (moved by NextTabColumn when AlignToTab and
                    // TabStop hold), RightAligned for a 2-character token gives 15, and
                    // RightAlignedToStart gives 7.
                    case AlignmentType.RightAlignedToStart:
                        {
                            var column = left - token.Text.Length - offset;
                            return column;
                        }
                    case AlignmentType.RightAligned:
                        {
                            return right - token.Text.Length + offset;
                        }
                    case AlignmentType.LeftAligned:
                        return (left + offset);
                    case AlignmentType.LeftAlignedToEnd:
                        {
                            var column = right + offset;
                            if (m_Options.AlignToTab && calculatedAlignment.TabStop)
                            {
                                column = m_TabBehaviourHelper.NextTabColumn(column);
                            }

                            return column;
                        }
                }
                // Reached only when the rule's alignment matches none of the four cases; the
                // anchor's entry is then dropped, so later tokens aligned to it also get 0.
                m_RelativeAlignmentTokens.Remove(alignmentAnchorToken);
            }
            return 0;
        }

        /// <summary>
        /// Per-anchor data fixed at construction from the first relative rule naming the anchor.
        /// </summary>
        private class UnresolvedAlignment
        {
            public int AlignmentLength { get; }
            public bool IsRightAligned { get; }

            public UnresolvedAlignment(int alignmentLength, bool isRightAligned)
            {
                AlignmentLength = alignmentLength;
                IsRightAligned = isRightAligned;
            }
        }
    }
}
