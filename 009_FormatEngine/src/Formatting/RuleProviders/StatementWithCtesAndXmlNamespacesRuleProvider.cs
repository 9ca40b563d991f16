/*
 * Registers layout rules for T-SQL statements that can start with a WITH prefix of common table
 * expressions or XML namespaces. For the statement, it sets the line gap at a leading semicolon
 * that follows another semicolon, and it breaks before an OPTION hint list and aligns that list.
 * For the WITH part, it aligns the CTE list to the token that GetClauseToken picks. It lays out an
 * XMLNAMESPACES list after the WITH keyword and then breaks after it. Every rule goes into the
 * shared rule collector.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class StatementWithCtesAndXmlNamespacesRuleProvider : IRuleProvider<StatementWithCtesAndXmlNamespaces>, IRuleProvider<WithCtesAndXmlNamespaces>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// The first CTE is not forced onto a new line, and the CTE items are not indented.
        /// </summary>
        private readonly ListRuleProvider m_CteListRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        /// <summary>
        /// A separate provider, built for constraint-style options, lays out the OPTION ( ... )
        /// hint list.
        /// </summary>
        private readonly ParenthesisedListRuleProvider m_OptimiserHintsParenthesisedListRuleProvider;

        public StatementWithCtesAndXmlNamespacesRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_CteListRuleProvider = new ListRuleProvider(m_Rules, m_Options, firstItemBreakType: BreakType.Never, indentListItems: false);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
            m_OptimiserHintsParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForConstraintOptions(m_Rules, m_Options);
        }

        public void ProvideFor(StatementWithCtesAndXmlNamespaces fragment)
        {
            var ruleBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            // This is the semicolon found before the statement, or null when the token found there
            // is not a semicolon.
            var statementToken = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Semicolon);
            if (statementToken != null)
            {
                // The gap rule below applies only when a second semicolon is found before that
                // semicolon.
                var lastToken = fragment.GetTokensBeforeToken(statementToken).FirstTokenOfAnyType.IfOfType(TSqlTokenType.Semicolon);
                if (lastToken != null)
                {
                    // A line count one more than the number of empty lines. For example, with
                    // preservation off and NumberOfEmptyLinesBetweenStatements set to 1,
                    // numberOfLines is 2.
                    var numberOfLines = m_Options.PreserveLineSpacingBetweenStatements
                                            ? statementToken.LineDifference(lastToken)
                                            : m_Options.NumberOfEmptyLinesBetweenStatements + 1;
                    m_Rules.AddRuleFor(statementToken)
                        .WhichAligns()
                        .With(numberOfLines, false, false, false);
                }
            }

            if (fragment.OptimizerHints.Any())
            {
                // The clause breaker splits at the OPTION keyword found before the hints. The hint
                // list is then aligned to the statement's first token.
                var start = fragment.OptimizerHints.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Option);
                ruleBreaker.BreakOn(start);

                m_OptimiserHintsParenthesisedListRuleProvider.Align(fragment.OptimizerHints)
                    .To(fragment.GetTokens().FirstTokenOfAnyType, false);
            }
        }

        public void ProvideFor(WithCtesAndXmlNamespaces fragment)
        {
            if (fragment.CommonTableExpressions.Any())
            {
                // The CTE list anchors either on a leading semicolon that belongs to this
                // statement or on WITH.
                var clauseToken = GetClauseToken(m_Rules.FragmentStack);

                m_CteListRuleProvider.Align(fragment.CommonTableExpressions)
                    .To(clauseToken, true);
            }

            if (fragment.XmlNamespaces != null)
            {
                // This breaker belongs to the WITH fragment itself, so it is separate from the
                // enclosing statement's clause breaker.
                var ruleBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

                var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

                m_ParenthesisedListRuleProvider.Align(fragment.XmlNamespaces.XmlNamespacesElements)
                    .To(withToken, false);

                // Breaking on the token after the namespaces block starts the following part of
                // the statement on a new clause line.
                var lastNamespacesToken = fragment.XmlNamespaces.GetTokensAfterFragment().FirstTokenOfAnyType;
                ruleBreaker.BreakOn(lastNamespacesToken);
            }
        }

        /// <summary>
        /// Picks the anchor token for the CTE list from the nearest enclosing statement on the
        /// fragment stack. With a previous statement, a semicolon just before WITH is returned only
        /// when another semicolon, or nothing, comes before it. Without one, that semicolon is
        /// returned unless BEGIN precedes it. For example, ";WITH" at the script start returns the
        /// semicolon, and "BEGIN ;WITH" returns WITH. Every other case falls through to WITH.
        /// </summary>
        public static TSqlParserToken GetClauseToken(FragmentStack fragmentStack)
        {
            var ctesAndXmlNamespaces = fragmentStack.FirstParentOfType<StatementWithCtesAndXmlNamespaces>();

            var withToken = ctesAndXmlNamespaces.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            var possibleStatementToken = ctesAndXmlNamespaces.GetTokensBeforeToken(withToken).FirstTokenOfAnyType;

            if (fragmentStack.PreviousStatement != null)
            {
                // if the previous statement is not on a brand new line then check to find out the semicolon
                // ; with CTE now becomes a part of this expression
                var semicolonToken = possibleStatementToken.IfOfType(TSqlTokenType.Semicolon);
                if (semicolonToken != null)
                {
                    var previousStatementToken = ctesAndXmlNamespaces.GetTokensBeforeToken(semicolonToken).FirstTokenOfAnyType;
                    var semicolon = previousStatementToken.IfOfType(TSqlTokenType.Semicolon);
                    // A null previous token means the semicolon opens the token stream, so it is
                    // treated like a doubled semicolon.
                    if (semicolon != null || previousStatementToken == null)
                    {
                        return semicolonToken;
                    }
                }
            }
            else
            {
                // if it is, we need to check if the previous statement ends with a semicolon
                // without an (optional) semicolon at the end, WITH becomes a keyword alias for a table name
                var statementToken = possibleStatementToken.IfOfType(TSqlTokenType.Semicolon);
                if (statementToken != null)
                {
                    var previousStatementToken = ctesAndXmlNamespaces.GetTokensBeforeToken(statementToken).FirstTokenOfAnyType;
                    // After BEGIN, the semicolon does not belong to this statement's clause, so
                    // alignment stays on WITH.
                    if ((previousStatementToken != null) && (previousStatementToken.IsOfType(TSqlTokenType.Begin)))
                    {
                        return withToken;
                    }
                    return statementToken;
                }
            }
            return withToken;
        }
    }
}
