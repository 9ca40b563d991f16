/*
 * Lays out ALTER AVAILABILITY GROUP statements and their actions. The statement handler registers
 * a breaker named "Clause" and a rule named "Items", breaks after the group name and aligns any
 * replicas to that point. The action handler looks up the "Clause" breaker on the parent
 * statement's rules, so the statement must be handled before its actions.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class AlterAvailabilityGroupRuleProvider : IRuleProvider<AlterAvailabilityGroupStatement>, IRuleProvider<AlterAvailabilityGroupAction>
  {
    private readonly IRuleCollector m_Rules;
    private readonly LayoutOptions m_Options;
    private readonly ListRuleProvider m_ListRuleProvider;
    private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

    public AlterAvailabilityGroupRuleProvider(IRuleCollector rules, LayoutOptions options)
    {
      m_Rules = rules;
      m_Options = options;
      // Replica lists are built with no break before their first item.
      m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options, firstItemBreakType: BreakType.Never);
      m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
    }

    public void ProvideFor(AlterAvailabilityGroupStatement fragment)
    {
      var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker().Named("Clause");
      m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType).Named("Items");
      m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

      // The break point is the first token after the name fragment, so the next clause starts
      // right after the group name.
      var endTokenOfName = fragment.Name.GetTokensAfterFragment().FirstTokenOfAnyType;

      clauseBreaker.BreakOn(endTokenOfName);

      if (fragment.Replicas.Any())
      {
        m_ListRuleProvider.Align(fragment.Replicas).To(endTokenOfName, false);
      }
    }

    public void ProvideFor(AlterAvailabilityGroupAction fragment)
    {
      var clauseBreaker = m_Rules.GetRulesForParent<AlterAvailabilityGroupStatement>().GetBreakerWithName("Clause");
      // Each action starts a new clause at its own first token, using the breaker taken from the
      // enclosing statement.
      var startTokenOfAlgorithm = fragment.GetTokens().FirstTokenOfAnyType;
      clauseBreaker.BreakOn(startTokenOfAlgorithm);
    }
  }
}
