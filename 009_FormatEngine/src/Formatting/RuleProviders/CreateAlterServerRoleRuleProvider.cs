/*
 * Adds layout rules for CREATE and ALTER SERVER ROLE statements with DDL collapse settings. The
 * AUTHORIZATION keyword before an owner, or the WITH keyword before an alter action, is passed to
 * a clause breaker.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class CreateAlterServerRoleRuleProvider : 
        IRuleProvider<CreateServerRoleStatement>,
        IRuleProvider<AlterServerRoleStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public CreateAlterServerRoleRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(CreateServerRoleStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            if (fragment.Owner != null)
            {
                // IfOfType checks only the token directly before the owner name for AUTHORIZATION;
                // no further search is made.
                var authorizationToken = fragment.Owner
                    .GetTokensBeforeFragment()
                    .FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.Authorization);

                clauseBreaker.BreakOn(authorizationToken);
            }
        }

        public void ProvideFor(AlterServerRoleStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            // The equals rule is added for the whole ALTER statement, on top of the statement rule
            // created above it.
            m_Rules.AddRuleForEquals(fragment, m_Options);

            if (fragment.Action != null)
            {
                // For an action such as ADD MEMBER, the token directly before the action is not
                // WITH, so only a WITH-introduced action passes its keyword on.
                var withToken = fragment.Action
                  .GetTokensBeforeFragment()
                  .FirstTokenOfAnyType
                  .IfOfType(TSqlTokenType.With);

                clauseBreaker.BreakOn(withToken);
            }
        }
    }
}
