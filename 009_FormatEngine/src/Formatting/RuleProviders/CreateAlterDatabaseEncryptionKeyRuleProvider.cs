/*
 * Sets layout rules for database encryption key statements. The base-type handler creates the
 * statement's rule, which collapses short DDL and owns a clause breaker, then aligns clauses after
 * the first token, spaces the first equals sign and breaks before the ENCRYPTION keyword that
 * precedes an encryptor. The CREATE and ALTER handlers get that breaker by the name "Clause" from
 * the parent rule and add their own break points, so they rely on the base handler having already
 * added the rule for the same statement.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class CreateAlterDatabaseEncryptionKeyRuleProvider :
		IRuleProvider<DatabaseEncryptionKeyStatement>,
		IRuleProvider<CreateDatabaseEncryptionKeyStatement>,
		IRuleProvider<AlterDatabaseEncryptionKeyStatement>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

		public CreateAlterDatabaseEncryptionKeyRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;
			m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
		}

		public void ProvideFor(DatabaseEncryptionKeyStatement fragment)
		{
			var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

			m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

			var equalsToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.EqualsSign);
			m_Rules.AddRuleForEquals(equalsToken, m_Options);
			if (fragment.Encryptor != null)
			{
				// Only the tokens before the encryptor are searched, so the break lands on the
				// ENCRYPTION keyword that introduces it.
				var keywordToken = fragment.Encryptor.GetTokensBeforeFragment().FirstIdentifierToken("ENCRYPTION");
				breaker.BreakOn(keywordToken);
			}
		}
		public void ProvideFor(CreateDatabaseEncryptionKeyStatement fragment)
		{
			var breaker = m_Rules.GetRulesForParent<DatabaseEncryptionKeyStatement>().GetBreakerWithName("Clause");

			// The first WITH token starts the algorithm clause of CREATE, so the clause breaks
			// there.
			var encryptWith = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
			breaker.BreakOn(encryptWith);
		}

		public void ProvideFor(AlterDatabaseEncryptionKeyStatement fragment)
		{
			var breaker = m_Rules.GetRulesForParent<DatabaseEncryptionKeyStatement>().GetBreakerWithName("Clause");

			// A None algorithm means there is no REGENERATE WITH ALGORITHM clause, so no break is
			// added.
			if (fragment.Algorithm != DatabaseEncryptionKeyAlgorithm.None)
			{
				var regenerateWith = fragment.GetTokens().FirstIdentifierToken("REGENERATE");
				breaker.BreakOn(regenerateWith);
			}
		}
	}
}
