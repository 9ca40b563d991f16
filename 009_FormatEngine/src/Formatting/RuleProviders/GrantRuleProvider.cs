/*
 * Builds layout rules for a GRANT statement through one clause breaker, which gains a break point
 * for each optional clause that is present: the ON target, TO principals, WITH GRANT OPTION and
 * AS. The permission list and the principal list are both aligned to the GRANT keyword.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class GrantRuleProvider : IRuleProvider<GrantStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        public GrantRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;   
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(GrantStatement fragment)
        {
            // One breaker is reused for every clause below, so ON, TO, WITH and AS all belong to
            // the same clause layout; the statement can collapse when short.
            var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();
            TSqlParserToken grantToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Grant);
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            if (fragment.Permissions.Any())
                m_ListRuleProvider.Align(fragment.Permissions).To(grantToken, true);
            if (fragment.SecurityTargetObject != null)
            {
                // ON is searched for within the target object's own tokens, not the whole
                // statement.
                TSqlParserToken onToken = fragment.SecurityTargetObject.GetTokens().FirstTokenOfType(TSqlTokenType.On);
                breaker.BreakOn(onToken);
            }

            if (fragment.Principals.Any())
            {
                // TO is taken as the first token just before the principal list, and IfOfType
                // checks it against TO.
                TSqlParserToken toToken = fragment.Principals.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.To);
                breaker.BreakOn(toToken);
                // Principals are anchored to GRANT rather than TO, the same anchor as the
                // permission list.
                m_ListRuleProvider.Align(fragment.Principals).To(grantToken, true);
            }

            if (fragment.WithGrantOption)
            {
                TSqlParserToken withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                breaker.BreakOn(withToken);
            }

            if (fragment.AsClause != null)
            {
                // AS is likewise taken as the token immediately before the AS clause fragment.
                TSqlParserToken asToken = fragment.AsClause.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.As);
                breaker.BreakOn(asToken);
            }
        }
    }
}
