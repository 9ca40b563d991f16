/*
 * Formats ALTER RESOURCE GOVERNOR only when its command sets the classifier function; every other
 * command gets no rules from here. In that case it adds an equals rule and aligns the
 * parenthesised setting to the WITH keyword.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class AlterResourceGovernorRuleProvider : IRuleProvider<AlterResourceGovernorStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

        public AlterResourceGovernorRuleProvider(
            IRuleCollector rules,
            LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(AlterResourceGovernorStatement fragment)
        {
            if (fragment.Command == AlterResourceGovernorCommandType.ClassifierFunction)
            {
                AlignWithClause(fragment);
            }
        }

        private void AlignWithClause(AlterResourceGovernorStatement fragment)
        {
            // All three searches start after WITH. So for WITH (CLASSIFIER_FUNCTION = dbo.f), they
            // find the first equals sign, the first opening parenthesis and the first closing
            // parenthesis that follow it.
            var tokenWITH = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            var tokenFUNCTIONEqualsSign =
                fragment.GetTokensAfterToken(tokenWITH).FirstTokenOfType(TSqlTokenType.EqualsSign);
            var tokenOpenParenthesis =
                fragment.GetTokensAfterToken(tokenWITH).FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            var tokenCloseParenthesis =
                fragment.GetTokensAfterToken(tokenWITH).FirstTokenOfType(TSqlTokenType.RightParenthesis);

            m_Rules.AddRuleForEquals(tokenFUNCTIONEqualsSign, m_Options);
            // The parentheses are aligned as a pair found by token search rather than taken from a
            // child fragment, and the whole statement is passed along with them.
            m_ParenthesisRuleProvider.Align(tokenOpenParenthesis, tokenCloseParenthesis, fragment).To(tokenWITH);
        }
    }
}
