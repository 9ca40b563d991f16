/*
 * Produces layout rules for BACKUP DATABASE and BACKUP LOG statements and their options, and
 * writes them into the rule collector passed to the constructor. Each statement overload registers
 * a rule for the statement, gets a clause breaker from it and passes that breaker to
 * ProviderCommonRules. ProviderCommonRules handles the TO device list, each MIRROR TO clause and
 * the WITH options. The database form also passes file-group keywords to the breaker first.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class BackupRuleProvider : 
        IRuleProvider<BackupDatabaseStatement>,
        IRuleProvider<BackupTransactionLogStatement>,
        IRuleProvider<BackupOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// Created through ForDdlStatement, as in DenyRuleProvider, whereas BulkInsertRuleProvider
        /// uses the plain constructor.
        /// </summary>
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        public BackupRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, options);
        }

        public void ProvideFor(BackupDatabaseStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            // Each file entry is searched for its own FILEGROUP or READ_WRITE_FILEGROUPS
            // identifier, so a backup naming two file groups passes two tokens to the breaker.
            foreach (var file in fragment.Files)
                clauseBreaker.BreakOn(file.GetTokens().FirstIdentifierToken("FILEGROUP", "READ_WRITE_FILEGROUPS"));

            ProviderCommonRules(fragment, clauseBreaker);
        }

        public void ProvideFor(BackupTransactionLogStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            ProviderCommonRules(fragment, clauseBreaker);
        }

        /// <summary>
        /// Shared by both statement kinds, since both are handled here as BackupStatement; the
        /// steps follow statement order: alignment, the TO device list, each MIRROR TO clause, then
        /// WITH.
        /// </summary>
        private void ProviderCommonRules(BackupStatement fragment, IFluentBreaker clauseBreaker)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // The first TO in the statement belongs to the main device list, because any MIRROR TO
            // clauses come after it.
            var startOfDevicesToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.To);

            clauseBreaker.BreakOn(startOfDevicesToken);

            if (fragment.Devices.Any())
                m_ListRuleProvider.Align(fragment.Devices)
                    .To(startOfDevicesToken);

            if (fragment.MirrorToClauses.Any())
            {
                foreach (var mirrorToClause in fragment.MirrorToClauses)
                {
                    var mirrorKeyword = mirrorToClause.GetTokensBeforeFragment()
                        .FirstIdentifierToken("MIRROR");

                    clauseBreaker.BreakOn(mirrorKeyword);

                    // The TO used here is the first one after this clause's MIRROR keyword, so
                    // each mirror's device list aligns to its own TO and not to the main one.
                    m_ListRuleProvider.Align(mirrorToClause.Devices)
                        .To(fragment.GetTokensAfterToken(mirrorKeyword).FirstTokenOfType(TSqlTokenType.To));
                }
            }

            if (fragment.Options.Any())
            {
                // Looked up only when options exist, because a statement without options has no
                // WITH token to find.
                var startOfOptionsToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

                clauseBreaker.BreakOn(startOfOptionsToken);

                m_ListRuleProvider.Align(fragment.Options).To(startOfOptionsToken);
            }
        }

        public void ProvideFor(BackupOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}
