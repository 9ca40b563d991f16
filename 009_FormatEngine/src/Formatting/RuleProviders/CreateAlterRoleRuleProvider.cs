/*
 * Breaks CREATE ROLE and ALTER ROLE statements into clauses through a breaker rule that uses the
 * short-DDL collapse setting. CREATE ROLE breaks on the AUTHORIZATION keyword before its owner.
 * ALTER ROLE also gets an equals rule and a break on WITH.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterRoleRuleProvider :
        IRuleProvider<CreateRoleStatement>,
        IRuleProvider<AlterRoleStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public CreateAlterRoleRuleProvider(
            IRuleCollector rules,
            LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(CreateRoleStatement fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            if (fragment.Owner != null)
            {
                // The token just before the owner is kept only if it is AUTHORIZATION, as in
                // CREATE ROLE r AUTHORIZATION dbo.
                var tokenAUTHORIZATION = fragment.Owner.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.Authorization);

                breaker.BreakOn(tokenAUTHORIZATION);
            }
        }

        public void ProvideFor(AlterRoleStatement fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            m_Rules.AddRuleForEquals(fragment, m_Options);

            if (fragment.Action != null)
            {
                // IfOfType keeps the token before the action only when it is WITH, as in WITH NAME
                // = r2, so an action introduced by any other keyword gets no WITH token here.
                var tokenWITH = fragment.Action.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.With);

                breaker.BreakOn(tokenWITH);
            }
        }
    }
}
