/*
 * Formats one common table expression using the fragment stack, which must hold the CTE's
 * enclosing statements. An optional column list is aligned to the statement's introducing clause
 * token. A chop-always rule on the enclosing statement breaks before its main specification, and
 * optionally before the CTE name and AS. AS is aligned according to CteAsAlignment. The
 * parenthesised query is formatted with CTE-specific options, anchored to AS or the clause token.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// A Cte is short for "common table expression"
    /// </summary>
    internal class CteRuleProvider : IRuleProvider<CommonTableExpression>
    {
        readonly IRuleCollector m_Rules;
        readonly LayoutOptions m_Options;
        /// <summary>
        /// Combines a list provider that never breaks with parentheses configured by the CTE-column
        /// options.
        /// </summary>
        readonly ParenthesisedListRuleProvider m_CteColumnsParenthesisRuleProvider;
        /// <summary>
        /// Combines parentheses and expression alignment configured by the CTE-contents options.
        /// </summary>
        readonly ParenthesisedExpressionRuleProvider m_CteQueryParenthesisedExpressionRuleProvider;

        public CteRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            var ctesColumnParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options,
                openingParenthesisBreakType: m_Options.CteColumnsOpeningParenthesisBreakType,
                openingParenthesisAlignment: m_Options.CteColumnsOpeningParenthesisAlignment
                );
            this.m_CteColumnsParenthesisRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options,
                ListRuleProvider.NoBreaking(m_Rules, m_Options), ctesColumnParenthesisRuleProvider);

            var cteParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options,
                openingParenthesisBreakType: m_Options.CteContentsOpeningParenthesisBreakType,
                openingParenthesisAlignment: m_Options.CteContentsOpeningParenthesisAlignment
                );

            var cteQueryExpressionAlignmentRuleProvider = new ParenthesisedExpressionAlignmentRuleProvider(m_Rules, m_Options,
                parenthesisedExpressionBreakType: m_Options.CteContentsParenthesisedExpressionBreakType,
                indentParenthesisedExpression: m_Options.IndentCteContents);

            this.m_CteQueryParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules, m_Options,
                cteParenthesisRuleProvider, cteQueryExpressionAlignmentRuleProvider);
        }

        public void ProvideFor(CommonTableExpression fragment)
        {
            // The anchor token is derived from the fragment stack by the statement-level provider,
            // so the stack must already contain the CTE's parents.
            var statementIntroductionToken = StatementWithCtesAndXmlNamespacesRuleProvider.GetClauseToken(m_Rules.FragmentStack);

            if (fragment.Columns.Any())
                this.m_CteColumnsParenthesisRuleProvider.Align(fragment.Columns).To(statementIntroductionToken, false);

            var asToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As);
            // This is the nearest statement on the stack, such as the INSERT or SELECT that owns
            // the WITH clause.
            var parentStatement = this.m_Rules.FragmentStack.FirstOfType<TSqlStatement>();
            var parentSpecification = this.GetParentSpecification();
            // This forces a break before the main body. For example, in WITH c AS (...) DELETE
            // FROM t, the break falls before DELETE, the first token of the delete specification.
            var statementBreaking = this.m_Rules.AddRuleFor(parentStatement)
                .WhichBreaks().Using(BreakType.ChopAlways)
                .BreakOn(parentSpecification.GetTokens().FirstTokenOfAnyType);
            // When enabled, the name starts a new line and is left-aligned to the clause token, or
            // indented by a tab if IndentCteName is set.
            if (this.m_Options.PreferBreakBeforeCteName)
            {
                statementBreaking.BreakOn(fragment.ExpressionName);
                AlignExpressionName(fragment.ExpressionName, statementIntroductionToken);
            }

            if (this.m_Options.PreferBreakBeforeAsKeyword)
            {
                statementBreaking.BreakOn(asToken);
            }
            // AS is aligned whether or not a break before it is preferred, and the alignment takes
            // effect when the layout places AS on its own line.
            AlignAsToken(asToken, statementIntroductionToken);

            var cteParenthesisBreaking = this.m_Rules.AddRuleFor(fragment.QueryExpression)
                .WhichBreaks().Using(this.m_Options.CteContentsParenthesisedExpressionBreakType);
            
            
            // The query's parentheses follow AS only when AS is broken onto its own line.
            // Otherwise they follow the clause token.
            var expressionIntroductionToken = statementIntroductionToken;
            if (this.m_Options.PreferBreakBeforeAsKeyword)
            {
                expressionIntroductionToken = asToken;
            }
            // The break rule on the query expression is passed in so the parenthesised formatter
            // uses the CTE-contents break type.
            this.m_CteQueryParenthesisedExpressionRuleProvider.Align(fragment.QueryExpression).With(cteParenthesisBreaking).To(expressionIntroductionToken);
        }

        private void AlignExpressionName(TSqlFragment cteName, TSqlParserToken clauseToken)
        {
            var nameAligner = this.m_Rules.AddRuleFor(cteName)
                .WhichAligns().To(clauseToken, AlignmentType.LeftAligned);
            if (m_Options.IndentCteName)
            {
                nameAligner.IndentByTab();
            }
        }

        private void AlignAsToken(TSqlParserToken asToken, TSqlParserToken clauseToken)
        {
            // This WITH token is used only by the right-aligned case. It is taken from the nearest
            // enclosing CTE-holding node and checked against the WITH type.
            var withToken = this.m_Rules.FragmentStack.FirstParentOfType<StatementWithCtesAndXmlNamespaces>()
                .GetTokens().FirstTokenOfAnyType.IfOfType(TSqlTokenType.With);
            var asAligner = this.m_Rules.AddRuleFor(asToken).WhichAligns().With(0, true, true);
            // Values of CteAsAlignment other than these three add no alignment target to AS.
            switch (this.m_Options.CteAsAlignment)
            {
                case ClauseAlignment.ToStatement:
                    asAligner.To(clauseToken, AlignmentType.LeftAligned);
                    break;
                case ClauseAlignment.RightAlignedToStatement:
                    asAligner.To(withToken, Helpers.ListIndentationHelpers.AsAlignmentType(ClauseAlignment.RightAlignedToStatement));
                    break;
                case ClauseAlignment.Tabbed:
                    asAligner.To(clauseToken, AlignmentType.LeftAligned).IndentByTab();
                    break;
            }
        }

        /// <summary>
        /// Maps the enclosing statement to the part that follows its CTE list: the query for
        /// SELECT, and the specification for MERGE, INSERT, UPDATE and DELETE. Any other parent is
        /// returned unchanged, so its own first token becomes the break point.
        /// </summary>
        TSqlFragment GetParentSpecification()
        {
            TSqlFragment parent = m_Rules.FragmentStack.ParentAtPosition(1);

            var selectStatement = parent as SelectStatement;
            if (selectStatement != null)
                return selectStatement.QueryExpression;

            var mergeStatement = parent as MergeStatement;
            if (mergeStatement != null)
                return mergeStatement.MergeSpecification;

            var insertStatement = parent as InsertStatement;
            if (insertStatement != null)
                return insertStatement.InsertSpecification;

            var updateStatement = parent as UpdateStatement;
            if (updateStatement != null)
                return updateStatement.UpdateSpecification;

            var deleteStatement = parent as DeleteStatement;
            if (deleteStatement != null)
                return deleteStatement.DeleteSpecification;

            return parent;
        }
    }
}
