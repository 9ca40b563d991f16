/*
 * Lays out CREATE USER and ALTER USER statements. Each handler finds its leading CREATE or ALTER
 * token, registers clause alignment after it, and passes the token to AlignOptions, which adds
 * rules only when user options exist.
 */
namespace Format.Engine.Formatting.RuleProviders
{
 using System.Linq;
 using Common.AlignmentOption;
 using Helpers;
 using Microsoft.SqlServer.TransactSql.ScriptDom;
 using Options;
 using RuleCollection;

 internal class CreateAlterUserRuleProvider
  : IRuleProvider<CreateUserStatement>,
    IRuleProvider<AlterUserStatement>
 {
  private readonly IRuleCollector m_Rules;
  private readonly LayoutOptions m_Options;
  private readonly Common.ListRuleProvider m_ListRuleProvider;
  private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

  public CreateAlterUserRuleProvider(IRuleCollector rules, LayoutOptions options)
  {
   this.m_Rules = rules;
   this.m_Options = options;
   this.m_ListRuleProvider = new Common.ListRuleProvider(this.m_Rules, this.m_Options);
   this.m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(this.m_Rules, this.m_Options);
  }

  public void ProvideFor(AlterUserStatement fragment)
  {
   var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Alter);
   this.m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

   this.AlignOptions(fragment, firstToken);
  }

  public void ProvideFor(CreateUserStatement fragment)
  {
   var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
   this.m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

   this.AlignOptions(fragment, firstToken);
  }

  /// <summary>
  /// Returns early when there are no options, so no collapse rule is registered for plain
  /// statements. WITH is checked for null and, if absent, only the list alignment to the leading
  /// token is added.
  /// </summary>
  private void AlignOptions(UserStatement fragment, TSqlParserToken firstToken)
  {
   if (!fragment.UserOptions.Any())
   {
    return;
   }

   var clauseBreaker = this.m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(this.m_Options).NewClauseBreaker();

   var beforeWith = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
   if (beforeWith != null)
   {
    clauseBreaker.BreakOn(beforeWith);
   }

   this.m_ListRuleProvider.Align(fragment.UserOptions).To(firstToken, true);
  }
 }
}
