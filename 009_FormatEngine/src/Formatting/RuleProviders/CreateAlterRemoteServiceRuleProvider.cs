/*
 * Registers layout rules for remote service binding statements and their options. The
 * base-statement method opens a collapsible clause breaker and aligns clauses after the first
 * token. It then breaks on WITH and lays the options out as a list anchored at WITH, using a list
 * provider built as NoBreaking. The create-specific method adds its own clause breaker, with
 * breaks on the optional AUTHORIZATION keyword and on the TO that comes before the service name.
 * Each option gets an equals rule.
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
	internal class CreateAlterRemoteServiceRuleProvider :
		IRuleProvider<CreateRemoteServiceBindingStatement>,
		IRuleProvider<RemoteServiceBindingStatementBase>,
		IRuleProvider<RemoteServiceBindingOption>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ListRuleProvider m_ListRuleProvider;
		private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

		public CreateAlterRemoteServiceRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;

			m_ListRuleProvider = ListRuleProvider.NoBreaking(m_Rules, m_Options);
			m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
		}

		public void ProvideFor(RemoteServiceBindingStatementBase fragment)
		{
			var clauseBreaker = m_Rules
				.AddRuleFor(fragment)
				.WithCollapseDdlIfShort(m_Options)
				.NewClauseBreaker();

			m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

			var toBreakBeforeOptions = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

			clauseBreaker.BreakOn(toBreakBeforeOptions);
			m_ListRuleProvider.Align(fragment.Options).To(toBreakBeforeOptions, true);
		}

		public void ProvideFor(CreateRemoteServiceBindingStatement fragment)
		{
			var clauseBreaker = m_Rules
				.AddRuleFor(fragment)
				.NewClauseBreaker();

			var toBreakBeforeAuthorization = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Authorization);
			// AUTHORIZATION is optional in this statement, so the break is only added when the
			// token was found.
			if (toBreakBeforeAuthorization != null)
			{
				clauseBreaker.BreakOn(toBreakBeforeAuthorization);
			}

			// e.g. TO / SERVICE 'ServiceName'
			var toBreakBefore = fragment.Service.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.To);

			// Only the tokens before the service name are searched, so this is the TO that
			// introduces the service.
			clauseBreaker.BreakOn(toBreakBefore);
		}

		public void ProvideFor(RemoteServiceBindingOption fragment)
		{
			// Lays out each option as a name = value pair.
			m_Rules.AddRuleForEquals(fragment, m_Options);
		}
	}
}
