/*
 * Registers layout rules for security policy statements, their predicate actions and their
 * options. The statement method applies the generic fragment rules and creates the statement's
 * rule with a collapsible clause breaker. It then walks every predicate action and every option,
 * applying the fragment rules and the matching child method to each. The child methods fetch that
 * breaker back from the parent statement's rules by the name Clause, so the statement rule must be
 * created before they run. Predicate actions break on ADD, DROP or ALTER and on ON. Options break
 * on WITH and are aligned in parentheses.
 */
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class CreateAlterSecurityPolicyRuleProvider :
		IRuleProvider<SecurityPolicyStatement>,
		IRuleProvider<SecurityPredicateAction>,
		IRuleProvider<SecurityPolicyOption>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly FragmentRuleProvider m_FragmentRuleProvider;
		private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
		private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

		public CreateAlterSecurityPolicyRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;

			m_FragmentRuleProvider = new FragmentRuleProvider(m_Rules, m_Options);
			m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
			m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
		}

		public void ProvideFor(SecurityPolicyStatement fragment)
		{
			m_FragmentRuleProvider.ProvideFor(fragment);
			
			// The breaker returned here is not kept, because the child methods below look it up by
			// name.
			m_Rules.AddRuleFor(fragment)
				.WithCollapseDdlIfShort(m_Options)
				.NewClauseBreaker();

			// Each child is handled here directly, so it gets both the generic fragment rules and
			// its own rules.
			foreach (var predicateAction in fragment.SecurityPredicateActions)
			{
				m_FragmentRuleProvider.ProvideFor(predicateAction);
				ProvideFor(predicateAction);
			}

			foreach (var policyOption in fragment.SecurityPolicyOptions)
			{
				m_FragmentRuleProvider.ProvideFor(policyOption);
				ProvideFor(policyOption);
			}
		}

		public void ProvideFor(SecurityPredicateAction fragment)
		{
			// GetBreakerWithName finds the breaker that the parent statement's ProvideFor created
			// before this method ran.
			var clauseBreaker = m_Rules.GetRulesForParent<SecurityPolicyStatement>().GetBreakerWithName("Clause");

			// Whichever of ADD, DROP or ALTER comes first starts the action, so each predicate
			// action begins its own clause.
			var beforeToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Add, TSqlTokenType.Drop, TSqlTokenType.Alter);
			clauseBreaker.BreakOn(beforeToken);

			m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

			// Only actions that call a predicate function get parameter alignment, and the others
			// skip it.
			if (fragment.FunctionCall != null)
			{
				// The function's parameters are kept free of line breaks and aligned to the
				// PREDICATE identifier.
				m_ParenthesisRuleProvider
					.Align(fragment.FunctionCall.Parameters)
					.With(suppressLineBreaks: true)
					.To(fragment.GetTokens().FirstIdentifierToken("PREDICATE"));
			}

			var functionDefinition = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);
			// A second clause break for this action is placed at the ON keyword.
			clauseBreaker.BreakOn(functionDefinition);
		}

		public void ProvideFor(SecurityPolicyOption fragment)
		{
			var clauseBreaker = m_Rules.GetRulesForParent<SecurityPolicyStatement>().GetBreakerWithName("Clause");

			m_Rules.AddRuleForEquals(fragment, m_Options);

			// Only the tokens before the option are searched, so the WITH found here comes before
			// the option.
			var beforeWithToken = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
			clauseBreaker.BreakOn(beforeWithToken);
			m_ParenthesisRuleProvider.Align(fragment).To(beforeWithToken);
		}
	}
}
