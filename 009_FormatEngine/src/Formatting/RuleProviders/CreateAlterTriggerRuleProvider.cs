/*
 * Builds layout rules for CREATE and ALTER TRIGGER bodies by adding clause breaks before ON, the
 * trigger type keyword, NOT FOR REPLICATION, WITH, AS and the first statement of the body. The
 * WITH option list is also aligned to the opening CREATE or ALTER token. Two static helpers locate
 * the tokens whose position depends on the trigger's shape: the type keyword and the AS that
 * starts the body.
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
    internal class CreateAlterTriggerRuleProvider : IRuleProvider<TriggerStatementBody>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;

        public CreateAlterTriggerRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(TriggerStatementBody fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            // Used only as the alignment anchor for the WITH option list below.
            var openingToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create, TSqlTokenType.Alter);
            var onToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);
            breaker.BreakOn(onToken);

            var triggerTypeToken = GetTriggerTypeToken(fragment);
            breaker.BreakOn(triggerTypeToken);

            if (fragment.IsNotForReplication)
            {
                // Takes the first NOT token anywhere in the fragment.
                var notForReplicationToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Not);
                breaker.BreakOn(notForReplicationToken);
            }

            if (fragment.Options.Any())
            {
                // The search is limited to tokens before the options, so the WITH that opens the
                // option list is found.
                var withToken = fragment.Options.GetTokensBeforeFragment()
                                        .FirstTokenOfType(TSqlTokenType.With);
                breaker.BreakOn(withToken);
                m_ListRuleProvider.Align(fragment.Options).To(openingToken, true);
            }

            var asToken = GetAsToken(fragment);
            breaker.BreakOn(asToken);

            // The first token after AS starts the trigger body. For "AS BEGIN ...", the break goes
            // before BEGIN.
            var statementToken = fragment.GetTokensAfterToken(asToken).FirstTokenOfAnyType;
            breaker.BreakOn(statementToken);
        }

        private static TSqlParserToken GetAsToken(TriggerStatementBody fragment)
        {
            // When options exist, the search starts after them, so the AS inside an option such as
            // "EXECUTE AS OWNER" is skipped.
            return fragment.Options.Any()
                       ? fragment.Options.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.As)
                       : fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As);
        }

        /// <summary>
        /// FOR is matched by its token type. AFTER and INSTEAD are matched as identifier tokens by
        /// their text. The search covers only tokens before the trigger actions. Any other trigger
        /// type returns null.
        /// </summary>
        private static TSqlParserToken GetTriggerTypeToken(TriggerStatementBody fragment)
        {
            switch (fragment.TriggerType)
            {
                case TriggerType.For:
                    return fragment.TriggerActions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.For);
                case TriggerType.After:
                    return fragment.TriggerActions.GetTokensBeforeFragment().FirstIdentifierToken("AFTER");
                case TriggerType.InsteadOf:
                    return fragment.TriggerActions.GetTokensBeforeFragment().FirstIdentifierToken("INSTEAD");
            }

            return null;
        }
    }
}
