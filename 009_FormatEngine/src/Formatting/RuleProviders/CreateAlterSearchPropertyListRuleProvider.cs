/*
 * Builds layout rules for CREATE and ALTER SEARCH PROPERTY LIST statements and for the ADD action
 * inside ALTER. CREATE gets clause breaks before FROM and before AUTHORIZATION, each only when the
 * source list or owner is present. ALTER only aligns its clauses. An ADD action breaks before ADD
 * and WITH, gives each property option an equals-sign rule, and lays those options out as a
 * parenthesised list aligned to WITH.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterSearchPropertyListRuleProvider : IRuleProvider<CreateSearchPropertyListStatement>,
                                                               IRuleProvider<AlterSearchPropertyListStatement>,
                                                               IRuleProvider<AddSearchPropertyListAction>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterSearchPropertyListRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateSearchPropertyListStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
            if (fragment.SourceSearchPropertyList != null)
            {
                // The first token before the source list name is checked to be FROM before it is
                // used as the break point.
                var fromToken = fragment.SourceSearchPropertyList.GetTokensBeforeFragment().FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.From);
                clauseBreaker.BreakOn(fromToken);
            }

            if (fragment.Owner != null)
            {
                // Same check as for FROM, here for the AUTHORIZATION keyword before the owner.
                var authorizationToken = fragment.Owner.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Authorization);
                clauseBreaker.BreakOn(authorizationToken);
            }
        }

        public void ProvideFor(AlterSearchPropertyListStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
        }

        public void ProvideFor(AddSearchPropertyListAction fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            var addToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Add);
            var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            clauseBreaker.BreakOn(addToken);
            clauseBreaker.BreakOn(withToken);

            // The options are built once, so the equals rules and the list alignment work on the
            // same fake fragments.
            var options = GetOptions(fragment);
            foreach (var option in options)
            {
                m_Rules.AddRuleForEquals(option, m_Options);
            }

            m_ParenthesisedListRuleProvider.Align(options).To(withToken, false);
        }

        /// <summary>
        /// Collects whichever of the three property values are set. Each is wrapped in a fake
        /// fragment starting at its keyword, so keyword and value form one item. Absent values are
        /// skipped, and the result is an empty list when none is set.
        /// </summary>
        private static List<TSqlFragment> GetOptions(AddSearchPropertyListAction fragment)
        {
            var options = new List<TSqlFragment>();
            if (fragment.Description != null)
            {
                options.Add(fragment.Description.AsFakeFragmentWithStart("PROPERTY_DESCRIPTION"));
            }

            if (fragment.Id != null)
            {
                options.Add(fragment.Id.AsFakeFragmentWithStart("PROPERTY_INT_ID"));
            }

            if (fragment.Guid != null)
            {
                options.Add(fragment.Guid.AsFakeFragmentWithStart("PROPERTY_SET_GUID"));
            }
            // Sorting by start offset makes the list follow the text rather than the fixed
            // collection order. For example, text giving PROPERTY_SET_GUID before PROPERTY_INT_ID
            // is collected as Id, Guid but returned as Guid, Id.
            return options.OrderBy(x => x.StartOffset).ToList();
        }

    }
}
