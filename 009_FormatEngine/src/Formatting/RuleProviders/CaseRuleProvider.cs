/*
 * Builds layout rules for simple and searched CASE expressions. Both ProvideFor overloads call one
 * generic Format method. It registers a vertical aligner over the WHEN clauses, an optional
 * collapse-if-short rule, a chop breaker for the whole expression, and a second chop breaker that
 * covers the THEN and ELSE results. Each WHEN clause, and then the ELSE expression, is passed to a
 * shared CaseExpressionAlignmentRuleProvider along with the CASE token, its own keyword token and
 * an anchor token. Last, the END token is aligned and can be broken onto a new line, depending on
 * the options.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Linq;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CaseRuleProvider : IRuleProvider<SimpleCaseExpression>, IRuleProvider<SearchedCaseExpression>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// THEN and ELSE alignment is handed to this helper. It is built from the same collector
        /// and options, so its rules go into the same collection.
        /// </summary>
        private readonly CaseExpressionAlignmentRuleProvider m_CaseExpressionAlignmentRuleProvider;

        public CaseRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_CaseExpressionAlignmentRuleProvider = new CaseExpressionAlignmentRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(SearchedCaseExpression fragment) => Format(fragment, fragment.WhenClauses);

        public void ProvideFor(SimpleCaseExpression fragment) => Format(fragment, fragment.WhenClauses);

        private void Format<TWhenClause>(CaseExpression fragment, IList<TWhenClause> whenClauses)
            where TWhenClause : WhenClause
        {
            var caseToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Case);

            // Trailing comments after each WHEN clause and after ELSE become alignment points on
            // this one aligner, but only when comment alignment is enabled.
            var allClausesAligner = m_Rules.AddRuleFor(whenClauses).WhichVerticallyAligns();

            if (m_Options.CollapseCaseExpressionIfShort)
                m_Rules.AddRuleFor(fragment).WhichAligns().WithCollapseIfShort(m_Options.CollapseCaseIfShortCharacterCount);

            // This whole-expression breaker is the chopper for each WHEN clause except a first one
            // kept on the CASE line. It is also the chopper for ELSE and is used for the break
            // before END.
            var allClausesBreaker = m_Rules.AddRuleFor(fragment)
                .WhichBreaks().Using(BreakType.ChopAlways);

            // This range starts at the first WHEN clause and ends at the last ELSE token when
            // there is an ELSE.
            var thenExpressionsBreaker = m_Rules.AddRuleFor(GetBreakerRangeForThenClauses(fragment, whenClauses))
                .WhichBreaks().Using(BreakType.ChopAlways);

            // For a simple CASE, the anchor is the first token of the input expression. For a
            // searched CASE, the anchor starts as null and may be replaced by the first WHEN
            // token.
            TSqlParserToken whenInputToken = null;
            if (fragment is SimpleCaseExpression simpleCase)
                whenInputToken = simpleCase.InputExpression.GetTokens().FirstTokenOfAnyType;
            
            TSqlParserToken lastThenToken = null;
            TSqlParserToken whenToken = null;
            foreach (var when in whenClauses)
            {
                whenToken = when.GetTokens().FirstTokenOfType(TSqlTokenType.When);
                // This holds the first token after WHEN. After the loop it keeps the value from
                // the final clause, and ELSE reuses it.
                lastThenToken = when.GetTokensAfterToken(whenToken).FirstTokenOfAnyType;
                var thenChopper = allClausesBreaker;
                // When the first WHEN stays on the CASE line, it gets no chopper, and its WHEN
                // token becomes the anchor for every later clause and for ELSE. For example, a
                // searched CASE with the Never option gives the first clause a null chopper and
                // sets the anchor to that WHEN.
                if (when == whenClauses.First() && !ShouldPlaceFirstWhenOnNewLine(fragment, whenToken))
                {
                    thenChopper = null;
                    whenInputToken = whenToken;
                }
                m_CaseExpressionAlignmentRuleProvider.AlignThen(when.ThenExpression).With(thenExpressionsBreaker, thenChopper)
                    .To(caseToken, whenToken, lastThenToken, whenInputToken);

                if (m_Options.VerticallyAlignListItemComments)
                {
                    var commentToken = when.GetTokensAfterFragment().FirstTokenOfAnyTypeIncludingComments.IfComment();
                    if (commentToken != null)
                        allClausesAligner.AlignmentPoint(commentToken);
                }

                m_Rules.AddRuleFor(when.ThenExpression).WhichAligns().With(0);
            }

            if (fragment.ElseExpression != null)
            {
                // ELSE is the token just before the else expression, or null if that token is not
                // ELSE.
                var elseToken = fragment.ElseExpression.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Else);
                m_CaseExpressionAlignmentRuleProvider.AlignElse(fragment.ElseExpression).With(thenExpressionsBreaker,allClausesBreaker).To(caseToken,elseToken,lastThenToken,whenInputToken);

                if (m_Options.VerticallyAlignListItemComments)
                {
                    var commentToken = fragment.ElseExpression.GetTokensAfterFragment().FirstTokenOfAnyTypeIncludingComments.IfComment();
                    if (commentToken != null)
                        allClausesAligner.AlignmentPoint(commentToken);
                }

                m_Rules.AddRuleFor(fragment.ElseExpression).WhichAligns().With(0);
            }

            // After the loop, whenToken holds the WHEN token of the last clause, so END alignment
            // to WHEN means alignment to the last WHEN.
            AlignEndToken(fragment, caseToken, whenToken, allClausesBreaker);
        }

        /// <summary>
        /// If the nearest token before WHEN, comments included, is a comment on an earlier line,
        /// this returns true whatever the option is. Otherwise the option decides:
        /// IfTheresAnInputExpression is true only for a simple CASE, and any unlisted value gives
        /// false.
        /// </summary>
        private bool ShouldPlaceFirstWhenOnNewLine(CaseExpression fragment, TSqlParserToken whenToken)
        {
            var lastCommentTokenBeforeWhen = fragment.GetTokensBeforeToken(whenToken).FirstTokenOfAnyTypeIncludingComments;
            if (lastCommentTokenBeforeWhen.IsComment() && whenToken.LineDifference(lastCommentTokenBeforeWhen) > 0)
                return true;

            switch (m_Options.PlaceCaseFirstWhenOnNewLine)
            {
                case CasePlaceFirstWhenOnNewLine.Always:
                    return true;
                case CasePlaceFirstWhenOnNewLine.IfTheresAnInputExpression:
                    return fragment is SimpleCaseExpression;
                case CasePlaceFirstWhenOnNewLine.Never:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Example: two WHEN clauses plus ELSE 0 give a range from the first WHEN clause's start to
        /// the 0 token. Without ELSE, the range is just the clauses' own range.
        /// </summary>
        private static TokenRange GetBreakerRangeForThenClauses<TWhenClause>(CaseExpression fragment,IEnumerable<TWhenClause> whenClauses) where TWhenClause : WhenClause
        {
            var breakerRange = whenClauses.AsTokenRange();
            if (fragment.ElseExpression != null)
            {
                var lastToken = fragment.ElseExpression.GetTokensReversed().FirstTokenOfAnyType;
                breakerRange = new TokenRange(breakerRange.Start, lastToken);
            }

            return breakerRange;
        }

        /// <summary>
        /// END is found by scanning tokens from the end. ToCase left-aligns it to CASE, the other
        /// two choices align it to the WHEN token passed in, and other option values add no
        /// alignment.
        /// </summary>
        private void AlignEndToken(CaseExpression fragment, TSqlParserToken caseToken, TSqlParserToken whenToken, IFluentBreaker breaker)
        {
            var endToken = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.End);
            switch (m_Options.CaseEndAlignment)
            {
                case CaseEndAlignment.ToCase:
                    m_Rules.AddRuleFor(endToken).WhichAligns().To(caseToken, AlignmentType.LeftAligned);
                    break;
                case CaseEndAlignment.ToWhen:
                    m_Rules.AddRuleFor(endToken).WhichAligns().To(whenToken, AlignmentType.LeftAligned);
                    break;
                case CaseEndAlignment.RightAlignedToWhen:
                    m_Rules.AddRuleFor(endToken).WhichAligns().To(whenToken, AlignmentType.RightAligned);
                    break;
            }

            if(m_Options.PlaceCaseEndOnNewLine)
                breaker.BreakOn(endToken);
        }
    }
}
