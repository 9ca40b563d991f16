/*
 * Builds layout rules for CREATE SCHEMA when it contains nested statements. The schema gets DDL
 * clause alignment after its first token and a break before the first nested CREATE. A schema with
 * no nested statements gets no rules.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateSchemaRuleProvider : IRuleProvider<CreateSchemaStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateSchemaRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(CreateSchemaStatement fragment)
        {
            // Could be e.g. "create schema AUTHORIZATION db_owner"
            if (!fragment.StatementList.Statements.Any())
            {
                return;
            }

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            // The search covers only the nested statement list, so the outer CREATE is excluded.
            // In "CREATE SCHEMA s CREATE TABLE t (...)", the break lands before the second CREATE.
            var schemaToken = fragment.StatementList.GetTokens().FirstTokenOfType(TSqlTokenType.Create);

            breaker.BreakOn(schemaToken);
        }
    }
}
