/*
 * Turns ALTER TABLE fragments into layout rules on a shared rule collector. These rules cover
 * clause breaks on keywords such as ALTER, ADD, DROP, REBUILD, SET, ENABLE/DISABLE and WITH,
 * alignment of element lists and parentheses, and spacing around equals signs. Each ProvideFor
 * overload handles one fragment type. It first finds its anchor keyword by scanning the fragment's
 * tokens forward or in reverse. It then passes the fragment's elements to a list,
 * parenthesised-list or parenthesis helper, which aligns them under that anchor.
 */
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class AlterTableRuleProvider : IRuleProvider<AlterTableStatement>,
                                            IRuleProvider<AlterTableAlterColumnStatement>,
                                            IRuleProvider<AlterTableAddTableElementStatement>,
                                            IRuleProvider<AlterTableDropTableElementStatement>,
                                            IRuleProvider<AlterTableDropTableElement>,
                                            IRuleProvider<AlterTableRebuildStatement>,
                                            IRuleProvider<AlterTableSetStatement>,
                                            IRuleProvider<AlterTableChangeTrackingModificationStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public AlterTableRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // The three helpers are built once here with the same collector and options, so the
            // rules they add land in the same collection as this provider's own.
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(rules, options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(rules, options);
        }

        public void ProvideFor(AlterTableStatement fragment)
        {
            m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options);
        }

        public void ProvideFor(AlterTableAlterColumnStatement fragment)
        {
            // The search runs in reverse so it finds the last ALTER, the one in ALTER COLUMN,
            // rather than the ALTER that opens ALTER TABLE.
            var alter = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.Alter);
            m_Rules.AddRuleFor(fragment).NewClauseBreaker().BreakOn(alter);

            // ADD is optional in this statement, so a break is added only when the forward search
            // finds one.
            var add = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Add);
            if (add != null)
            {
                m_Rules.AddRuleFor(fragment).NewClauseBreaker().BreakOn(add);
            }

            // With no COLLATE in the column change, no alignment rule is needed and the method
            // ends here.
            var collate = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.Collate);
            if (collate == null)
            {
                return;
            }
            m_Rules.AddRuleFor(collate).WhichAligns().With(0, true, false, false);
        }

        public void ProvideFor(AlterTableAddTableElementStatement fragment)
        {
            var add = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Add);
            m_Rules.AddRuleFor(fragment).NewClauseBreaker().BreakOn(add);

            // ToList builds a new list, so appending the period below leaves the parsed Definition
            // unchanged.
            var elements = fragment.Definition.ColumnDefinitions.ToList<TSqlFragment>();
            var systemTimePeriod = fragment.Definition.SystemTimePeriod;

            if (systemTimePeriod != null)
            {
                elements.Add(systemTimePeriod);
            }

            // When the definition has no columns and no period, no list alignment is added and
            // only the ADD break remains.
            if (elements.Any())
            {
                m_ListRuleProvider.Align(elements).To(add, true);
            }
        }

        public void ProvideFor(AlterTableDropTableElementStatement fragment)
        {
            var first = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Drop);
            m_Rules.AddRuleFor(fragment).NewClauseBreaker().BreakOn(first);

            // List alignment is skipped when every dropped element is a PERIOD and added when at
            // least one is not.
            if (fragment.AlterTableDropTableElements.Any(element => element.TableElementType != TableElementType.Period))
            {
                m_ListRuleProvider.Align(fragment.AlterTableDropTableElements).To(first, false);
            }
        }

        public void ProvideFor(AlterTableDropTableElement fragment)
        {
            // The DROP keyword belongs to the enclosing statement, not to this element, so it is
            // searched for in the parent fragment on the stack.
            var first = m_Rules.FragmentStack.Parent.GetTokens().FirstTokenOfType(TSqlTokenType.Drop);

            if (fragment.DropClusteredConstraintOptions.Any())
            {
                m_ParenthesisRuleProvider.Align(fragment.DropClusteredConstraintOptions).To(first);

                // The break goes on the last WITH inside the element, which starts its
                // clustered-constraint options.
                m_Rules.AddRuleFor(fragment).NewClauseBreaker().BreakOn(fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.With));
            }
        }

        public void ProvideFor(AlterTableRebuildStatement fragment)
        {
            // One breaker collects every break point for this statement: always REBUILD, and WITH
            // only when a partition is given.
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var rebuild = fragment.GetTokens().FirstIdentifierToken("REBUILD");
            breaker.BreakOn(rebuild);

            var withToken = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.With);
            if (withToken != null)
            {
                if (fragment.Partition != null)
                {
                    breaker.BreakOn(withToken);
                }
                // The WITH alignment is added whether or not WITH received a break above.
                m_Rules.AddRuleFor(withToken).WhichAligns().With(0, false, true, false);
            }
            m_Rules.AddRuleForEquals(fragment, m_Options);

            if (fragment.IndexOptions.Any())
            {
                // Index options are aligned as a parenthesised list under the REBUILD keyword.
                m_ParenthesisedListRuleProvider.Align(fragment.IndexOptions).To(rebuild, false);
            }
        }

        public void ProvideFor(AlterTableSetStatement fragment)
        {
            // This local helper keeps the opening parenthesis from breaking, unlike the shared
            // helper built in the constructor.
            var parenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, openingParenthesisBreakType: BreakType.Never);

            foreach (var option in fragment.Options)
            {
                m_Rules.AddRuleForEquals(option, m_Options);
            }

            var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Set);
            parenthesisRuleProvider.Align(fragment.Options).To(firstToken);
        }

        public void ProvideFor(AlterTableChangeTrackingModificationStatement fragment)
        {
            // The first identifier matching either keyword is the break point, so one rule covers
            // both ENABLE and DISABLE.
            var enableDisable =
                fragment.GetTokens().FirstIdentifierToken("ENABLE", "DISABLE");

            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            breaker.BreakOn(enableDisable);

            var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            if (withToken != null)
            {
                breaker.BreakOn(withToken);
            }

            var parentheses = fragment.ContainingParentheses();
            if (parentheses != null)
            {
                m_ParenthesisRuleProvider.Align(parentheses.Start, parentheses.End, fragment).To(withToken);
            }

            // An equals rule is added only when TRACK_COLUMNS_UPDATED was actually specified.
            if (fragment.TrackColumnsUpdated != OptionState.NotSet)
            {
                m_Rules.AddRuleForEquals(fragment, m_Options);
            }
        }
    }
}
