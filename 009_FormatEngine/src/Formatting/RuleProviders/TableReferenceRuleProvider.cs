/*
 * Adds layout rules for table references. It sets the spacing of an AS alias keyword and aligns
 * derived references that have column lists. For named tables, it breaks before a FOR temporal
 * clause and lays out the parenthesised table hints, adding equals-sign spacing for each hint.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class TableReferenceRuleProvider : IRuleProvider<TableReferenceWithAlias>, IRuleProvider<TableReferenceWithAliasAndColumns>, IRuleProvider<NamedTableReference>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        public TableReferenceRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(rules, options, null, null, null, null, null, null, true, false);
        }

        public void ProvideFor(TableReferenceWithAlias fragment)
        {
            var alias = fragment.Alias;
            // The null-conditional yields null when there is no alias, or when the token before
            // the alias is not AS. In both cases no rule is added.
            var aliasToken = alias?.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.As);

            if (aliasToken != null)
            {
                // Only the AS keyword gets this rule; the alias name itself is left alone.
                m_Rules.AddRuleFor(aliasToken).WhichAligns().With(0, true, false, false);
            }
        }

        public void ProvideFor(TableReferenceWithAliasAndColumns fragment)
        {
            // The alignment rule is skipped when a semicolon directly follows the reference.
            var beforeToken = fragment.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Semicolon);
            if (beforeToken == null)
            {
                m_Rules.AddRuleFor(fragment).WhichAligns().With(0, false, true, false);
            }
        }

        public void ProvideFor(NamedTableReference fragment)
        {
            if (fragment.TemporalClause != null)
            {
                // The break goes on the "Clause" breaker of the nearest QueryExpression or
                // DataModificationSpecification parent, so FOR starts a clause line like a join
                // would.
                var forSystemTimeTokten = fragment.TemporalClause.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.For);
                var joinClauseBreaker = m_Rules.GetRulesForParent<QueryExpression, DataModificationSpecification>()
                    .GetBreakerWithName("Clause");
                joinClauseBreaker.BreakOn(forSystemTimeTokten);
            }
            if (fragment.TableHints.Any())
            {
                var hintsStart = fragment.TableHints.GetTokensBeforeFragment().FirstTokenOfAnyType;
                var hintsParentheses = fragment.TableHints.SurroundingParentheses();
                // Parenthesis alignment, anchored on the token found before the hints, is added
                // only when the hints are wrapped in parentheses.
                if (hintsParentheses != null) {
                    m_ParenthesisRuleProvider.Align(fragment.TableHints).To(hintsStart);
                }
                foreach (var hint in fragment.TableHints)
                {
                    // Each hint gets its own equals-sign rule, which covers hints written with
                    // "=".
                    m_Rules.AddRuleForEquals(hint, m_Options);
                }
            }
        }
    }
}
