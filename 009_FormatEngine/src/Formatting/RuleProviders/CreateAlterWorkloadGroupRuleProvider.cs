/*
 * Builds layout rules for CREATE and ALTER WORKLOAD GROUP statements. The statement handler adds a
 * collapsible rule with a clause breaker and applies DDL clause alignment after the first token.
 * When a parameter list is present, it breaks before WITH and aligns the parameter list; when a
 * pool name is present, it breaks before USING. Each parameter separately receives the equals
 * rule, all through the one shared rule collector.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using System.Linq;
    using Format.Engine.Formatting.Helpers;
    using Format.Engine.Formatting.Options;
    using Format.Engine.Formatting.RuleCollection;
    using Format.Engine.Formatting.RuleProviders.Common;
    using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    /// <summary>
    /// CreateAlterWorkloadGroupRuleProvider.cs - Create rules for fragments describing the create or alter
    /// workload group statements as follow
    /// WorkloadGroupStatement
    /// WorkloadGroupParameter
    /// </summary>
    internal class CreateAlterWorkloadGroupRuleProvider :
        IRuleProvider<WorkloadGroupStatement>,
        IRuleProvider<WorkloadGroupParameter>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterWorkloadGroupRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider =
                ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            // Handles the bracketed WITH (...) parameter list.
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(WorkloadGroupStatement fragment)
        {
            var clauseBreaker = m_Rules
                .AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();
            // The first CREATE or ALTER token is the anchor for the parameter list, rather than
            // WITH.
            var start = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create, TSqlTokenType.Alter);

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            // The WITH clause is optional, so the break and the alignment are both skipped when
            // there are no parameters.
            if (fragment.WorkloadGroupParameters.Any())
            {
                var parameters = fragment.WorkloadGroupParameters.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(parameters);
                m_ParenthesisedListRuleProvider.Align(fragment.WorkloadGroupParameters).To(start, false);
            }

            if (fragment.PoolName != null)
            {
                // USING is matched by identifier text in the tokens before the pool name. Without
                // a pool name there is no USING clause to break on.
                var usingToken = fragment.PoolName.GetTokensBeforeFragment().FirstIdentifierToken("USING");
                clauseBreaker.BreakOn(usingToken);
            }
        }

        public void ProvideFor(WorkloadGroupParameter fragment)
        {
			// Each parameter gets only the equals rule; its position comes from the parent
			// statement's list alignment.
			m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}
