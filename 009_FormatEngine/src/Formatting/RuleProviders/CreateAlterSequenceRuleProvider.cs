/*
 * Builds layout rules for CREATE and ALTER SEQUENCE statements and for the data type option inside
 * them. The statement gets DDL clause alignment after its first token, plus one clause breaker
 * that breaks before each sequence option. The data type option gets only an alignment rule and no
 * breaks.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterSequenceRuleProvider :
        IRuleProvider<SequenceStatement>,
        IRuleProvider<DataTypeSequenceOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateAlterSequenceRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // Created once per provider and reused for every sequence statement handled by this
            // instance.
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(SequenceStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            // A break goes at the first token of each option, so "START WITH 1 INCREMENT BY 5"
            // breaks before START and INCREMENT; with no options, no breaks are added.
            foreach (var sequenceOption in fragment.SequenceOptions)
            {
                var option = sequenceOption.GetTokens().FirstTokenOfAnyType;
                breaker.BreakOn(option);
            }
        }

        public void ProvideFor(DataTypeSequenceOption fragment)
        {
            m_Rules.AddRuleFor(fragment).WhichAligns().With(0, false, true, false);
        }
    }
}
