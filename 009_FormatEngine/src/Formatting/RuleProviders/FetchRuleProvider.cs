/*
 * Adds clause-break and alignment rules for FETCH cursor statements. One clause breaker registered
 * on the statement receives the break points: the FROM after an ABSOLUTE or RELATIVE offset, and
 * the INTO before the target variables. Those variables are then aligned as a list after INTO.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using System.Linq;

    using Microsoft.SqlServer.TransactSql.ScriptDom;

    using Format.Engine.Formatting.Options;
    using Format.Engine.Formatting.RuleCollection;
    using Format.Engine.Formatting.RuleProviders.Common;
    using Format.Engine.Formatting.Helpers;

    internal class FetchRuleProvider : IRuleProvider<FetchCursorStatement>
    {
        public FetchRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(FetchCursorStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            if (fragment.FetchType != null)
            {
                var fetchOrientation = fragment.FetchType.Orientation;
                // Only ABSOLUTE and RELATIVE take an offset, so only then is FROM looked up after
                // the fetch type. For example, FETCH ABSOLUTE 5 FROM c breaks before FROM, while
                // FETCH NEXT FROM c gets no break there.
                if ((fetchOrientation == FetchOrientation.Absolute) || (fetchOrientation == FetchOrientation.Relative))
                {
                    var offsetToken = fragment.FetchType.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.From);
                    clauseBreaker.BreakOn(offsetToken);
                }
            }

            if (fragment.IntoVariables.Any())
            {
                // The INTO found before the first variable serves both as the break point and as
                // the anchor of the variable list.
                var intoToken = fragment.IntoVariables.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Into);
                clauseBreaker.BreakOn(intoToken);

                m_ListRuleProvider.Align(fragment.IntoVariables).To(intoToken, true);
            }
        }

        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
    }
}
