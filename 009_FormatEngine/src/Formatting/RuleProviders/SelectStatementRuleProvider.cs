/*
 * Registers formatting rules for SELECT statements, query specifications, scalar subqueries and
 * variables assigned inside a SELECT. Each ProvideFor overload reads the fragment's position in
 * m_Rules.FragmentStack to choose which tokens to break on or align to. The work is handed to
 * helper providers built once in the constructor: a list provider, an alias provider, three
 * parenthesis styles and a variable-assignment provider. The SelectStatement overload sets up the
 * clause breaker and "Items" aligner on its query expression. The QuerySpecification overload
 * skips that setup when its direct parent is a SelectStatement and does it itself everywhere else.
 */
using System;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class SelectStatementRuleProvider
        : IRuleProvider<SelectStatement>,
          IRuleProvider<QuerySpecification>,
          IRuleProvider<ScalarSubquery>,
          IRuleProvider<SelectSetVariable>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly AliasRuleProvider m_AliasRuleProvider;
        private readonly ParenthesisedExpressionRuleProvider m_ParenthesisedExpressionRuleProvider;
        /// <summary>
        /// Parenthesis handling for this variant comes from ParenthesisRuleProvider.NoBreaking; it
        /// is used for subqueries under DECLARE variable elements and IN predicates.
        /// </summary>
        private readonly ParenthesisedExpressionRuleProvider m_NonBreakingParenthesisedExpressionRuleProvider;
        private readonly VariableAssignmentRuleProvider m_VariableAssignmentRuleProvider;
        /// <summary>
        /// Variant whose closing parenthesis aligns to the opening bracket; it is used for
        /// subqueries that are function call arguments.
        /// </summary>
        private readonly ParenthesisedExpressionRuleProvider m_SubqueryParenthesisedExpressionRuleProvider;

        public SelectStatementRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options, null, null, null);
            m_AliasRuleProvider = new AliasRuleProvider(m_Rules, m_Options);
            m_ParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules, m_Options, null, null);

            m_NonBreakingParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules,
                m_Options, ParenthesisRuleProvider.NoBreaking(m_Rules, m_Options));

            var subqueryExpressionOpeningRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, null, null, closingParenthesisAlignment: ClosingParenthesisAlignment.ToOpeningBracket);

            m_SubqueryParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules,
                m_Options, subqueryExpressionOpeningRuleProvider);


            m_VariableAssignmentRuleProvider = new VariableAssignmentRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(SelectStatement fragment)
        {
            // The breaker is created on the query expression rather than the statement and kept in
            // a variable, so the INTO keyword can be added to it as another break point below.
            IFluentBreaker clauseBreaker = m_Rules.AddRuleFor(fragment.QueryExpression).NewClauseBreaker();
            IFluentVerticalAligner selectClauseAligner = SetUpBreakerAndGetVerticalAligner(fragment.QueryExpression);

            //Select id 
            //Into     #tempTable
            //From     MyTable
            if (fragment.Into != null)
            {
                TSqlParserToken selectToken = fragment.QueryExpression.GetTokens().FirstTokenOfType(TSqlTokenType.Select);
                // The token just before the INTO target should be the INTO keyword; IfOfType
                // narrows the result to that token type.
                TSqlParserToken intoToken = FluentTokenProviderHelpers.GetTokensBeforeFragment(fragment.Into).FirstTokenOfAnyType.IfOfType(TSqlTokenType.Into);
                

                //Break on SELECT ... INTO
                clauseBreaker.BreakOn(intoToken);

                //Select id 
                //Into     #tempTable
                m_Rules.AddRuleFor(fragment.Into).WhichAligns().To(selectToken, AlignmentType.LeftAligned);

                // When clause items and list items are both vertically aligned, the INTO target
                // joins the SELECT list's "Items" tab stop and lines up with the selected columns.
                // Otherwise a separate "Items" aligner is registered on the statement.
                IFluentVerticalAligner intoClauseAligner = (m_Options.VerticallyAlignClauseItems && m_Options.VerticallyAlignListItems)
                    ? selectClauseAligner
                    : m_Rules.AddRuleFor(fragment).WhichVerticallyAligns().Named("Items").AsTabStop();

                intoClauseAligner.AlignmentPoint(fragment.Into.GetTokens().FirstTokenOfAnyType);

                // The INTO target is treated as a list anchored to the SELECT keyword.
                m_ListRuleProvider.Align(fragment.Into.ToList()).To(selectToken, true);
            }
        }

        public void ProvideFor(QuerySpecification fragment)
        {
            // Collapse-if-short is not applied to a query nested anywhere inside a derived table
            // such as FROM (SELECT ...) alias.
            if (!m_Rules.FragmentStack.HasParentOfType<QueryDerivedTable>())
            {
                m_Rules.AddRuleFor(fragment).WithCollapseDmlIfShort(m_Options);
            }

            // Under a SelectStatement, the statement overload has already created the breaker and
            // aligner on this query expression. Queries elsewhere, such as subqueries or set
            // operands, set up their own.
            if (!(m_Rules.FragmentStack.Parent is SelectStatement))
            {
                m_Rules.AddRuleFor(fragment).NewClauseBreaker();
                SetUpBreakerAndGetVerticalAligner(fragment);
            }
            // The first SELECT token in the query anchors all select-clause alignment.
            var selectToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Select);
            AlignSelectClause(fragment, selectToken);
        }

        private IFluentVerticalAligner SetUpBreakerAndGetVerticalAligner(QueryExpression fragment)
        {
            // Only a QuerySpecification supplies an item count, taken from its select list; for
            // example, SELECT a, b, c gives 3. Other query expressions, such as set-operator
            // queries, get no count.
            var breaker = m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType).Named("Items");
            var querySpecification = fragment as QuerySpecification;
            if (querySpecification != null)
            {
                breaker.ItemCount(querySpecification.SelectElements.Count);
            }
            return m_Rules.AddRuleFor(fragment).WhichVerticallyAligns().Named("Items").AsTabStop();
        }

        public void ProvideFor(ScalarSubquery fragment)
        {
            // The anchor token is chosen once by stack position, and every branch below aligns the
            // inner query to it with a different parenthesis style.
            TSqlParserToken subqueryClauseToken = GetSubqueryClauseToken(fragment);
            if (m_Rules.FragmentStack.Parent is DeclareVariableElement)
            {
                //DECLARE @id int = (
                //    SELECT id
                m_NonBreakingParenthesisedExpressionRuleProvider.Align(fragment.QueryExpression).To(subqueryClauseToken);
            }
            else if (m_Rules.FragmentStack.Parent is FunctionCall)
            {
                //DECLARE @x bit = ISNULL((
                //    SELECT id
                m_SubqueryParenthesisedExpressionRuleProvider.Align(fragment.QueryExpression).To(subqueryClauseToken);
            }
            else if (m_Rules.FragmentStack.Parent is InPredicate)
            {
                //DECLARE @x bit = 
                //CASE WHEN id IN (
                //        SELECT id
                //    ) THEN 1
                m_NonBreakingParenthesisedExpressionRuleProvider.Align(fragment.QueryExpression).To(subqueryClauseToken);
            }
            else
            {
                //WHERE EXISTS (
                //           SELECT id FROM TABLE
                //)
                m_ParenthesisedExpressionRuleProvider.Align(fragment.QueryExpression).To(subqueryClauseToken);
            }

            // The collapse rule normally covers only the inner query. For EXISTS whose nearest
            // enclosing statement is an IF, the rule's fragment is moved to start at the IF token
            // instead.
            TSqlFragment rule = fragment.QueryExpression;
            if (m_Rules.FragmentStack.Parent is ExistsPredicate && m_Rules.FragmentStack.FirstParentOfType<TSqlStatement>() is IfStatement)
            {
                //There will be a space in the query `IF EXISTS (SE...`
                rule = rule.AsFakeFragmentWithStart(TSqlTokenType.If);
            }
            m_Rules.AddRuleFor(rule).WithCollapseSubqueryIfShort(m_Options);
        }

        private TSqlParserToken GetSubqueryClauseToken(ScalarSubquery fragment)
        {
            var parent = m_Rules.FragmentStack.Parent;
            if (parent is RowValue)
            {
                // Inside a row value, the subquery aligns to its own opening parenthesis.
                return fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            }
            if (m_Rules.FragmentStack.Parent is FunctionCall)
            {
                return m_Rules.FragmentStack.Parent.GetTokens().FirstIdentifierToken();
            }

            // Any SelectSetVariable ancestor sends alignment to the SELECT of the nearest
            // enclosing SelectStatement.
            if (m_Rules.FragmentStack.HasParentOfType<SelectSetVariable>())
            {
                //Align to select in the second one
                return m_Rules.FragmentStack.FirstOfType<SelectStatement>().GetTokens().FirstTokenOfType(TSqlTokenType.Select);
            }
            if (parent is InPredicate)
            {
                //select id from table where id in (
                // select
                return parent.GetTokens().FirstTokenOfAnyType;
            }

            // An IfStatement at stack position 1 means the subquery is an IF condition. If that IF
            // is the ELSE branch of an IfStatement at position 2, the anchor is the preceding ELSE
            // keyword; otherwise it is the IF keyword.
            var sibling = m_Rules.FragmentStack.ParentAtPosition(1) as IfStatement;
            if (sibling != null)
            {
                var parentIf = m_Rules.FragmentStack.ParentAtPosition(2) as IfStatement;
                if (parentIf?.ElseStatement == sibling)
                {
                    //ELSE IF (SELECT ...
                    return FluentTokenProviderHelpers.GetTokensBeforeFragment(parentIf.ElseStatement).FirstTokenOfAnyType.IfOfType(TSqlTokenType.Else);
                }

                //IF (SELECT id FROM table)
                return sibling.GetTokens().FirstTokenOfType(TSqlTokenType.If);
            }
            if (parent is ExistsPredicate)
            {
                //WHERE EXISTS (
                var whereClause = m_Rules.FragmentStack.FirstParentOfType<WhereClause, IfStatement>();
                if (whereClause != null)
                {
                    return whereClause.GetTokens().FirstTokenOfType(TSqlTokenType.Where, TSqlTokenType.If);
                }

                return parent.GetTokens().FirstTokenOfType(TSqlTokenType.Exists);
            }

            // Under a boolean expression the anchor is the first token preceding that whole
            // expression, such as the opening parenthesis in the example.
            if (parent is BooleanExpression)
            {
                //SELECT y FROM t WHERE (
                //  id in (SELECT id FROM table)
                // OR someOtherId = 123
                return FluentTokenProviderHelpers.GetTokensBeforeFragment(parent).FirstTokenOfAnyType;
            }
            //SELECT (id + (SELECT delta FROM table WHERE id = 123)) / 2 FROM table
            return parent.GetTokens().FirstTokenOfAnyType;
        }

        /// <summary>
        /// True only when this query is the top-level query expression of the nearest
        /// SelectStatement and that statement declares at least one CTE. Queries nested deeper
        /// inside a WITH statement return false.
        /// </summary>
        private bool QueryExpressionHasCte(QuerySpecification clause)
        {
            SelectStatement select = m_Rules.FragmentStack.FirstOfType<SelectStatement>();
            return select != null
                && select.QueryExpression == clause
                && select.WithCtesAndXmlNamespaces != null
                && select.WithCtesAndXmlNamespaces.CommonTableExpressions.Any();
        }

        /// <summary>
        /// True only when the direct parent is a SelectInsertSource.
        /// </summary>
        private bool QueryExpressionIsSubclause()
        {
            //(
            //  SELECT x
            //  EXCEPT
            //  SELECT y
            //)
            return m_Rules.FragmentStack.Parent is SelectInsertSource;
        }

        public void ProvideFor(SelectSetVariable fragment)
        {
            // The anchor is the SELECT keyword directly before the assignment when there is one,
            // else the variable's first token. In SELECT @a = 1, @b = 2, @a aligns to SELECT,
            // while @b follows a comma and so falls back to its own token.
            TSqlParserToken setToken = FluentTokenProviderHelpers.GetTokensBeforeFragment(fragment).FirstTokenOfAnyType.IfOfType(TSqlTokenType.Select);
            TSqlParserToken atToken = fragment.Variable.GetTokens().FirstTokenOfAnyType;
            TSqlParserToken whereToAlignTo = setToken ?? atToken;
            m_VariableAssignmentRuleProvider.Align(fragment, whereToAlignTo);
        }

        /// <param name="selectToken">I would have used <see cref="IHasSelectToken"/>, except QuerySpecification not derived from it</param>
        private void AlignSelectClause(QuerySpecification clause, TSqlParserToken selectToken)
        {
            m_Rules.AddRuleFor(selectToken).WhichAligns().With(0, false, true);

            // Extra clause indentation is added for a query that heads a statement with CTEs or
            // that sits directly in an insert source.
            if (QueryExpressionHasCte(clause) || QueryExpressionIsSubclause())
            {
                m_Rules.AddRuleFor(clause).WhichAligns().WithClauseIndentation();
            }

            // These helpers are created on each call and write into the same m_Rules collector as
            // this provider.
            var rowFilterProvider = new RowFilterRuleProvider(m_Rules, m_Options);
            rowFilterProvider.AddLineBreaksForRowFilter(clause);

            var aligner = new SelectStatementListAligner(m_Rules, m_Options);
            aligner.AlignSelectElements(clause, selectToken);

            m_AliasRuleProvider.FormatAliases(clause);
        }
    }
}
