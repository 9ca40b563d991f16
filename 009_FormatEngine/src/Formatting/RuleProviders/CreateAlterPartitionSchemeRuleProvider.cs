/*
 * Builds layout rules for CREATE and ALTER PARTITION SCHEME statements and adds them to the shared
 * rule collector. The create path opens a collapsible clause breaker, breaks on ALL or TO and on
 * AS, and aligns the parenthesised file group list to the TO token. The alter path only breaks on
 * the NEXT identifier. Both paths pass the statement to one DDL clause-alignment helper, which the
 * constructor builds once.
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
	internal class CreateAlterPartitionSchemeRuleProvider :
		IRuleProvider<CreatePartitionSchemeStatement>,
		IRuleProvider<AlterPartitionSchemeStatement>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
		private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

		public CreateAlterPartitionSchemeRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;

			m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
			m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
		}

		public void ProvideFor(CreatePartitionSchemeStatement fragment)
		{
			var clauseBreaker = m_Rules
				.AddRuleFor(fragment)
				.WithCollapseDdlIfShort(m_Options)
				.NewClauseBreaker();

			m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

			// TO is looked up first because it anchors the file group list and, when ALL is
			// absent, is also the break point.
			var afterToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.To);
			// With ALL present, the break is placed on ALL instead of TO, and TO still gets the
			// alignment rule below.
			if (fragment.IsAll)
			{
				var afterAllToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.All);
				clauseBreaker.BreakOn(afterAllToken);
			}
			else
			{
				clauseBreaker.BreakOn(afterToken);
			}
			// TO becomes an alignment point with no space before it and one after, and the file
			// group list is aligned to it.
			m_Rules.AddRuleFor(afterToken).WhichAligns().With(spaceBefore: false, spaceAfter: true);

			var beforeAsToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As);
			clauseBreaker.BreakOn(beforeAsToken);
			m_ParenthesisedListRuleProvider.Align(fragment.FileGroups).To(afterToken);
		}

		public void ProvideFor(AlterPartitionSchemeStatement fragment)
		{
			var beforeNextTokenIdentifier = fragment.GetTokens().FirstIdentifierToken("NEXT");
			m_Rules.AddRuleFor(fragment).NewClauseBreaker().BreakOn(beforeNextTokenIdentifier);

			m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
		}
	}
}
