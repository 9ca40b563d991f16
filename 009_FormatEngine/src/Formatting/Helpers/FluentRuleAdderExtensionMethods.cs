/*
 * Extension methods that bundle common fluent rule settings. One names a clause breaker with a
 * default break type. Three add collapse-if-short alignment using the DDL, DML or subquery
 * thresholds from LayoutOptions, but only when the matching option is on. Each collapse helper
 * returns the same adder whether or not it added anything, so calls can chain without checks.
 */
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;

namespace Format.Engine.Formatting.Helpers
{
	internal static class FluentRuleAdderExtensionMethods
	{
		public static IFluentBreaker NewClauseBreaker(this IFluentRuleAdder fluentRuleAdder,
			BreakType? breakType = default(BreakType?))
		{
			// A null breakType falls back to ChopAlways, and the breaker is always named Clause
			// whatever break type is used.
			return fluentRuleAdder
				.WhichBreaks()
				.Using(breakType ?? BreakType.ChopAlways)
				.Named("Clause");
		}

		public static IFluentRuleAdder WithCollapseDdlIfShort(this IFluentRuleAdder fluentRuleAdder,
			LayoutOptions options)
		{
			if (options.CollapseShortDdlStatements)
			{
				fluentRuleAdder
					.WhichAligns()
					.WithCollapseIfShort(options.CollapseIfShortDdlCharacterCount);
			}

			return fluentRuleAdder;
		}

		public static IFluentRuleAdder WithCollapseDmlIfShort(this IFluentRuleAdder fluentRuleAdder,
			LayoutOptions options)
		{
			if (options.CollapseShortDmlStatements)
			{
				fluentRuleAdder
					.WhichAligns()
					.WithCollapseIfShort(options.CollapseIfShortDmlCharacterCount);
			}

			return fluentRuleAdder;
		}

		public static IFluentRuleAdder WithCollapseSubqueryIfShort(this IFluentRuleAdder fluentRuleAdder,
			LayoutOptions options)
		{
			if (options.CollapseShortSubqueries)
			{
				fluentRuleAdder
					.WhichAligns()
					.WithCollapseIfShort(options.CollapseIfShortSubqueryCharacterCount);
			}

			return fluentRuleAdder;
		}
	}
}
