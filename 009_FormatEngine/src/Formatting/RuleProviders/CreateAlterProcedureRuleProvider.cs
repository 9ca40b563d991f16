/*
 * Lays out CREATE, ALTER and CREATE OR ALTER PROCEDURE statements through one shared body
 * formatter. Parameters are first aligned as declarations, then as a parenthesised list or as a
 * plain list, depending on whether an opening parenthesis comes before them. A single clause
 * breaker then breaks before WITH options, before AS, and, depending on options, before the first
 * body token. The internal static GetAsToken also accepts an optional SELECT return type, which
 * the calls here leave null.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Linq;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterProcedureRuleProvider : IRuleProvider<CreateProcedureStatement>,
                                                      IRuleProvider<AlterProcedureStatement>, IRuleProvider<CreateOrAlterProcedureStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly VariableOrColumnDeclarationRuleProvider m_VariableOrColumnDeclarationRuleProvider;
        private readonly StatementAlignmentRuleProvider m_StatementAlignmentRuleProvider;

        public CreateAlterProcedureRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForCreateDefinitions(m_Rules, m_Options);
            // The plain list takes its first-item break type from
            // options.FirstCreateAlterDefintionBreakType.
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options, firstItemBreakType: options.FirstCreateAlterDefintionBreakType);
            m_VariableOrColumnDeclarationRuleProvider = new VariableOrColumnDeclarationRuleProvider(m_Rules, m_Options);
            m_StatementAlignmentRuleProvider = new StatementAlignmentRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateProcedureStatement fragment)
        {
            FormatProcedureStatementBody(fragment);
        }
        public void ProvideFor(AlterProcedureStatement fragment)
        {
            FormatProcedureStatementBody(fragment);
        }

        public void ProvideFor(CreateOrAlterProcedureStatement fragment)
        {
            FormatProcedureStatementBody(fragment);
        }

        private void FormatProcedureStatementBody(ProcedureStatementBody fragment)
        {
            // For CREATE OR ALTER, the first token of either type is taken. It anchors both list
            // alignments.
            var createOrAlterToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create, TSqlTokenType.Alter);
            // Declaration alignment runs even with no parameters, but the list alignment below
            // runs only when there is at least one.
            m_VariableOrColumnDeclarationRuleProvider.Align(fragment.Parameters).To(fragment);

            if (fragment.Parameters.Any())
            {
                // Example: in "CREATE PROCEDURE p (@a int)" the token before @a is "(", so the
                // parenthesised list is used. In "CREATE PROCEDURE p @a int" it is p, IfOfType
                // returns null, and the plain list is used.
                if (fragment.Parameters.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.LeftParenthesis) != null)
                    m_ParenthesisedListRuleProvider.Align(fragment.Parameters).To(createOrAlterToken, false);
                else
                    m_ListRuleProvider.Align(fragment.Parameters).To(createOrAlterToken);
            }

            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            if (fragment.Options.Any())
            {
                var options = fragment.Options.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(options);
            }

            var asToken = GetAsToken(fragment);
            clauseBreaker.BreakOn(asToken);
           
            // Without a break before BEGIN, the body's statement list also gets no statement
            // alignment rules from here.
            var firstBodyToken = fragment.GetTokensAfterToken(asToken).FirstTokenOfAnyType;
            if (!firstBodyToken.IsOfType(TSqlTokenType.Begin) || m_Options.PlaceBeginOnNewLine)
            {
                clauseBreaker.BreakOn(firstBodyToken);

                if (fragment.StatementList != null)
                    m_StatementAlignmentRuleProvider.Align(fragment.StatementList);
            }
        }

        /// <summary>
        /// For a SELECT return type, AS is the first As token found before the SELECT statement's
        /// first token. Otherwise each step in the chain gives null when the token before the
        /// method specifier or statement list is not AS, so the next step is tried. The last step
        /// scans backwards from the end for any AS.
        /// </summary>
        internal static TSqlParserToken GetAsToken(ProcedureStatementBodyBase fragment,TSqlFragment returnType = null)
        {
            if (returnType is SelectFunctionReturnType returnTypeWhenSelectClause)
            {
                var containingFragmentBeginToken = returnTypeWhenSelectClause.SelectStatement.GetTokens().FirstTokenOfAnyType;   
                var asToken = fragment.GetTokensBeforeToken(containingFragmentBeginToken, true).FirstTokenOfType(TSqlTokenType.As);
                return asToken;
            }
            
            // Get the token before the first statement in the body.
            return fragment.MethodSpecifier?.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.As)
                   ?? fragment.StatementList?.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.As)
                   ?? fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.As);
        }
    }
}
