/*
 * Lays out the parenthesised value of a FOR XML option, as in FOR XML PATH('row'). The value is
 * aligned to the FOR token that comes before the option. An option written without a value gets no
 * rules at all. The constructor builds one parenthesised list provider. Its parentheses use the
 * function call spacing options, never break at the opening parenthesis, suppress line breaks and
 * place the closing parenthesis on a new line. Its list items use a list provider that does not
 * break.
 */
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class XmlForClauseOptionRuleProvider : IRuleProvider<XmlForClauseOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public XmlForClauseOptionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // The spacing reuses the function call options, so an option value is spaced like a
            // function call argument.
            var parenthesisedValueRuleProvider = new ParenthesisRuleProvider(rules, options,
                                                                             spacesAroundOption: options.SpacesAroundFunctionCalls,
                                                                             spacesWithinOption: options.SpacesAroundFunctionCallArguments,
                                                                             openingParenthesisBreakType: BreakType.Never,
                                                                             suppressLineBreaks: true,
                                                                             placeClosingParenthesisOnNewLine: true);
            // NoBreaking supplies the list provider, so list items get no break rules of their
            // own.
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options,
                                                                                ListRuleProvider.NoBreaking(m_Rules, m_Options),
                                                                                parenthesisedValueRuleProvider);
        }

        public void ProvideFor(XmlForClauseOption fragment)
        {
            // An option such as ELEMENTS has no parenthesised value, so there is nothing to align.
            if (fragment.Value == null)
            {
                return;
            }

            // FOR is searched for among the tokens before the option, because it belongs to the
            // enclosing clause rather than to the option itself.
            var startToken = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.For);
            // The single value is converted to a list so the list provider can align it.
            m_ParenthesisedListRuleProvider.Align(fragment.Value.ToList()).To(startToken);
        }
    }
}
