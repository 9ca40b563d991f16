/*
 * Registers layout rules for the table bodies of CREATE TABLE, CREATE TYPE AS TABLE and
 * table-valued function RETURNS clauses, and for SYSTEM_VERSIONING options. The three table forms
 * all go through ProvideForCommonCreateTable. It aligns the parenthesised list of columns,
 * constraints, indexes and period to an anchor token, aligns the column declarations, and lays out
 * the WITH options clause. The nested providers are built once in the constructor around the same
 * collector and options, so their rules land in the same collection as the rules added here.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateTableRuleProvider :
        IRuleProvider<CreateTableStatement>,
        IRuleProvider<CreateTypeTableStatement>,
        IRuleProvider<TableValuedFunctionReturnType>,
        IRuleProvider<SystemVersioningTableOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        private readonly VariableOrColumnDeclarationRuleProvider m_VariableOrColumnDeclarationRuleProvider;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

        public CreateTableRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            // The list provider is configured for create definitions, and the parenthesis provider
            // does no breaking; it is used for the WITH options and the SYSTEM_VERSIONING
            // sub-options.
            m_ParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForCreateDefinitions(m_Rules, m_Options);
            m_VariableOrColumnDeclarationRuleProvider = new VariableOrColumnDeclarationRuleProvider(m_Rules, m_Options);
            m_ParenthesisRuleProvider = ParenthesisRuleProvider.NoBreaking(m_Rules, m_Options);
        }

        public void ProvideFor(CreateTableStatement fragment)
        {
            // No clause token is passed, so the list and options are anchored to the statement's
            // CREATE token.
            ProvideForCommonCreateTable(fragment, fragment.Definition, fragment.Options);

            m_Rules.AddRuleFor(fragment.SchemaObjectName)
                   .WhichAligns().With(0, spaceBefore: false);

            if (fragment.OnFileGroupOrPartitionScheme != null)
            {
                // Note this TSqlToken is exactly what we expect and there always must be one
                var onFileGroupToken = fragment.OnFileGroupOrPartitionScheme.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.On);
                m_Rules.AddRuleFor(onFileGroupToken)
                       .WhichAligns().With(0, spaceBefore: true);

                // Only the partition-scheme form ON scheme(column) has partition columns, so a
                // plain filegroup name gets no rule of its own.
                if (fragment.OnFileGroupOrPartitionScheme.PartitionSchemeColumns.Any())
                {
                    m_Rules.AddRuleFor(fragment.OnFileGroupOrPartitionScheme.Name)
                           .WhichAligns().With(0, spaceBefore: false);
                }
            }
        }

        public void ProvideFor(CreateTypeTableStatement fragment)
        {
            ProvideForCommonCreateTable(fragment, fragment.Definition, fragment.Options);
        }

        public void ProvideFor(TableValuedFunctionReturnType fragment)
        {
            // The declared table body contains no CREATE token, so the RETURNS keyword in front of
            // it becomes the anchor. The empty option list means the WITH branch is always skipped
            // for functions.
            ProvideForCommonCreateTable(fragment.DeclareTableVariableBody, fragment.DeclareTableVariableBody.Definition, new List<TableOption>(), fragment.GetTokensBeforeFragment().FirstIdentifierToken("RETURNS"));
        }

        public void ProvideFor(SystemVersioningTableOption fragment)
        {
            // Every SYSTEM_VERSIONING sub-option is aligned to this keyword.
            var firstTokenOfType = fragment.GetTokens().FirstIdentifierToken("SYSTEM_VERSIONING");
            // Sub-options are collected in the order HISTORY_TABLE, retention period, consistency
            // check, and only when they are present.
            var elements = new List<TSqlFragment>();
            if (fragment.HistoryTable != null)
            {
                elements.Add(fragment.HistoryTable);
            }
            if (fragment.RetentionPeriod != null)
            {
                elements.Add(fragment.RetentionPeriod);
            }
            if (fragment.ConsistencyCheckEnabled != OptionState.NotSet)
            {
                var token = fragment.GetTokens().FirstIdentifierToken("DATA_CONSISTENCY_CHECK");
                // The consistency check is stored only as an OptionState, with no fragment of its
                // own. A one-token range starting at its keyword is wrapped as a fake fragment so
                // it can join the list.
                elements.Add(new TokenRange(token).AsFakeFragment(fragment.ScriptTokenStream));
            }
            // A bare SYSTEM_VERSIONING = ON, with nothing in parentheses, adds no alignment rule.
            if (elements.Any())
            {
                m_ParenthesisRuleProvider.Align(elements).To(firstTokenOfType);
            }
        }

        private void ProvideForCommonCreateTable(TSqlFragment fragment, TableDefinition definition, IList<TableOption> options, TSqlParserToken clauseToken = null)
        {
            // A supplied clause token wins; otherwise the first CREATE token of the fragment is
            // used.
            var alignmentToken = clauseToken ?? fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
            if (definition != null)
            {
                var columnDefinitions = definition.ColumnDefinitions;
                // Columns, constraints and indexes are merged and later sorted by StartOffset, so
                // the list follows source order whatever the category. For example, a constraint
                // written between two columns stays between them.
                var colItems = columnDefinitions.
                    Union<TSqlFragment>(definition.TableConstraints).
                    Union(definition.Indexes).
                    ToList();
                if (definition.SystemTimePeriod != null)
                {
                    colItems.Add(definition.SystemTimePeriod);
                }
                m_ParenthesisedListRuleProvider.Align(colItems.OrderBy(element => element.StartOffset).ToList()).To(alignmentToken);
                // Only column definitions get declaration alignment, measured against the whole
                // fragment; constraints, indexes and the period are excluded.
                m_VariableOrColumnDeclarationRuleProvider.Align(columnDefinitions).To(fragment);
            }

            if (options.Any())
            {
                // The new-clause breaker is created here, and its break point is set below, once
                // the WITH token is found.
                var newClauseRule = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

                // Every '=' inside every option gets the equals rule, for example both signs in
                // DATA_COMPRESSION = PAGE, MEMORY_OPTIMIZED = ON.
                foreach (var optionToken in options.SelectMany(option => option.GetTokens().AllOfType(TSqlTokenType.EqualsSign)))
                {
                    m_Rules.AddRuleForEquals(optionToken, m_Options);
                }

                m_ParenthesisRuleProvider.Align(options).To(alignmentToken);
                // WITH is looked up among the tokens before the first option, because it is not
                // part of any option fragment.
                var with = options.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                newClauseRule.BreakOn(with);
                m_Rules.AddRuleFor(with).WhichAligns().With(0, spaceBefore: false);
            }
        }
    }
}
