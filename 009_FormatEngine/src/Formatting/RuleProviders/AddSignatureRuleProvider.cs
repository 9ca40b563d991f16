/*
 * Lays out an ADD SIGNATURE statement. It aligns the statement after its first token, starts a
 * clause at the first BY token, and aligns the crypto list to that BY position. Both helpers are
 * built in the constructor with the same rule collector and options as the provider.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class AddSignatureRuleProvider : IRuleProvider<AddSignatureStatement>
  {
    private readonly IRuleCollector m_Rules;
    private readonly LayoutOptions m_Options;
    private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
    private readonly ListRuleProvider m_ListRuleProvider; 

    public AddSignatureRuleProvider(IRuleCollector rules, LayoutOptions options)
    {
      m_Rules = rules;
      m_Options = options;
      m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
      m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);

    }

    public void ProvideFor(AddSignatureStatement fragment)
    {
      m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

      // The clause breaker belongs to the rule added for this fragment, which takes its short-DDL
      // collapse setting from m_Options.
      var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

      var byBreakPosition = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.By);

      clauseBreaker.BreakOn(byBreakPosition);

      m_ListRuleProvider.Align(fragment.Cryptos).To(byBreakPosition, true);
    }
  }
}
