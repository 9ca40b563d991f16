/*
 * Builds layout rules for CREATE SERVICE and ALTER SERVICE statements. Each handler creates the
 * statement's rule with DDL collapsing and a clause breaker, then passes that breaker to a shared
 * method. CREATE first adds a break before AUTHORIZATION when an owner is given. The shared method
 * aligns clauses after the first token and breaks before ON for the queue and before the contract
 * list's parentheses. It then aligns the contract list to that ON token, or to the statement's
 * first token when no queue is named.
 */
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterServiceRuleProvider : IRuleProvider<CreateServiceStatement>,
                                                    IRuleProvider<AlterServiceStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterServiceRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateServiceStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            if (fragment.Owner != null)
            {
                // The first token before the owner name is checked to be AUTHORIZATION before it
                // is used as the break point.
                var ownerClauseToken = fragment.Owner.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.Authorization);
                clauseBreaker.BreakOn(ownerClauseToken);
            }
            DoCommonStatementStuff(fragment, clauseBreaker);
        }

        public void ProvideFor(AlterServiceStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();
            DoCommonStatementStuff(fragment, clauseBreaker);
        }

        private void DoCommonStatementStuff(AlterCreateServiceStatementBase fragment,
                                            Format.Engine.Formatting.RuleCollection.Fluent.IFluentBreaker clauseBreaker)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // ownToken starts as the statement's first token and is replaced by ON when a queue is
            // named. It is the anchor the contract list aligns to.
            var ownToken = fragment.GetTokens().FirstTokenOfAnyType;
            if (fragment.QueueName != null)
            {
                var queueClauseToken = fragment.QueueName.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.On);
                clauseBreaker.BreakOn(queueClauseToken);
                ownToken = queueClauseToken;
            }
            // With no contracts there is no parenthesised list, so no break or alignment is added
            // for it.
            if (fragment.ServiceContracts.Any())
            {
                // The break goes on the start of the parentheses surrounding the contract list.
                var onToken = fragment.ServiceContracts.SurroundingParentheses().Start;
                clauseBreaker.BreakOn(onToken);

                m_ParenthesisedListRuleProvider.Align(fragment.ServiceContracts).To(ownToken, false);
            }
        }
    }
}
