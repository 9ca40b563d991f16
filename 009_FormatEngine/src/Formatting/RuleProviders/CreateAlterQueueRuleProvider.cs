/*
 * Builds layout rules for CREATE QUEUE and ALTER QUEUE statements and for their individual
 * options. Both statements share one path. It aligns clauses after the leading keyword, breaks
 * before WITH, and lays out the options as a list aligned to WITH. Activation options are pulled
 * into their own parenthesised sub-list aligned to ACTIVATION, and that group takes a single slot
 * in the outer list at its source position. CREATE also breaks before ON when a file group is
 * given. Each queue option gets an equals-sign rule, and the poison-message option aligns its
 * parentheses to its setting keyword.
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
    internal class CreateAlterQueueRuleProvider : IRuleProvider<CreateQueueStatement>,
                                                  IRuleProvider<AlterQueueStatement>, IRuleProvider<QueueOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterQueueRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateQueueStatement fragment)
        {
            ProvideForCommonQueue(fragment);

            if (fragment.OnFileGroup != null)
            {
                var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options)
                    .NewClauseBreaker();
                // The first token before the file-group name is checked to be ON before it becomes
                // the break point.
                var fileGroupClauseToken = fragment.OnFileGroup.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.On);
                clauseBreaker.BreakOn(fileGroupClauseToken);
            }
        }

        public void ProvideFor(AlterQueueStatement fragment)
        {
            ProvideForCommonQueue(fragment);
        }

        public void ProvideFor(QueueOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
            // Of all option kinds, only this one is given parenthesis alignment here.
            if (fragment.OptionKind == QueueOptionKind.PoisonMessageHandlingStatus)
            {
                var settingToken = fragment.GetTokens().FirstIdentifierToken("POISON_MESSAGE_HANDLING");

                // The opening parenthesis is searched from the start and the closing one from the
                // end, so the outermost pair in the option is matched.
                var openParenthesisToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
                var closeParenthesisToken =
                    fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.RightParenthesis);

                m_ParenthesisRuleProvider.Align(openParenthesisToken, closeParenthesisToken, fragment).To(settingToken);
            }
        }

        private void ProvideForCommonQueue(QueueStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            // With no options there is no WITH clause, so no breaks or list alignment are added.
            if (fragment.QueueOptions.Any())
            {
                var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

                var withToken = fragment.QueueOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(withToken);

                // For example, with STATUS = ON, ACTIVATION (STATUS = ON, MAX_QUEUE_READERS = 2),
                // RETENTION = OFF, activationOptions holds the two inner options and otherOptions
                // holds STATUS and RETENTION.
                var activationOptions = fragment.QueueOptions.Where(IsActivationOption).ToList();
                var otherOptions = fragment.QueueOptions.OfType<TSqlFragment>().Except(activationOptions).ToList();

                if (activationOptions.Any())
                {
                    var activationToken = activationOptions.GetTokensBeforeFragment().FirstIdentifierToken("ACTIVATION");

                    // The activation options are wrapped in one fake fragment starting at
                    // ACTIVATION, so the outer list treats the whole ACTIVATION (...) group as a
                    // single item.
                    var fakeFragmentForActivation = activationOptions.AsFakeFragmentWithStart(activationToken);

                    m_ParenthesisedListRuleProvider.Align(activationOptions).To(activationToken, false);

                    otherOptions.Add(fakeFragmentForActivation);

                    // Appending puts the group at the end, so re-sorting by start offset returns
                    // it to its source position. In the example above, it lands between STATUS and
                    // RETENTION.
                    otherOptions = otherOptions.OrderBy(x => x.StartOffset).ToList();
                }

                m_ListRuleProvider.Align(otherOptions).To(withToken, true);
            }
        }

        /// <summary>
        /// Decides which options belong in the ACTIVATION group. Any option kind not listed here is
        /// laid out as a top-level WITH option.
        /// </summary>
        private static bool IsActivationOption(QueueOption queueOption)
        {
            switch (queueOption.OptionKind)
            {
                case QueueOptionKind.ActivationStatus:
                case QueueOptionKind.ActivationProcedureName:
                case QueueOptionKind.ActivationMaxQueueReaders:
                case QueueOptionKind.ActivationExecuteAs:
                case QueueOptionKind.ActivationDrop:
                    return true;
                default:
                    return false;
            }
        }
    }
}
