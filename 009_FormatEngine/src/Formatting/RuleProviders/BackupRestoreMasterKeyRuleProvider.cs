/*
 * Builds layout rules for backing up and restoring master keys and service master keys. The
 * base-type handler adds clause alignment after the first token and equals rules for the file and
 * password values. The per-type handlers each create a clause breaker for the keywords that
 * introduce the file and the password. Backups break before TO and ENCRYPTION, and restores before
 * FROM and DECRYPTION. RESTORE MASTER KEY also breaks before its ENCRYPTION password and adds an
 * equals rule for it.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class BackupRestoreMasterKeyRuleProvider : IRuleProvider<BackupRestoreMasterKeyStatementBase>,
        IRuleProvider<RestoreMasterKeyStatement>,
        IRuleProvider<BackupMasterKeyStatement>,
        IRuleProvider<BackupServiceMasterKeyStatement>,
        IRuleProvider<RestoreServiceMasterKeyStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public BackupRestoreMasterKeyRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(BackupRestoreMasterKeyStatementBase fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
            // An equals rule is added for the token right before the value when it is an equals
            // sign, for example the = in FILE = 'path'.
            var file = fragment.File
                .GetTokensBeforeFragment()
                .FirstTokenOfAnyType
                .IfOfType(TSqlTokenType.EqualsSign);
            m_Rules.AddRuleForEquals(file, m_Options);

            var masterKeyPassword = fragment.Password.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign);
            m_Rules.AddRuleForEquals(masterKeyPassword, m_Options);
        }

        public void ProvideFor(RestoreMasterKeyStatement fragment)
        {
            ProvideForCommonRestore(fragment);

            // This rule adds short-DDL collapse, and its breaker handles only the ENCRYPTION
            // keyword before EncryptionPassword.
            var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            var encryptionPassword = fragment
                .EncryptionPassword
                .GetTokensBeforeFragment()
                .FirstTokenOfAnyType
                .IfOfType(TSqlTokenType.EqualsSign);
            m_Rules.AddRuleForEquals(encryptionPassword, m_Options);
            // ENCRYPTION is matched as an identifier among the tokens before the encryption
            // password, marking where that clause starts.
            var encryptionWord = fragment
                .EncryptionPassword
                .GetTokensBeforeFragment()
                .FirstIdentifierToken("ENCRYPTION");
            clauseBreaker.BreakOn(encryptionWord);
        }

        public void ProvideFor(BackupMasterKeyStatement fragment)
        {
            ProvideForCommonBackup(fragment);
        }

        public void ProvideFor(BackupServiceMasterKeyStatement fragment)
        {
            ProvideForCommonBackup(fragment);
        }

        public void ProvideFor(RestoreServiceMasterKeyStatement fragment)
        {
            ProvideForCommonRestore(fragment);
        }

        /// <summary>
        /// Backup statements get no short-DDL collapse. TO is searched for before the file value
        /// and ENCRYPTION before the password, so BACKUP MASTER KEY TO FILE = 'f' ENCRYPTION BY
        /// PASSWORD = 'p' gets breaks before TO and before ENCRYPTION.
        /// </summary>
        private void ProvideForCommonBackup(BackupRestoreMasterKeyStatementBase fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var toWord = fragment
                .File
                .GetTokensBeforeFragment()
                .FirstTokenOfType(TSqlTokenType.To);
            clauseBreaker.BreakOn(toWord);
            var encryptionPassword = fragment
                .Password
                .GetTokensBeforeFragment()
                .FirstIdentifierToken("ENCRYPTION");
            clauseBreaker.BreakOn(encryptionPassword);
        }

        /// <summary>
        /// Mirrors the backup case, using FROM before the file value and DECRYPTION before the
        /// password; the variable named decryptWord holds the FROM token.
        /// </summary>
        private void ProvideForCommonRestore(BackupRestoreMasterKeyStatementBase fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var decryptWord = fragment
                .File
                .GetTokensBeforeFragment()
                .FirstTokenOfType(TSqlTokenType.From);
            clauseBreaker.BreakOn(decryptWord);
            var decryptionPassword = fragment
                .Password
                .GetTokensBeforeFragment()
                .FirstIdentifierToken("DECRYPTION");
            clauseBreaker.BreakOn(decryptionPassword);
        }
    }
}
