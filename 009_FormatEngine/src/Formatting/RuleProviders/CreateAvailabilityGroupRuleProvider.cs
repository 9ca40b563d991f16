/*
 * Adds layout rules for CREATE AVAILABILITY GROUP. The statement gets a collapsible clause breaker
 * named "Clause" and a second rule named "Items" using the configured first-list-item break type,
 * with breaks before FOR, REPLICA and the first replica's WITH, and its database and replica lists
 * are aligned to FOR. Per-replica handling later reuses the "Clause" breaker through the parent's
 * rules, so the statement must be processed before its replicas. Primary and secondary role
 * options align their parentheses to their role keyword.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using JetBrains.Annotations;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    [UsedImplicitly]
    internal class CreateAvailabilityGroupRuleProvider : IRuleProvider<CreateAvailabilityGroupStatement>,
                                                         IRuleProvider<AvailabilityReplica>,
                                                         IRuleProvider<AvailabilityReplicaOption>,
                                                         IRuleProvider<PrimaryRoleReplicaOption>,
                                                         IRuleProvider<SecondaryRoleReplicaOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAvailabilityGroupRuleProvider([NotNull] IRuleCollector rules, [NotNull] LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor([NotNull] CreateAvailabilityGroupStatement fragment)
        {
            var groupBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker()
                .Named("Clause");
            m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType)
                .Named("Items");

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            var forToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.For);
            groupBreaker.BreakOn(forToken);

            // REPLICA gets a break only when databases precede it; with no databases, the replicas
            // follow FOR directly.
            if (fragment.Databases.Any())
            {
                m_ListRuleProvider.Align(fragment.Databases).To(forToken);

                if (fragment.Replicas.Any())
                {
                    var replicaIdentifierToken =
                        fragment.Replicas.GetTokensBeforeFragment().FirstIdentifierToken("REPLICA");
                    groupBreaker.BreakOn(replicaIdentifierToken);
                }
            }
            if (fragment.Replicas.Any())
            {
                // The first WITH among the replicas' own tokens belongs to the first replica's
                // option list.
                var replicaToken = fragment.Replicas.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                groupBreaker.BreakOn(replicaToken);

                // Replicas align to FOR, the same anchor used for the databases.
                m_ListRuleProvider.Align(fragment.Replicas).To(forToken);
            }
        }

        public void ProvideFor([NotNull] AvailabilityReplica fragment)
        {
            // Looks up the breaker that the statement registered as "Clause" under its
            // AvailabilityGroupStatement parent, so each replica's WITH breaks within the
            // statement's clause layout rather than in a new one.
            var groupBreaker = m_Rules.GetRulesForParent<AvailabilityGroupStatement>().GetBreakerWithName("Clause");

            // Replicas without options add nothing; otherwise WITH breaks and the options align as
            // a parenthesised list after it.
            if (fragment.Options.Any())
            {
                var withToken = fragment.Options.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                groupBreaker.BreakOn(withToken);
                m_ParenthesisedListRuleProvider.Align(fragment.Options).To(withToken, false);
            }
        }

        public void ProvideFor([NotNull] AvailabilityReplicaOption fragment)
        {
            // Each replica option gets its own equals rule.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Finds the PRIMARY_ROLE keyword and the parentheses enclosing this option, then aligns
        /// the parenthesised content to that keyword; the SECONDARY_ROLE handler below works the
        /// same way.
        /// </summary>
        public void ProvideFor([NotNull] PrimaryRoleReplicaOption fragment)
        {
            var identifierToken = fragment.GetTokens().FirstIdentifierToken("PRIMARY_ROLE");
            var containingParentheses = fragment.ContainingParentheses();
            m_ParenthesisRuleProvider.Align(containingParentheses.Start, containingParentheses.End, fragment)
                .With(true).To(identifierToken);
        }

        public void ProvideFor([NotNull] SecondaryRoleReplicaOption fragment)
        {
            var identifierToken = fragment.GetTokens().FirstIdentifierToken("SECONDARY_ROLE");
            var containingParentheses = fragment.ContainingParentheses();
            m_ParenthesisRuleProvider.Align(containingParentheses.Start, containingParentheses.End, fragment)
                .With(true).To(identifierToken);
        }
    }
}
