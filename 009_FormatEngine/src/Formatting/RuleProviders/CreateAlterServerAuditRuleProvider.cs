/*
 * Registers layout rules for CREATE and ALTER SERVER AUDIT statements and for their audit and
 * target options. Both statement methods create the statement's clause breaker and pass it to a
 * shared helper. The helper aligns clauses after the first token, breaks on TO when there are
 * target options and on WITH when there are audit options, and aligns each parenthesised list.
 * Only the create method collapses short statements. Each method then adds breaks for its own
 * later clauses: WHERE for a predicate, and for alter also REMOVE and MODIFY, plus a rule for the
 * NAME equals pair.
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
	internal class CreateAlterServerAuditRuleProvider :
		IRuleProvider<CreateServerAuditStatement>,
		IRuleProvider<AlterServerAuditStatement>,
		IRuleProvider<AuditOption>,
		IRuleProvider<AuditTargetOption>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
		private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

		public CreateAlterServerAuditRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;

			m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
			m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
		}

		public void ProvideFor(CreateServerAuditStatement fragment)
		{
			var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
			ProvideSharedRules(fragment, clauseBreaker);

			// The predicate is read through the shared base type, and the break is only added when
			// a WHERE clause exists.
			if (((ServerAuditStatement)fragment).PredicateExpression != null)
			{
				var toBreakBeforeWhere = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Where);
				clauseBreaker.BreakOn(toBreakBeforeWhere);
			}
		}

		public void ProvideFor(AlterServerAuditStatement fragment)
		{
			var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
			ProvideSharedRules(fragment, clauseBreaker);

			// REMOVE WHERE and a WHERE predicate are handled as alternatives, so at most one of
			// these two breaks is added.
			if (fragment.RemoveWhere)
			{
				var toBreakBeforeRemove = fragment.GetTokens().FirstIdentifierToken("REMOVE");
				clauseBreaker.BreakOn(toBreakBeforeRemove);
			}
			else if (((ServerAuditStatement)fragment).PredicateExpression != null)
			{
				var toBreakBeforeWhere = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Where);
				clauseBreaker.BreakOn(toBreakBeforeWhere);
			}

			// A new name means a MODIFY NAME clause, which gets its own break.
			if (fragment.NewName != null)
			{
				var toBreakBeforeModify = fragment.GetTokens().FirstIdentifierToken("MODIFY");
				clauseBreaker.BreakOn(toBreakBeforeModify);

				//Fake fragment as it is not explicit in the parse tree
				var newNameFragment = fragment.NewName.AsFakeFragmentWithStart("NAME");
				// Because the fake fragment starts at NAME, the equals rule covers the whole NAME
				// = new name pair.
				m_Rules.AddRuleForEquals(newNameFragment, m_Options);
			}
		}

		void ProvideSharedRules(ServerAuditStatement fragment, IFluentBreaker clauseBreaker)
		{
			// The statement's first token is the anchor for the WITH options list, while target
			// options anchor to TO.
			var startOfFragment = fragment.GetTokens().FirstTokenOfAnyType;

			m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

			// A statement with no target, or a target with no options, gets no TO break and no
			// target list rule.
			if (fragment.AuditTarget != null && fragment.AuditTarget.TargetOptions.Any())
			{
				var toBreakBeforeTargetOptions = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.To);

				clauseBreaker.BreakOn(toBreakBeforeTargetOptions);
				m_ParenthesisedListRuleProvider.Align(fragment.AuditTarget.TargetOptions).To(toBreakBeforeTargetOptions);
			}

			if (fragment.Options.Any())
			{
				var toBreakBeforeOptions = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

				clauseBreaker.BreakOn(toBreakBeforeOptions);
				// The options are aligned to the statement's first token, not to the WITH they
				// break on.
				m_ParenthesisedListRuleProvider.Align(fragment.Options).To(startOfFragment);
			}
		}

		public void ProvideFor(AuditOption fragment)
		{
			// Lays out each audit option as a name = value pair, and each target option gets the
			// same rule below.
			m_Rules.AddRuleForEquals(fragment, m_Options);
		}

		public void ProvideFor(AuditTargetOption fragment)
		{
			m_Rules.AddRuleForEquals(fragment, m_Options);
		}
	}
}
