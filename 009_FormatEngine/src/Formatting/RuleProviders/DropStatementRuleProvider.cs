/*
 * Supplies layout rules for several forms of the T-SQL DROP statement and writes them into the
 * rule collector passed in at construction. Each ProvideFor overload handles one syntax node type.
 * Depending on the form, it aligns clauses after the first token, adds clause breakers on keywords
 * such as ON, WITH or BY, and aligns lists of two or more dropped items to the DROP keyword
 * through AlignMultipleDrops. DropIndexStatement and DropIndexClause work together: the statement
 * creates a breaker named "Clause", and each clause looks that breaker up through its parent to
 * break on its own ON and WITH tokens.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// One instance serves all eight node types, and every helper provider built in the constructor
    /// writes into the same m_Rules collector.
    /// </summary>
    internal class DropStatementRuleProvider :
        IRuleProvider<DropObjectsStatement>,
        IRuleProvider<DropDatabaseStatement>,
        IRuleProvider<DropIndexStatement>,
        IRuleProvider<DropIndexClause>,
        IRuleProvider<DropTriggerStatement>,
        IRuleProvider<DropAssemblyStatement>,
        IRuleProvider<DropEventNotificationStatement>,
        IRuleProvider<DropSignatureStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        /// <summary>
        /// This list provider is kept for index options only and is built with
        /// BreakType.SimpleWrap, while m_ListRuleProvider uses the constructor's default break
        /// type.
        /// </summary>
        private readonly ListRuleProvider m_IndexOptionsListRuleProvider;

        public DropStatementRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // This provider is used only for the parentheses around DROP INDEX options.
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, null, null);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_IndexOptionsListRuleProvider = new ListRuleProvider(m_Rules, m_Options, BreakType.SimpleWrap);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(DropObjectsStatement fragment)
        {
            // A single dropped object needs no list alignment; for DROP TABLE a, b the two names
            // are aligned to the DROP token.
            if (fragment.Objects.Count > 1)
                AlignMultipleDrops(fragment, fragment.Objects);
        }

        public void ProvideFor(DropDatabaseStatement fragment)
        {
            if (fragment.Databases.Count > 1)
                AlignMultipleDrops(fragment, fragment.Databases);
        }

        public void ProvideFor(DropIndexStatement fragment)
        {
            // The breaker is named "Clause" so that each DropIndexClause child can fetch this same
            // breaker by name and add its own ON and WITH tokens to it.
            m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker(BreakType.ChopAlways)
                .Named("Clause");
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, true);
            if (fragment.DropIndexClauses.Count > 1)
                AlignMultipleDrops(fragment, fragment.DropIndexClauses);
        }

        public void ProvideFor(DropIndexClause fragment)
        {
            // This relies on the parent DropIndexStatement having already been processed, because
            // the breaker named "Clause" is created there. Break points from every clause of the
            // statement accumulate in that one breaker.
            var clauseBreaker = m_Rules.GetRulesForParent<DropIndexStatement>().GetBreakerWithName("Clause");
            TSqlParserToken onToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);
            clauseBreaker.BreakOn(onToken);

            // Only a clause with options gets a break before WITH and an option list aligned to
            // WITH. A clause such as ix ON t gets only the break before ON.
            if (fragment.Options.Any())
            {
                TSqlParserToken withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(withToken);
                m_IndexOptionsListRuleProvider.Align(fragment.Options)
                    .To(withToken, true);
                // Each option's surrounding parentheses are also aligned to the WITH token, so the
                // brackets share the anchor of the option list.
                IEnumerable<TokenRange> optionsParentheses = fragment.Options
                    .Select(option => option.SurroundingParentheses());
                foreach (TokenRange parentheses in optionsParentheses)
                {
                    m_ParenthesisRuleProvider.Align(parentheses.Start, parentheses.End, fragment).To(withToken);
                }
            }
        }

        public void ProvideFor(DropTriggerStatement fragment)
        {
            // This passes false, whereas DROP INDEX passes true; the trigger form then gets a
            // break before its ON clause through BreakOnOnToken.
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            BreakOnOnToken(fragment);
        }

        public void ProvideFor(DropAssemblyStatement fragment)
        {
            // Without WITH NO_DEPENDENTS the statement receives no rules at all from this
            // provider.
            if (fragment.WithNoDependents)
            {
                m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
                m_Rules.AddRuleFor(fragment)
                    .NewClauseBreaker()
                    .BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With));
            }
        }

        public void ProvideFor(DropEventNotificationStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            BreakOnOnToken(fragment);
            // The list of notification names is anchored to the NOTIFICATION keyword, which is
            // found as an identifier token rather than by token type, and only when two or more
            // names are dropped.
            if (fragment.Notifications.Count > 1)
            {
                var notificationToken = fragment.GetTokens()
                    .FirstIdentifierToken("NOTIFICATION");
                m_ListRuleProvider.Align(fragment.Notifications)
                    .To(notificationToken, true);
            }
        }

        public void ProvideFor(DropSignatureStatement fragment)
        {
            // The BY token is looked up twice: once here for the breaker, and again as the anchor
            // for the crypto list when there is more than one item.
            m_Rules.AddRuleFor(fragment).NewClauseBreaker()
                .BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.By));
            if (fragment.Cryptos.Count > 1)
            {
                TSqlParserToken byToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.By);
                m_ListRuleProvider.Align(fragment.Cryptos).To(byToken, true);
            }
        }

        /// <summary>
        /// Each call creates a new clause breaker on the fragment. The trigger and event
        /// notification forms use it to break before their ON clause.
        /// </summary>
        private void BreakOnOnToken(TSqlFragment fragment)
        {
            m_Rules.AddRuleFor(fragment).NewClauseBreaker()
                .BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On));
        }

        /// <summary>
        /// DropObjectsStatement, DropDatabaseStatement and DropIndexStatement share this method.
        /// Callers check for two or more items first, and the list is anchored to the first DROP
        /// token of the whole statement.
        /// </summary>
        private void AlignMultipleDrops<TFragment>(TSqlFragment fragment, IEnumerable<TFragment> objects)
            where TFragment : TSqlFragment
        {
            var dropToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Drop);
            m_ListRuleProvider.Align(objects).To(dropToken, true);
        }
    }
}
