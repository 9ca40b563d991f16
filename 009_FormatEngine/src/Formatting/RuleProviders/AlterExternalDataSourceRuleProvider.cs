/*
 * Lays out ALTER EXTERNAL DATA SOURCE by breaking the clause on WITH, adding an equals rule to
 * each option and aligning the option list to WITH. LOCATION is held apart from the other options
 * on the node, so GetOrderedOptions merges it back in before the equals and alignment steps run.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class AlterExternalDataSourceRuleProvider : IRuleProvider<AlterExternalDataSourceStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;

        public AlterExternalDataSourceRuleProvider(
            IRuleCollector rules,
            LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(AlterExternalDataSourceStatement fragment)
        {
            var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            m_Rules.AddRuleFor(fragment).NewClauseBreaker().BreakOn(withToken);

            var options = GetOrderedOptions(fragment);
            foreach (var option in options)
            {
                m_Rules.AddRuleForEquals(option, m_Options);
            }

            m_ListRuleProvider
                .Align(options)
                .To(withToken, true);
        }

        /// <summary>
        /// Sorting by FirstTokenIndex restores source order wherever LOCATION sits. For WITH
        /// (CREDENTIAL = c, LOCATION = 'x'), the credential comes first even though LOCATION was
        /// added to the list first.
        /// </summary>
        private static List<TSqlFragment> GetOrderedOptions(AlterExternalDataSourceStatement fragment)
        {
            var fragments = new List<TSqlFragment>();
            if (fragment.Location != null)
            {
                // The Location value is only a literal, so it is wrapped in a fragment that starts
                // at the LOCATION keyword and so takes in the keyword and its equals sign.
                var faked = fragment.Location.AsFakeFragmentWithStart("LOCATION");
                fragments.Add(faked);
            }
            fragments.AddRange(fragment.ExternalDataSourceOptions.AsFragments());

            return fragments.OrderBy(x => x.FirstTokenIndex).ToList();
        }
    }
}
