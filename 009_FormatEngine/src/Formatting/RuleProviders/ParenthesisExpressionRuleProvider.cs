using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider of rules for the ParenthesisExpression fragment.
    /// </summary>
    internal class ParenthesisExpressionRuleProvider : IRuleProvider<ParenthesisExpression>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParenthesisExpressionRuleProvider"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="options">The options.</param>
        public ParenthesisExpressionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // Consecutive parentheses are contracted only from the start, so a run of opening
            // parens is treated as one unit while closing parens are each handled separately.
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, suppressOpeningParenthesisAlignment: true,
                suppressLineBreaks: false);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(ParenthesisExpression fragment)
        {
            var parentheses = fragment.ContainingParentheses();
            // The alignment range is the parentheses that contain the expression, and the contents
            // are aligned to the opening parenthesis itself.
            m_ParenthesisRuleProvider.Align(parentheses.Start, parentheses.End, fragment).To(parentheses.Start);
        }
    }
}
