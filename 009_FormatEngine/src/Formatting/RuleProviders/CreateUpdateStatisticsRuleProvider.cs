/*
 * Registers layout rules for CREATE STATISTICS and UPDATE STATISTICS statements and for their WITH
 * options. Each statement gets one clause breaker, which breaks before its ON, WHERE or WITH parts
 * where they are present. Helper providers, built once in the constructor, align column lists,
 * parenthesised sub-elements and option lists to the statement's leading keyword. Plain options
 * get the shared equals rule, and RESAMPLE options anchor their partition list at the RESAMPLE
 * word.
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
    internal class CreateUpdateStatisticsRuleProvider :
        IRuleProvider<CreateStatisticsStatement>,
        IRuleProvider<UpdateStatisticsStatement>,
        IRuleProvider<StatisticsOption>,
        IRuleProvider<ResampleStatisticsOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;
        /// <summary>
        /// A second list provider whose first item is set to BreakType.Never, so it does not break
        /// before the first partition.
        /// </summary>
        private readonly ListRuleProvider m_PartitionsListRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateUpdateStatisticsRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_PartitionsListRuleProvider = new ListRuleProvider(m_Rules, m_Options,
                firstItemBreakType: BreakType.Never);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateStatisticsStatement fragment)
        {
            // Despite its name, this CREATE token anchors both the column list and the WITH option
            // list.
            TSqlParserToken statisticsOptionsStartToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
            IFluentBreaker clausesBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // The token just before the table name is taken as the ON clause start only after the
            // IfOfType check for ON.
            TSqlParserToken onClauseStart = fragment.OnName.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.On);
            clausesBreaker.BreakOn(onClauseStart);
            // An empty column list adds no alignment rule.
            if (fragment.Columns.Any())
            {
                m_ParenthesisedListRuleProvider.Align(fragment.Columns)
                    .To(statisticsOptionsStartToken, false);
            }

            // FilterPredicate is null when there is no WHERE part, so no break is recorded.
            if (fragment.FilterPredicate != null)
            {
                TSqlParserToken whereClauseStart = fragment.FilterPredicate.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Where);
                clausesBreaker.BreakOn(whereClauseStart);
            }
            if (fragment.StatisticsOptions.Any())
            {
                // Only the first token before the options is considered, and it must pass the WITH
                // type check before it becomes a break.
                TSqlParserToken statisticsOptionsClauseStart = fragment.StatisticsOptions.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.With);
                clausesBreaker.BreakOn(statisticsOptionsClauseStart);

                m_ListRuleProvider.Align(fragment.StatisticsOptions)
                    .To(statisticsOptionsStartToken, true);
            }
        }

        /// <summary>
        /// Mirrors the CREATE overload without the short-statement collapse, anchoring alignment at
        /// the UPDATE keyword instead.
        /// </summary>
        public void ProvideFor(UpdateStatisticsStatement fragment)
        {
            TSqlParserToken statisticsOptionsStartToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Update);
            IFluentBreaker clausesBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // Sub-elements get a parenthesis rule only when they exist and are wrapped in
            // parentheses, so an unparenthesised statistics name adds nothing here.
            if (fragment.SubElements.Any())
            {
                if (fragment.SubElements.SurroundingParentheses() != null)
                {
                    m_ParenthesisRuleProvider.Align(fragment.SubElements)
                        .To(statisticsOptionsStartToken);
                }
            }

            if (fragment.StatisticsOptions.Any())
            {
                // Unlike the CREATE overload, this searches the tokens before the options for the
                // first WITH rather than checking only the first one.
                TSqlParserToken statisticsOptionsClauseStart = fragment.StatisticsOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                clausesBreaker.BreakOn(statisticsOptionsClauseStart);

                m_ListRuleProvider.Align(fragment.StatisticsOptions)
                    .To(statisticsOptionsStartToken, true);
            }
        }

        public void ProvideFor(StatisticsOption fragment)
        {
            // Each plain statistics option gets the shared equals rule.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(ResampleStatisticsOption fragment)
        {
            // RESAMPLE is located by its text among identifier tokens.
            TSqlParserToken resampleToken = fragment.GetTokens().FirstIdentifierToken("RESAMPLE");
            if (fragment.Partitions.Any())
            {
                // The partitions receive both a parenthesis rule and a list rule, and both are
                // anchored at the RESAMPLE token.
                m_ParenthesisRuleProvider.Align(fragment.Partitions)
                    .To(resampleToken);

                m_PartitionsListRuleProvider.Align(fragment.Partitions)
                    .To(resampleToken, true);
            }
        }
    }
}
