/*
 * Adds a clause break before the TRANSFER keyword of an ALTER SCHEMA statement.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class AlterSchemaRuleProvider : IRuleProvider<AlterSchemaStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public AlterSchemaRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(AlterSchemaStatement fragment)
        {
            // TRANSFER is found as the first identifier token with that text in the statement, not
            // by a token type of its own.
            var transferToken = fragment.GetTokens().FirstIdentifierToken("TRANSFER");
            m_Rules.AddRuleFor(fragment).NewClauseBreaker().BreakOn(transferToken);
        }
    }
}
