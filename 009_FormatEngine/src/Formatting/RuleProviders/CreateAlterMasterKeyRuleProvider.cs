/*
 * Registers layout rules for master key statements and for ALTER SERVICE MASTER KEY. A master key
 * statement only gets an equals rule. For ALTER SERVICE MASTER KEY, clauses are aligned after the
 * first token, then any OLD_PASSWORD and OLD_ACCOUNT values are built into option fragments in
 * source order. When at least one exists, each gets an equals rule, the statement gets a
 * collapsing clause breaker, and the options are aligned to the preceding WITH, where the
 * statement also breaks.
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
    class CreateAlterMasterKeyRuleProvider : IRuleProvider<MasterKeyStatement>, 
                                             IRuleProvider<AlterServiceMasterKeyStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateAlterMasterKeyRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(MasterKeyStatement fragment)
        {
            // The equals rule is applied to the statement fragment itself rather than to separate
            // option fragments.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(AlterServiceMasterKeyStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            var options = GetOptions(fragment);
            
            // With neither old password nor old account there is no WITH clause, so no breaker is
            // created.
            if (options.Any())
            {
                foreach (var option in options)
                {
                    m_Rules.AddRuleForEquals(option, m_Options);
                }

                // The breaker is created here but given its WITH break point only after the list
                // is aligned.
                var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
                // Tokens before the first option in source order are searched, so this is the WITH
                // that opens the option list.
                var withKeyword = options.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);

                m_ListRuleProvider.Align(options)
                                    .To(withKeyword, true);

                breaker.BreakOn(withKeyword);
            }
        }

        private static List<TSqlFragment> GetOptions(AlterServiceMasterKeyStatement fragment)
        {
            var options = new List<TSqlFragment>();

            if (fragment.Password != null)
            {
                // Password is shown under OLD_PASSWORD and Account under OLD_ACCOUNT, so each
                // fragment includes its keyword.
                options.Add(fragment.Password.AsFakeFragmentWithStart("OLD_PASSWORD"));
            }

            if (fragment.Account != null)
            {
                options.Add(fragment.Account.AsFakeFragmentWithStart("OLD_ACCOUNT"));
            }

            // Sorting by start offset puts the options in the order they appear in the source,
            // whichever was added first.
            return options.OrderBy(x => x.StartOffset)
                          .ToList();
        }
    }
}
