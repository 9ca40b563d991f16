/*
 * Sets layout rules for DECLARE statements and for each declared variable. The statement handler
 * combines three helper providers built on the same rule collector and options: list alignment of
 * the declarations against the DECLARE keyword, alignment of the declarations as variable or
 * column declarations, and assignment alignment relative to DECLARE. The element handler adds
 * equals-sign spacing for a variable's initial value.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class DeclareRuleProvider : IRuleProvider<DeclareVariableStatement>, IRuleProvider<DeclareVariableElement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly VariableOrColumnDeclarationRuleProvider m_VariableOrColumnDeclarationRuleProvider;
        private readonly VariableAssignmentRuleProvider m_VariableAssignmentRuleProvider;

        public DeclareRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_VariableOrColumnDeclarationRuleProvider = new VariableOrColumnDeclarationRuleProvider(m_Rules, m_Options);
            m_VariableAssignmentRuleProvider = new VariableAssignmentRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(DeclareVariableStatement fragment)
        {
            var declareToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Declare);
            // A single declaration, as in DECLARE @a int, is not treated as a list, so list
            // alignment starts at two declarations.
            if (fragment.Declarations.Count > 1)
            {
                m_ListRuleProvider.Align(fragment.Declarations)
                                  .To(declareToken, true);
            }

            // Runs for every declaration count, including a single one.
            m_VariableOrColumnDeclarationRuleProvider.Align(fragment.Declarations)
                                                     .To(fragment);

            m_VariableAssignmentRuleProvider.Align(fragment, declareToken);
        }

        public void ProvideFor(DeclareVariableElement fragment)
        {
            // A declaration without an initial value has no equals sign to space.
            if (fragment.Value != null)
            {
                // Takes the token immediately before the value and filters it by EqualsSign, so
                // DECLARE @a int = 1 hands the = token to the equals rule.
                var equalTokenSequence = fragment.Value.GetTokensBeforeFragment()
                                                 .FirstTokenOfAnyType
                                                 .IfOfType(TSqlTokenType.EqualsSign);

                m_Rules.AddRuleForEquals(equalTokenSequence, m_Options);
            }
        }
    }
}
