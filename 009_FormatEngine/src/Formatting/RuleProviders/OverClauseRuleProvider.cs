/*
 * Lays out OVER clauses. The clause may collapse when short, gets spacing around its first opening
 * parenthesis and carries a break rule named "Items". GetClauses then gathers the ORDER BY,
 * PARTITION BY and window frame parts, which are sorted by start offset and aligned within the
 * parenthesis, with a break before each part after the first. Partition expressions are also
 * aligned after the PARTITION keyword. Finally every part is left-aligned to the token after the
 * start of the containing parentheses.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
namespace Format.Engine.Formatting.RuleProviders
{
    internal class OverClauseRuleProvider : IRuleProvider<OverClause>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        public OverClauseRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // The parenthesis provider never breaks; the line breaks for the parts come from the
            // "Items" rule and the clause breaker below.
            m_ParenthesisRuleProvider = ParenthesisRuleProvider.NoBreaking(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(OverClause fragment)
        {
            m_Rules.AddRuleFor(fragment)
                .WithCollapseSubqueryIfShort(m_Options);

            // Despite its name this is the first left parenthesis of the OVER clause, not an
            // offset value.
            var offsetToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            // Zero offset, a space on each side and no tab stop.
            m_Rules.AddRuleFor(offsetToken)
                .WhichAligns()
                .With(0,
                      spaceBefore: true,
                      spaceAfter: true,
                      tabStop: false);

            ///The items inside the brackets (ORDER BY / Partitions / Window Frame clauses) should break to their own line.
            /// OVER
            /// (
            ///     PARTITION BY
            ///         SUM(1) OVER() * SUM(2) OVER(),
            ///     ORDER BY
            ///         [ColumnA] ASC
            /// )
            m_Rules.AddRuleFor(fragment)
                    .WhichBreaks()
                    .Using(m_Options.FirstListItemBreakType)
                    .Named("Items");

            // GetClauses returns parts in a fixed order: ORDER BY, partitions, frame. Sorting by
            // StartOffset restores source order, so in OVER(PARTITION BY a ORDER BY b) the
            // partition part comes first.
            var clauses = GetClauses(fragment).OrderBy(clause => clause.StartOffset).ToList();

            // For an empty OVER() no parts exist, so only the collapse, parenthesis spacing and
            // "Items" rules apply.
            if (clauses.Any())
            {
                m_ParenthesisRuleProvider.Align(clauses).To(offsetToken);

                var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

                // The first part directly follows the parenthesis, so breaks are added only before
                // the second and later parts.
                foreach (var clause in clauses.Skip(1))
                {
                    clauseBreaker.BreakOn(clause);
                }

                if (fragment.Partitions.Any())
                {
                    // The PARTITION keyword is found among the tokens before the first partition
                    // expression, and the expressions are aligned to it as a list.
                    var clauseToken = fragment.Partitions.GetTokensBeforeFragment().FirstIdentifierToken("PARTITION");
                    var scalarExpressions = fragment.Partitions;
                    m_ListRuleProvider.Align(scalarExpressions).To(clauseToken, true);
                }

                var openParenthesisToken = fragment.GetTokensAfterToken(fragment.ContainingParentheses().Start).FirstTokenOfAnyType;

                m_Rules.AddRuleFor(clauses)
                        .WhichAligns()
                        .To(openParenthesisToken, AlignmentType.LeftAligned);
            }
        }

        /// <summary>
        /// Partition expressions have no single enclosing fragment, so their token range is wrapped
        /// as a fake fragment. That lets them be sorted, broken on and aligned like the other two
        /// parts.
        /// </summary>
        private static IEnumerable<TSqlFragment> GetClauses(OverClause fragment)
        {
            if (fragment.OrderByClause != null)
            {
                yield return fragment.OrderByClause;
            }

            if (fragment.Partitions.Any())
            {
                yield return fragment.Partitions.AsTokenRange().AsFakeFragment(fragment.ScriptTokenStream);
            }

            if (fragment.WindowFrameClause != null)
            {
                yield return fragment.WindowFrameClause;
            }
        }
    }
}
