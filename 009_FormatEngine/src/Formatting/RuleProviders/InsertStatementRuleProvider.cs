/*
 * Adds layout rules for an INSERT specification, using the INSERT keyword as the anchor for the
 * target, the column list and a SELECT source. A single clause breaker, created with the
 * collapse-if-short DML option, breaks before the insert source. Two rules named "Items" pair a
 * break that uses the first-list-item break type with a vertical tab stop at the target's first
 * token. Row-filter line breaks are added last by a new RowFilterRuleProvider.
 */
using System.Linq;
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
	internal class InsertStatementRuleProvider : IRuleProvider<InsertSpecification>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
		private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
		private readonly ListRuleProvider m_InsertTableListRuleProvider;

		public InsertStatementRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;

			m_ClauseAlignmentRuleProvider = new ClauseAlignmentRuleProvider(m_Rules, m_Options);
			m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);

			// PreferBreakBeforeInsertTable makes the one-item target list either always chopped
			// onto its own line or never broken.
			m_InsertTableListRuleProvider = new ListRuleProvider(rules, options, m_Options.PreferBreakBeforeInsertTable ? BreakType.ChopAlways : BreakType.Never);
		}

		public void ProvideFor(InsertSpecification fragment)
		{
			var insertToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Insert);
			var target = fragment.Target.GetTokens().FirstTokenOfAnyType;

			var alignerAndLineBreaker = this.m_Rules.AddRuleFor(fragment)
				.WithCollapseDmlIfShort(m_Options)
				.NewClauseBreaker();
			this.m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType).Named("Items");
			this.m_Rules.AddRuleFor(fragment).WhichVerticallyAligns().Named("Items").AlignmentPoint(target).AsTabStop();

			// The target is wrapped as a single-element list and aligned with the flag true,
			// whereas the column list below passes false.
			m_InsertTableListRuleProvider.Align(((DataModificationSpecification)fragment).Target.ToList()).To(insertToken, true);

			// A column list is aligned only when columns are written, since INSERT t VALUES has
			// none.
			if (fragment.Columns.Any())
				m_ParenthesisedListRuleProvider.Align(fragment.Columns).To(insertToken, false);

			// Only SELECT sources get clause alignment, but every source still gets the break
			// below.
			if (fragment.InsertSource is SelectInsertSource)
				m_ClauseAlignmentRuleProvider.Align(fragment.InsertSource).To(insertToken, ((DataModificationSpecification)fragment).Target.ToList(), null);

			alignerAndLineBreaker.BreakOn(fragment.InsertSource);

			var rowFilterRuleProvider = new RowFilterRuleProvider(m_Rules, m_Options);
			rowFilterRuleProvider.AddLineBreaksForRowFilter(fragment);
		}
	}
}
