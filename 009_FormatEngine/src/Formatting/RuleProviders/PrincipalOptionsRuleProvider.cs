using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider of rules for PrincipalOption fragments
    /// </summary>
    internal class PrincipalOptionsRuleProvider : IRuleProvider<LiteralPrincipalOption>, IRuleProvider<IdentifierPrincipalOption>, IRuleProvider<PasswordAlterPrincipalOption>, IRuleProvider<OnOffPrincipalOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrincipalOptionsRuleProvider"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="options">The options.</param>
        public PrincipalOptionsRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(LiteralPrincipalOption fragment)
        {
            // Literal, identifier and ON/OFF options each hold a single name = value pair, so one
            // equals rule on the whole fragment covers it.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(IdentifierPrincipalOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(OnOffPrincipalOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(PasswordAlterPrincipalOption fragment)
        {
            // A password alter option can hold more than one equals sign, so each sign gets its
            // own rule instead of one rule for the fragment.
            foreach (var equals in fragment.GetTokens().AllOfType(TSqlTokenType.EqualsSign))
            {
                m_Rules.AddRuleForEquals(equals, m_Options);
            }
        }
    }
}
