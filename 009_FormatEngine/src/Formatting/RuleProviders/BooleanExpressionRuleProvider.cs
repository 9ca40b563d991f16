/*
 * Adds layout rules for T-SQL boolean expressions to a shared rule collector: AND/OR chains,
 * parenthesised boolean expressions, BETWEEN ternaries and EXISTS predicates. Each ProvideFor
 * overload reads the layout options and the collector's fragment stack to learn the parent
 * context, then registers break and alignment rules for tokens or fragments. An AND/OR chain is
 * handled once, at its outermost binary node, which flattens the whole chain and registers rules
 * for every operator in it. Parenthesised expressions are passed to parenthesis rule providers
 * picked by context. BETWEEN alignment is anchored to the search condition of an enclosing clause
 * when one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Each IRuleProvider interface gives one ProvideFor overload. All of them write into the same
    /// collector and use the same options object.
    /// </summary>
    internal class BooleanExpressionRuleProvider :
        IRuleProvider<BooleanParenthesisExpression>,
        IRuleProvider<BooleanBinaryExpression>,
        IRuleProvider<BooleanTernaryExpression>,
        IRuleProvider<ExistsPredicate>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// Built with line breaks suppressed and the closing parenthesis kept on the same line. It
        /// is reused for parenthesised content that is not an AND/OR chain, and as the inner
        /// provider for other parenthesised expressions.
        /// </summary>
        private readonly ParenthesisRuleProvider m_NoBreakingParenthesisRuleProvider;


        public BooleanExpressionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_NoBreakingParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, suppressLineBreaks: true, placeClosingParenthesisOnNewLine: false);
        }

        public void ProvideFor(BooleanBinaryExpression fragment)
        {
            // Nested binary nodes add no rules of their own. The outermost node's ChildExpressions
            // walk already covers them, so without this return each operator would get a second
            // set of rules.
            if (m_Rules.FragmentStack.Parent is BooleanBinaryExpression)
            {
                return;
            }
            // The token before the expression is the anchor for operator alignment in
            // AlignOperator.
            var firstExpressionStartToken = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType;
            // Inside a CHECK constraint the anchor becomes the constraint's CHECK keyword instead.
            if (m_Rules.FragmentStack.Parent is CheckConstraintDefinition)
            {
                firstExpressionStartToken = m_Rules.FragmentStack.Parent.GetTokens()
                    .FirstTokenOfType(TSqlTokenType.Check);
            }

            // A single breaker serves the whole chain. The loop below adds each operator's break
            // token to it through BreakOn.
            IFluentBreaker operatorBreaker = m_Rules
                .AddRuleFor(fragment)
                .WhichBreaks()
                .Using(m_Options.BooleanOperatorBreakType);

            // A single vertical aligner collects alignment points: the second operand here, then
            // the first token of each child in the loop.
            IFluentVerticalAligner operatorAligner = m_Rules
                .AddRuleFor(fragment)
                .WhichVerticallyAligns();

            if (ShouldAlignExpressionTokens())
            {
                operatorAligner.AlignmentPoint(fragment.SecondExpression
                    .GetTokens().FirstTokenOfAnyType);
            }

            // ChildExpressions yields nodes parent-first. Sorting by FirstTokenIndex processes
            // them in source order. For (a AND b) OR c the order is OR, AND, a, b, c, since
            // OrderBy keeps ties in their yielded order.
            foreach (BooleanExpression child in ChildExpressions(fragment).OrderBy(exp => exp.FirstTokenIndex))
            {
                var binary = child as BooleanBinaryExpression;
                if (binary != null)
                {
                    // The operator of this binary node is the first AND or OR token after its
                    // first operand.
                    var equals = binary.FirstExpression
                        .GetTokensAfterFragment()
                        .FirstTokenOfType(TSqlTokenType.And, TSqlTokenType.Or);


                    m_Rules.AddRuleFor(equals).WhichAligns()
                        .Using(m_Options.SpacesAroundComparisonOperators);

                    // The break preference picks where the line break goes: either the operator
                    // token or the first token of the right operand.
                    var clauseToken = m_Options
                        .PreferBreakBeforeConditionOperator.PreferBreakToken(
                            equals, binary.SecondExpression
                                .GetTokens().FirstTokenOfAnyType);

                    // The chosen token is aligned by the action from AlignOperator, anchored at
                    // the chain's start token and at this node's left operand.
                    m_Rules.AddRuleFor(clauseToken).WhichAligns()
                        .To(AlignOperator(firstExpressionStartToken, binary.FirstExpression));

                    operatorBreaker.BreakOn(clauseToken);
                    // The right operand gets zero extra offset, no spaces on either side and a tab
                    // stop.
                    m_Rules.AddRuleFor(binary.SecondExpression).WhichAligns()
                        .With(0, spaceBefore: false, 
                            spaceAfter: false, tabStop: true); 
                }

                // Leaves as well as binary nodes get an alignment point here, so every operand
                // start in the chain lines up vertically.
                if (ShouldAlignExpressionTokens())
                {
                    var toAlignAgainst = child.GetTokens().FirstTokenOfAnyType;
                    operatorAligner.AlignmentPoint(toAlignAgainst);
                }
            }
        }

        /// <summary>
        /// Operand starts are aligned only when three things hold: list items are vertically
        /// aligned, the first list item never breaks, and operators align ToStatement or
        /// RightAlignedToStatement.
        /// </summary>
        private bool ShouldAlignExpressionTokens()
        {
            return m_Options.VerticallyAlignListItems
                   && m_Options.FirstListItemBreakType == BreakType.Never &&
                   (m_Options.BooleanOperatorAlignment == BooleanOperatorAlignment.ToStatement ||
                    m_Options.BooleanOperatorAlignment == BooleanOperatorAlignment.RightAlignedToStatement);
        }

        /// <summary>
        /// Flattens a chain recursively. A binary node yields itself and then the results for both
        /// operands, joined with Union. Any other boolean expression, including a parenthesised
        /// one, is a leaf that yields only itself.
        /// </summary>
        private static IEnumerable<BooleanExpression> ChildExpressions(BooleanExpression node)
        {
            var binaryExpression = node as BooleanBinaryExpression;
            if (binaryExpression != null)
            {
                yield return binaryExpression;
                foreach (var booleanExpression in
                    ChildExpressions(binaryExpression.FirstExpression)
                        .Union(ChildExpressions(binaryExpression.SecondExpression)))
                {
                    yield return booleanExpression;
                }
            }
            else
            {
                yield return node;
            }
        }

        /// <summary>
        /// Returns a deferred action. The alignment is only chosen when the rule system invokes it
        /// with an aligner. An alignment value not listed in the switch applies no alignment.
        /// </summary>
        private AlignmentAction AlignOperator(TSqlParserToken clauseToken, TSqlFragment listExpression)
        {
            return align =>
                {
                    switch (m_Options.BooleanOperatorAlignment)
                    {
                        case BooleanOperatorAlignment.ToStatement:
                            AlignmentType alignmentType = AlignmentType.LeftAligned;
                            // When the anchor is an opening parenthesis and list items are
                            // vertically aligned, the target depends on whether a space follows
                            // the parenthesis: RightAligned if it does, LeftAlignedToEnd if not.
                            if (clauseToken.IsOfType(TSqlTokenType.LeftParenthesis) && m_Options.VerticallyAlignListItems)
                            {
                                alignmentType = m_Options.SpacesAroundParenthesesContents.Before ?
                                                                                                     AlignmentType.RightAligned : AlignmentType.LeftAlignedToEnd;
                            }
                            align.To(clauseToken, alignmentType);
                            break;
                        case BooleanOperatorAlignment.Tabbed:
                            align.To(clauseToken, AlignmentType.LeftAligned).IndentByTab();
                            break;
                        case BooleanOperatorAlignment.RightAlignedToStatement:
                            align.To(clauseToken, AlignmentType.RightAligned);
                            break;
                        case BooleanOperatorAlignment.AlignedToList:
                            // The operator is right-aligned against the start of the operand,
                            // moved one further column.
                            align.To(listExpression, AlignmentType.RightAlignedToStart).WithExtraOffset(1);
                            break;
                        case BooleanOperatorAlignment.AsPartOfList:
                            align.To(listExpression, AlignmentType.LeftAligned);
                            break;

                    }
                };
        }

        public void ProvideFor(BooleanParenthesisExpression fragment)
        {
            // The token before the parenthesised expression anchors the alignment of its contents.
            var clauseToken = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType;
            // The branch order matters. CHECK constraints win even when the content is an AND/OR
            // chain, and the nested-parenthesis case is checked before the WHEN-clause case.
            if (m_Rules.FragmentStack.Parent is CheckConstraintDefinition)
            {
                var checkConstraintRuleProvider =
                  new ParenthesisedExpressionAlignmentRuleProvider(
                      m_Rules,
                      m_Options);
                checkConstraintRuleProvider.Align(fragment.Expression).To(clauseToken);
            }
            else if (!(fragment.Expression is BooleanBinaryExpression))
            {
                m_NoBreakingParenthesisRuleProvider.Align(fragment.Expression).To(clauseToken);
            }
            else if (clauseToken.IsOfType(TSqlTokenType.LeftParenthesis))
            {
                // A binary chain inside a further parenthesis may break lines. See
                // AlignNestedExpression.
                AlignNestedExpression(fragment, clauseToken);
            }
            else if (m_Rules.FragmentStack.Parent is WhenClause)
            {
                // This provider is given null for both of its last two arguments.
                var whenClauseRuleProvider =
                    new ParenthesisedExpressionRuleProvider(m_Rules, m_Options, null, null);
                whenClauseRuleProvider.Align(fragment.Expression).To(clauseToken);
            }
            else
            {
                var remainingParenthesisRuleProvider =
                       new ParenthesisedExpressionRuleProvider(
                           m_Rules,
                           m_Options,
                           m_NoBreakingParenthesisRuleProvider);
                remainingParenthesisRuleProvider.Align(fragment.Expression).To(clauseToken);
            }
        }

        /// <summary>
        /// Unlike the shared provider, this one allows line breaks, still keeping the closing
        /// parenthesis on the same line as the content.
        /// </summary>
        private void AlignNestedExpression(BooleanParenthesisExpression fragment, TSqlParserToken clauseToken)
        {
            var parenthesisRuleProvider =
                     new ParenthesisRuleProvider(
                             m_Rules,
                             m_Options,
                             suppressLineBreaks: false, 
                             placeClosingParenthesisOnNewLine: false);

            var parenthesisedExpressionRuleProvider =
                     new ParenthesisedExpressionRuleProvider(
                         m_Rules,
                         m_Options,
                         parenthesisRuleProvider);

            parenthesisedExpressionRuleProvider.Align(fragment.Expression).To(clauseToken);
        }

        public void ProvideFor(BooleanTernaryExpression fragment)
        {
            // For "x BETWEEN lo AND hi", FirstExpression is x, SecondExpression is lo and
            // ThirdExpression is hi. BETWEEN is the first token of that type after x.
            TSqlParserToken betweenToken = fragment.FirstExpression.GetTokensAfterFragment()
                .FirstTokenOfType(TSqlTokenType.Between);

            // BETWEEN always gets spaces on both sides.
            m_Rules.AddRuleFor(betweenToken).WhichAligns().Using(new BeforeAndAfter(true));

            BooleanExpression searchCondition = GetSearchCondition();
            IFluentBreaker breaker = m_Rules
                .AddRuleFor(fragment)
                .WhichBreaks()
                .Using(m_Options.BooleanOperatorBreakType);

            // The break before BETWEEN is added only when the option asks for it. The breaker's
            // break type still comes from BooleanOperatorBreakType.
            if (m_Options.PreferBreakBeforeBetweenKeyword)
            {
                breaker.BreakOn(betweenToken);
            }

            // Without an enclosing search-condition context there is no anchor, and the BETWEEN…hi
            // range is left unaligned.
            if (searchCondition != null)
            {
                TSqlParserToken searchConditionStartToken = searchCondition
                    .GetTokensBeforeFragment()
                    .FirstTokenOfAnyType;
                // The range runs from BETWEEN to the last token of the upper bound, so the whole
                // BETWEEN part moves as one unit.
                var alignmentRange = new TokenRange(betweenToken,
                    fragment.ThirdExpression.GetTokensReversed().FirstTokenOfAnyType);

                m_Rules
                    .AddRuleFor(alignmentRange)
                    .WhichAligns()
                    .To(AlignOperator(searchConditionStartToken, searchCondition));
            }

            // The AND here is the first AND after the lower bound. That makes it the BETWEEN
            // separator, not a boolean operator.
            TSqlParserToken andToken = fragment.SecondExpression.GetTokensAfterFragment()
                .FirstTokenOfType(TSqlTokenType.And);

            if (m_Options.PreferBreakBeforeBetweenAndKeyword)
            {
                breaker.BreakOn(andToken);
            }

            IFluentAligner andAligner = m_Rules.AddRuleFor(andToken)
                .WhichAligns()
                .Using(m_Options.SpacesAroundComparisonOperators);

            // Any BetweenAndAlignment value not listed here leaves the AND with spacing only and
            // no alignment target.
            switch (m_Options.BetweenAndAlignment)
            {
                case BetweenAndAlignment.ToBetween:
                    andAligner.To(betweenToken, AlignmentType.LeftAligned);
                    break;
                case BetweenAndAlignment.RightAlignedToBetween:
                    andAligner.To(betweenToken, AlignmentType.RightAligned);
                    break;
                case BetweenAndAlignment.ToBeginningExpression:
                    andAligner.To(fragment.SecondExpression, AlignmentType.LeftAligned);
                    break;
            }

            // The upper bound is always left-aligned to the lower bound, so hi lines up under lo
            // when a break occurs.
            m_Rules.AddRuleFor(fragment.ThirdExpression)
                .WhichAligns()
                .To(fragment.SecondExpression, AlignmentType.LeftAligned);
        }

        /// <summary>
        /// Finds an enclosing clause on the fragment stack and returns that clause's boolean
        /// condition. An IIfCall is looked for only when none of the first listed types is found.
        /// If nothing matches, the result is null.
        /// </summary>
        private BooleanExpression GetSearchCondition()
        {
            TSqlFragment fragment = m_Rules.FragmentStack.FirstParentOfType<WhereClause,
                QualifiedJoin, SearchedWhenClause, IfStatement, CheckConstraintDefinition,
                HavingClause, MergeSpecification>();
            if (fragment == null)
            {
                fragment = m_Rules.FragmentStack.FirstParentOfType<IIfCall>();
            }

            var whereClause = fragment as WhereClause;
            if (whereClause != null)
            {
                return whereClause.SearchCondition;
            }

            var joinClause = fragment as QualifiedJoin;
            if (joinClause != null)
            {
                return joinClause.SearchCondition;
            }

            var whenClause = fragment as SearchedWhenClause;
            if (whenClause != null)
            {
                return whenClause.WhenExpression;
            }

            var ifStatement = fragment as IfStatement;
            if (ifStatement != null)
            {
                return ifStatement.Predicate;
            }

            var ifCall = fragment as IIfCall;
            if (ifCall != null)
            {
                return ifCall.Predicate;
            }

            var constraint = fragment as CheckConstraintDefinition;
            if (constraint != null)
            {
                return constraint.CheckCondition;
            }

            var havingClause = fragment as HavingClause;
            if (havingClause != null)
            {
                return havingClause.SearchCondition;
            }

            var mergeSpecification = fragment as MergeSpecification;
            if (mergeSpecification != null)
            {
                return mergeSpecification.SearchCondition;
            }

            return null;
        }

        /// <summary>
        /// EXISTS gets no space before it, one space after it, zero offset and no tab stop.
        /// </summary>
        public void ProvideFor(ExistsPredicate fragment)
        {
            TSqlParserToken existsToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Exists);
            m_Rules.AddRuleFor(existsToken).WhichAligns().With(0,
                spaceBefore: false, spaceAfter: true, tabStop: false);
        }
    }
}
