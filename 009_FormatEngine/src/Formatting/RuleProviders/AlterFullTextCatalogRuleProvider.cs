/*
 * Adds a line break before the keyword that starts the action of an ALTER FULLTEXT CATALOG
 * statement, so the action begins its own clause. One clause breaker is made for each statement,
 * and the statement's Action value decides which token it breaks on.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class AlterFullTextCatalogRuleProvider : IRuleProvider<AlterFullTextCatalogStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public AlterFullTextCatalogRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(AlterFullTextCatalogStatement fragment)
        {
            // The breaker is made before the switch. A rule therefore exists for the fragment even
            // when the action matches no case and no break point is added.
            var adder = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            switch (fragment.Action)
            {
                case AlterFullTextCatalogAction.AsDefault:
                    adder.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As));
                    break;
                case AlterFullTextCatalogAction.Rebuild:
                    adder.BreakOn(fragment.GetTokens().FirstIdentifierToken("REBUILD"));
                    break;
                case AlterFullTextCatalogAction.Reorganize:
                    adder.BreakOn(fragment.GetTokens().FirstIdentifierToken("REORGANIZE"));
                    break;
            }
        }
    }
}
