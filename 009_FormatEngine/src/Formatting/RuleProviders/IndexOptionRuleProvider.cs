/*
 * Adds layout rules for index options. Plain index options and low-priority lock wait options get
 * the shared equals-sign rule. An ONLINE option that carries a low-priority lock wait clause is
 * handled in two steps: OnlineIndexOption aligns the nested option as a parenthesised list, and
 * OnlineIndexLowPriorityLockWaitOption aligns that option's parentheses and its inner option list.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class IndexOptionRuleProvider : 
        IRuleProvider<IndexOption>,
        IRuleProvider<OnlineIndexOption>,
        IRuleProvider<OnlineIndexLowPriorityLockWaitOption>,
        IRuleProvider<LowPriorityLockWaitOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public IndexOptionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;   
            m_Options = options;
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, null, null);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, null, null);
        }

        public void ProvideFor(IndexOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(OnlineIndexLowPriorityLockWaitOption fragment)
        {
            // ONLINE is searched for among the tokens before this fragment because the fragment
            // begins after it. The parentheses are aligned to ONLINE, and the inner options are
            // aligned to the fragment's own first token.
            TSqlParserToken onlineToken = fragment.GetTokensBeforeFragment()
                .FirstIdentifierToken("ONLINE");
            TSqlParserToken firstTokenOfAnyType = fragment.GetTokens().FirstTokenOfAnyType;
            m_ParenthesisRuleProvider.Align(fragment).To(onlineToken);
            m_ParenthesisedListRuleProvider.Align(fragment.Options)
                .To(firstTokenOfAnyType, false);
        }

        public void ProvideFor(OnlineIndexOption fragment)
        {
            TSqlParserToken onlineToken = fragment.GetTokens().FirstIdentifierToken("ONLINE");
            // An ONLINE option without a low-priority clause gets no rule. The single nested
            // option is turned into a one-item list so the parenthesised list provider can align
            // it to ONLINE.
            if (fragment.LowPriorityLockWaitOption != null)
            {
                m_ParenthesisedListRuleProvider.Align(fragment.LowPriorityLockWaitOption.ToList())
                    .To(onlineToken, false);
            }
        }   

        public void ProvideFor(LowPriorityLockWaitOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}
