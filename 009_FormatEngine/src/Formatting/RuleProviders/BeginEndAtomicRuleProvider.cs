/*
 * Formats the option list of a BEGIN ATOMIC block. Each option gets an equals rule, and then the
 * parenthesised options are aligned to the BEGIN token that BeginEndAtomicBlockDetails finds.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.BlockRuleProviders;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class BeginEndAtomicRuleProvider : IRuleProvider<BeginEndAtomicBlockStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

        public BeginEndAtomicRuleProvider(
            IRuleCollector rules,
            LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // This parenthesis provider is built with suppressLineBreaks set to true, unlike the
            // parenthesis providers built in the other rule providers here.
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(rules, options, suppressLineBreaks: true);
        }

        public void ProvideFor(BeginEndAtomicBlockStatement fragment)
        {
            foreach (var option in fragment.Options)
            {
                // An option such as LANGUAGE = N'us_english' gets a rule for its equals sign.
                m_Rules.AddRuleForEquals(option, m_Options);
            }

            var beginToken = new BeginEndAtomicBlockDetails(fragment).GetBeginToken();
            m_ParenthesisRuleProvider
                .Align(fragment.Options)
                .To(beginToken);
        }
    }
}
