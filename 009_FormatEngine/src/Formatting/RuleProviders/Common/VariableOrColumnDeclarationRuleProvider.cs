/*
 * Adds vertical-alignment rules so that data types, and the tokens that follow them, form columns
 * across a list of variable declarations, column definitions or procedure parameters. Each Align
 * overload picks the layout flag that turns this on and a selector for the element's data type,
 * then returns a fluent object. To does nothing when the flag is off. Otherwise it creates two
 * aligners on the parent fragment and fills them definition by definition. It then adds the AS
 * keyword of each computed column to the data type aligner.
 */
using System;
using System.Collections.Generic;

using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;

using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    internal class VariableOrColumnDeclarationRuleProvider
    {
        private readonly IRuleCollector rules;
        private readonly LayoutOptions options;

        public VariableOrColumnDeclarationRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            this.rules = rules;
            this.options = options;
        }

        /// <summary>
        /// Variables are governed by VerticallyAlignDataTypes, while the column and parameter
        /// overloads below both use VerticallyAlignColumnDefinitions.
        /// </summary>
        public FluentVariableOrColumnDeclarationRuleProvider<DeclareVariableElement> Align(IList<DeclareVariableElement> definitions)
        {
            return new FluentVariableOrColumnDeclarationRuleProvider<DeclareVariableElement>(rules, options.VerticallyAlignDataTypes, definitions, (DeclareVariableElement element) => element.DataType);
        }

        public FluentVariableOrColumnDeclarationRuleProvider<ColumnDefinition> Align(IList<ColumnDefinition> definitions)
        {
            return new FluentVariableOrColumnDeclarationRuleProvider<ColumnDefinition>(rules, options.VerticallyAlignColumnDefinitions, definitions, (ColumnDefinition definition) => definition.DataType);
        }

        public FluentVariableOrColumnDeclarationRuleProvider<ProcedureParameter> Align(IList<ProcedureParameter> definitions)
        {
            return new FluentVariableOrColumnDeclarationRuleProvider<ProcedureParameter>(rules, options.VerticallyAlignColumnDefinitions, definitions, (ProcedureParameter parameter) => parameter.DataType);
        }

        internal class FluentVariableOrColumnDeclarationRuleProvider<TFragmentType>
            where TFragmentType : TSqlFragment
        {
            private readonly IRuleCollector rules;
            private readonly IList<TFragmentType> definitionsToAlign;
            /// <summary>
            /// Selector that returns the element's data type fragment, which may be null.
            /// </summary>
            private readonly Func<TFragmentType, TSqlFragment> getDataType;
            private readonly bool shouldAlignColumns;

            internal FluentVariableOrColumnDeclarationRuleProvider(IRuleCollector rules, bool shouldAlignColumns, IList<TFragmentType> definitions, Func<TFragmentType, TSqlFragment> getDataType)
            {
                this.rules = rules;
                definitionsToAlign = definitions;
                this.getDataType = getDataType;
                this.shouldAlignColumns = shouldAlignColumns;
            }

            public void To(TSqlFragment parentFragment)
            {
                if (!shouldAlignColumns)
                    return;

                // Two aligners on the same parent fragment: the first collects where data types
                // start, and the second collects the tokens that follow the data types.
                var dataTypeTokenAligner = rules.AddRuleFor(parentFragment).WhichVerticallyAligns().AsFragmentWrap();
                var attributeTokenAligner = rules.AddRuleFor(parentFragment).WhichVerticallyAligns().AsFragmentWrap();

                AlignDataTypes(dataTypeTokenAligner, attributeTokenAligner);

                AlignComputedColumns(dataTypeTokenAligner);
            }

            private void AlignDataTypes(IFluentVerticalAligner dataTypeTokenAligner, IFluentVerticalAligner attributeTokenAligner)
            {
                foreach (var variableDeclaration in definitionsToAlign)
                {
                    var dataType = getDataType(variableDeclaration);
                    // A definition without a data type contributes no point to either aligner
                    // here.
                    if (dataType == null)
                        continue;

                    dataTypeTokenAligner.AlignmentPoint(dataType.GetTokens().FirstTokenOfAnyType);

                    // The first token after the data type, kept only if it still lies inside this
                    // definition; it is null when the definition ends with its data type.
                    var tokenAfter = dataType.GetTokensAfterFragment().FirstTokenOfAnyType.IfWithinFragment(variableDeclaration);
                    if (tokenAfter != null)
                    {
                        attributeTokenAligner.AlignmentPoint(tokenAfter);
                    }
                    else
                    {
                        // With nothing after the data type, the definition's final token, taken as
                        // the first of its reversed tokens, is registered as an unaligned line end
                        // for the attribute aligner.
                        attributeTokenAligner.UnalignedLineEndPoint(variableDeclaration.GetTokensReversed().FirstTokenOfAnyType);
                    }
                }
            }

            private void AlignComputedColumns(IFluentVerticalAligner dataTypeTokenAligner)
            {
                foreach (var definition in definitionsToAlign)
                {
                    // Only ColumnDefinition elements can carry a computed expression, so for
                    // variables and parameters the cast gives null and those elements are skipped.
                    var columnDefinition = definition as ColumnDefinition;
                    ScalarExpression computedColumnExpression = columnDefinition?.ComputedColumnExpression;
                    if (computedColumnExpression == null)
                        continue;

                    // The AS keyword before the computed expression joins the data type aligner,
                    // so it starts in the same column as the data types of the other rows.
                    dataTypeTokenAligner.AlignmentPoint(computedColumnExpression.GetTokensBeforeFragment()
                        .FirstTokenOfType(TSqlTokenType.As));
                }
            }
        }
    }
}
