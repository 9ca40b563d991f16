/*
 * Lays out an ALTER AUTHORIZATION statement by adding clause breaks at its first ON and first TO
 * tokens and aligning the statement after its first token.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class AlterAuthorizationRuleProvider : IRuleProvider<AlterAuthorizationStatement>
  {
    private readonly IRuleCollector m_Rules;
    private readonly LayoutOptions m_Options;
    private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

    public AlterAuthorizationRuleProvider(IRuleCollector rules, LayoutOptions options)
    {
      m_Rules = rules;
      m_Options = options;
      m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
     }

    public void ProvideFor(AlterAuthorizationStatement fragment)
    {
      var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

      // Only the first ON and the first TO in the statement's tokens become break points; later
      // occurrences get no break from here.
      clauseBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On));
      clauseBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.To));

      m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
    }
  }
}
