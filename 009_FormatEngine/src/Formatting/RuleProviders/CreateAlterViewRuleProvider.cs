/*
 * Formats CREATE VIEW, ALTER VIEW and CREATE OR ALTER VIEW through one shared method that takes
 * their common view body. One clause breaker per view receives AS, SELECT and the optional WITH
 * keywords for a CTE, the view options and CHECK OPTION. An optional column list is aligned to the
 * statement's first token. The query's clauses are aligned to AS through a provider built once
 * with DDL settings.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterViewRuleProvider: IRuleProvider<CreateViewStatement>, IRuleProvider<AlterViewStatement>, IRuleProvider<CreateOrAlterViewStatement>
    {
        readonly IRuleCollector m_Rules;
        readonly LayoutOptions m_Options;
        /// <summary>
        /// Built once in the constructor and reused for every view this provider handles.
        /// </summary>
        readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterViewRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(rules, options);
            // Formats the optional column list after the view name.
            m_ParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForCreateDefinitions(m_Rules, m_Options);
        }

        public void ProvideFor(CreateViewStatement fragment)
        {
            ProviderRulesForFragment(fragment);
        }

        public void ProvideFor(AlterViewStatement fragment)
        {
            ProviderRulesForFragment(fragment);
        }

        public void ProvideFor(CreateOrAlterViewStatement fragment)
        {
            ProviderRulesForFragment(fragment);
        }

        /// <summary>
        /// Rules are added in token order: the column list, then breaks before AS and SELECT, then
        /// the CTE WITH, clause alignment, the options WITH and the CHECK OPTION WITH.
        /// </summary>
        void ProviderRulesForFragment(ViewStatementBody fragment)
        {
            var viewBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            // With no column list there is no parenthesised list to align, so this step is
            // skipped.
            if (fragment.Columns.Any())
            {
                // The anchor is the statement's very first token, such as CREATE or ALTER.
                var insertToken = fragment.GetTokens().FirstTokenOfAnyType;
                m_ParenthesisedListRuleProvider.Align(fragment.Columns).To(insertToken, false);
            }

            var asToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As);
            viewBreaker.BreakOn(asToken);

            // This is the first SELECT token anywhere in the view's tokens.
            var selectToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Select);
            viewBreaker.BreakOn(selectToken);

            // Adds a break before the WITH that starts the query's CTEs, if the query has any.
            if (fragment.SelectStatement.WithCtesAndXmlNamespaces != null)
            {
                var withKeyword = fragment.SelectStatement.WithCtesAndXmlNamespaces.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                viewBreaker.BreakOn(withKeyword);
            }

            // Aligns the query's clauses relative to AS, the token that separates the header from
            // the body.
            m_ClauseAlignmentRuleProvider.Align(fragment.SelectStatement).To(asToken);
            
            if (fragment.ViewOptions.Any())
            {
                // Searches only the tokens before the options list, so the WITH found is the one
                // that introduces options such as SCHEMABINDING.
                var optionsKeyword = fragment.ViewOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                viewBreaker.BreakOn(optionsKeyword);
            }

            if (fragment.WithCheckOption)
            {
                // A reverse search finds the last WITH in the view, which is the one in WITH CHECK
                // OPTION at the end of the statement.
                var checkKeyword = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.With);
                viewBreaker.BreakOn(checkKeyword);
            }
        }
    }
}
