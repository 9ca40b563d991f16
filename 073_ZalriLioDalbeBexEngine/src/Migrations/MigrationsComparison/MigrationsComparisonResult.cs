/*
 * Holds the two compared folders and the per-script results of one comparison. The constructor
 * copies the passed sequence into a new list and wraps it read-only, so later changes to the
 * caller's collection do not show here.
 */
using System.Collections.Generic;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine.Migrations.MigrationsComparison
{

  public class MigrationsComparisonResult
  {
    private readonly IMigrationsFolder m_SourceFolder;
    private readonly IMigrationsFolder m_TargetFolder;
    private readonly System.Collections.ObjectModel.ReadOnlyCollection<MigrationScriptComparisonResult> m_ScriptResults;

    internal MigrationsComparisonResult(IMigrationsFolder sourceFolder, IMigrationsFolder targetFolder, IEnumerable<MigrationScriptComparisonResult> scriptResults)
    {
      m_SourceFolder = sourceFolder;
      m_TargetFolder = targetFolder;
      m_ScriptResults = new List<MigrationScriptComparisonResult>(scriptResults).AsReadOnly();
    }

    public IMigrationsFolder SourceFolder
    {
      get { return m_SourceFolder; }
    }

    public IMigrationsFolder TargetFolder
    {
      get { return m_TargetFolder; }
    }

    public System.Collections.ObjectModel.ReadOnlyCollection<MigrationScriptComparisonResult> ScriptResults
    {
      get { return m_ScriptResults; }
    }
  }

}
