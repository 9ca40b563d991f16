/*
 * Builds layout rules for BACKUP CERTIFICATE statements. It adds clause alignment after the first
 * token, short-DDL collapse and an equals rule for the file target. The password and private key
 * options of the WITH clause are gathered into one parenthesised list aligned to WITH.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class BackupCertificateRuleProvider : IRuleProvider<BackupCertificateStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public BackupCertificateRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(BackupCertificateStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();
            // Keeps the token directly before the file value when it is an equals sign, as in FILE
            // = 'path', so that the equals rule applies to it.
            var file = fragment.File
                .GetTokensBeforeFragment()
                .FirstTokenOfAnyType
                .IfOfType(TSqlTokenType.EqualsSign);
            m_Rules.AddRuleForEquals(file, m_Options);
            var sortedChildren = FixupOptions(fragment);
            // No WITH break or list alignment is added when the statement has none of the three
            // options.
            if (sortedChildren.Any())
            {
                var withWord = fragment
                    .GetTokens()
                    .FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(withWord);
                m_ParenthesisedListRuleProvider.Align(sortedChildren).To(withWord);
            }
        }

        /// <summary>
        /// Wraps each present option value in a fake fragment that starts at its keyword, so the
        /// keyword and value form one list item; absent options are dropped. Sorting by
        /// FirstTokenIndex keeps source order: if DECRYPTION appears before FILE in the script, the
        /// list is DECRYPTION then FILE, whatever order the array names them in. Each wrapped
        /// option gets its own equals rule.
        /// </summary>
        private System.Collections.Generic.List<TSqlFragment> FixupOptions(BackupCertificateStatement fragment)
        {
            var encryptionOption = fragment.EncryptionPassword?.AsFakeFragmentWithStart("ENCRYPTION");
            var decryptionOption = fragment.DecryptionPassword?.AsFakeFragmentWithStart("DECRYPTION");
            var privateKeyOption = fragment.PrivateKeyPath?.AsFakeFragmentWithStart(TSqlTokenType.File);

            var pairs = new[] {encryptionOption, decryptionOption, privateKeyOption}
                .Where(x => x != null)
                .OrderBy(x => x.FirstTokenIndex)
                .ToList();
            foreach (var option in pairs)
            {
                m_Rules.AddRuleForEquals(option, m_Options);
            }
            return pairs;
        }
    }
}
