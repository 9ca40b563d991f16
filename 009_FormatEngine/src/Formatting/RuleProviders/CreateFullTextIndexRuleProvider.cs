/*
 * Builds layout rules for CREATE FULLTEXT INDEX and its catalog and filegroup clause. For the
 * statement, the column list is aligned to CREATE, breaks are added before KEY and ON, and any
 * WITH options get their own breaker, equals rules and list alignment. For the catalog clause, a
 * break goes before its first token, and any enclosing parentheses are aligned to that token. The
 * three helper providers are created once and reused across calls.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateFullTextIndexRuleProvider :
        IRuleProvider<CreateFullTextIndexStatement>,
        IRuleProvider<FullTextCatalogAndFileGroup>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ConstraintsParenthesisedListRuleProvider;
        private readonly ListRuleProvider m_OptionsListRuleProvider;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

        public CreateFullTextIndexRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ConstraintsParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
            m_OptionsListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateFullTextIndexStatement fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            // With no column list, nothing is aligned to CREATE, but the KEY and ON breaks are
            // still added.
            if (fragment.FullTextIndexColumns.Any())
            {
                var createToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
                m_ConstraintsParenthesisedListRuleProvider.Align(fragment.FullTextIndexColumns).To(createToken);
            }

            var keyToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Key);
            breaker.BreakOn(keyToken);
            // Besides the break, the KEY token gets an alignment rule relative to the statement
            // itself.
            m_Rules.AddRuleFor(keyToken).WhichAligns().To(fragment).With(0, true, false, false);

            var onToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);
            breaker.BreakOn(onToken);

            // Options are processed only when present, so a statement without WITH gets no option
            // rules at all.
            if (fragment.Options.Any())
            {
                AlignOptions(fragment);
            }
        }

        public void ProvideFor(FullTextCatalogAndFileGroup fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var filegroupToken = fragment.GetTokens().FirstTokenOfAnyType;
            breaker.BreakOn(filegroupToken);

            // The parenthesis alignment runs only when the clause is wrapped in parentheses;
            // otherwise only the break at the first token applies.
            var parenthesis = fragment.ContainingParentheses();
            if (parenthesis != null)
            {
                m_ParenthesisRuleProvider.Align(parenthesis.Start, parenthesis.End, fragment).To(filegroupToken);
            }
        }

        private void AlignOptions(CreateFullTextIndexStatement fragment)
        {
            // Creates a separate breaker for this statement, used only for the WITH break.
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            foreach (var option in fragment.Options)
            {
                // Each option gets an equals rule, e.g. for "CHANGE_TRACKING = AUTO".
                m_Rules.AddRuleForEquals(option, m_Options);
            }

            var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            breaker.BreakOn(withToken);
            // The option list is aligned to WITH. Both this alignment and the break above rely on
            // the first WITH token in the statement.
            m_OptionsListRuleProvider.Align(fragment.Options).To(withToken, true);
        }
    }
}
