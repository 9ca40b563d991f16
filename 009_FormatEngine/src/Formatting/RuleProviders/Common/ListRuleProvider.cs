/*
 * Builds formatting rules that lay out comma-separated T-SQL lists: where each item breaks, how
 * items and commas align, and how comments next to the commas move and line up. ListRuleProvider
 * gathers break types and an indent flag from LayoutOptions, and its factory methods pick presets
 * for function calls, CREATE TABLE, parenthesised and CREATE/ALTER lists. Align binds those
 * settings to a list of fragments and returns a FluentListAligner. Calling To on that aligner does
 * the work, adding every rule to the shared IRuleCollector. Leading or trailing comma placement
 * picks one of two paths, and either path may reorder comment and comma tokens in the fragment's
 * script token stream before adding alignment rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using static Microsoft.SqlServer.TransactSql.ScriptDom.TSqlTokenType;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    /// <summary>
    /// Holds one RuleProviderOptions; the factory methods below differ only in which break types
    /// and indent flag they pass in.
    /// </summary>
    internal class ListRuleProvider
    {
        private readonly RuleProviderOptions m_Options;

        /// <summary>
        /// The resolved first-item break, after any fallback to LayoutOptions in the constructor.
        /// </summary>
        public BreakType FirstListItemBreakType
        {
            get { return m_Options.FirstItemBreakType; }
        }

        public bool IndentListItems
        {
            get { return m_Options.IndentListItems; }
        }

        /// <summary>
        /// Each argument left null falls back to the matching LayoutOptions value, so callers
        /// override only what differs.
        /// </summary>
        public ListRuleProvider(IRuleCollector rules, LayoutOptions options, BreakType? firstItemBreakType = null, BreakType? subsequentItemsBreakType = null, bool? indentListItems = null)
        {
            m_Options = new RuleProviderOptions(
                rules,
                options,
                firstItemBreakType ?? options.FirstListItemBreakType,
                subsequentItemsBreakType ?? options.SubsequentListItemsBreakType,
                indentListItems ?? options.IndentListItems);
        }

        /// <summary>
        /// Only binds the settings to the given list items; no rule is added until To is called on
        /// the returned aligner.
        /// </summary>
        public FluentListAligner Align<TFragmentType>(IEnumerable<TFragmentType> fragments) where TFragmentType : TSqlFragment
        {
            return new FluentListAligner(m_Options.With(fragments.AsFragments()));
        }

        /// <summary>
        /// Function arguments always start with a simple wrap, while later arguments follow
        /// FunctionArgumentsBreakType.
        /// </summary>
        public static ListRuleProvider FunctionCall(IRuleCollector rules, LayoutOptions options)
        {
            return new ListRuleProvider(rules, options, BreakType.SimpleWrap, options.FunctionArgumentsBreakType);
        }

        /// <summary>
        /// Every item after the first is chopped onto its own line; the indent follows the
        /// CREATE/ALTER setting only when the override flag is on.
        /// </summary>
        public static ListRuleProvider CreateTable(IRuleCollector rules, LayoutOptions options)
        {
            var indentListItems = options.OverrideParenthesesOptionsForCreateAlterStatements
                                      ? options.CreateAlterIndentParenthesisedExpression
                                      : options.IndentParenthesisedExpression;
            
            return new ListRuleProvider(rules, options,
                options.FirstCreateAlterDefintionBreakType,
                BreakType.ChopAlways,
                indentListItems);
        }

        /// <summary>
        /// Passing null for subsequent items keeps LayoutOptions.SubsequentListItemsBreakType.
        /// </summary>
        public static ListRuleProvider Parenthesised(IRuleCollector rules, LayoutOptions options)
        {
            return new ListRuleProvider(rules, options, options.ParenthesisedExpressionBreakType, null, options.IndentParenthesisedExpression);
        }

        /// <summary>
        /// The Never passed for subsequent items becomes SimpleWrap in the RuleProviderOptions
        /// constructor, so only the first item keeps Never; FluentListAligner.With(true) is what
        /// forces Never on every item.
        /// </summary>
        public static ListRuleProvider NoBreaking(IRuleCollector rules, LayoutOptions options)
        {
            return new ListRuleProvider(rules, options, BreakType.Never, BreakType.Never);
        }

        /// <summary>
        /// Uses the CREATE/ALTER-specific first-break and indent settings when the override flag is
        /// set, and otherwise returns exactly what Parenthesised returns.
        /// </summary>
        public static ListRuleProvider ForCreateAlterStatement(IRuleCollector rules, LayoutOptions options)
        {
            if (options.OverrideParenthesesOptionsForCreateAlterStatements)
            {
                return new ListRuleProvider(rules, options,
                    options.CreateAlterParenthesisedExpressionBreakType,
                    options.SubsequentListItemsBreakType,
                    options.CreateAlterIndentParenthesisedExpression);
            }
            return Parenthesised(rules, options);
        }

        /// <summary>
        /// Settings passed from the provider to the aligner; With builds a new copy instead of
        /// changing this one.
        /// </summary>
        internal class RuleProviderOptions
        {
            public IRuleCollector Rules { get; }
            public LayoutOptions Options { get; }
            public BreakType FirstItemBreakType { get; }
            public BreakType SubsequentItemsBreakType { get; }
            public bool IndentListItems { get; }
            public IList<TSqlFragment> Fragments { get; }
            public bool SuppressNewLines { get; }

            public RuleProviderOptions(
                IRuleCollector rules,
                LayoutOptions options,
                BreakType firstItemBreakType,
                BreakType subsequentItemsBreakType,
                bool indentListItems,
                IList<TSqlFragment> fragments = null,
                bool suppressNewLines = false)
            {
                Rules = rules;
                Options = options;
                FirstItemBreakType = firstItemBreakType;
                SubsequentItemsBreakType = subsequentItemsBreakType;
                IndentListItems = indentListItems;
                Fragments = fragments;
                SuppressNewLines = suppressNewLines;

                // This runs after the assignments, so the stored value is replaced; With passes
                // the replaced value back in, so no copy ever holds Never for subsequent items.
                if (SubsequentItemsBreakType == BreakType.Never)
                {
                    SubsequentItemsBreakType = BreakType.SimpleWrap; // Always use simple wraps, regardless of user old setting.                
                }
            }

            /// <summary>
            /// Null fragments keep the current list, and suppression is OR-ed in, so once a copy
            /// suppresses new lines no later With call can turn it back off.
            /// </summary>
            internal RuleProviderOptions With(IList<TSqlFragment> fragments = null, bool suppressNewLines = false)
            {
                return new RuleProviderOptions(Rules, Options, FirstItemBreakType, SubsequentItemsBreakType,
                    IndentListItems, fragments ?? Fragments, suppressNewLines || SuppressNewLines);
            }
        }

        /// <summary>
        /// Created by ListRuleProvider.Align; each With call returns a new aligner and leaves this
        /// one unchanged.
        /// </summary>
        public class FluentListAligner
        {
            private readonly RuleProviderOptions m_Options;

            public FluentListAligner(RuleProviderOptions ruleProviderOptions)
            {
                m_Options = ruleProviderOptions;
            }

            public FluentListAligner With(bool suppressNewLines = false)
            {
                return new FluentListAligner(m_Options.With(null, suppressNewLines));
            }

            /// <summary>
            /// Adds the list's rules in one pass: one breaker covering all items, one comment tab
            /// stop anchored on the first item, then per-item break and alignment rules.
            /// tokenToAlignTo is the anchor that items and commas align to, and allowTabs lets
            /// indented items use a tab. First throws on an empty list, so at least one fragment is
            /// required.
            /// </summary>
            public void To(TSqlParserToken tokenToAlignTo, bool allowTabs = true)
            {
                TSqlFragment firstFragment = m_Options.Fragments.First();

                // Shared breaker for the items after the first; the per-item formatters call
                // BreakOn on it for each token that may start a line.
                var subsequentItemsBreaker = m_Options.Rules.AddRuleFor(m_Options.Fragments)
                    .WhichBreaks()
                    .Using(m_Options.SuppressNewLines ? BreakType.Never : m_Options.SubsequentItemsBreakType)
                    .Named("ListFormatter_Items");

                // One vertical alignment group for all list comments, so the comments of every
                // item line up in a single column.
                var commentAlignmentGroup = m_Options.Rules.AddRuleFor(firstFragment).WhichVerticallyAligns().AsTabStop();

                for (int i = 0; i < m_Options.Fragments.Count; i++)
                {
                    bool isFirstItem = (i == 0);
                    bool isLastItem = (i == m_Options.Fragments.Count - 1);

                    TSqlFragment fragment = m_Options.Fragments[i];

                    if (isFirstItem)
                    {
                        // A true result means the first item's own parentheses govern breaking, so
                        // no first-item break rule is added; the item is still aligned below.
                        if (!ShouldUseParenthesisBreaking(firstFragment))
                        {
                            var breaker = m_Options.Rules.AddRuleFor(firstFragment)
                            .WhichBreaks()
                            .Using(m_Options.SuppressNewLines ? BreakType.Never : m_Options.FirstItemBreakType)
                            .ItemCount(m_Options.Fragments.Count);
                            // The break point is the first item's first non-comment token.
                            breaker.BreakOn(fragment.GetTokens().FirstTokenOfAnyType);                    
                        }
                        OffsetLeadingFirstItem(fragment, tokenToAlignTo, allowTabs);
                    }
                    else
                    {                        
                        // The separating comma is the first comma among the tokens just before
                        // this item, and its spacing comes from SpacesAroundCommas.
                        var commaBefore = fragment.GetTokensBeforeFragment().FirstTokenOfType(Comma);
                        m_Options.Rules.AddRuleFor(commaBefore).WhichAligns().Using(m_Options.Options.SpacesAroundCommas);

                        // Rebuilt for each item but always holds the same anchors, so every item
                        // shares one breaker, one comment group and one first item.
                        var commaAlignmentOptions = new CommaAlignmentOptions(
                            tokenToAlignTo,
                            allowTabs,
                            commentAlignmentGroup,
                            subsequentItemsBreaker,
                            firstFragment
                            );
                        
                        TSqlFragment previousFragment = m_Options.Fragments[i - 1];
                        bool fragmentIsOnNewLine = fragment.StartLine != previousFragment.StartLine;
                        // Leading commas put each comma at the start of the item's line; trailing
                        // commas keep it at the end of the previous item's line.
                        if (m_Options.Options.PlaceCommasBeforeListItems)
                        {
                            FormatWithCommaAtStart(commaAlignmentOptions, fragment, commaBefore, fragmentIsOnNewLine);                            
                        }
                        else
                        {
                            FormatWithCommaAtEnd(commaAlignmentOptions, fragment, commaBefore, fragmentIsOnNewLine);
                        }

                        // Trailing comments of earlier items sit before the next comma and are
                        // handled there, so only the last item needs this separate check.
                        if (isLastItem)
                        {
                            AlignTrailingComment(fragment, commentAlignmentGroup);
                        }
                    }
                }
            }

            /// <summary>
            /// Comments touching the comma on either side are collected before any swap, so the
            /// same tokens are aligned after they move. The break and alignment span runs from the
            /// comma to the item's last non-comment token, which keeps the comma with its item.
            /// </summary>
            private void FormatWithCommaAtStart(CommaAlignmentOptions options, TSqlFragment fragment, TSqlParserToken previousComma, bool fragmentIsOnNewLine)
            {
                var preCommentTokens = GetCommentTokens(fragment.GetTokensBeforeToken(previousComma, false)).ToList();
                var postCommentTokens = GetCommentTokens(fragment.GetTokensAfterToken(previousComma, false)).ToList();

                if (fragmentIsOnNewLine)
                {
                    // Moves the comments that follow the comma in front of it, so the comma sits
                    // directly before the item on the new line.
                    SwapCommentsWithCommasAtStart(options, fragment, previousComma, postCommentTokens);
                    AlignListComments(options.CommentAlignmentGroup, preCommentTokens, postCommentTokens);
                }

                AlignToCommaAlignmentOption(options, fragment, previousComma, fragment.GetTokensReversed().FirstTokenOfAnyType);             
            }

            private void SwapCommentsWithCommasAtStart(CommaAlignmentOptions options, TSqlFragment fragment, TSqlParserToken previousComma, List<TSqlParserToken> commentTokensToSwap)
            {
                // A single comment tag anywhere in the run stops every swap for this item.
                var areAllTagComments = commentTokensToSwap.Any(token => token.IsCommentTag());
                if (areAllTagComments)
                {
                    // Avoid issues when comments are comment tags (e.g. "-- $// comment", "--- comment")
                    return;
                }
                foreach (var comment in commentTokensToSwap)
                {
                    // True when the nearest non-comment token before the comment is on another
                    // line, that is, the comment begins its line.
                    var commentsAtStartOfLine = fragment.GetTokensBeforeToken(comment, false).FirstTokenOfAnyType.Line != comment.Line;

                    var commentLine = comment.Line;
                    // The swap changes the token stream itself and is also recorded as a rule, so
                    // the collector knows the two tokens traded places.
                    ListHelpers.Swap(fragment.ScriptTokenStream, previousComma, comment);
                    m_Options.Rules.AddRuleFor(comment).WhichIsSwappedWith(previousComma);
                    // Comment's line may have changed if they were at the start of the line.
                    // They shouldn't be moved back along though, as anything following them would be treated
                    // as part of a --/*..*/ style comment.
                    comment.Line = Math.Max(comment.Line, commentLine - 1);

                    if (commentsAtStartOfLine)
                    {
                        // We need to ensure that we still align them. As they are now on the previous line, they would
                        // have been aligned already, but the intervening comment needs dealing with. 
                        AlignToCommaAlignmentOption(options, fragment, comment, comment);
                    }
                }
            }

            /// <summary>
            /// Mirrors the leading-comma path: comments just before the comma move after it, so the
            /// comma stays at the end of the previous item's line.
            /// </summary>
            private void FormatWithCommaAtEnd(CommaAlignmentOptions options, TSqlFragment fragment, TSqlParserToken previousComma, bool fragmentIsOnNewLine)
            {
                // Taken before any swap, this is the token just ahead of the comma, comments
                // included; the comma is later given that token's line.
                var firstToken = fragment.GetTokensBeforeToken(previousComma, false).FirstTokenOfAnyTypeIncludingComments;
                var preCommentTokens = GetCommentTokens(fragment.GetTokensBeforeToken(previousComma, false)).ToList();
                var postCommentTokens = GetCommentTokens(fragment.GetTokensAfterToken(previousComma, false)).ToList();

                if (fragmentIsOnNewLine)
                {
                    SwapCommentsWithCommasAtEnd(options, fragment, previousComma, preCommentTokens);
                    AlignListComments(options.CommentAlignmentGroup, preCommentTokens, postCommentTokens);
                }

                previousComma.Line = firstToken.Line;                
                // Breaks before the item's first token, counting comments, and then aligns the
                // whole item.
                options.SubsequentItemsBreaker.BreakOn(fragment.GetTokens().FirstTokenOfAnyTypeIncludingComments);
                FormatSubsequentFragment(fragment, options);
            }

            private void SwapCommentsWithCommasAtEnd(CommaAlignmentOptions options, TSqlFragment fragment, TSqlParserToken previousComma, List<TSqlParserToken> commentTokensToSwap)
            {
                var areAllTagComments = commentTokensToSwap.Any(token => token.IsCommentTag());
                if (areAllTagComments)
                {
                    // Avoid issues when comments are comment tags (e.g. "-- $// comment", "--- comment")
                    return;
                }
                foreach (var comment in commentTokensToSwap)
                {
                    var commentsAtStartOfLine = fragment.GetTokensBeforeToken(comment, false).FirstTokenOfAnyType.Line != comment.Line;

                    var commentLine = comment.Line;
                    ListHelpers.Swap(fragment.ScriptTokenStream, previousComma, comment);
                    // Unlike the leading-comma path, the rule is added for the comma and names the
                    // comment it traded places with.
                    m_Options.Rules.AddRuleFor(previousComma).WhichIsSwappedWith(comment);
                    // Comment's line may have changed if they were at the start of the line.
                    // They shouldn't be moved back along though, as anything following them would be treated
                    // as part of a --/*..*/ style comment.
                    comment.Line = Math.Min(comment.Line, commentLine + 1);

                    if (commentsAtStartOfLine)
                    {
                        // We need to ensure that we still align them. As they are now on the previous line, they would
                        // have been aligned already, but the intervening comment needs dealing with. 
                        options.SubsequentItemsBreaker.BreakOn(comment);
                        var comma = new FakeFragment(fragment.ScriptTokenStream, previousComma, comment);
                        FormatSubsequentFragment(comma, options);
                    }                    
                }
            }

            /// <summary>
            /// Yields the run of adjacent comment tokens at the start of the given token view and
            /// stops at the first non-comment, so it yields nothing when the first token is not a
            /// comment. It runs lazily, and the callers materialise it with ToList before any swap
            /// changes the stream.
            /// </summary>
            private static IEnumerable<TSqlParserToken> GetCommentTokens(IFluentTokenProvider commentTokenProvider)
            {
                var comment = commentTokenProvider.FirstTokenOfAnyTypeIncludingComments.IfComment();
                for (int i = 1; comment != null; i++)
                {
                    yield return comment;
                    comment = commentTokenProvider.GetTokenAtIndex(i).IfComment();
                }
            }

            /// <summary>
            /// Does nothing unless VerticallyAlignListItemComments is on; comments on both sides of
            /// the comma then join the shared tab stop group.
            /// </summary>
            private void AlignListComments(IFluentVerticalAligner commentAlignmentGroup, IEnumerable<TSqlParserToken> commentTokensBeforeFragment, IEnumerable<TSqlParserToken> commentTokensAfterFragment)
            {
                if (m_Options.Options.VerticallyAlignListItemComments)
                {
                    foreach (var commentBeforeFragment in commentTokensBeforeFragment)
                    {
                        commentAlignmentGroup.AlignmentPoint(commentBeforeFragment);
                    }

                    foreach (var commentAfterFragment in commentTokensAfterFragment)
                    {
                        commentAlignmentGroup.AlignmentPoint(commentAfterFragment);
                    }
                }
            }

            /// <summary>
            /// Breaks before firstToken and aligns the span firstToken..lastToken according to
            /// CommaAlignment. ToStatement left-aligns the comma with the anchor token and aligns
            /// the item separately; ToList and AsPartOfList align the comma-led span like an item,
            /// and ToList then shifts it left.
            /// </summary>
            private void AlignToCommaAlignmentOption(CommaAlignmentOptions options, TSqlFragment fragment, TSqlParserToken firstToken, TSqlParserToken lastToken)
            {                        
                options.SubsequentItemsBreaker.BreakOn(firstToken);
                var comma = new FakeFragment(fragment.ScriptTokenStream, firstToken, lastToken);
                switch (m_Options.Options.CommaAlignment)
                {                            
                    case CommaAlignment.ToStatement:
                        m_Options.Rules.AddRuleFor(firstToken).WhichAligns().To(options.TokenToAlignTo, AlignmentType.LeftAligned);
                        FormatSubsequentFragment(fragment, options);
                        break;
                    case CommaAlignment.ToList:
                        var rule = FormatSubsequentFragment(comma, options);
                        // Shifts left by the comma's width plus the space after it, so the item
                        // text lands in the item column instead of the comma; e.g. ", b" with a
                        // space after moves two places left.
                        rule.WithExtraOffset(m_Options.Options.SpacesAroundCommas.After ? -2 : -1);
                        break;
                    case CommaAlignment.AsPartOfList:
                        FormatSubsequentFragment(comma, options);
                        break;                            
                }
            }

            /// <summary>
            /// Three cases. With VerticallyAlignListItems, or with a breaking first item plus
            /// indenting plus ToStatement commas, the span lines up under the first item. Otherwise
            /// it aligns to the anchor token and adds a tab when indenting and tabs are allowed.
            /// The rule is returned so that ToList can add its offset.
            /// </summary>
            private IFluentAligner FormatSubsequentFragment(TSqlFragment fragment, CommaAlignmentOptions options)
            {
                var rule = m_Options.Rules.AddRuleFor(fragment).WhichAligns();

                if (m_Options.Options.VerticallyAlignListItems) {
                    return rule.To(options.FirstFragment, AlignmentType.LeftAligned);
                }     
                else if( m_Options.FirstItemBreakType != BreakType.Never 
                      && m_Options.IndentListItems
                      && m_Options.Options.CommaAlignment == CommaAlignment.ToStatement ) 
                {
                    //Align items to first item
                    return rule.To(options.FirstFragment, AlignmentType.LeftAligned);
                } else
                {
                    rule.To(options.TokenToAlignTo, AlignmentType.LeftAligned);
                    if (m_Options.IndentListItems && options.AllowTabs) rule.IndentByTab();
                    return rule;
                }                
            }

            /// <summary>
            /// Returns true when the first item's own parentheses should govern breaking, which
            /// makes To skip the first-item break rule. FileDeclaration and
            /// BooleanParenthesisExpression return false; otherwise an item that both starts with a
            /// left and ends with a right parenthesis, a QueryDerivedTable, or a pivot over one
            /// returns true.
            /// </summary>
            private static bool ShouldUseParenthesisBreaking(TSqlFragment firstFragment)
            {
                //A file in a backup or restore statement will already have parenthesis
                if (firstFragment is FileDeclaration) return false; 
                //We never add parenthesis around boolean expressions, so don't do this when logic requires it
                if (firstFragment is BooleanParenthesisExpression) return false;
                //Some items can already have parenthesis with newlines
                var hasParentesisWithBreaking = firstFragment.GetTokens().FirstTokenOfAnyType.IsOfType(TSqlTokenType.LeftParenthesis)
                    && firstFragment.GetTokensReversed().FirstTokenOfAnyType.IsOfType(TSqlTokenType.RightParenthesis);
                if (hasParentesisWithBreaking) return true;
                //QueryDerivedTable parenthesis are necessary and added as the first fragment already in a list
                if (firstFragment is QueryDerivedTable) return true;
                // The as cast gives null for other types and ?. then yields null, so items that
                // are not pivots fall through to false.
                var pivotedTable = firstFragment as PivotedTableReference;
                if (pivotedTable?.TableReference is QueryDerivedTable) return true;
                return false;
            }

            /// <summary>
            /// Left-aligns the first item with the anchor token, plus one tab when indenting and
            /// tabs are allowed; later items reuse the same anchor in FormatSubsequentFragment.
            /// </summary>
            private void OffsetLeadingFirstItem(TSqlFragment fragment, TSqlParserToken tokenToAlignTo, bool allowTabs)
            {
                var rule = m_Options.Rules.AddRuleFor(fragment).WhichAligns();
                rule.To(tokenToAlignTo, AlignmentType.LeftAligned);
                if (m_Options.IndentListItems & allowTabs) rule.IndentByTab();
            }

            /// <summary>
            /// Looks past the item's last token and skips whitespace; the next token counts only if
            /// it is a comment on the same line as the item's last non-comment token, and it then
            /// joins the comment group.
            /// </summary>
            private void AlignTrailingComment(TSqlFragment fragment, IFluentVerticalAligner commentAlignmentGroup)
            {
                if (m_Options.Options.VerticallyAlignListItemComments)
                {
                    var commentCandidates = fragment.ScriptTokenStream.Skip(fragment.LastTokenIndex + 1);
                    var firstTrailingComment = commentCandidates.SkipWhile(t => t.IsOfType(TSqlTokenType.WhiteSpace)).FirstOrDefault().IfComment();
                    if (firstTrailingComment != null)
                    {
                        var inlineComment = firstTrailingComment.LineDifference(fragment.GetTokensReversed().FirstTokenOfAnyType) == 0;
                        if (inlineComment)
                        {
                            commentAlignmentGroup.AlignmentPoint(firstTrailingComment);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per-call anchors handed from To to the comma formatters, so they share one breaker, one
        /// comment group and one first item.
        /// </summary>
        private class CommaAlignmentOptions
        {
            internal TSqlParserToken TokenToAlignTo { get; }
            internal bool AllowTabs { get; }
            internal IFluentVerticalAligner CommentAlignmentGroup { get; }
            internal IFluentBreaker SubsequentItemsBreaker { get; }
            internal TSqlFragment FirstFragment { get; }

            internal CommaAlignmentOptions(TSqlParserToken tokenToAlignTo, bool allowTabs, IFluentVerticalAligner commentAlignmentGroup, IFluentBreaker subsequentItemsBreaker, TSqlFragment firstFragment)
            {
                TokenToAlignTo = tokenToAlignTo;
                AllowTabs = allowTabs;
                CommentAlignmentGroup = commentAlignmentGroup;
                SubsequentItemsBreaker = subsequentItemsBreaker;
                FirstFragment = firstFragment;
            }
        }
    }
}
