/*
 * Registers layout rules for CREATE SPATIAL INDEX and its bounding-box and grid options. The
 * statement handler aligns clauses after the first token and breaks before the first ON, WITH,
 * USING and a trailing filegroup ON. It also aligns the spatial column's parentheses to the token
 * that follows the first ON. The option handlers only add equals-sign rules, so nested
 * bounding-box and grid parameters get their own spacing.
 */
namespace Format.Engine.Formatting.RuleProviders
{
 using System.Linq;
 using Helpers;
 using Microsoft.SqlServer.TransactSql.ScriptDom;
 using Options;
 using RuleCollection;
 using RuleProviders.Common.AlignmentOption;

 internal class CreateAlterSpatialIndexRuleProvider
  : IRuleProvider<CreateSpatialIndexStatement>,
    IRuleProvider<BoundingBoxSpatialIndexOption>,
    IRuleProvider<BoundingBoxParameter>,
    IRuleProvider<GridsSpatialIndexOption>,
    IRuleProvider<GridParameter>
 {
  private readonly IRuleCollector m_Rules;
  private readonly LayoutOptions m_Options;
  private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
  private readonly Common.ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
  private readonly Common.ParenthesisRuleProvider m_ParenthesisRuleProvider;
  private readonly Common.ListRuleProvider m_ListRuleProvider;

  public CreateAlterSpatialIndexRuleProvider(IRuleCollector rules, LayoutOptions options)
  {
   this.m_Rules = rules;
   this.m_Options = options;
   this.m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(this.m_Rules, this.m_Options);
   // A plain parenthesised-list provider built with both extra arguments null, unlike the
   // preset-based providers used for ordinary indexes.
   this.m_ParenthesisedListRuleProvider = new Common.ParenthesisedListRuleProvider(this.m_Rules, this.m_Options, null, null);
   this.m_ParenthesisRuleProvider = new Common.ParenthesisRuleProvider(this.m_Rules, this.m_Options);
   this.m_ListRuleProvider = new Common.ListRuleProvider(this.m_Rules, this.m_Options);
  }

  public void ProvideFor(CreateSpatialIndexStatement fragment)
  {
   this.m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

   var clauseBreaker = this.m_Rules
    .AddRuleFor(fragment).WithCollapseDdlIfShort(this.m_Options)
    .NewClauseBreaker();

   var beforeWithToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);

   clauseBreaker.BreakOn(beforeWithToken);

   // The spatial column's parentheses are aligned to the first token after ON, which is the start
   // of the table name.
   this.m_ParenthesisRuleProvider.Align(fragment.SpatialColumnName)
    .To(
     fragment.GetTokensAfterToken(beforeWithToken).FirstTokenOfAnyType);

   if (fragment.SpatialIndexOptions.Any())
   {
    this.FormatOptions(fragment, clauseBreaker);
   }

   if (fragment.SpatialIndexingScheme != SpatialIndexingSchemeType.None)
   {
    var beforeUsing = fragment.GetTokens().FirstIdentifierToken("USING");

    clauseBreaker.BreakOn(beforeUsing);
   }

   if (fragment.OnFileGroup != null)
   {
    // Searching the tokens in reverse finds the last ON, the one before the filegroup, rather than
    // the ON before the table.
    var beforeOn = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.On);

    clauseBreaker.BreakOn(beforeOn);
   }
  }

  public void ProvideFor(BoundingBoxSpatialIndexOption fragment)
  {
   var beforeEquals = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.EqualsSign);

   this.m_Rules.AddRuleForEquals(beforeEquals, this.m_Options);

   // Bounding-box parameters stay on one line because new lines are suppressed, and they are
   // aligned relative to the equals sign.
   this.m_ListRuleProvider.Align(fragment.BoundingBoxParameters)
    .With(suppressNewLines: true)
    .To(beforeEquals, true);
  }

  public void ProvideFor(BoundingBoxParameter fragment)
  {
   this.m_Rules.AddRuleForEquals(fragment, this.m_Options);
  }

  public void ProvideFor(GridsSpatialIndexOption fragment)
  {
   this.m_Rules.AddRuleForEquals(fragment, this.m_Options);
  }

  public void ProvideFor(GridParameter fragment)
  {
   this.m_Rules.AddRuleForEquals(fragment, this.m_Options);
  }

  /// <summary>
  /// Called only when options exist. WITH gets one line break before it and becomes a clause break,
  /// each option gets an equals rule, and the list is aligned to WITH.
  /// </summary>
  private void FormatOptions(CreateSpatialIndexStatement fragment, RuleCollection.Fluent.IFluentBreaker clauseBreaker)
  {
   var beforeFirstOption = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

   this.m_Rules.AddRuleFor(beforeFirstOption).WhichAligns().With(lineBreaksBefore: 1);

   clauseBreaker.BreakOn(beforeFirstOption);

   foreach (var option in fragment.SpatialIndexOptions)
   {
    this.m_Rules.AddRuleForEquals(option, this.m_Options);
   }

   this.m_ParenthesisedListRuleProvider.Align(fragment.SpatialIndexOptions)
    .To(beforeFirstOption);
  }
 }
}
