/*
 * Adds layout rules for the clauses inside a query, a data modification statement or an OVER
 * clause: FROM, WHERE, HAVING, GROUP BY, ORDER BY, OUTPUT, OUTPUT INTO and FOR, plus the sort
 * direction of ORDER BY items. Most ProvideFor methods first find the enclosing specification on
 * the collector's fragment stack. They then add a break before the clause keyword to that
 * specification's breaker named "Clause", align the keyword to the specification's first token,
 * and pass the clause items to a list provider. Clauses add alignment points to the
 * specification's shared "Items" vertical aligner, which they fetch by name, so items in different
 * clauses can line up with one another.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Helpers.Comparers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class CommonClauseRuleProvider : IRuleProvider<FromClause>, IRuleProvider<WhereClause>, IRuleProvider<HavingClause>,
		IRuleProvider<GroupByClause>, IRuleProvider<OrderByClause>, IRuleProvider<ExpressionWithSortOrder>, IRuleProvider<OutputClause>,
		IRuleProvider<OutputIntoClause>, IRuleProvider<ForClause>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ListRuleProvider m_FromClauseListRuleProvider;
		private readonly ListRuleProvider m_WhereClauseListRuleProvider;
		private readonly ListRuleProvider m_GroupByOrderByClauseListRuleProvider;
		private readonly ListRuleProvider m_OutputListRuleProvider;
		private readonly ParenthesisedListRuleProvider m_IntoColumnsParenthesisedListRuleProvider;

		public CommonClauseRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;
			//The output cluase always has sensible break types, so no special handling needed for any specific settings
			m_OutputListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
			m_IntoColumnsParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
			// FROM, WHERE and GROUP BY/ORDER BY lists each take their first-item break type from a
			// separate option.
			m_FromClauseListRuleProvider = new ListRuleProvider(m_Rules, m_Options, m_Options.FromClauseFirstItemBreakType);
			m_WhereClauseListRuleProvider = new ListRuleProvider(m_Rules, m_Options, m_Options.WhereClauseFirstItemBreakType);
			m_GroupByOrderByClauseListRuleProvider = new ListRuleProvider(m_Rules, m_Options, m_Options.GroupByOrderByFirstItemBreakType);
		}

		/// <summary>
		/// Breaks before FROM, aligns it with the specification start and lays out the table
		/// references as a list; join comparison operators are handled last by AlignAssignments.
		/// </summary>
		public void ProvideFor(FromClause fragment)
		{
			var clauseSpecification = GetClauseSpecification();

			var clauseRules = m_Rules.GetRulesFor(clauseSpecification);
			var start = clauseSpecification.GetTokens().FirstTokenOfAnyType;

			var clauseKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.From);
			m_Rules
				.AddRuleFor(clauseKeyword)
				.WhichAligns()
				.To(start, m_Options.ClauseAlignment.AsAlignmentType())
				.WithClauseIndentation();

			var tableReferences = fragment.TableReferences.GetTokens().FirstTokenOfAnyType;

			clauseRules.GetBreakerWithName("Clause").BreakOn(clauseKeyword);

			// When the first table reference starts with a parenthesis, nothing is forced here;
			// otherwise, under ChopIfLongOrMultipleItems, any join makes the table list chop
			// always, so FROM a JOIN b ON ... starts its items on a new line even when short.
			if (!tableReferences.IsOfType(TSqlTokenType.LeftParenthesis))
			{
				if (m_FromClauseListRuleProvider.FirstListItemBreakType == BreakType.ChopIfLongOrMultipleItems && fragment.TableReferences.OfType<JoinTableReference>().Any())
				{
					m_Rules.AddRuleFor(fragment).WhichBreaks().Using(BreakType.ChopAlways).BreakOn(tableReferences);
				}
			}

			// The specification-wide "Items" aligner is used only when both vertical alignment
			// options are on; otherwise the FROM clause gets its own tab-stop aligner, so its
			// items line up only with each other.
			var alignmentRules = m_Options.VerticallyAlignClauseItems && m_Options.VerticallyAlignListItems
				? clauseRules.GetVerticalAlignerWithName("Items")
				: m_Rules.AddRuleFor(fragment).WhichVerticallyAligns().Named("Items").AsTabStop();

			alignmentRules.AlignmentPoint(tableReferences);

			m_FromClauseListRuleProvider.Align(fragment.TableReferences).To(start);

			AlignAssignments(fragment);
		}

		/// <summary>
		/// True when parent is the Select of the nearest SelectInsertSource on the fragment stack,
		/// that is, the query feeding an INSERT; with no such ancestor, parent is compared with
		/// null.
		/// </summary>
		private bool IsQueryASubclause(TSqlFragment parent)
		{
			var selectInsertSource = m_Rules.FragmentStack.FirstParentOfType<SelectInsertSource>();

			return parent == selectInsertSource?.Select;
		}

		/// <summary>
		/// Returns the first fragment on the stack that is an OVER clause, query expression or data
		/// modification specification; its first token is where the clause keywords and items
		/// align.
		/// </summary>
		private TSqlFragment GetClauseSpecification()
		{
			return m_Rules.FragmentStack.FirstOfType<OverClause, QueryExpression, DataModificationSpecification>();
		}

		/// <summary>
		/// Only with VerticallyAlignComparisonOperators: puts the comparison operator tokens from
		/// every qualified join's ON condition into one aligner, so the operators of successive
		/// joins line up.
		/// </summary>
		private void AlignAssignments(FromClause fromClause)
		{
			if (m_Options.VerticallyAlignComparisonOperators)
			{
				var assignmentsList = m_Rules.AddRuleFor(fromClause).WhichVerticallyAligns();

				foreach (var join in fromClause.TableReferences.OfType<QualifiedJoin>())
				{
					ExtractJoinOperatorTokens(join, assignmentsList);
				}
			}
		}

		/// <summary>
		/// Chained joins nest as a QualifiedJoin in FirstTableReference, so recursing first keeps
		/// source order: for a JOIN b ON x JOIN c ON y, the operators of ON x are added before
		/// those of ON y.
		/// </summary>
		private static void ExtractJoinOperatorTokens(QualifiedJoin join, IFluentVerticalAligner assignmentsList)
		{
			var innerJoin = join.FirstTableReference as QualifiedJoin;
			if (innerJoin != null)
			{
				ExtractJoinOperatorTokens(innerJoin, assignmentsList);
			}

			var searchCondition = join.SearchCondition;

			foreach (var operatorToken in searchCondition.GetOperatorTokens())
			{
				assignmentsList.AlignmentPoint(operatorToken);
			}
		}

		public void ProvideFor(WhereClause fragment)
		{
			AlignBooleanClause(fragment, fragment.SearchCondition);
		}

		public void ProvideFor(HavingClause fragment)
		{
			AlignBooleanClause(fragment, fragment.SearchCondition);
		}

		/// <summary>
		/// Shared by WHERE and HAVING: breaks before the keyword, aligns it to the specification
		/// start, then lays out the search condition.
		/// </summary>
		private void AlignBooleanClause(TSqlFragment clause, BooleanExpression searchCondition)
		{
			var clauseSpecification = GetClauseSpecification();
			var start = clauseSpecification.GetTokens().FirstTokenOfAnyType;

			var clauseRules = m_Rules.GetRulesFor(clauseSpecification);
			var clauseKeyword = clause.GetTokens().FirstTokenOfAnyType;

			clauseRules.GetBreakerWithName("Clause").BreakOn(clauseKeyword);

			var clauseAlignmentRule = m_Rules.AddRuleFor(clauseKeyword).WhichAligns().To(start, m_Options.ClauseAlignment.AsAlignmentType()).WithClauseIndentation();
			if (!IsQueryASubclause(clauseSpecification))
			{
				clauseAlignmentRule.WithClauseIndentation();
			}

			// A clause without a search condition gets only the keyword rules above.
			if (searchCondition != null)
			{
				var searchConditionFirstToken = searchCondition.GetTokens().FirstTokenOfAnyType;

				m_Rules.AddRuleFor(searchConditionFirstToken).WhichAligns().With(0, false, false, true);

				// HAVING also uses the WHERE first-item break type. The item count tells the
				// breaker how many items the clause holds: WHERE a = 1 AND b = 2 counts as 2,
				// while WHERE a = 1 counts as 1.
				var whereClauseBreaker = m_Rules.AddRuleFor(clause).WhichBreaks().Using(m_WhereClauseListRuleProvider.FirstListItemBreakType);
				whereClauseBreaker.ItemCount(ShouldTreatSearchConditionAsMultipleItems(searchCondition) ? 2 : 1);
				whereClauseBreaker.BreakOn(searchConditionFirstToken);

				var alignmentRules = clauseRules.GetVerticalAlignerWithName("Items");
				if (m_Options.VerticallyAlignClauseItems && m_Options.VerticallyAlignListItems)
				{
					alignmentRules.AlignmentPoint(searchConditionFirstToken);
				}

				m_WhereClauseListRuleProvider.Align(searchCondition.ToList()).To(start);

				// For a ternary condition, the BETWEEN keyword is aligned like a clause keyword.
				// With PreferBreakBeforeBetweenKeyword and both vertical options on, the second
				// operand also joins the "Items" aligner.
				var between = searchCondition as BooleanTernaryExpression;
				if (between != null)
				{
					var betweenKeyword = between.GetTokens().FirstTokenOfType(TSqlTokenType.Between);
					var betweenKeywordRules = m_Rules.AddRuleFor(betweenKeyword).WhichAligns().To(start, m_Options.ClauseAlignment.AsAlignmentType());
					if (!IsQueryASubclause(clauseSpecification))
					{
						betweenKeywordRules.WithClauseIndentation();
					}

					if (m_Options.VerticallyAlignClauseItems && m_Options.VerticallyAlignListItems && m_Options.PreferBreakBeforeBetweenKeyword)
					{
						alignmentRules.AlignmentPoint(between.SecondExpression.GetTokens().FirstTokenOfAnyType);
					}
				}
				else if (searchCondition is BooleanBinaryExpression && m_Options.BooleanOperatorBreakType != BreakType.SimpleWrap)
				{
					// Operators are sorted with TokenComparer before AsTokenRange builds the
					// aligner's range; no aligner is made under SimpleWrap, and points are added
					// only with VerticallyAlignComparisonOperators.
					var operators = searchCondition.GetOperatorTokens().OrderBy(token => token, new TokenComparer()).ToList();
					if (operators.Any())
					{
						var booleanOperatorsAligner = m_Rules.AddRuleFor(operators.AsTokenRange()).WhichVerticallyAligns();
						foreach (var op in operators)
						{
							if (m_Options.VerticallyAlignComparisonOperators)
							{
								booleanOperatorsAligner.AlignmentPoint(op);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// IN, AND/OR, BETWEEN-style and EXISTS conditions count as multiple items; a single
		/// comparison does not.
		/// </summary>
		private static bool ShouldTreatSearchConditionAsMultipleItems(BooleanExpression searchCondition)
		{
			return searchCondition is InPredicate || searchCondition is BooleanBinaryExpression || searchCondition is BooleanTernaryExpression || searchCondition is ExistsPredicate;
		}

		public void ProvideFor(GroupByClause fragment)
		{
			var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Group);
			AlignGroupByOrderBy(fragment, firstToken, fragment.GroupingSpecifications);
		}

		public void ProvideFor(OrderByClause fragment)
		{
			var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Order);
			AlignGroupByOrderBy(fragment, firstToken, fragment.OrderByElements);
		}

		/// <summary>
		/// Inside an OVER clause, items align to the first token after its opening parenthesis,
		/// with no clause break or keyword rule. Elsewhere they align to the specification start,
		/// the clause breaks before GROUP or ORDER, and when left-aligned with both vertical
		/// options on, the first item joins "Items".
		/// </summary>
		private void AlignGroupByOrderBy<TFragmentType>(TSqlFragment clause, TSqlParserToken firstToken, System.Collections.Generic.IList<TFragmentType> elements)
			where TFragmentType : TSqlFragment
		{
			var clauseSpecification = GetClauseSpecification();
			var overClause = clauseSpecification as OverClause;
			if (overClause != null)
			{
				var start = clauseSpecification.GetTokensAfterToken(overClause.ContainingParentheses().Start).FirstTokenOfAnyType;
				m_GroupByOrderByClauseListRuleProvider.Align(elements).To(start);
			}
			else
			{
				var start = clauseSpecification.GetTokens().FirstTokenOfAnyType;
				m_GroupByOrderByClauseListRuleProvider.Align(elements).To(start);

				var clauseRules = m_Rules.GetRulesFor(clauseSpecification);
				clauseRules.GetBreakerWithName("Clause").BreakOn(firstToken);

				AlignFirstToken(clauseSpecification, firstToken, start);

				if (m_Options.ClauseAlignment.IsLeftAligned() && m_Options.VerticallyAlignClauseItems && m_Options.VerticallyAlignListItems)
				{
					var alignmentRules = clauseRules.GetVerticalAlignerWithName("Items");
					alignmentRules.AlignmentPoint(elements.GetTokens().FirstTokenOfAnyType);
				}
			}
		}

		/// <summary>
		/// Aligns the clause keyword to alignmentToken using the configured clause alignment; under
		/// RightAlignedToStatement a second align rule without a To target is added for the same
		/// token.
		/// </summary>
		private void AlignFirstToken(TSqlFragment parent, TSqlParserToken firstToken, TSqlParserToken alignmentToken)
		{
			var isQueryASubclause = IsQueryASubclause(parent);

			var clauseRules = m_Rules.AddRuleFor(firstToken).WhichAligns().To(alignmentToken, m_Options.ClauseAlignment.AsAlignmentType()).WithClauseIndentation();

			if (!isQueryASubclause)
			{
				clauseRules.WithClauseIndentation();
			}

			if (m_Options.ClauseAlignment == ClauseAlignment.RightAlignedToStatement)
			{
				clauseRules = m_Rules.AddRuleFor(firstToken).WhichAligns();
				if (!isQueryASubclause)
				{
					clauseRules.WithClauseIndentation();
				}
			}
		}

		/// <summary>
		/// OUTPUT is matched by its text, not by a token type; the break goes before it and the
		/// column list aligns to the statement start.
		/// </summary>
		public void ProvideFor(OutputClause fragment)
		{
			var clauseSpecification = GetClauseSpecification();
			var start = clauseSpecification.GetTokens().FirstTokenOfAnyType;

			var outputKeyword = fragment.GetTokens().FirstIdentifierToken("OUTPUT");
			m_Rules.GetRulesFor(clauseSpecification).GetBreakerWithName("Clause").BreakOn(outputKeyword);

			m_OutputListRuleProvider.Align(fragment.SelectColumns).To(start);
		}

		/// <summary>
		/// Breaks before OUTPUT and before the INTO token directly preceding the target table. The
		/// columns use the general FirstListItemBreakType and align to OUTPUT rather than to the
		/// statement start, and the parenthesised target column list is laid out only when present.
		/// </summary>
		public void ProvideFor(OutputIntoClause fragment)
		{
			var clauseSpecification = GetClauseSpecification();

			var outputFirstToken = fragment.GetTokens().FirstIdentifierToken("OUTPUT");
			var tableRef = fragment.IntoTable.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Into);

			m_Rules.GetRulesFor(clauseSpecification).GetBreakerWithName("Clause").BreakOn(outputFirstToken).BreakOn(tableRef);
			m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType).BreakOn(fragment.SelectColumns.GetTokens().FirstTokenOfAnyType);

			m_OutputListRuleProvider.Align(fragment.SelectColumns).To(outputFirstToken);
			if (fragment.IntoTableColumns.Any())
			{
				m_IntoColumnsParenthesisedListRuleProvider.Align(fragment.IntoTableColumns).To(outputFirstToken, false);
			}
		}

		public void ProvideFor(ForClause fragment)
		{
			var clauseSpecification = GetClauseSpecification();
			// FOR is taken as the fragment's first token when it is one, and otherwise from the
			// tokens before the fragment.
			var forTokens = fragment.GetTokens().FirstTokenOfAnyType.IfOfType(TSqlTokenType.For)
				?? fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.For);

			m_Rules.GetRulesFor(clauseSpecification).GetBreakerWithName("Clause").BreakOn(forTokens);
		}

		public void ProvideFor(ExpressionWithSortOrder fragment)
		{
			// Only an explicit ASC or DESC gets a rule; searching from the end finds the trailing
			// direction keyword rather than a token inside the expression.
			if (fragment.SortOrder != SortOrder.NotSpecified)
			{
				var sortOrderToken = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.Asc, TSqlTokenType.Desc);
				m_Rules.AddRuleFor(sortOrderToken).WhichAligns().Using(new BeforeAndAfter(true, false));
			}
		}
	}
}
