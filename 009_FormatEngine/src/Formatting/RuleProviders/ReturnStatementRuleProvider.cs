using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider of rules for the ReturnStatement fragment.
    /// </summary>
    internal class ReturnStatementRuleProvider : IRuleProvider<ReturnStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReturnStatementRuleProvider"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="options">The options.</param>
        public ReturnStatementRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(ReturnStatement fragment)
        {
            // A bare RETURN has no expression to align, so it gets no rule.
            if (fragment.Expression == null)
                return;
            var returnToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Return);
            // The expression is left-aligned to the RETURN keyword with a zero offset.
            m_Rules.AddRuleFor(fragment.Expression).WhichAligns().To(returnToken, AlignmentType.LeftAligned)
                .With(0, true);
        }
    }
}
