/*
 * Aligns the message list of CREATE CONTRACT statements as a parenthesised list anchored at the
 * CREATE keyword. No rule is added for the statement itself and no clause breaks are set, so the
 * list alignment is the only layout this provider contributes.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using System.Linq;
    using Format.Engine.Formatting.Helpers;
    using Format.Engine.Formatting.Options;
    using Format.Engine.Formatting.RuleCollection;
    using Format.Engine.Formatting.RuleProviders.Common;
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    /// <summary>
    /// CreateContractRuleProvider.cs - Create rules for fragments describing the create contract
    /// statements
    /// CreateContractStatement
    /// </summary>
    internal class CreateContractRuleProvider :
        IRuleProvider<CreateContractStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateContractRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateContractStatement fragment)
        {
            // With no messages there is nothing to align, so the CREATE lookup is skipped as well.
            if (fragment.Messages.Any())
            {
                // The list aligns to CREATE, the same anchor the workload group and column master
                // key providers use for their parenthesised lists.
                var start = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
                m_ParenthesisedListRuleProvider.Align(
                    fragment.Messages).To(start, false);
            }
        }
    }
}
