/*
 * Adds alignment rules for derived tables used as table sources, either a subquery
 * (QueryDerivedTable) or a VALUES row constructor (InlineDerivedTable). Each table is left aligned
 * with no offset to a clause token found on the rule collector's fragment stack. When the nearest
 * aliased parent is a PIVOT or UNPIVOT reference, that rule goes on the enclosing reference
 * instead. Subqueries and VALUES rows then go through a parenthesised-expression provider whose
 * opening-parenthesis break follows the NewLineForCorrelatedTableSource option. Column alias lists
 * wrap simply, while row lists keep the default list break types.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using System.Linq;

    using Microsoft.SqlServer.TransactSql.ScriptDom;

    using Format.Engine.Formatting.Options;
    using Format.Engine.Formatting.RuleCollection;
    using Format.Engine.Formatting.RuleProviders.Common;
    using Format.Engine.Formatting.Helpers;

    internal class DerivedTableRuleProvider: IRuleProvider<QueryDerivedTable>, IRuleProvider<InlineDerivedTable>, IRuleProvider
    {
        public DerivedTableRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);

            // Both the first and the later column names use SimpleWrap, unlike the row list, which
            // takes the default break types.
            m_ListValuesColumnsRuleProvider = new ListRuleProvider(m_Rules, m_Options, firstItemBreakType: BreakType.SimpleWrap,
                subsequentItemsBreakType: BreakType.SimpleWrap);

            m_CorrelatedTableSourceParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options,
                openingParenthesisBreakType: m_Options.NewLineForCorrelatedTableSource.AsBreakOption());

            m_ListValuesRowsRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules, m_Options,
                m_CorrelatedTableSourceParenthesisRuleProvider);
        }

        public void ProvideFor(QueryDerivedTable fragment)
        {
            // The first fragment on the stack that is a join, a FROM clause or a statement
            // supplies the anchor, which is its first token.
            var clauseToken = m_Rules.FragmentStack.FirstOfType<UnqualifiedJoin, QualifiedJoin, FromClause, TSqlStatement>().
                                      GetTokens().FirstTokenOfAnyType;
            AlignTable(fragment, clauseToken);

            m_Rules.AddRuleFor(fragment).WithCollapseSubqueryIfShort(m_Options);

            m_ParenthesisedExpressionRuleProvider.Align(fragment.QueryExpression).To(clauseToken);
        }

        public void ProvideFor(InlineDerivedTable fragment)
        {
            // Inline tables pick their anchor in a fixed order: the start of an enclosing join,
            // then the USING of a MERGE, then FROM.
            var clauseToken = GetTokenToAlignTableTo(fragment);
            AlignTable(fragment, clauseToken);

            if (fragment.RowValues.Any())
            {
                // VALUES marks the start of the rows, so the rows wrapped as one fragment begin at
                // VALUES and the row list aligns after that keyword.
                var firstRowToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Values);
                var rowFragments = fragment.RowValues.AsFakeFragmentWithStart(firstRowToken);
                m_ParenthesisedExpressionRuleProvider.Align(rowFragments).To(clauseToken);
                m_ListValuesRowsRuleProvider.Align(fragment.RowValues).To(firstRowToken, true);
            }

            if (fragment.Columns.Any())
            {
                // The alias-column parentheses are aligned with suppressLineBreaks set, and the
                // column names are then aligned to the same clause token with simple wrapping.
                m_ParenthesisRuleProvider.Align(fragment.Columns).With(suppressLineBreaks: true).To(clauseToken);
                m_ListValuesColumnsRuleProvider.Align(fragment.Columns).To(clauseToken, false);
            }
        }

        private TSqlParserToken GetTokenToAlignTableTo(TSqlFragment fragment)
        {
            var startOfJoin = JoinRuleProvider.GetStartOfJoinBeforeTableReference(fragment);
            if (startOfJoin != null)
            {
                return startOfJoin;
            }

            var mergeSpecification = m_Rules.FragmentStack.FirstOfType<MergeSpecification>();
            if (mergeSpecification != null)
            {
                // (COL1 INT, COL2 INT) AS NewData(ID, SIGN) is a MergeSpecification but we want to align alias.columns to USING, not FROM which would be weird.
                return mergeSpecification.TableReference.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType("USING");
            }

            var fromClause = m_Rules.FragmentStack.FirstOfType<FromClause>(); // SELECT... FROM @(TABLE ( COL1 INT, COL2 INT)) X...
            return fromClause.GetTokens().FirstTokenOfType(TSqlTokenType.From);
        }

        private void AlignTable(TSqlFragment fragment, TSqlParserToken clauseToken)
        {
            // Only when the nearest TableReferenceWithAlias parent is a PivotedTableReference does
            // the rule move to it, so the whole pivoted reference, not the inner derived table,
            // starts at the clause token.
            var pivotedTableReference = m_Rules.FragmentStack.FirstParentOfType<TableReferenceWithAlias>() as PivotedTableReference;
            if (pivotedTableReference != null)
            {
                m_Rules.AddRuleFor(pivotedTableReference).WhichAligns().To(clauseToken, Alignment.AlignmentType.LeftAligned).WithNoOffset();
            }
            else
            {
                m_Rules.AddRuleFor(fragment).WhichAligns().To(clauseToken, Alignment.AlignmentType.LeftAligned).WithNoOffset();
            }
        }

        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ListRuleProvider m_ListValuesColumnsRuleProvider;
        private readonly ParenthesisedExpressionRuleProvider m_ParenthesisedExpressionRuleProvider;
        private readonly ParenthesisRuleProvider m_CorrelatedTableSourceParenthesisRuleProvider;
        private readonly ListRuleProvider m_ListValuesRowsRuleProvider;
    }
}
