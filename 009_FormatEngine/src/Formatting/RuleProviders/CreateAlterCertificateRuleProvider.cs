/*
 * Adds layout rules for CREATE and ALTER CERTIFICATE statements and for file encryption sources.
 * Both statements first get DDL clause alignment and shared rules for the password, private key
 * file and ACTIVE options. A CREATE then branches on whether it loads an existing certificate from
 * a source or generates a new one, while ALTER always takes the existing-certificate path. That
 * path gathers the private key options, orders them by their position in the text and aligns them
 * as a parenthesised list after WITH.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using JetBrains.Annotations;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    [UsedImplicitly]
    internal class CreateAlterCertificateRuleProvider : IRuleProvider<CreateCertificateStatement>,
                                                        IRuleProvider<AlterCertificateStatement>,
                                                        IRuleProvider<FileEncryptionSource>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterCertificateRuleProvider([NotNull] IRuleCollector rules, [NotNull] LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor([NotNull] CreateCertificateStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
            ProvideForCommonCertificate(fragment);

            // A non-null CertificateSource means the certificate is loaded FROM somewhere, so FROM
            // starts a clause and the private key options follow the existing-certificate layout;
            // otherwise the ENCRYPTION and WITH options of a generated certificate are laid out.
            if (fragment.CertificateSource != null)
            {
                var clauseBreaker =
                    m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
                var fromToken = fragment.CertificateSource.GetTokensBeforeFragment().FirstTokenOfType(
                    TSqlTokenType.From);
                clauseBreaker.BreakOn(fromToken);

                ProvideForExistingCertificate(fragment);
            }
            else
            {
                ProvideForNewCertificate(fragment);
            }
        }

        public void ProvideFor([NotNull] AlterCertificateStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            ProvideForCommonCertificate(fragment);
            ProvideForExistingCertificate(fragment);
        }

        /// <summary>
        /// Runs for both statement kinds: each password and the key path is wrapped by
        /// AsFakeFragmentWithStart together with its introducing keyword (DECRYPTION, ENCRYPTION or
        /// FILE) before an equals rule is added, and any of them that is null is skipped.
        /// </summary>
        private void ProvideForCommonCertificate([NotNull] CertificateStatementBase fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            if (fragment.DecryptionPassword != null)
            {
                var decryptionFragment = fragment.DecryptionPassword.AsFakeFragmentWithStart("DECRYPTION");
                m_Rules.AddRuleForEquals(decryptionFragment, m_Options);
            }

            if (fragment.EncryptionPassword != null)
            {
                var encryptionFragment = fragment.EncryptionPassword.AsFakeFragmentWithStart("ENCRYPTION");
                m_Rules.AddRuleForEquals(encryptionFragment, m_Options);
            }

            if (fragment.PrivateKeyPath != null)
            {
                var filenameFragment = fragment.PrivateKeyPath.AsFakeFragmentWithStart(TSqlTokenType.File);
                m_Rules.AddRuleForEquals(filenameFragment, m_Options);
            }

            // OptionState.NotSet means ACTIVE FOR BEGIN_DIALOG was not written; otherwise the
            // reverse token scans pick the last ACTIVE identifier as a break point and the last
            // identifier token for the equals rule.
            if (fragment.ActiveForBeginDialog != OptionState.NotSet)
            {
                var activeToken = fragment.GetTokensReversed().FirstIdentifierToken("ACTIVE");
                clauseBreaker.BreakOn(activeToken);

                var booleanToken = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.Identifier);
                m_Rules.AddRuleForEquals(booleanToken, m_Options);
            }
        }

        /// <summary>
        /// Returns without adding breaks when no private key option is set; otherwise the WITH
        /// before the first option starts a clause and the options are aligned to it as a
        /// parenthesised list.
        /// </summary>
        private void ProvideForExistingCertificate([NotNull] CertificateStatementBase fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var privateKeyOptions = GetPrivateKeyOptions(fragment);

            if (!privateKeyOptions.Any())
                return;

            var withToken = privateKeyOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
            clauseBreaker.BreakOn(withToken);
            m_ParenthesisedListRuleProvider.Align(privateKeyOptions).To(withToken, false);
        }

        /// <summary>
        /// For a generated certificate, ENCRYPTION starts its own clause when a password is given,
        /// and each certificate option gets an equals rule before the options are aligned as a
        /// plain, unparenthesised list after WITH.
        /// </summary>
        private void ProvideForNewCertificate([NotNull] CreateCertificateStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            if (fragment.EncryptionPassword != null)
            {
                var encryptionKeywordToken = fragment.EncryptionPassword.GetTokensBeforeFragment().FirstIdentifierToken("ENCRYPTION");
                clauseBreaker.BreakOn(encryptionKeywordToken);
            }

            if (fragment.CertificateOptions.Any())
            {
                foreach (var certificateOption in fragment.CertificateOptions)
                {
                    m_Rules.AddRuleForEquals(certificateOption, m_Options);
                }

                var firstOptionToken = fragment.CertificateOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(firstOptionToken);

                m_ListRuleProvider.Align(fragment.CertificateOptions).To(firstOptionToken);
            }
        }

        /// <summary>
        /// Gives a file encryption source its own equals rule; it is called for that fragment type
        /// separately from the statements.
        /// </summary>
        public void ProvideFor(FileEncryptionSource fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Builds fresh fake fragments for whichever of the three options are set, in a fixed
        /// order, then sorts them by StartOffset so the list follows the source text; for example,
        /// FILE written before DECRYPTION ends up first. The list is empty when none is set.
        /// </summary>
        private static List<TSqlFragment> GetPrivateKeyOptions(CertificateStatementBase fragment)
        {
            var options = new List<TSqlFragment>();

            if (fragment.DecryptionPassword != null)
            {
                var decryptionPassword = fragment.DecryptionPassword.AsFakeFragmentWithStart("DECRYPTION");
                options.Add(decryptionPassword);
            }
            if (fragment.EncryptionPassword != null)
            {
                var encryptionPassword = fragment.EncryptionPassword.AsFakeFragmentWithStart("ENCRYPTION");
                options.Add(encryptionPassword);
            }
            if (fragment.PrivateKeyPath != null)
            {
                var privateKeyPath = fragment.PrivateKeyPath.AsFakeFragmentWithStart(TSqlTokenType.File);
                options.Add(privateKeyPath);
            }

            return options.OrderBy(x => x.StartOffset).ToList();
        }
    }
}
