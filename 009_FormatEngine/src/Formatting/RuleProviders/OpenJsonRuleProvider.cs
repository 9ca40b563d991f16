/*
 * Lays out OPENJSON table references and each column declared in their WITH schema. For the table
 * reference, it applies DDL-style clause alignment after the first token and formats the JSON
 * expression and optional path as function arguments of OPENJSON. Only when a WITH schema exists
 * does it break before OPENJSON and WITH and align the column declarations to WITH as a
 * parenthesised list. Each schema item gets its own call, which formats any data type parameters
 * as function arguments.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class OpenJsonRuleProvider : IRuleProvider<OpenJsonTableReference>, IRuleProvider<SchemaDeclarationItem>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// Two parenthesised-list providers are kept: the function-call form for OPENJSON arguments
        /// and data type parameters, and the default form for the WITH column list.
        /// </summary>
        private readonly ParenthesisedListRuleProvider m_FunctionParenthesisedListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public OpenJsonRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            var functionParenthesisRuleProvider = ParenthesisRuleProvider.FunctionCall(m_Rules, m_Options);
            var functionListRuleProvider = ListRuleProvider.FunctionCall(m_Rules, m_Options);
            m_FunctionParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, functionListRuleProvider, functionParenthesisRuleProvider);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        /// <summary>
        /// Provides formatting rules for a <see cref="OpenJsonTableReference" />.
        /// </summary>
        /// <remarks>
        /// It is a function that returns a tabular dataset from a json string.
        /// See https://docs.microsoft.com/en-us/sql/t-sql/functions/openjson-transact-sql
        ///
        /// Syntax: OPENJSON ( jsonExpression [ , path ] )
        /// [ WITH ( colName type [ column_path ] [ AS JSON ] [ , colName type [ column_path ] [ AS JSON ] ]  ) ]
        ///
        /// OPENJSON uses the schema default, dbo.
        /// </remarks>
        public void ProvideFor(OpenJsonTableReference fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            // 'OPENJSON' starts on a new line when there is a 'WITH' clause
            var openJsonToken = fragment.GetTokens().FirstIdentifierToken("OPENJSON");
            // Both WITH-dependent steps test the same condition, so without a schema the clause
            // breaker receives no break points at all.
            if (fragment.SchemaDeclarationItems.Any())
            {
                clauseBreaker.BreakOn(openJsonToken);
            }
            // The variable is always the first item and the path is appended only when present, so
            // the list has one item for OPENJSON(@j) and two for OPENJSON(@j, path).
            var functionTokensToFormat = new List<TSqlFragment> { fragment.Variable };
            if (fragment.RowPattern != null)
            {
                functionTokensToFormat.Add(fragment.RowPattern);
            }
            m_FunctionParenthesisedListRuleProvider.Align(functionTokensToFormat).To(openJsonToken);

            if (fragment.SchemaDeclarationItems.Any())
            {
                // The WITH token is the first With-typed token of the whole fragment and serves as
                // both the break point and the anchor of the column list.
                var schemaDeclarationItemToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(schemaDeclarationItemToken);
                m_ParenthesisedListRuleProvider.Align(fragment.SchemaDeclarationItems).To(schemaDeclarationItemToken);
            }
        }

        public void ProvideFor(SchemaDeclarationItem fragment)
        {
            // Only SqlDataTypeReference types are handled, and any other kind of data type makes
            // the cast give null and is skipped.
            var dataType = fragment.ColumnDefinition.DataType as SqlDataTypeReference;
            if (dataType != null)
            {
                // A type without parameters such as int adds no rule, while nvarchar(50) has its
                // parameter aligned to the type's first token.
                if (dataType.Parameters.Any())
                {
                    m_FunctionParenthesisedListRuleProvider.Align(dataType.Parameters).To(dataType.GetTokens().FirstTokenOfAnyType);
                }
            }
        }
    }
}
