using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Linq;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider of rules for the RestoreStatement fragment.
    /// </summary>
    internal class RestoreRuleProvider : IRuleProvider<RestoreStatement>, IRuleProvider<BackupRestoreFileInfo>, IRuleProvider<DeviceInfo>, IRuleProvider<RestoreOption>, IRuleProvider<MoveRestoreOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreRuleProvider"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="options">The options.</param>
        public RestoreRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(RestoreStatement fragment)
        {
            // The RESTORE keyword is the anchor for the FILE list and the WITH option list.
            var restoreToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Restore);
            var lClauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            // Each optional part breaks only when it is present, so RESTORE with no FILE, FROM or
            // WITH gets no empty clause breaks.
            if (fragment.Files.Any())
            {
                // The FILE break is searched within the file list's own tokens, not in the tokens
                // before it.
                var fileBreak = fragment.Files.GetTokens().FirstTokenOfType(TSqlTokenType.File);
                lClauseBreaker.BreakOn(fileBreak);
                m_ListRuleProvider.Align(fragment.Files).To(restoreToken);
            }
            if (fragment.Devices.Any())
            {
                var devicesBreak = fragment.Devices.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.From);
                lClauseBreaker.BreakOn(devicesBreak);
            }
            if (fragment.Options.Any())
            {
                var withBreak = fragment.Options.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                lClauseBreaker.BreakOn(withBreak);
                m_ListRuleProvider.Align(fragment.Options).To(restoreToken);
            }
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(BackupRestoreFileInfo fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(DeviceInfo fragment)
        {
            // A device with type None gets no equals rule and returns before AddRuleForEquals.
            if (fragment.DeviceType == DeviceType.None)
            {
                return;
            }
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(RestoreOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(MoveRestoreOption fragment)
        {
            // MOVE ... TO breaks on the clause breaker of the parent RESTORE statement, so the
            // RESTORE rules must already be in place when this runs.
            var lClauseBreaker = m_Rules.GetRulesForParent<RestoreStatement>().GetBreakerWithName(RuleCollection.RuleNames.Clause);
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, true);
            var toBreak = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.To);
            lClauseBreaker.BreakOn(toBreak);
        }
    }
}
