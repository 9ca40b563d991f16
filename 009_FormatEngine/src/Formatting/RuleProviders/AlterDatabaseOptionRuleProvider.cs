/*
 * Lays out several ALTER DATABASE SET options by aligning their parenthesised parts to the option
 * keyword. Each handler finds its keyword among the fragment's identifier tokens and passes the
 * inner items to a parenthesis helper or a parenthesised-list helper, both built once in the
 * constructor. Change-tracking details also get an equals rule of their own. FILESTREAM has no
 * item fragments, so its items are built from single keyword tokens.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class AlterDatabaseOptionRuleProvider : IRuleProvider<AutoCreateStatisticsDatabaseOption>,
    IRuleProvider<ChangeTrackingDatabaseOption>, IRuleProvider<ChangeTrackingOptionDetail>,
    IRuleProvider<FileStreamDatabaseOption>, IRuleProvider<QueryStoreDatabaseOption>, IRuleProvider<RemoteDataArchiveDatabaseOption>
  {
    private readonly IRuleCollector m_Rules;
    private readonly LayoutOptions m_Options;
    private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
    private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

    public AlterDatabaseOptionRuleProvider(IRuleCollector rules, LayoutOptions options)
    {
      m_Rules = rules;
      m_Options = options;
      m_ParenthesisRuleProvider = ParenthesisRuleProvider.ForCreateAlterStatement(m_Rules, options);
      m_ParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForDdlStatement(rules, options);
    }

    public void ProvideFor(AutoCreateStatisticsDatabaseOption fragment)
    {
      // Parentheses exist only with the INCREMENTAL setting, so nothing is aligned otherwise. The
      // whole parenthesised range, from start to end, is aligned to the AUTO_CREATE_STATISTICS
      // keyword.
      if (fragment.HasIncremental)
      {
        var autoCreateStatisticsToken = fragment.GetTokens().FirstIdentifierToken("AUTO_CREATE_STATISTICS");
        var parenthesesRange = fragment.ContainingParentheses();
        m_ParenthesisRuleProvider.Align(parenthesesRange.Start, parenthesesRange.End, fragment).To(autoCreateStatisticsToken);
      }
    }

    public void ProvideFor(ChangeTrackingDatabaseOption fragment)
    {
      if (fragment.Details.Any())
      {
        var changeTrackingToken = fragment.GetTokens().FirstIdentifierToken("CHANGE_TRACKING");
        m_ParenthesisRuleProvider.Align(fragment.Details).To(changeTrackingToken);
      }
    }

    public void ProvideFor(ChangeTrackingOptionDetail fragment)
    {
      // Adds the equals rule for each detail, using m_Options.
      m_Rules.AddRuleForEquals(fragment, m_Options);
    }

    public void ProvideFor(FileStreamDatabaseOption fragment)
    {
      var fileStreamToken = fragment.GetTokens().FirstIdentifierToken("FILESTREAM");
      // Collects one item for each FILESTREAM setting that is present, each a fake fragment that
      // spans only that setting's keyword token.
      var bob = new List<TSqlFragment>();
      if (fragment.NonTransactedAccess.HasValue)
      {
        var nonTransactedAccessToken = fragment.GetTokens().FirstIdentifierToken("NON_TRANSACTED_ACCESS");
        TSqlFragment nonTransactedAccess = new TokenRange(nonTransactedAccessToken).AsFakeFragment(fragment.ScriptTokenStream);
        bob.Add(nonTransactedAccess);
      }

      if (fragment.DirectoryName != null)
      {
        var directoryNameToken = fragment.GetTokens().FirstIdentifierToken("DIRECTORY_NAME");
        TSqlFragment directoryName = new TokenRange(directoryNameToken).AsFakeFragment(fragment.ScriptTokenStream);
        bob.Add(directoryName);
      }

      // Sorting by StartOffset keeps the items in script order. If DIRECTORY_NAME is written
      // before NON_TRANSACTED_ACCESS, it comes first even though it was added second.
      bob = bob.OrderBy(x => x.StartOffset).ToList();

      // With neither setting present the list is empty and no alignment is added.
      if (bob.Any())
      {
        m_ParenthesisedListRuleProvider.Align(bob).To(fileStreamToken, false);
      }
    }

    public void ProvideFor(QueryStoreDatabaseOption fragment)
    {
      // The keyword is looked up even when there are no options, but it is only used when the list
      // has items.
      var queryStoreToken = fragment.GetTokens().FirstIdentifierToken("QUERY_STORE");
      if (fragment.Options.Any())
      {
        m_ParenthesisedListRuleProvider.Align(fragment.Options).To(queryStoreToken, false);
      }
    }

    public void ProvideFor(RemoteDataArchiveDatabaseOption fragment)
    {
      var remoteArchiveToken = fragment.GetTokens().FirstIdentifierToken("REMOTE_DATA_ARCHIVE");
      if (fragment.Settings.Any())
      {
        m_ParenthesisedListRuleProvider.Align(fragment.Settings).To(remoteArchiveToken, false);
      }
    }
  }
}
