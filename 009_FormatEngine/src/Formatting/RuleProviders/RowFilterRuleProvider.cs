/*
 * Adds line breaks around a SELECT row filter, meaning a DISTINCT or ALL keyword, a TOP clause, or
 * both. The public entry points build a TokenRange covering the filter, or return early when there
 * is none. They pass it to a private method that, depending on the options, breaks before the
 * range start and before the token following the range end. Those breaks go on the breaker named
 * "Clause" that is already registered for the specification, so that breaker must exist before
 * these methods run. GetFilterTokenRange is public so callers can test for a filter, and its null
 * result is how they see that there is none.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class RowFilterRuleProvider
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public RowFilterRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void AddLineBreaksForRowFilter(QuerySpecification querySpecification)
        {
            // The result is null when the query has neither DISTINCT/ALL nor TOP, and then no
            // breaks are added.
            var filterTokenRange = GetFilterTokenRange(querySpecification);

            if (filterTokenRange!=null)
            {
                AddLineBreaksForRowFilter(querySpecification, filterTokenRange);
            }
        }

        public void AddLineBreaksForRowFilter(DataModificationSpecification dataModificationSpecification)
        {
            var topRowFilter = dataModificationSpecification.TopRowFilter;
            if (topRowFilter != null)
            {

                // The range runs from TOP's first token to its last. For example, "TOP (10)" spans
                // from TOP to the closing parenthesis.
                var filterTokenRange = new TokenRange(
                    topRowFilter.GetTokens().FirstTokenOfAnyType,
                    topRowFilter.GetTokensReversed().FirstTokenOfAnyType);

                AddLineBreaksForRowFilter(dataModificationSpecification, filterTokenRange);
            }
        }

        public TokenRange GetFilterTokenRange(QuerySpecification querySpecification)
        {
            var hasUniqueFilter = querySpecification.UniqueRowFilter != UniqueRowFilter.NotSpecified;
            var hasTopFilter = querySpecification.TopRowFilter != null;

            if (!hasUniqueFilter && !hasTopFilter)
            {
                return null;
            }

            // DISTINCT/ALL comes before TOP, so it starts the range when present, while TOP ends
            // the range when present. "SELECT DISTINCT TOP 5 a" gives DISTINCT..5, and "SELECT
            // DISTINCT a" gives DISTINCT..DISTINCT.
            var filterFirstToken = hasUniqueFilter
                ? GetUniqueRowFilterToken(querySpecification)
                : querySpecification.TopRowFilter.GetTokens().FirstTokenOfAnyType;

            var filterLastToken = hasTopFilter
                ? querySpecification.TopRowFilter.GetTokensReversed().FirstTokenOfAnyType
                : GetUniqueRowFilterToken(querySpecification);

            return new TokenRange(filterFirstToken, filterLastToken);
        }

        private void AddLineBreaksForRowFilter(TSqlFragment specification, TokenRange filterTokenRange)
        {
            if (m_Options.NewLineBeforeTopRowFilter)
            {
                m_Rules.GetRulesFor(specification).GetBreakerWithName("Clause")
                    .BreakOn(filterTokenRange.Start);
            }

            if (m_Options.NewLineAfterTopRowFilter)
            {
                // This is the token after the whole filter, usually the first select element, so
                // the break separates the filter from the list.
                var tokenAfterTopToken = specification.GetTokensAfterToken(filterTokenRange.End).FirstTokenOfAnyType;

                m_Rules.GetRulesFor(specification).GetBreakerWithName("Clause")
                    .BreakOn(tokenAfterTopToken);
            }
        }

        private static TSqlParserToken GetUniqueRowFilterToken(QuerySpecification querySpecification)
        {
            // This finds the first ALL or DISTINCT among all tokens of the specification.
            return querySpecification.GetTokens().FirstTokenOfType(TSqlTokenType.All, TSqlTokenType.Distinct);
        }
    }
}
