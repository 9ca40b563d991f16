/*
 * Turns one block's token positions, supplied by an IBlockDetails, into layout rules on the shared
 * rule collector. Format runs five steps in a fixed order: an optional break before BEGIN,
 * optional indentation of the block under its parent statement, an alignment rule for the
 * contents, optional indentation of the contents, and an alignment rule for END. Both the break
 * and the choice of indent anchor depend on BlockShouldBeOnNewLine. That method reads the options,
 * the details and the collector's fragment stack as they stand when Format is called.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.BlockRuleProviders
{
    internal class BlockFormatter
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly IBlockDetails m_BlockDetails;

        public BlockFormatter(IRuleCollector rules, LayoutOptions options, IBlockDetails blockDetails)
        {
            m_Rules = rules;
            m_Options = options;
            m_BlockDetails = blockDetails;
        }

        public void Format()
        {
            BreakBeforeBlock();
            AlignBlock();
            PlaceBlockContentsOnNewLine();
            AlignBlockContents();
            PlaceEndOnNewLine();
        }

        private void BreakBeforeBlock()
        {
            if (BlockShouldBeOnNewLine())
            {
                m_Rules.AddRuleFor(m_BlockDetails.GetBlock())
                    .NewClauseBreaker()
                    .BreakOn(m_BlockDetails.GetBeginToken());
            }
        }

        private void AlignBlock()
        {
            // The block is indented only when three things hold: BEGIN goes on its own line, the
            // block is not directly inside another block, and IndentBeginEndKeywords is on. With
            // no enclosing TSqlStatement there is no anchor, so no rule is added.
            if (m_Options.PlaceBeginOnNewLine && !IsNestedBlock() && m_Options.IndentBeginEndKeywords)
            {
                var parentToken = GetParentAlignmentToken();
                if (parentToken != null)
                {
                    var blockRange = m_BlockDetails.GetBlock();
                    m_Rules.AddRuleFor(blockRange).WhichAligns().To(parentToken, AlignmentType.LeftAligned).IndentByTab();
                }
            }
        }

        private void PlaceBlockContentsOnNewLine()
        {
            var contentsRange = m_BlockDetails.GetContentsTokenRange();
            // Details return null when a block has no contents, as CatchBlockDetails can, and then
            // this rule is skipped.
            if (contentsRange != null)
            {
                m_Rules.AddRuleFor(contentsRange).WhichAligns().With(1, false, false, false);
            }
        }

        private void AlignBlockContents()
        {
            if (m_Options.IndentBlockContents)
            {
                var contentsRange = m_BlockDetails.GetContentsTokenRange();
                if (contentsRange != null)
                {
                    // When BEGIN starts its own line, the contents indent one tab from BEGIN.
                    // Otherwise they indent one tab from the first token of the parent statement.
                    if (BlockShouldBeOnNewLine())
                    {
                        var nearesttToken = m_BlockDetails.GetBeginToken();
                        m_Rules.AddRuleFor(contentsRange).WhichAligns().To(nearesttToken, AlignmentType.LeftAligned).IndentByTab();
                    }
                    else
                    {
                        var parentAlignToken = GetParentAlignmentToken();
                        if (parentAlignToken != null)
                        {
                            m_Rules.AddRuleFor(contentsRange).WhichAligns().To(parentAlignToken, AlignmentType.LeftAligned).IndentByTab();
                        }
                    }
                }
            }
        }

        private void PlaceEndOnNewLine()
        {
            var endToken = m_BlockDetails.GetEndToken();
            m_Rules.AddRuleFor(endToken).WhichAligns().With(1, false, false, false);
        }

        private bool BlockShouldBeOnNewLine()
        {
            // Any one condition is enough. For example, a CATCH block or a top-level block breaks
            // even when PlaceBeginOnNewLine is off.
            return m_Options.PlaceBeginOnNewLine
                || m_BlockDetails.ShouldAlwaysBeOnNewLine
                || IsNestedBlock()
                || m_Rules.FragmentStack.IsTopLevelStatement;
        }

        private bool IsNestedBlock()
        {
            return FragmentHelpers.IsBlockStatement(m_Rules.FragmentStack.Parent);
        }

        private TSqlParserToken GetParentAlignmentToken()
        {
            var firstParentStatement = m_Rules.FragmentStack.FirstParentOfType<TSqlStatement>();
            return firstParentStatement?.GetTokens().FirstTokenOfAnyType;
        }
    }
}
