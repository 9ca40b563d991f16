/*
 * Registers layout rules for DELETE statements. It adds a clause breaker that can collapse short
 * statements, an "Items" breaker and tab-stop aligner driven by the first-list-item option, and an
 * alignment for the FROM keyword. A separate row filter provider then adds line breaks for the
 * filter.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class DeleteRuleProvider : IRuleProvider<DeleteSpecification>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public DeleteRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(DeleteSpecification fragment)
        {
            m_Rules.AddRuleFor(fragment).WithCollapseDmlIfShort(m_Options).NewClauseBreaker();
            //we break the items in the list 
            m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType)
                .Named("Items");
            m_Rules.AddRuleFor(fragment).WhichVerticallyAligns().Named("Items").AsTabStop();

            TSqlParserToken fromClauseStart = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.From);
            // A DELETE may have no FROM keyword; in that case no token is found and the alignment
            // is skipped.
            if (fromClauseStart != null)
                m_Rules.AddRuleFor(fromClauseStart).WhichAligns().With(0, false, false, true);


            // A fresh row filter provider is made on each call, sharing this provider's rule
            // collector and options.
            var rowFilterRuleProvider = new RowFilterRuleProvider(m_Rules, m_Options);
            rowFilterRuleProvider.AddLineBreaksForRowFilter(fragment);
        }
    }
}
