/*
 * Registers layout rules for CREATE and ALTER ASYMMETRIC KEY statements. CREATE gets a
 * collapse-if-short rule and clause breaks before FROM (when a key source exists), before WITH,
 * and before the ENCRYPTION that introduces a password, plus equals-sign rules for each of those
 * parts. ALTER adds rules only when it carries a decryption or encryption password.
 * GetPasswordOptions widens each password to include its leading keyword and sorts them by
 * position. ALTER then breaks before WITH and lays the passwords out as a parenthesised list
 * anchored on WITH. Clause alignment after the first token is applied to both statements
 * regardless.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider for asymmetric keys DDLs:
    ///     CREATE ASYMMETRIC KEY &lt;name&gt; ... - from http://msdn.microsoft.com/en-gb/library/ms174250.aspx
    ///     ALTER ASYMMETRIC KEY &lt;name&gt; ... - from http://msdn.microsoft.com/en-gb/library/ms174351.aspx
    /// </summary>
    internal class CreateAlterAsymmetricKeyRuleProvider : IRuleProvider<CreateAsymmetricKeyStatement>, IRuleProvider<AlterAsymmetricKeyStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterAsymmetricKeyRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateAsymmetricKeyStatement fragment)
        {
            // Clause alignment is registered before the statement's own rule here, and in the
            // ALTER overload too.
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            // A non-null key source means a FROM clause exists. The first FROM is taken as its
            // start, and the key source gets its own equals rule.
            if(fragment.KeySource != null)
            {
                var fromToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.From);
                clauseBreaker.BreakOn(fromToken);
                m_Rules.AddRuleForEquals(fragment.KeySource, m_Options);
            }

            var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            if(withToken != null)
            {
                clauseBreaker.BreakOn(withToken);
                // Here the equals rule is attached to the whole statement rather than to a
                // sub-fragment.
                m_Rules.AddRuleForEquals(fragment, m_Options);
            }

            if (fragment.Password != null)
            {
                // Work around ScriptDom bug where the Password.StartToken doesn't include the "PASSWORD" token
                var passwordIncludingEncryptionToken = FragmentHelpers.AsFakeFragmentWithStart(fragment.Password, "PASSWORD");
                // Searching before the widened fragment finds the ENCRYPTION keyword, so the break
                // falls before "ENCRYPTION BY PASSWORD" and not between its words.
                var enryptionToken = passwordIncludingEncryptionToken.GetTokensBeforeFragment().FirstIdentifierToken("ENCRYPTION");
                clauseBreaker.BreakOn(enryptionToken);
                m_Rules.AddRuleForEquals(passwordIncludingEncryptionToken, m_Options);
            }
        }

        public void ProvideFor(AlterAsymmetricKeyStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            var passwordOptions = GetPasswordOptions(fragment);
            // With no passwords, ALTER gets only clause alignment: no statement rule, no collapse
            // and no breaks.
            if(passwordOptions.Any())
            {
                // Unlike CREATE, this rule has no collapse-if-short option, so it only carries the
                // WITH break.
                var passwordOptionsRule = m_Rules.AddRuleFor(fragment)
                    .NewClauseBreaker();

                var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                passwordOptionsRule.BreakOn(withToken);

                foreach (var passwordOption in passwordOptions)
                {
                    m_Rules.AddRuleForEquals(passwordOption, m_Options);
                }
                // Both passwords align as one list under the WITH keyword.
                m_ParenthesisedListRuleProvider.Align(passwordOptions).To(withToken, false);
            }
        }

        /// <summary>
        /// Returns zero, one or two fragments, one per password that is present. Each is widened to
        /// begin at its leading keyword, so spacing and alignment rules cover the whole phrase.
        /// </summary>
        private static List<TSqlFragment> GetPasswordOptions(AlterAsymmetricKeyStatement fragment)
        {
            var passwordOptions = new List<TSqlFragment>();
            if (fragment.DecryptionPassword != null)
            {
                // Work around ScriptDom bug where DecryptionPassword.StartToken doesn't include "DECRYPTION PASSWORD" and
                // EncryptionPassword.StartToken doesn't include 'ENCRYPTION BY PASSWORD'
                var decryptionByPasswordWithTokens = fragment.DecryptionPassword.AsFakeFragmentWithStart("DECRYPTION");
                passwordOptions.Add(decryptionByPasswordWithTokens);
            }
            if (fragment.EncryptionPassword != null)
            {
                var encryptionByPasswordWithTokens = fragment.EncryptionPassword.AsFakeFragmentWithStart("ENCRYPTION");
                passwordOptions.Add(encryptionByPasswordWithTokens);
            }

            // Sort options by start offset to provide same behaviour as with-list breaking for othr statements
            return passwordOptions.OrderBy(x => x.StartOffset).ToList();
        }
    }
}
