/*
 * Sets layout rules for CREATE and ALTER ENDPOINT statements. The statement handler creates a rule
 * that collapses short DDL and owns a clause breaker, and it aligns clauses after the first token.
 * For each clause the statement has (STATE, the AS protocol part, the FOR endpoint type) it breaks
 * the line before that clause's keyword. Protocol option parentheses align to the CREATE or ALTER
 * token. The payload list aligns to the FOR token, and when there are no payload options the
 * closing parentheses align to CREATE or ALTER instead. The handlers for single protocol and
 * payload options only space their equals signs.
 */
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class CreateAlterEndpointRuleProvider :
		IRuleProvider<AlterCreateEndpointStatementBase>,
		IRuleProvider<EndpointProtocolOption>,
		IRuleProvider<PayloadOption>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
		private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
		private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

		public CreateAlterEndpointRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;
			m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
			m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
			m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
		}

		public void ProvideFor(AlterCreateEndpointStatementBase fragment)
		{
			var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

			// The CREATE or ALTER keyword is the anchor that the protocol and final parentheses
			// are aligned to below.
			var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create, TSqlTokenType.Alter);

			m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

			if (fragment.State != EndpointState.NotSpecified)
			{
				var stateToken = fragment.GetTokens().FirstIdentifierToken("STATE");
				breaker.BreakOn(stateToken);
				// Only tokens after STATE are searched, so this finds the equals sign of the STATE
				// option and not an earlier one.
				var stateValue = fragment.GetTokensAfterToken(stateToken).FirstTokenOfType(TSqlTokenType.EqualsSign);
				m_Rules.AddRuleForEquals(stateValue, m_Options);
			}

			if (fragment.ProtocolOptions.Any())
			{
				// The AS keyword starts the protocol part, so the clause breaks there.
				var protocol = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As);
				breaker.BreakOn(protocol);
				m_ParenthesisRuleProvider.Align(fragment.ProtocolOptions).To(firstToken);
			}

			if (fragment.EndpointType != EndpointType.NotSpecified)
			{
				var endpointType = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.For);
				breaker.BreakOn(endpointType);

				if (fragment.PayloadOptions.Any())
				{
					m_ParenthesisedListRuleProvider.Align(fragment.PayloadOptions).To(endpointType, false);
				}
				else
				{
					// With no payload options the FOR clause's parentheses are still aligned, but
					// they are anchored at the first token rather than at FOR.
					var finalParentheses = fragment.FinalParentheses();
					m_ParenthesisedListRuleProvider.ParenthesisRuleProvider.Align(finalParentheses.Start, finalParentheses.End, fragment).To(firstToken);
				}
			}
		}

		public void ProvideFor(EndpointProtocolOption fragment)
		{
			// Each endpoint option gets only equals-sign spacing, and its placement comes from the
			// statement-level alignment.
			m_Rules.AddRuleForEquals(fragment, m_Options);
		}

		public void ProvideFor(PayloadOption fragment)
		{
			m_Rules.AddRuleForEquals(fragment, m_Options);
		}
	}
}
