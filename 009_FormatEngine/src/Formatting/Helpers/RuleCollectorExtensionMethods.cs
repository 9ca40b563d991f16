/*
 * Finds an equals-sign token and adds an aligning rule for it, spaced by
 * SpacesAroundComparisonOperators.
 */
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal static class RuleCollectorExtensionMethods
	{
		public static void AddRuleForEquals(this IRuleCollector ruleCollector, TSqlFragment fragment,
			LayoutOptions options)
		{
			// A fragment without token indexes cannot be scanned, so no rule is added.
			if(!fragment.HasTokenInformation()) return;

			var equalsToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.EqualsSign);
			if (equalsToken != null)
			{
				ruleCollector.AddRuleForEquals(equalsToken, options);
			}
		}

		public static IFluentAligner AddRuleForEquals(this IRuleCollector ruleCollector, TSqlParserToken equalsToken,
			LayoutOptions options)
		{
			// A null token returns null instead of adding a rule, so a caller chaining on this
			// overload's result must check it first.
			return equalsToken == null ? null : ruleCollector.AddRuleFor(equalsToken).WhichAligns().Using(options.SpacesAroundComparisonOperators);
		}
	}
}
