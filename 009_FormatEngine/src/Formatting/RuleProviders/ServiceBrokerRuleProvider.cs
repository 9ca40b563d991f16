/*
 * Registers layout rules for five Service Broker statements: conversation timer, dialog start,
 * conversation end, conversation-group fetch and send. Each ProvideFor first adds a clause breaker
 * for the whole statement. It then finds the keyword tokens that open clauses and asks the breaker
 * to break before them. Shared helpers handle the alignment of clauses, parentheses, lists and
 * equals signs. The constructor builds these helpers once over the same rule collector and
 * options, so their rules go to the collector this class uses. Optional clauses are tested for
 * null or emptiness before their keywords are looked up.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
    class ServiceBrokerRuleProvider :
        IRuleProvider<BeginConversationTimerStatement>,
        IRuleProvider<BeginDialogStatement>,
        IRuleProvider<EndConversationStatement>,
        IRuleProvider<GetConversationGroupStatement>,
        IRuleProvider<SendStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        public ServiceBrokerRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, options);
            // The clause aligner uses its DDL-statement variant and is shared by all five
            // ProvideFor methods.
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(rules, options);
            m_ListRuleProvider = new ListRuleProvider(rules, options);
        }

        public void ProvideFor(BeginConversationTimerStatement fragment)
        {
            // Of the five statements, only the timer statement also passes the options to
            // WithCollapseDdlIfShort.
            var rules = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            var start = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Begin);
            // TIMEOUT is matched as an identifier token, found among the tokens that come before
            // the timeout value.
            var timeoutKeyword = fragment.Timeout.GetTokensBeforeFragment().FirstIdentifierToken("TIMEOUT");

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            // The parentheses around the conversation handle are aligned to the BEGIN token.
            m_ParenthesisRuleProvider.Align(fragment.Handle).To(start);

            rules.BreakOn(timeoutKeyword);
            // Only the token directly before the timeout value is checked for being an equals
            // sign, so the equals rule targets the "TIMEOUT =" form.
            m_Rules.AddRuleForEquals(fragment.Timeout.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign), m_Options);
        }

        public void ProvideFor(BeginDialogStatement fragment)
        {
            // Unlike the timer statement, a dialog start gets no collapse-if-short rule.
            var rules = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var start = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Begin);
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            var fromKeyword = fragment.InitiatorServiceName.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.From);
            var toKeyword = fragment.TargetServiceName.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.To);

            rules
                .BreakOn(fromKeyword)
                .BreakOn(toKeyword);

            // The target service name and the instance spec are aligned as one two-item list to
            // BEGIN.
            if (fragment.InstanceSpec != null)
            {
                // Handles this statement type + instance spec:
                // BEGIN DIALOG CONVERSATION @dialog
                //    FROM SERVICE SenderService
                //    TO SERVICE N'ReceiverService',
                //       '919E54CE-6C5B-4A54-ABAA-32D4BFFAB809'
                //    ON CONTRACT SenderReceiverContract;
                m_ListRuleProvider.Align(new TSqlFragment[] { fragment.TargetServiceName, fragment.InstanceSpec }).To(start, true);
            }

            // The ON keyword is looked up only when a contract name is present.
            if (fragment.ContractName != null)
            {
                var onContractKeyword = fragment.ContractName.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.On);
                rules.BreakOn(onContractKeyword);
            }

            // With no options there is no WITH keyword to search for, so this whole clause is
            // skipped.
            if (fragment.Options.Any())
            {
                // WITH RELATED_CONVERSATION_GROUP? = group_id , ENCRYPTION = { ON | OFF } ;
                var withKeyword = fragment.Options.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                rules.BreakOn(withKeyword);

                foreach (var option in fragment.Options)
                {
                    // Each option gets its own equals rule before the option list as a whole is
                    // aligned to WITH.
                    m_Rules.AddRuleForEquals(option, m_Options);
                }
                m_ListRuleProvider.Align(fragment.Options).To(withKeyword, true);
            }
        }

        public void ProvideFor(EndConversationStatement fragment)
        {
            var rules = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // When WithCleanup is true, the WITH keyword gets no break and no equals rules are
            // added.
            if (!fragment.WithCleanup)
            {
                var withKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                // A WITH keyword can still be absent here, so it is null-checked before the break
                // is added.
                if (withKeyword != null)
                {
                    rules.BreakOn(withKeyword);
                }
                // Every equals sign in the statement gets an equals rule, not only those after
                // WITH.
                foreach (var equals in fragment.GetTokens().AllOfType(TSqlTokenType.EqualsSign))
                {
                    m_Rules.AddRuleForEquals(equals, m_Options);
                }
            }
        }

        public void ProvideFor(GetConversationGroupStatement fragment)
        {
            var rules = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            // This is the only one of the five statements that passes true to
            // AlignAfterFirstToken.
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, true);
            // FROM is taken only when it is the token directly before the queue name.
            var fromKeyword = fragment.Queue.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.From);
            rules.BreakOn(fromKeyword);
        }

        public void ProvideFor(SendStatement fragment)
        {
            var rules = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var sendKeyword = fragment.GetTokens().FirstIdentifierToken("SEND");

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // Parenthesised handles use a ParenthesisedListRuleProvider created for this call,
            // with false as the flag. A bare handle list uses the shared list aligner, with true.
            if (IsParenthesisedList(fragment.ConversationHandles))
            {
                var provider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
                provider.Align(fragment.ConversationHandles).To(sendKeyword, false);
            }
            else
            {
                m_ListRuleProvider.Align(fragment.ConversationHandles).To(sendKeyword, true);
            }

            if (fragment.MessageTypeName != null)
            {
                var clauseKeyword = fragment.MessageTypeName.GetTokensBeforeFragment().FirstIdentifierToken("MESSAGE");
                rules.BreakOn(clauseKeyword);
            }

            if (fragment.MessageBody != null)
            {
                // The break goes before the opening parenthesis around the message body.
                var start = fragment.MessageBody.SurroundingParentheses().Start;
                rules.BreakOn(start);
            }
        }

        private static bool IsParenthesisedList(IList<ScalarExpression> conversationHandles)
        {
            var start = conversationHandles.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.LeftParenthesis);
            var end = conversationHandles.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.RightParenthesis);

            return start != null && end != null;
        }
    }
}
