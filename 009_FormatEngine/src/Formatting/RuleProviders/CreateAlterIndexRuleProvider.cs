/*
 * Registers layout rules for CREATE INDEX, CREATE COLUMNSTORE INDEX, CREATE XML INDEX, ALTER INDEX
 * and inline index definitions in one shared rule collector. Each ProvideFor finds keyword tokens
 * in the fragment's token stream and asks a clause breaker to break before them. It then aligns
 * column and option lists through parenthesised-list helpers. The three CREATE forms run
 * ProvideForCommonCreateIndex first and then add breaks for their own extra clauses. The helper
 * providers are built once in the constructor over the same collector and options, so rules from
 * every call gather in one place.
 */
namespace Format.Engine.Formatting.RuleProviders
{
 using System.Collections.Generic;
 using System.Linq;
 using Format.Engine.Formatting.Helpers;
 using Format.Engine.Formatting.Options;
 using Format.Engine.Formatting.RuleCollection;
 using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
 using Microsoft.SqlServer.TransactSql.ScriptDom;

 internal class CreateAlterIndexRuleProvider
  : IRuleProvider<CreateIndexStatement>,
    IRuleProvider<CreateColumnStoreIndexStatement>,
    IRuleProvider<CreateXmlIndexStatement>,
    IRuleProvider<AlterIndexStatement>,
    IRuleProvider<IndexDefinition>
 {
  private readonly IRuleCollector m_Rules;
  private readonly LayoutOptions m_Options;
  private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
  /// <summary>
  /// Built from the constraint-columns preset and used for key column lists and the INCLUDE list,
  /// both aligned to CREATE.
  /// </summary>
  private readonly Common.ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
  /// <summary>
  /// Built from the constraint-options preset and used for index option lists in CREATE and ALTER,
  /// and also for the column list of an IndexDefinition.
  /// </summary>
  private readonly Common.ParenthesisedListRuleProvider m_IndexColumnsListRuleProvider;

  public CreateAlterIndexRuleProvider(IRuleCollector rules, LayoutOptions options)
  {
    this.m_Rules = rules;
    this.m_Options = options;
    this.m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(this.m_Rules, this.m_Options);
    this.m_ParenthesisedListRuleProvider = Common.ParenthesisedListRuleProvider.ForConstraintColumns(this.m_Rules, this.m_Options);
    this.m_IndexColumnsListRuleProvider = Common.ParenthesisedListRuleProvider.ForConstraintOptions(this.m_Rules, this.m_Options);
  }

  public void ProvideFor(CreateIndexStatement fragment)
  {
   // Translated80SyntaxTo90 is passed on so that the older option syntax gets a break before WITH
   // but no parenthesised alignment.
   this.ProvideForCommonCreateIndex(fragment, fragment.Columns, fragment.IndexOptions, fragment.FilterPredicate, fragment.Translated80SyntaxTo90);

   if (fragment.IncludeColumns.Any())
   {
    // A second rule for the same fragment, this one with collapse-if-short, carries the INCLUDE
    // break, because the breaker inside the common method is created without that setting.
    var clauseBreaker = this.m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(this.m_Options).NewClauseBreaker();

    var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
    // INCLUDE is matched by identifier text among the tokens that come before the include column
    // list.
    var beforeToken = fragment.IncludeColumns.GetTokensBeforeFragment().FirstIdentifierToken("INCLUDE");

    clauseBreaker.BreakOn(beforeToken);

    this.m_ParenthesisedListRuleProvider.Align(fragment.IncludeColumns).To(firstToken);
   }
  }

  public void ProvideFor(CreateColumnStoreIndexStatement fragment)
  {
   this.ProvideForCommonCreateIndex(fragment, fragment.Columns, fragment.IndexOptions, fragment.FilterPredicate);

   if (fragment.OnFileGroupOrPartitionScheme != null)
   {
    var clauseBreaker = this.m_Rules.AddRuleFor(fragment).NewClauseBreaker();

    // IfOfType keeps the token just before the filegroup or partition scheme only when it is ON.
    var firstToken = fragment.OnFileGroupOrPartitionScheme.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.On);

    clauseBreaker.BreakOn(firstToken);
   }
  }

  public void ProvideFor(CreateXmlIndexStatement fragment)
  {
   // The optional single XML column is wrapped in a list so the generic common method can handle
   // it. A null column gives an empty list, so no column alignment is added, and null is passed
   // because this statement has no filter predicate.
   var columns = fragment.XmlColumn == null ? new List<TSqlFragment>() :
            new List<TSqlFragment> { fragment.XmlColumn };

   this.ProvideForCommonCreateIndex(fragment, columns, fragment.IndexOptions, null);

   if (fragment.SecondaryXmlIndexName != null)
   {
    var clauseBreaker = this.m_Rules.AddRuleFor(fragment).NewClauseBreaker();
    // USING is matched by identifier text among the tokens before the secondary index name.
    var firstToken = fragment.SecondaryXmlIndexName.GetTokensBeforeFragment().FirstIdentifierToken("USING");
    clauseBreaker.BreakOn(firstToken);
   }
  }

  /// <summary>
  /// Clause alignment is registered first. The method then breaks before the first ON, before WITH
  /// when options exist, and before WHERE when a filter is present. Columns are aligned to CREATE,
  /// and parenthesised options are aligned to WITH.
  /// </summary>
  private void ProvideForCommonCreateIndex<TColumnType>(
   TSqlStatement fragment,
   IList<TColumnType> columns,
   IList<IndexOption> indexOptions,
   BooleanExpression filterPredicate,
   bool isBackwardsCompatibleSyntax = false)
   where TColumnType : TSqlFragment
  {
   var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);

   var clauseBreaker = this.m_Rules.AddRuleFor(fragment).NewClauseBreaker();

   this.m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

   // Takes the first ON in the whole statement, which comes before any ON in a later filegroup
   // clause.
   var beforeWithToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);

   clauseBreaker.BreakOn(beforeWithToken);

   if (columns.Any())
   {
    this.m_ParenthesisedListRuleProvider.Align(columns).To(firstToken);
   }

   if (indexOptions.Any())
   {
    var beforeToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

    clauseBreaker.BreakOn(beforeToken);

    // Options are aligned only when written in parentheses and not in backwards-compatible syntax,
    // so WITH (PAD_INDEX = ON) is aligned while the legacy form only gets the break.
    if (!isBackwardsCompatibleSyntax && indexOptions.SurroundingParentheses() != null)
    {
     this.m_IndexColumnsListRuleProvider.Align(indexOptions).To(beforeToken);
    }
   }

   if (filterPredicate != null)
   {
    // IfOfType keeps the token just before the predicate only when it is WHERE.
    var beforeWhere = filterPredicate.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Where);
    clauseBreaker.BreakOn(beforeWhere);
   }
  }

  public void ProvideFor(AlterIndexStatement fragment)
  {
   this.m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

   var clauseBreaker = this.m_Rules.AddRuleFor(fragment).NewClauseBreaker();

   if (fragment.IndexOptions.Any())
   {
    // Option lists in ALTER INDEX are introduced by either WITH or SET, so the first token of
    // either type is used as the break and alignment anchor.
    var beforeToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With, TSqlTokenType.Set);
    clauseBreaker.BreakOn(beforeToken);

    this.m_IndexColumnsListRuleProvider.Align(fragment.IndexOptions).To(beforeToken);
   }

   // For the SET and UpdateSelectiveXmlPaths types, no search is made for an alteration keyword.
   // All other types break before the first DISABLE, REBUILD or REORGANIZE identifier.
   if (
       fragment.AlterIndexType != AlterIndexType.Set &&
       fragment.AlterIndexType != AlterIndexType.UpdateSelectiveXmlPaths)
   {
    var beforeAlteration = fragment.GetTokens().FirstIdentifierToken("DISABLE", "REBUILD", "REORGANIZE");
    clauseBreaker.BreakOn(beforeAlteration);
   }

   var beforePartition = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);
   clauseBreaker.BreakOn(beforePartition);

   if (fragment.Partition != null)
   {
    // The partition value is wrapped as a fragment that starts at the PARTITION word, so the
    // equals rule spans PARTITION = n.
    var idFragment = fragment.Partition.AsFakeFragmentWithStart("PARTITION");
    m_Rules.AddRuleForEquals(idFragment, m_Options);
   }
  }

  public void ProvideFor(IndexDefinition fragment)
  {
   var clauseBreaker = this.m_Rules
    .AddRuleFor(fragment).WithCollapseDdlIfShort(this.m_Options)
    .NewClauseBreaker();

   this.m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

   if (fragment.Columns.Any())
   {
    // The column list is aligned to the INDEX keyword token rather than to a leading CREATE.
    var beforeColumnList = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Index);
    this.m_IndexColumnsListRuleProvider.Align(fragment.Columns).To(beforeColumnList);
   }

   if (fragment.IndexOptions.Any())
   {
    var beforeWith = fragment.IndexOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
    // WITH gets an alignment rule that uses BeforeAndAfter(true) and is also a clause break point.
    this.m_Rules.AddRuleFor(beforeWith).WhichAligns().Using(new BeforeAndAfter(true));

    clauseBreaker.BreakOn(beforeWith);
   }
  }
 }
}
