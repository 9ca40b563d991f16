/*
 * Adds spacing rules to the parentheses of SQL and xml data type references. Whether the left
 * parenthesis is spaced from the type name is taken from the SpaceBetweenDataTypeAndParameters
 * layout option.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Linq;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class DataTypeRuleProvider : IRuleProvider<SqlDataTypeReference>, IRuleProvider<XmlDataTypeReference>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public DataTypeRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(SqlDataTypeReference fragment)
        {
            // Types without parameters, such as int, have no parentheses and get no rules. For
            // varchar(50) the first left and the first right parenthesis of the reference are
            // used.
            if (fragment.Parameters.Any())
            {
                var parenthesis = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
                m_Rules.AddRuleFor(parenthesis)
                       .WhichAligns()
                       .With(0, m_Options.SpaceBetweenDataTypeAndParameters, false, false);

                var closeingParenth = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.RightParenthesis);
                // Selects the tokens after the right parenthesis, so the check below can look at
                // the one that follows it.
                var closingParentSelector = fragment.GetTokensAfterToken(closeingParenth, false);

                // The right parenthesis gets its own rule only when the token following it is not
                // a closing token, as judged by IsClosingToken.
                if (!closingParentSelector.FirstTokenOfAnyType.IsClosingToken())
                {
                    m_Rules.AddRuleFor(closeingParenth)
                           .WhichAligns()
                           .With(0, false, true, false);
                }
            }
        }

        public void ProvideFor(XmlDataTypeReference fragment)
        {
            // Only xml types naming a schema collection carry parentheses to space.
            if (fragment.XmlDataTypeOption != XmlDataTypeOption.None || fragment.XmlSchemaCollection != null)
            {
                // The first left parenthesis in the reference is the one directly after the xml
                // keyword.
                var lParent = fragment.GetTokens()
                                      .FirstTokenOfType(TSqlTokenType.LeftParenthesis);

                m_Rules.AddRuleFor(lParent)
                       .WhichAligns()
                       .With(0, m_Options.SpaceBetweenDataTypeAndParameters, false, false);
            }
        }
    }
}
