/*
 * Builds layout rules for the ALTER SERVER CONFIGURATION statement family. Each statement handler
 * registers a rule that collapses short DDL, aligns clauses after the first token and opens a
 * clause breaker that breaks before the first SET keyword; most handlers also add an equals rule
 * for the statement. The buffer pool extension container option reaches back to its parent
 * statement's breaker, so it expects the parent's rules to have been collected already.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class AlterServerConfigurationRuleProvider
        : IRuleProvider<AlterServerConfigurationStatement>,
            IRuleProvider<AlterServerConfigurationSetDiagnosticsLogStatement>,
            IRuleProvider<AlterServerConfigurationSetFailoverClusterPropertyStatement>,
            IRuleProvider<AlterServerConfigurationSetHadrClusterStatement>,
            IRuleProvider<AlterServerConfigurationSetBufferPoolExtensionStatement>,
            IRuleProvider<AlterServerConfigurationBufferPoolExtensionContainerOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public AlterServerConfigurationRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // Used only for process affinity ranges: the first range may wrap simply onto a new
            // line, while later ranges get BreakType.Never.
            m_ListRuleProvider = new ListRuleProvider(
                m_Rules,
                m_Options,
                firstItemBreakType: BreakType.SimpleWrap,
                subsequentItemsBreakType: BreakType.Never
                );
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(AlterServerConfigurationStatement fragment)
        {
            CommonClauseRules(fragment);

            // Affinity ranges are aligned to the equals sign; without ranges no equals sign lookup is made.
            if (fragment.ProcessAffinityRanges.Any())
            {
                // The first equals token of the whole statement is taken; the search is not
                // limited to tokens near the ranges.
                var rangeStart = fragment
                    .GetTokens()
                    .FirstTokenOfType(TSqlTokenType.EqualsSign);
                // The range list is aligned to the equals sign found in the statement.
                m_ListRuleProvider.Align(fragment.ProcessAffinityRanges).To(rangeStart, true);
            }
        }

        public void ProvideFor(AlterServerConfigurationSetDiagnosticsLogStatement fragment)
        {
            CommonClauseRules(fragment);
        }

        public void ProvideFor(AlterServerConfigurationSetFailoverClusterPropertyStatement fragment)
        {
            CommonClauseRules(fragment);
        }

        public void ProvideFor(AlterServerConfigurationSetHadrClusterStatement fragment)
        {
            CommonClauseRules(fragment);
        }

        public void ProvideFor(AlterServerConfigurationSetBufferPoolExtensionStatement fragment)
        {
            // Same steps as CommonClauseRules except that no equals rule is added for the
            // statement as a whole; equals signs here are handled per suboption by the container
            // option handler.
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
            CommonClauseBreaking(fragment, clauseBreaker);
        }

        /// <summary>
        /// The breaker must come from AddRuleFor before CommonClauseBreaking can give it a token to
        /// break on.
        /// </summary>
        private void CommonClauseRules(TSqlFragment fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
            CommonClauseBreaking(fragment, clauseBreaker);
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Breaks before the first SET token in the statement, so SET starts a new clause after
        /// ALTER SERVER CONFIGURATION; static because it uses only its arguments.
        /// </summary>
        private static void CommonClauseBreaking(TSqlFragment fragment, IFluentBreaker clauseBreaker)
        {
            var sectionWord = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Set);
            clauseBreaker.BreakOn(sectionWord);
        }

        public void ProvideFor(AlterServerConfigurationBufferPoolExtensionContainerOption fragment)
        {
            // With no suboptions there is no parenthesis to break before or align, so nothing is
            // added.
            if (fragment.Suboptions.Any())
            {
                foreach (var option in fragment.Suboptions)
                {
                    m_Rules.AddRuleForEquals(option, m_Options);
                }
                var openParen = fragment.ContainingParentheses().Start;
                var firstToken = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Set);
                // Reuses the breaker named Clause from the enclosing buffer pool extension
                // statement's rule, so the break before the parenthesis belongs to the statement's
                // rule rather than a new one.
                var breaker = m_Rules.GetRulesForParent<AlterServerConfigurationSetBufferPoolExtensionStatement>().GetBreakerWithName("Clause");
                breaker.BreakOn(openParen);
                // Both the suboption list and its open parenthesis line up with the SET keyword
                // that precedes this option.
                m_ParenthesisedListRuleProvider.Align(fragment.Suboptions).To(firstToken);
                m_ClauseAlignmentRuleProvider.Align(openParen)
                    .To(firstToken);
            }
        }
    }
}
