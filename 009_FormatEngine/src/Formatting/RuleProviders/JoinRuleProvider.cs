/*
 * Produces line-break and alignment rules for joined table references inside a FROM clause.
 * Qualified joins, which have ON, and unqualified joins both go through FormatJoinTableReference.
 * That method always breaks before the join keyword and aligns it through a clause-alignment
 * provider built with the JoinClauseAlignment option. Qualified joins then add optional rules for
 * a blank line between chained joins, the joined table on its own line, and ON on its own line,
 * plus the break and alignment of the search condition. Join keywords are found by checking the
 * token next to a table reference against a fixed keyword set.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.RuleCollection.Fluent;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class JoinRuleProvider : IRuleProvider<QualifiedJoin>, IRuleProvider<UnqualifiedJoin>
	{
		/// <summary>
		/// These are the keywords that can make up a join operator. A token next to a table
		/// reference counts as part of the join only if it is one of them.
		/// </summary>
		private static readonly TSqlTokenType[] s_JoinTokenTypes =
				new[]
					{
						TSqlTokenType.Join, TSqlTokenType.Inner, TSqlTokenType.Left, TSqlTokenType.Right, TSqlTokenType.Outer,
						TSqlTokenType.Cross, TSqlTokenType.Full
					};

		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ClauseAlignmentRuleProvider m_JoinClauseRuleProvider;

		public JoinRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;

			m_JoinClauseRuleProvider = new ClauseAlignmentRuleProvider(m_Rules, m_Options, m_Options.JoinClauseAlignment);
		}

		public void ProvideFor(QualifiedJoin fragment)
		{
			FormatJoinTableReference(fragment);

			// For "a LEFT OUTER JOIN b", startOfJoin is LEFT, the token after a, and
			// startOfJoinTypeComponent is JOIN, the token before b.
			var startOfJoin = fragment.FirstTableReference.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(s_JoinTokenTypes);
			var startOfJoinTypeComponent = fragment.SecondTableReference.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(s_JoinTokenTypes);

			// This applies only when the left side is itself a join, so it affects the second and
			// later joins in a chain, and the rule goes on the keyword that follows the inner
			// join.
			if (m_Options.InsertEmptyLineBetweenJoins && fragment.FirstTableReference is JoinTableReference)
			{
				var joinToken = fragment.FirstTableReference.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(s_JoinTokenTypes);

				this.m_Rules.AddRuleFor(joinToken).WhichAligns().With(2, false, false, false);
			}

			if (m_Options.PlaceJoinTableOnNewLine)
			{
				// The joined table is forced onto its own line, left-aligned under the first join
				// keyword, and optionally indented one further tab.
				m_Rules.AddRuleFor(fragment.SecondTableReference).WhichBreaks().Using(BreakType.ChopAlways).BreakOn(fragment.SecondTableReference);

				var tableAligner = this.m_Rules.AddRuleFor(fragment.SecondTableReference).WhichAligns().To(startOfJoin, AlignmentType.LeftAligned);

				if (m_Options.IndentJoinTable)
				{
					tableAligner.IndentByTab();
				}
			}

			var onKeyword = fragment.SearchCondition.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.On);

			var searchCondition = fragment.SearchCondition;
			// When ON moves to its own line, JoinOnAlignment sets its column. RightAlignedToJoin
			// right-aligns it to the keyword just before the table, while RightAlignedToInner
			// right-aligns it to the first join keyword. TabbedFromJoin indents from the table
			// when the table has its own line, and from the join start otherwise.
			if (m_Options.PlaceJoinOnKeywordOnANewLine)
			{
				m_Rules
					.AddRuleFor(fragment)
					.WhichBreaks().Using(BreakType.ChopAlways).BreakOn(onKeyword);

				var onTokenAligner = m_Rules.AddRuleFor(onKeyword).WhichAligns();

				switch (m_Options.JoinOnAlignment)
				{
					case JoinOnAlignment.ToJoin:
						onTokenAligner.To(startOfJoin);
						break;

					case JoinOnAlignment.RightAlignedToJoin:
						onTokenAligner.To(startOfJoinTypeComponent, AlignmentType.RightAligned);
						break;

					case JoinOnAlignment.RightAlignedToInner:
						onTokenAligner.To(startOfJoin, AlignmentType.RightAligned);
						break;

					case JoinOnAlignment.ToJoinTable:
						onTokenAligner.To(fragment.SecondTableReference);
						break;

					case JoinOnAlignment.TabbedFromJoin:
						if (m_Options.PlaceJoinTableOnNewLine)
							onTokenAligner.To(fragment.SecondTableReference).IndentByTab();
						else
							onTokenAligner.To(startOfJoin).IndentByTab();
						break;
				}
			}

			// The condition's break uses JoinConditionBreakType whether or not ON was moved.
			this.m_Rules
				.AddRuleFor(fragment)
				.WhichBreaks().Using(m_Options.JoinConditionBreakType)
				.BreakOn(searchCondition);

			switch (m_Options.JoinOnConditionAlignment)
			{
				case JoinOnConditionAlignment.ToJoinTable:
					// A derived table aligns the condition to ON, not to the table reference.
					if (!IsDerivedTable(fragment))
						this.m_Rules.AddRuleFor(searchCondition).WhichAligns().To(fragment.SecondTableReference);
					else
						this.m_Rules.AddRuleFor(searchCondition).WhichAligns().To(onKeyword);
					break;

				case JoinOnConditionAlignment.ToInner:
					this.m_Rules.AddRuleFor(searchCondition).WhichAligns().To(startOfJoin).WithNoOffset();
					break;

				case JoinOnConditionAlignment.Tabbed:
					this.m_Rules.AddRuleFor(searchCondition).WhichAligns().To(startOfJoin).IndentByTab();
					break;
			}
		}

		private static bool IsDerivedTable(QualifiedJoin fragment)
		{
			return fragment.SecondTableReference is InlineDerivedTable || fragment.SecondTableReference is QueryDerivedTable;
		}

		public void ProvideFor(UnqualifiedJoin fragment)
		{
			FormatJoinTableReference(fragment);
		}

		private void FormatJoinTableReference(JoinTableReference join)
		{
			var startOfJoin = GetStartOfJoinBeforeTableReference(join);
			// The FROM keyword of the enclosing FromClause is the fallback anchor when no join
			// keyword precedes this reference.
			var fromToken = m_Rules.FragmentStack.FirstParentOfType<FromClause>().GetTokens().FirstTokenOfType(TSqlTokenType.From);


			m_Rules
				.AddRuleFor(join)
				.WhichBreaks().Using(BreakType.ChopAlways).BreakOn(join.FirstTableReference.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(s_JoinTokenTypes));

			// The right table lines up with the left table only when vertical alignment is enabled
			// for both clause items and list items.
			if (m_Options.VerticallyAlignClauseItems && this.m_Options.VerticallyAlignListItems)
			{
				this.m_Rules.AddRuleFor(join.SecondTableReference)
					.WhichAligns().To(join.FirstTableReference);
			}

			m_JoinClauseRuleProvider.Align(join.FirstTableReference.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(s_JoinTokenTypes)).To(startOfJoin ?? fromToken, join.FirstTableReference.ToList());
		}

		/// <summary>
		/// Walks backwards from the fragment across at most three tokens, namely JOIN and then up
		/// to two join-type keywords, and returns the leftmost one matched. "LEFT OUTER JOIN t"
		/// gives LEFT, "INNER JOIN t" gives INNER and "JOIN t" gives JOIN. The result is null when
		/// the token before the fragment is not JOIN.
		/// </summary>
		internal static TSqlParserToken GetStartOfJoinBeforeTableReference(TSqlFragment join)
		{
			var joinToken = join.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Join);

			if (joinToken == null) return null;

			var joinTypeToken = join.GetTokensBeforeToken(joinToken).FirstTokenOfAnyType.IfOfType(s_JoinTokenTypes);

			if (joinTypeToken == null) return joinToken;

			var leadingJoinTypeToken = join.GetTokensBeforeToken(joinTypeToken).FirstTokenOfAnyType.IfOfType(s_JoinTokenTypes);

			if (leadingJoinTypeToken == null) return joinTypeToken;

			return leadingJoinTypeToken;
		}
	}
}
