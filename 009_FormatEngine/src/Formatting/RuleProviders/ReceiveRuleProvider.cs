/*
 * Registers layout rules for a RECEIVE statement. It creates its own clause breaker, with the
 * short-DDL collapse behaviour, and breaks it before FROM, INTO and WHERE. The TOP parentheses and
 * the select list are aligned to the RECEIVE token. When a WHERE is present, an equals-sign rule
 * is added for the token just before it. INTO, TOP and WHERE are optional and are guarded by null
 * checks, while Queue is read without a check.
 */
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider of rules for the ReceiveStatement fragment.
    /// </summary>
    internal class ReceiveRuleProvider : IRuleProvider<ReceiveStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiveRuleProvider"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="options">The options.</param>
        public ReceiveRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // Parenthesis alignment is not suppressed, so the TOP parentheses can align to
            // RECEIVE.
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, 
                suppressOpeningParenthesisAlignment: false, 
                suppressLineBreaks: false);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(ReceiveStatement fragment)
        {
            var lClauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            // RECEIVE is found as an identifier token matched by its text, not by a keyword token
            // type.
            var receiveToken = fragment.GetTokens().FirstIdentifierToken("RECEIVE");

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, true);
            if (fragment.Top != null)
            {
                // TOP is optional, so this alignment is added only when it is present.
                m_ParenthesisRuleProvider.Align(fragment.Top).With(true, null).To(receiveToken);
            }
            m_ListRuleProvider.Align(fragment.SelectElements).To(receiveToken);
            // The FROM break applies only if FROM is the token directly before the queue.
            var queueBreak = fragment.Queue.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.From);
            lClauseBreaker.BreakOn(queueBreak);
            if (fragment.Into != null)
            {
                // INTO is taken only if it is the token directly before the Into fragment.
                var intoBreak = fragment.Into.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Into);
                lClauseBreaker.BreakOn(intoBreak);
            }
            if (fragment.Where != null)
            {
                // FirstTokenOfType scans for WHERE among the preceding tokens, rather than testing
                // only the nearest token.
                var whereBreak = fragment.Where.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Where);
                lClauseBreaker.BreakOn(whereBreak);
                // The equals rule targets the token directly before the Where fragment, and only
                // when that token is an equals sign.
                var equalsSign = fragment.Where.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign);
                m_Rules.AddRuleForEquals(equalsSign, m_Options);
            }
        }
    }
}
