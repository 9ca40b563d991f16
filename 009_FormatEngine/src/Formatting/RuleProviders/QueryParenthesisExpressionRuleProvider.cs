using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider of rules for the QueryParenthesisExpression fragment.
    /// </summary>
    internal class QueryParenthesisExpressionRuleProvider : IRuleProvider<QueryParenthesisExpression>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParenthesisExpressionRuleProvider"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="options">The options.</param>
        public QueryParenthesisExpressionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(QueryParenthesisExpression fragment)
        {
            // A parenthesised query gets its own clause breaker, so the clauses inside the
            // parentheses break independently of the outer query.
            m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            // The Items break uses the same first list item break type as other lists, which keeps
            // a bracketed query consistent with them.
            m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType).Named(RuleCollection.RuleNames.Items);
            // The Items alignment is a tab stop, so later items line up vertically with the first
            // one.
            m_Rules.AddRuleFor(fragment).WhichVerticallyAligns().Named(RuleCollection.RuleNames.Items).AsTabStop();
        }
    }
}
