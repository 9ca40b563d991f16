/*
 * Turns the parse trees of T-SQL CREATE, ALTER and CREATE OR ALTER FUNCTION statements and CREATE
 * AGGREGATE statements into layout rules kept in a shared rule collector. Each statement entry
 * point finds its leading keyword and its AS (or EXTERNAL) token, then calls
 * ProvideForCommonFunction. That method starts a clause breaker for the statement and aligns the
 * parameters, RETURNS and AS under the leading keyword. The breaker it returns is then extended
 * with a break before WITH and one at the start of the body, and the body is aligned last. An
 * inline return whose select is in parentheses is handled separately, through a breaker named
 * "Clause" looked up on the enclosing statement.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using System.Collections.Generic;
    using System.Linq;
    using RuleCollection;
    using RuleCollection.Fluent;
    using RuleProviders.Common;
    using RuleProviders.Common.AlignmentOption;
    using Microsoft.SqlServer.TransactSql.ScriptDom;
    using Helpers;
    using Options;

    internal class CreateAlterFunctionRuleProvider : IRuleProvider<CreateFunctionStatement>,
                                                     IRuleProvider<CreateOrAlterFunctionStatement>,
                                                     IRuleProvider<AlterFunctionStatement>,
                                                     IRuleProvider<CreateAggregateStatement>,
                                                     IRuleProvider<SelectFunctionReturnType>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// All helper providers write into the same collector and options passed to the
        /// constructor, so their rules combine with the ones this class adds directly.
        /// </summary>
        private readonly StatementAlignmentRuleProvider m_StatementAlignmentRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly VariableOrColumnDeclarationRuleProvider m_VariableOrColumnDeclarationRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        private readonly ParenthesisedExpressionRuleProvider m_ParenthesisedExpressionRuleProvider;

        public CreateAlterFunctionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_StatementAlignmentRuleProvider = new StatementAlignmentRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForFunctionProcedureStatement(m_Rules, m_Options);
            m_VariableOrColumnDeclarationRuleProvider = new VariableOrColumnDeclarationRuleProvider(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForCreateDefinitions(m_Rules, m_Options);
            // Built with both trailing arguments null; it is used only for the parenthesised
            // select of an inline return.
            m_ParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules, m_Options, null, null);
        }

        public void ProvideFor(CreateFunctionStatement fragment)
        {
            FormatFunctionStatementBody(fragment);
        }

        public void ProvideFor(CreateOrAlterFunctionStatement fragment)
        {
            FormatFunctionStatementBody(fragment);
        }

        public void ProvideFor(AlterFunctionStatement fragment)
        {
            TSqlParserToken functionKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Alter);
            // The body is either the statement list or, for a CLR function, the method specifier
            // wrapped as a fragment starting at EXTERNAL, so the break lands before EXTERNAL NAME.
            TSqlFragment statementList = fragment.StatementList ?? fragment.MethodSpecifier?.AsFakeFragmentWithStart(TSqlTokenType.External);
            TSqlFragment returnType = statementList;
            // For an inline table-valued function, the whole return type, RETURN included, becomes
            // the fragment to break before and align, in place of the body.
            SelectFunctionReturnType selectReturnType = fragment.ReturnType as SelectFunctionReturnType;
            if (selectReturnType != null)
            {
                returnType = selectReturnType;
            }
            var asToken = CreateAlterProcedureRuleProvider.GetAsToken(fragment, fragment.ReturnType);
            var clauseBreaker = ProvideForCommonFunction(fragment, functionKeyword, asToken, fragment.ReturnType, fragment.Parameters);

            FormatOptions(fragment.Options, clauseBreaker);

            // Unlike the create path, this break is added even when the body is a non-empty
            // statement list.
            clauseBreaker.BreakOn(returnType.GetTokens().FirstTokenOfAnyType);
            m_StatementAlignmentRuleProvider.Align(returnType);
        }

        private void FormatFunctionStatementBody(FunctionStatementBody fragment)
        {
            TSqlParserToken functionKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
            TSqlFragment statementList = fragment.StatementList ?? fragment.MethodSpecifier?.AsFakeFragmentWithStart(TSqlTokenType.External);
            TSqlFragment returnType = statementList;
            SelectFunctionReturnType selectReturnType = fragment.ReturnType as SelectFunctionReturnType;
            if (selectReturnType != null)
            {
                // Only the inner SELECT is taken here, so any break falls after RETURN rather than
                // before it.
                returnType = selectReturnType.SelectStatement;
            }
            var asToken = CreateAlterProcedureRuleProvider.GetAsToken(fragment, fragment.ReturnType);
            var clauseBreaker = ProvideForCommonFunction(fragment, functionKeyword, asToken, fragment.ReturnType, fragment.Parameters);

            FormatOptions(fragment.Options, clauseBreaker);

            StatementList l = returnType as StatementList;
            // A body that has statements gets no break here; only a select, an EXTERNAL specifier
            // or an empty statement list is moved onto its own line.
            if (l == null || !l.Statements.Any())
            {
                // create the break so that it doesn't align (we don't want "As SELECT" or "As   DECLARE @...")

                // find the start of the select statement
                var clauseBreakerToken = returnType.GetTokens().FirstTokenOfAnyType;
                clauseBreaker.BreakOn(clauseBreakerToken);
            }

            m_StatementAlignmentRuleProvider.Align(returnType);
        }

        private static void FormatOptions(IList<FunctionOption> options, IFluentBreaker clauseBreaker)
        {
            // With no options there is no WITH keyword, so no break is added.
            if (options.Any())
            {
                // WITH is looked for among the tokens before the options, since it sits in front
                // of the first option.
                var token =
                    options.GetTokensBeforeFragment()
                        .FirstTokenOfType(TSqlTokenType.With);

                clauseBreaker.BreakOn(token);
            }
        }

        public void ProvideFor(CreateAggregateStatement fragment)
        {
            TSqlParserToken functionKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);

            // An aggregate has no AS; the EXTERNAL keyword before the assembly name takes its
            // place and is broken and aligned the same way.
            var asToken = fragment.AssemblyName.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.External);
            ProvideForCommonFunction(fragment, functionKeyword, asToken, fragment.ReturnType, fragment.Parameters);
        }

        /// <summary>
        /// Shared by every statement kind. It returns the clause breaker so that callers can add
        /// more breaks, such as WITH and the body start, to the same rule.
        /// </summary>
        private IFluentBreaker ProvideForCommonFunction(TSqlFragment fragment, TSqlParserToken firstToken, TSqlParserToken asToken, TSqlFragment returnFragment, IList<ProcedureParameter> parameters)
        {
            // Find the start of the returns keyword
            var returnToken = returnFragment.GetTokensBeforeFragment().FirstIdentifierToken("RETURNS");

            // Clauses, each on a new line
            IFluentBreaker clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            // Breaking before RETURNS and AS makes each of those clauses start its own line, below
            // the CREATE or ALTER line.
            clauseBreaker.BreakOn(returnToken).BreakOn(asToken);

            // Params
            if (parameters.Any())
            {
                // Parameters are aligned to the leading keyword. With none, AlignEmpty takes the
                // whole fragment, because there is no list to pass for the empty "()".
                m_ParenthesisedListRuleProvider.Align(parameters).To(firstToken);
            }
            else
            {
                m_ParenthesisedListRuleProvider.AlignEmpty(fragment).To(firstToken);
            }
            m_VariableOrColumnDeclarationRuleProvider.Align(parameters).To(fragment);

            // Returns
            m_ClauseAlignmentRuleProvider.Align(returnToken).To(firstToken);

            // As
            if (asToken != null)
            {
                // When no AS token was found, this step is skipped and only RETURNS is aligned to
                // the keyword.
                m_Rules.AddRuleFor(asToken).WhichAligns().With();

                // Align the As with the Function clauses
                m_ClauseAlignmentRuleProvider.Align(asToken).To(firstToken);
            }

            return clauseBreaker;
        }

        public void ProvideFor(SelectFunctionReturnType fragment)
        {
            TSqlParserToken returnsToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Return);
            
            // Checks whether the second token of the return type is an opening parenthesis, as in
            // RETURN (SELECT ...); otherwise nothing is added here.
            if (fragment.GetTokens().GetTokenAtIndex(1).IsOfType(TSqlTokenType.LeftParenthesis))
            {
                // The breaker is found by name among the rules of the enclosing statement, so this
                // relies on a breaker called "Clause" existing there.
                var clauseBreaker = m_Rules.GetRulesForParent<TSqlStatement>().GetBreakerWithName("Clause");
                clauseBreaker.BreakOn(returnsToken);

                // The parenthesised select is aligned against RETURN, then the select itself gets
                // the usual statement alignment.
                m_ParenthesisedExpressionRuleProvider.Align(fragment.SelectStatement).To(returnsToken);
                m_StatementAlignmentRuleProvider.Align(fragment.SelectStatement);
            }
        }
    }
}
