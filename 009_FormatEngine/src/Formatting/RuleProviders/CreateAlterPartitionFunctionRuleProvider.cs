/*
 * Adds layout rules for CREATE and ALTER PARTITION FUNCTION. Each handler adds a statement rule
 * that may collapse short DDL and holds a clause breaker, and aligns clauses after the first
 * token. For CREATE, the parameter type's parentheses follow the function name, the boundary
 * values align to CREATE, and a break goes before AS. For ALTER, the empty bracket pair follows
 * the name, the boundary value aligns to RANGE, and a break goes before SPLIT or MERGE.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterPartitionFunctionRuleProvider : IRuleProvider<CreatePartitionFunctionStatement>,
                                                              IRuleProvider<AlterPartitionFunctionStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        
        public CreateAlterPartitionFunctionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider =
                ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);                
        }

        public void ProvideFor(CreatePartitionFunctionStatement fragment)
        {
            var rules = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            var alignTo = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
            
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            // Anchoring on the first token of the name keeps the parameter type's parentheses
            // right after the function name.
            m_ParenthesisRuleProvider.Align(fragment.ParameterType).With(true).To(fragment.Name.GetTokens().FirstTokenOfAnyType);

            var boundryValues = fragment.BoundaryValues;
            // The boundary values get two rules against the same CREATE anchor: one for their
            // enclosing parentheses and one for the items of the list.
            m_ParenthesisRuleProvider.Align(boundryValues).To(alignTo);
            m_ListRuleProvider.Align(boundryValues).To(alignTo);

            // AS begins the RANGE ... FOR VALUES part, so it is the one clause this statement
            // breaks on.
            var as_clause = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As);
            rules.BreakOn(as_clause);
        }

        public void ProvideFor(AlterPartitionFunctionStatement fragment)
        {
            var rules = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            // In ALTER PARTITION FUNCTION name() SPLIT RANGE (value), the first bracket pair is
            // the empty one after the name. These two tokens are that pair, aligned to the name
            // like the parameter type in CREATE.
            var openBracketToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            var closeBracketToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.RightParenthesis);

            m_ParenthesisRuleProvider.Align(openBracketToken, closeBracketToken, fragment).With(true).To(fragment.Name.GetTokens().FirstTokenOfAnyType);
            m_ParenthesisRuleProvider.Align(fragment.Boundary).To(fragment.GetTokens().FirstIdentifierToken("RANGE"));

            // SPLIT is found as an identifier by its text, while MERGE has its own token type. The
            // chosen keyword gets the clause break.
            var splitOrMergeToken = fragment.IsSplit
                                        ? fragment.GetTokens().FirstIdentifierToken("SPLIT")
                                        : fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Merge);

            rules.BreakOn(splitOrMergeToken);
        }
    }
}
