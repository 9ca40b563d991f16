/*
 * Registers layout rules for CREATE and ALTER CREDENTIAL statements, which share one path for
 * their IDENTITY and SECRET options. The shared path aligns clauses, builds fragments for the
 * options present, sorts them into source order and, when there is at least one, breaks the
 * statement at WITH, adds an equals rule to each and aligns them as a list to WITH. CREATE
 * additionally adds a collapse-if-short rule and a break at the FOR that opens the cryptographic
 * provider clause.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    class CreateAlterCredentialRuleProvider : IRuleProvider<CreateCredentialStatement>,
                                              IRuleProvider<AlterCredentialStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateAlterCredentialRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(CreateCredentialStatement fragment)
        {
            ProvideForCommon(fragment);

            // The FOR clause exists only when a provider name was written, so there is nothing to
            // break on otherwise.
            if (fragment.CryptographicProviderName != null)
            {
                m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker()
                       .BreakOn(fragment.CryptographicProviderName.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.For));
            }
        }

        public void ProvideFor(AlterCredentialStatement fragment)
        {
            ProvideForCommon(fragment);
        }

        private void ProvideForCommon(CredentialStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            var options = GetOptions(fragment);
            // With no IDENTITY and no SECRET there is no WITH clause, so no breaker, equals rule
            // or alignment is added.
            if (options.Any())
            {
                // The list is in source order, so this looks before whichever option is written
                // first; for WITH SECRET = 'a', IDENTITY = 'b' that is SECRET.
                var withKeyword = options.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);

                m_Rules.AddRuleFor(fragment).NewClauseBreaker()
                       .BreakOn(withKeyword);

                foreach (var option in options)
                {
                    m_Rules.AddRuleForEquals(option, m_Options);
                }

                m_ListRuleProvider.Align(options)
                                  .To(withKeyword, true);
            }
        }

        /// <summary>
        /// Returns zero, one or two option fragments, each starting at its keyword, so the equals
        /// and list rules cover the keyword as well as the value.
        /// </summary>
        private static List<TSqlFragment> GetOptions(CredentialStatement fragment)
        {
            var options = new List<TSqlFragment>();

            if (fragment.Identity != null)
            {
                // IDENTITY is given as a token type while SECRET is given as a text string.
                var identityOption = fragment.Identity.AsFakeFragmentWithStart(TSqlTokenType.Identity);
                options.Add(identityOption);
            }

            if (fragment.Secret != null)
            {
                var secretOption = fragment.Secret.AsFakeFragmentWithStart("SECRET");
                options.Add(secretOption);
            }

            // Sorting by start offset undoes the fixed IDENTITY-then-SECRET add order, so both
            // orders in the source give a list matching the text.
            return options.OrderBy(x => x.StartOffset)
                          .ToList();
        }
    }
}
