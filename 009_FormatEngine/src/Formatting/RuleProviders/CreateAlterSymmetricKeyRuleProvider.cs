/*
 * Registers layout rules for symmetric-key statements. Each ProvideFor handler adds a rule for its
 * fragment through the shared rule collector, then marks where new clauses start: AUTHORIZATION,
 * FROM, WITH, ENCRYPTION, ADD/DROP or DECRYPTION. The constructor builds a list helper and a DDL
 * clause-alignment helper over the same collector and options, so every rule from this class lands
 * in one collection. Key options and crypto mechanisms get only an equals rule of their own, while
 * their parent statements line them up as lists.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using System.Linq;
    using Format.Engine.Formatting.Helpers;
    using Format.Engine.Formatting.Options;
    using Format.Engine.Formatting.RuleCollection;
    using Format.Engine.Formatting.RuleProviders.Common;
    using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    /// <summary>
    /// CreateAlterSymmetricKeyRuleProvider.cs - Create rules for fragments describing the create or alter
    /// symmetric key statements
    /// SymmetricKeyStatement
    /// AlterSymmetricKeyStatement
    /// CryptoMechanism
    /// KeyOption
    /// OpenSymmetricKeyStatement
    /// </summary>
    internal class CreateAlterSymmetricKeyRuleProvider :
        IRuleProvider<CreateSymmetricKeyStatement>,
        IRuleProvider<AlterSymmetricKeyStatement>,
        IRuleProvider<SymmetricKeyStatement>,
        IRuleProvider<OpenSymmetricKeyStatement>,
        IRuleProvider<KeyOption>,
        IRuleProvider<CryptoMechanism>
    {
        /// <summary>
        /// Shared sink for every rule this provider and its two helpers add.
        /// </summary>
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateAlterSymmetricKeyRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            // Built through the DDL factory and shared by the base-statement and OPEN handlers.
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(CreateSymmetricKeyStatement fragment)
        {
            // Only CREATE gets the collapse-if-short setting; the ALTER and OPEN handlers build
            // their breakers without it.
            var clauseBreaker = m_Rules
                .AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            // Each optional clause is checked before its tokens are looked up, so an absent clause
            // adds no break.
            if (fragment.Owner != null)
            {
                // Takes the first token of any type before the owner name and checks it against
                // AUTHORIZATION, the keyword that introduces the owner.
                var ownerStart = fragment.Owner.GetTokensBeforeFragment().FirstTokenOfAnyType;
                var ownerOption = ownerStart.IfOfType(TSqlTokenType.Authorization);
                clauseBreaker.BreakOn(ownerOption);
            }

            if (fragment.Provider != null)
            {
                var providerStart = fragment.Provider.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.From);
                clauseBreaker.BreakOn(providerStart);
            }

            if (fragment.KeyOptions.Any())
            {
                // The WITH token serves both as the clause break and as the anchor that the
                // key-option list aligns to.
                var keyOption = fragment.KeyOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(keyOption);
                m_ListRuleProvider.Align(fragment.KeyOptions).To(keyOption, true);
            }

            if (fragment.EncryptingMechanisms.Any())
            {
                // ENCRYPTION is looked up by identifier text, not by token type, among the tokens
                // before the first mechanism.
                var symmetricKeyEncryptionBy =
                    fragment.EncryptingMechanisms.GetTokensBeforeFragment().FirstIdentifierToken("ENCRYPTION");
                clauseBreaker.BreakOn(symmetricKeyEncryptionBy);
            }
        }

        public void ProvideFor(AlterSymmetricKeyStatement fragment)
        {
            var clauseBreaker = m_Rules
                .AddRuleFor(fragment)
                .NewClauseBreaker();

            // One lookup accepts either ADD or DROP, covering both forms of the ALTER. That token
            // starts the clause and anchors the mechanism list.
            var start = fragment.EncryptingMechanisms.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Add, TSqlTokenType.Drop);
            clauseBreaker.BreakOn(start);
            m_ListRuleProvider.Align(fragment.EncryptingMechanisms).To(start, true);
        }

        public void ProvideFor(SymmetricKeyStatement fragment)
        {
            // Only clause alignment after the first token is applied here; no breaker is created.
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
        }

        public void ProvideFor(OpenSymmetricKeyStatement fragment)
        {
            var clauseBreaker = m_Rules
                .AddRuleFor(fragment)
                .NewClauseBreaker();

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // DECRYPTION is found by identifier text in the tokens before the decryption
            // mechanism, and the clause break goes there.
            var symmetricKeyDecryption =
                fragment.DecryptionMechanism.GetTokensBeforeFragment().FirstIdentifierToken("DECRYPTION");
            clauseBreaker.BreakOn(symmetricKeyDecryption);
        }

        public void ProvideFor(KeyOption fragment)
        {
			// Adds the equals rule with the shared options. The option's place in its list comes
			// from the parent statement's Align call.
			m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(CryptoMechanism fragment)
        {
			// As with key options, each mechanism's line position is set by the enclosing CREATE
			// or ALTER list alignment.
			m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}
