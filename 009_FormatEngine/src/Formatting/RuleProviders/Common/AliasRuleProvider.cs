/*
 * Adds formatting rules for column aliases in a SELECT list and, when the layout option asks for
 * it, gathers their positions into one vertical alignment rule per query. FormatAliases walks the
 * select elements in order. Scalar expressions get an alias rule and, if aligned, either an
 * alignment point or an unaligned line end. Variable assignments contribute the equals sign after
 * the variable. Every rule is added through the collector and options given to the constructor.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    internal class AliasRuleProvider
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public AliasRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void FormatAliases(QuerySpecification clause)
        {
            // The aligner is created once, before the loop, so every element of this clause
            // registers against the same rule; it is created even when alignment is off.
            IFluentVerticalAligner aliasAlignmentRule = m_Rules.AddRuleFor(clause).WhichVerticallyAligns();

            foreach (SelectElement element in clause.SelectElements)
            {
                var selectScalarExpression = element as SelectScalarExpression;
                if (selectScalarExpression != null)
                {
                    FormatSelectScalarExpressionAlias(selectScalarExpression);
                    if (m_Options.VerticallyAlignAliases)
                    {
                        VerticallyAlignSelectScalarExpression(selectScalarExpression, aliasAlignmentRule);
                    }
                }

				var selectSetVariable = element as SelectSetVariable;
				if (selectSetVariable != null)
				{
					if (m_Options.VerticallyAlignAliases)
					{
						// Only an equals sign directly after the variable is used; any other
						// following token adds no alignment point.
						var equalSign = selectSetVariable.Variable.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign);
						if (equalSign != null)
						{
							aliasAlignmentRule.AlignmentPoint(equalSign);
						}
					}
				}
            }
        }

        private void FormatSelectScalarExpressionAlias(SelectScalarExpression scalarExpression)
        {
            // Null when there is no column name or the token before it is not As.
            TSqlParserToken potentialUnaliasedVariableToken = scalarExpression.ColumnName?.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.As);
            // Non-null for the form alias = expression, where an equals sign precedes the
            // expression.
            TSqlParserToken potentialAsKeyword =
                scalarExpression.Expression.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign);

            bool hasAsClause = potentialAsKeyword != null;
            bool isAliased = scalarExpression.ColumnName != null;
            bool isUnaliasedVariable = !hasAsClause && potentialUnaliasedVariableToken != null;

            // The As branch applies only when no equals sign precedes the expression; a bare
            // alias, as in "SELECT a b", reaches the last branch instead.
            if (isUnaliasedVariable)
            {
                m_Rules.AddRuleFor(potentialUnaliasedVariableToken).WhichAligns().With(0, true);
            }
            else if (hasAsClause)
            {
                m_Rules.AddRuleForEquals(potentialAsKeyword, m_Options);
            }
            else if (isAliased)
            {
                m_Rules.AddRuleFor(scalarExpression.ColumnName).WhichAligns().With(0, true);
            }
        }

        private static void VerticallyAlignSelectScalarExpression(SelectScalarExpression scalarExpression, IFluentVerticalAligner verticalAligner)
        {
            bool isColumnAliased = scalarExpression.ColumnName != null;
            if (isColumnAliased)
            {
                TSqlParserToken alignmentPoint = GetVerticalAlignmentPointForAliasedColumn(scalarExpression);
                verticalAligner.AlignmentPoint(alignmentPoint);
            }
            else
            {
                // Unaliased elements end their line at the expression's last token, so they join
                // the rule without an alignment point.
                TSqlParserToken lineEndPoint = scalarExpression.Expression.ScriptTokenStream[scalarExpression.Expression.LastTokenIndex];
                verticalAligner.UnalignedLineEndPoint(lineEndPoint);
            }
        }

        private static TSqlParserToken GetVerticalAlignmentPointForAliasedColumn(SelectScalarExpression scalarExpression)
        {
            // A null ColumnName makes the lifted comparison false; callers only get here with an
            // alias, so this checks whether the alias comes first, as in "x = a + 1".
            if (scalarExpression.ColumnName?.StartOffset < scalarExpression.Expression.StartOffset)
            {
                return scalarExpression.Expression.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign);
            }
            // When the nearest preceding token, comments counted, is As, alignment is on the As
            // keyword; otherwise it falls back to the first token of the alias.
            TSqlParserToken potentialCommentAlignmentToken = scalarExpression.ColumnName.GetTokensBeforeFragment().FirstTokenOfAnyTypeIncludingComments.IfOfType(TSqlTokenType.As);
            if (potentialCommentAlignmentToken != null)
            {
                return potentialCommentAlignmentToken;
            }

            return scalarExpression.ColumnName.GetTokens().FirstTokenOfAnyTypeIncludingComments;
        }
    }
}
