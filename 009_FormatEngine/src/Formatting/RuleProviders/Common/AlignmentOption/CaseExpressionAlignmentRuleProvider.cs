/*
 * Adds alignment and line-break rules for the WHEN/THEN and ELSE branches of a CASE expression,
 * driven by LayoutOptions. The outer provider hands out fluent objects: AlignThen for a THEN
 * branch and AlignElse for the ELSE branch. Each object can be given breakers through With and is
 * finished with To, which writes its rules into the shared IRuleCollector. The ELSE path calls the
 * THEN provider's static AlignCaseWhenElse and AlignCaseExpression, so both branches follow the
 * same CaseWhenElseAlignment and CaseExpressionAlignment settings.
 */
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders.Common.AlignmentOption
{
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    internal class CaseExpressionAlignmentRuleProvider
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public CaseExpressionAlignmentRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public FluentCaseThenExpressionAlignmentRuleProvider AlignThen(TSqlFragment thenExpression)
        {
            return new FluentCaseThenExpressionAlignmentRuleProvider(m_Rules, m_Options, thenExpression);
        }

        public FluentCaseElseExpressionAlignmentRuleProvider AlignElse(ScalarExpression elseExpression)
        {
            return new FluentCaseElseExpressionAlignmentRuleProvider(m_Rules, m_Options, elseExpression);
        }

        internal class FluentCaseThenExpressionAlignmentRuleProvider
        {
            private readonly IRuleCollector m_Rules;
            private readonly LayoutOptions m_Options;
            private readonly TSqlFragment m_ThenExpression;
            /// <summary>
            /// Both breakers are optional; when one is null, the null-conditional calls below add
            /// no break for it.
            /// </summary>
            private readonly IFluentBreaker m_ThenBreaker;
            private readonly IFluentBreaker m_WhenBreaker;

            internal FluentCaseThenExpressionAlignmentRuleProvider(IRuleCollector rules, LayoutOptions options, TSqlFragment thenExpression,
                IFluentBreaker thenBreaker = null, IFluentBreaker whenBreaker = null)
            {
                m_Rules = rules;
                m_Options = options;
                m_ThenExpression = thenExpression;
                m_ThenBreaker = thenBreaker;
                m_WhenBreaker = whenBreaker;
            }

            /// <summary>
            /// Returns a new provider that carries the same rules, options and expression, leaving
            /// this instance unchanged.
            /// </summary>
            public FluentCaseThenExpressionAlignmentRuleProvider With(IFluentBreaker thenBreaker, IFluentBreaker whenBreaker)
            {
                return new FluentCaseThenExpressionAlignmentRuleProvider(m_Rules, m_Options, m_ThenExpression, thenBreaker, whenBreaker);
            }

            public void To(TSqlParserToken clauseToken, TSqlParserToken whenOrElseToken, TSqlParserToken expressionToken, TSqlParserToken firstItemToken = null)
            {
                // Breaks before the WHEN (or ELSE) token only when a WHEN breaker was supplied.
                m_WhenBreaker?.BreakOn(whenOrElseToken);

                // The token just before the THEN expression is taken as the THEN keyword and is
                // checked with IfOfType against the Then token type.
                var thenToken = m_ThenExpression.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.Then);

                m_Rules.AddRuleFor(thenToken).WhichAligns()
                       .Using(new BeforeAndAfter(true));

                var firstExpressionToken = m_ThenExpression.GetTokens().FirstTokenOfAnyType;
                // Chooses between the THEN keyword and the expression's first token according to
                // PreferBreakBeforeThenKeyword. The chosen token is both the alignment target in
                // AlignCaseExpression and the wrap point below.
                var tokenToBreakBefore = OptionHelpers.PreferBreakToken(m_Options.PreferBreakBeforeThenKeyword, thenToken, firstExpressionToken);

                AlignCaseWhenElse(clauseToken, whenOrElseToken, firstItemToken, m_Options.CaseWhenElseAlignment, m_Rules);
                AlignCaseExpression(whenOrElseToken, expressionToken, m_Options.CaseExpressionAlignment, m_Rules, tokenToBreakBefore);

                // The THEN expression wraps with SimpleWrap at the chosen token.
                m_Rules.AddRuleFor(m_ThenExpression).WhichBreaks()
                       .Using(BreakType.SimpleWrap)
                       .BreakOn(tokenToBreakBefore);

                // The THEN breaker forces a break only when the expression goes on a new line or
                // the break is preferred before THEN; otherwise only the SimpleWrap rule above
                // applies.
                if (m_Options.PlaceCaseExpressionOnNewLine || m_Options.PreferBreakBeforeThenKeyword)
                {
                    m_ThenBreaker?.BreakOn(tokenToBreakBefore);
                }
            }

            /// <summary>
            /// Aligns a WHEN or ELSE token to the CASE clause. ToCase left-aligns it under the
            /// clause token, Tabbed adds one tab to that, and ToFirstItem aligns it under the first
            /// item token. Any other value adds no rule.
            /// </summary>
            internal static void AlignCaseWhenElse(TSqlParserToken clauseToken, TSqlParserToken whenOrElseToken,
                TSqlParserToken firstItemToken, CaseWhenElseAlignment caseWhenElseAlignment, IRuleCollector rules)
            {
                switch (caseWhenElseAlignment)
                {
                    case CaseWhenElseAlignment.ToCase:
                        rules.AddRuleFor(whenOrElseToken).WhichAligns()
                            .To(clauseToken, AlignmentType.LeftAligned);
                        break;

                    case CaseWhenElseAlignment.Tabbed:
                        rules.AddRuleFor(whenOrElseToken).WhichAligns()
                            .To(clauseToken, AlignmentType.LeftAligned)
                            .IndentByTab();
                        break;

                    case CaseWhenElseAlignment.ToFirstItem:
                        if (firstItemToken == null)
                        {
                            rules.AddRuleFor(whenOrElseToken).WhichAligns()
                                .To(clauseToken, AlignmentType.LeftAligned)
                                .WithExtraOffset("CASE ".Length);
                        }
                        else
                        {
                            rules.AddRuleFor(whenOrElseToken).WhichAligns()
                                .To(firstItemToken, AlignmentType.LeftAligned);
                        }
                        break;
                }
            }

            /// <summary>
            /// Aligns tokenToAlign, the break token chosen by the caller. Tabbed puts it one tab
            /// past WHEN/ELSE, ToWhen puts it directly under WHEN/ELSE, and ToWhenExpression puts
            /// it under expressionToken. Other values add no rule.
            /// </summary>
            internal static void AlignCaseExpression(TSqlParserToken whenOrElseToken, TSqlParserToken expressionToken,
                CaseExpressionAlignment caseExpressionAlignment, IRuleCollector rules, TSqlParserToken tokenToAlign)
            {
                switch (caseExpressionAlignment)
                {
                    case CaseExpressionAlignment.Tabbed:
                        rules.AddRuleFor(tokenToAlign).WhichAligns()
                            .To(whenOrElseToken, AlignmentType.LeftAligned)
                            .IndentByTab();
                        break;

                    case CaseExpressionAlignment.ToWhen:
                        rules.AddRuleFor(tokenToAlign).WhichAligns()
                            .To(whenOrElseToken, AlignmentType.LeftAligned);
                        break;

                    case CaseExpressionAlignment.ToWhenExpression:
                        rules.AddRuleFor(tokenToAlign).WhichAligns()
                            .To(expressionToken, AlignmentType.LeftAligned);
                        break;
                }
            }
        }

        internal class FluentCaseElseExpressionAlignmentRuleProvider
        {
            private readonly IRuleCollector m_Rules;
            private readonly LayoutOptions m_Options;
            private readonly ScalarExpression m_ElseExpression;
            private readonly IFluentBreaker m_ThenBreaker;
            private readonly IFluentBreaker m_WhenBreaker;

            public FluentCaseElseExpressionAlignmentRuleProvider(IRuleCollector rules, LayoutOptions options, ScalarExpression elseExpression,
                IFluentBreaker thenBreaker = null, IFluentBreaker whenBreaker = null)
            {
                m_Rules = rules;
                m_Options = options;
                m_ElseExpression = elseExpression;
                m_ThenBreaker = thenBreaker;
                m_WhenBreaker = whenBreaker;
            }

            public FluentCaseElseExpressionAlignmentRuleProvider With(IFluentBreaker thenBreaker, IFluentBreaker whenBreaker)
            {
                return new FluentCaseElseExpressionAlignmentRuleProvider(m_Rules, m_Options, m_ElseExpression, thenBreaker, whenBreaker);
            }

            public void To(TSqlParserToken clauseToken, TSqlParserToken elseToken, TSqlParserToken expressionToken, TSqlParserToken firstItemToken = null)
            {
                var elseExpressionToken = m_ElseExpression.GetTokens().FirstTokenOfAnyType;
                var addRule = m_Rules.AddRuleFor(elseToken);
                // Unless AlignCaseElseToWhen is set, ELSE left-aligns to the clause token. With it
                // set, ELSE follows the same CaseWhenElseAlignment as WHEN.
                if (!m_Options.AlignCaseElseToWhen)
                {
                    addRule.WhichAligns()
                        .To(clauseToken, AlignmentType.LeftAligned);
                }
                else
                {
                    FluentCaseThenExpressionAlignmentRuleProvider.AlignCaseWhenElse(clauseToken, elseToken, firstItemToken,
                        m_Options.CaseWhenElseAlignment, m_Rules);
                }

                // ELSE is moved to its own line through the WHEN breaker, so ELSE and WHEN share
                // that breaker.
                if (m_Options.PlaceCaseElseOnNewLine)
                {
                    m_WhenBreaker?.BreakOn(elseToken);
                }

                // Unlike THEN, the ELSE expression always wraps at its own first token, since
                // there is no break-before-keyword preference here.
                m_Rules.AddRuleFor(m_ElseExpression).WhichBreaks()
                    .Using(BreakType.SimpleWrap)
                    .BreakOn(elseExpressionToken);

                // The ELSE expression's first token is aligned relative to ELSE, or to
                // expressionToken under ToWhenExpression.
                FluentCaseThenExpressionAlignmentRuleProvider.AlignCaseExpression(elseToken, expressionToken,
                    m_Options.CaseExpressionAlignment, m_Rules, elseExpressionToken);

                BreakElseExpression(elseExpressionToken);
            }

            /// <summary>
            /// Breaks before the ELSE expression only when PlaceCaseExpressionOnNewLine and
            /// PlaceCaseElseOnNewLine are both set and the alignment is not ToWhenExpression.
            /// Example: with Tabbed alignment and both options on, the expression goes on its own
            /// line, one tab past ELSE.
            /// </summary>
            private void BreakElseExpression(TSqlParserToken elseExpressionToken)
            {
                if (m_Options.PlaceCaseExpressionOnNewLine && m_Options.PlaceCaseElseOnNewLine &&
                    (m_Options.CaseExpressionAlignment != CaseExpressionAlignment.ToWhenExpression))
                {
                    m_ThenBreaker?.BreakOn(elseExpressionToken);
                }
            }
        }
    }
}
