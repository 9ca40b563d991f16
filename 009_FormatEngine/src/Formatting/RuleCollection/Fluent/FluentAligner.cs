/*
 * Builds the positioning part of a formatting rule for one token range by writing into a shared
 * AlignmentSet, one slot per concern: relative alignment, whitespace, offset, collapse-if-short
 * and offset-if-broken. Each method mutates that set and returns the same aligner so calls chain.
 * Slots built with CombineWith merge with what earlier calls stored, while the others replace it
 * outright, so call order matters for offsets.
 */
using System;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    class FluentAligner : IFluentAligner
    {
        private readonly AlignmentSet m_Alignments;
        private readonly TokenRange m_TokenRange;
        /// <summary>
        /// Start token of the range; every alignment target must lie at or before its offset.
        /// </summary>
        private readonly TSqlParserToken m_FirstToken;
        private readonly LayoutOptions m_Options;

        public FluentAligner(LayoutOptions options, AlignmentSet alignments, TokenRange tokenRange)
        {
            m_Options = options;
            m_Alignments = alignments;
            m_TokenRange = tokenRange;
            m_FirstToken = tokenRange.Start;
        }

        public IFluentAligner To(TSqlParserToken token, AlignmentType alignmentType = AlignmentType.LeftAligned)
        {
            // Only targets after the range start are rejected, so aligning to the range's own
            // start token is allowed because equal offsets pass.
            if (token.Offset > m_FirstToken.Offset)
            {
                throw new ArgumentException($"Cannot align to a future token '{token.Text}' at line {token.Line}, column {token.Column}, offset {token.Offset}");
            }
            m_Alignments.Relative = new RelativeAlignmentRule()
                .AlignTo(token.AsAlignmentPoint(), alignmentType)
                .CombineWith(m_Alignments.Relative);
            return this;
        }

        public IFluentAligner To(TSqlFragment fragment, AlignmentType alignmentType = AlignmentType.LeftAligned)
        {
            if (fragment.StartOffset > m_FirstToken.Offset)
            {
                throw new ArgumentException("Cannot align to a future token");
            }
            m_Alignments.Relative = new RelativeAlignmentRule()
                .AlignTo(fragment.GetTokens().FirstTokenOfAnyType.AsAlignmentPoint(), alignmentType)
                .CombineWith(m_Alignments.Relative);
            return this;
        }

        /// <summary>
        /// Runs the action against this same aligner, so a reusable recipe can add rules that then
        /// chain with the caller's further calls.
        /// </summary>
        public IFluentAligner To(AlignmentAction alignmentAction)
        {
            alignmentAction(this);
            return this;
        }

        public IFluentAligner With(int lineBreaksBefore = 0, bool spaceBefore = false, bool spaceAfter = false, bool tabStop = false)
        {
            m_Alignments.Whitespace = new WhitespaceRule(lineBreaksBefore, spaceBefore, spaceAfter, tabStop)
                .CombineWith(m_Alignments.Whitespace);

            return this;
        }

        public IFluentAligner Using(BeforeAndAfter spacingOptions)
        {

            m_Alignments.Whitespace = new WhitespaceRule(0, spacingOptions.Before, spacingOptions.After, false )
                .CombineWith(m_Alignments.Whitespace);

            return this;
        }

        public IFluentAligner IndentByTab()
        {
            // Under OnlyTabs the offset is the editor's tab width; otherwise it is the configured
            // spaces per tab. OffsetRule.CombineWith keeps the larger value, so an existing offset
            // of 8 combined with a tab of 4 stays 8.
            int offsetValue = m_Options.SpacesOrTabs == TabBehaviour.OnlyTabs
                              ? m_Options.GetEditorTabSize()
                              : m_Options.NumberOfSpacesInTab;
            
            m_Alignments.Offset = new OffsetRule(offsetValue)
                .CombineWith(m_Alignments.Offset);

            return this;
        }

        public IFluentAligner WithExtraOffset(int offset)
        {
            if (offset == 0)
            {
                return this;
            }

            // This adds to the stored offset instead of taking the maximum, and it replaces the
            // rule, so a current 4 plus 2 gives 6. With no offset rule the base is 0, and an
            // offset of 0 returns early and leaves the rule untouched.
            int currentOffset = m_Alignments.Offset?.Offset ?? 0;
            m_Alignments.Offset = new OffsetRule(currentOffset + offset);
            return this;
        }

        public IFluentAligner WithClauseIndentation()
        {
            m_Alignments.Offset = new OffsetRule(m_Options.ClauseIndentation)
                .CombineWith(m_Alignments.Offset);

            return this;
        }
        
        public IFluentAligner WithNoOffset()
        {
            // Discards any earlier offset and stores a zero offset, so a later WithExtraOffset
            // starts from 0.
            m_Alignments.Offset = new OffsetRule();
            return this;
        }

        public IFluentAligner WithCollapseIfShort(int characterCount)
        {
            // Replaces any earlier collapse rule instead of combining with it.
            m_Alignments.CollapseIfShort = new CollapseIfShortRule(characterCount, m_Options);
            return this;
        }

        public IFluentAligner WithOffsetIfBroken()
        {
            m_Alignments.OffsetIfBroken = new OffsetIfBrokenRule(m_TokenRange);
            return this;
        }
    }
}
