using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider of rules for the RevertStatement fragment.
    /// </summary>
    internal class RevertRuleProvider : IRuleProvider<RevertStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="RevertRuleProvider"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="options">The options.</param>
        public RevertRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(RevertStatement fragment)
        {
            // REVERT uses the DDL clause alignment, and a short statement may collapse onto one
            // line.
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            if (fragment.Cookie != null)
            {
                // The cookie expression is wrapped as a fake fragment that starts at the COOKIE
                // keyword, so the equals rule covers COOKIE = value.
                var cookie = fragment.Cookie.AsFakeFragmentWithStart("COOKIE");
                m_Rules.AddRuleForEquals(cookie, m_Options);
                
                // The WITH before COOKIE breaks only if it is directly before the wrapped
                // fragment, and only when a cookie is present.
                var withStart = cookie.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(withStart);
            }
        }
    }
}
