/*
 * Registers layout rules for resource pool statements and their parameters. The statement method
 * opens a collapsible clause breaker and aligns clauses after the first token. When there are
 * parameters, it also breaks on WITH and aligns the parenthesised parameter list to that token.
 * Each parameter gets an equals rule. An AFFINITY parameter that has pool ranges also gets its
 * range list laid out, anchored at the AFFINITY identifier.
 */
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Linq;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class CreateAlterResourcePoolRuleProvider :
		IRuleProvider<ResourcePoolStatement>,
		IRuleProvider<ResourcePoolParameter>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
		private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

		public CreateAlterResourcePoolRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;

			m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
			m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
		}

		public void ProvideFor(ResourcePoolStatement fragment)
		{
			var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
			m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
			// With no parameters there is no WITH clause to break on, so the statement keeps only
			// the breaker and the clause alignment.
			if (fragment.ResourcePoolParameters.Any())
			{
				var toBreakBeforeWith = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

				clauseBreaker.BreakOn(toBreakBeforeWith);
				m_ParenthesisedListRuleProvider.Align(fragment.ResourcePoolParameters).To(toBreakBeforeWith);
			}
		}

		public void ProvideFor(ResourcePoolParameter fragment)
		{
			m_Rules.AddRuleForEquals(fragment, m_Options);
			// AffinitySpecification is read only after the type check, through the short-circuit.
			// Affinity without explicit ranges gets only the equals rule.
			if (fragment.ParameterType == ResourcePoolParameterType.Affinity && fragment.AffinitySpecification.PoolAffinityRanges.Any())
			{
				// This list provider is created for this one parameter, with break type Never,
				// instead of being held as a field.
				var affinityRanges = new ListRuleProvider(m_Rules, m_Options, null, BreakType.Never);
				var toBreakBeforeAffinity = fragment.GetTokens().FirstIdentifierToken("AFFINITY");
				affinityRanges.Align(fragment.AffinitySpecification.PoolAffinityRanges).To(toBreakBeforeAffinity, true);
				// toBreakBeforeAffinity is trivial because we know the leading value and the '=' will be preceding it on the same line.
			}
		}
	}
}
