/*
 * Gives the LIKE keyword of a LIKE predicate a BeforeAndAfter(true) alignment rule, the same rule
 * the IN provider puts on IN, and leaves the rest of the predicate untouched.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.RuleCollection.Fluent;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class LikePredicateRuleProvider : IRuleProvider<LikePredicate>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;

		public LikePredicateRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;
		}

		public void ProvideFor(LikePredicate fragment)
		{
			// The search runs after the left operand, so a NOT between the operand and LIKE is
			// skipped.
			var firstToken = fragment.FirstExpression.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.Like);
			m_Rules.AddRuleFor(firstToken).WhichAligns().Using(new BeforeAndAfter(true));
		}
	}
}
