/*
 * Builds clause breaks for CREATE FULLTEXT CATALOG. A break is added only for each optional clause
 * the statement contains: AS for AS DEFAULT, ON for the filegroup, IN for the path and
 * AUTHORIZATION for the owner. Each token is found as the first of its type in the whole
 * statement.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateFullTextCatalogRuleProvider : IRuleProvider<CreateFullTextCatalogStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public CreateFullTextCatalogRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(CreateFullTextCatalogStatement fragment)
        {
            // This rule does not use the collapse-if-short option that several other DDL providers
            // use.
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            if (fragment.IsDefault)
            {
                breaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As));
            }

            if (fragment.FileGroup != null)
            {
                breaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On));
            }

            if (fragment.Path != null)
            {
                breaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.In));
            }

            if (fragment.Owner != null)
            {
                breaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Authorization));
            }
        }
    }
}
