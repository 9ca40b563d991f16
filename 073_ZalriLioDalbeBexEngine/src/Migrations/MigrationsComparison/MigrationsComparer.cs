/*
 * Lines up the scripts of two migration folders by lower-cased name and builds one comparison
 * result per name. Names are gathered from the source folder first and then the target folder,
 * keeping each once, so the results follow source order with target-only names appended. Execute
 * may succeed only once. CancelOperation sets a volatile flag that the loop checks before each
 * script.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine.Migrations.MigrationsComparison
{

  public class MigrationsComparer : IExecutable<MigrationsComparisonResult>
  {
    private readonly IMigrationsFolder m_SourceFolder;
    private readonly IMigrationsFolder m_TargetFolder;
    private bool m_Executed;

    private volatile bool m_Cancel;

    public MigrationsComparer(IMigrationsFolder sourceFolder, IMigrationsFolder targetFolder)
    {
      m_SourceFolder = sourceFolder;
      m_TargetFolder = targetFolder;
    }

    public MigrationsComparisonResult Execute()
    {
      // m_Executed is set only after the loop completes, so a cancelled or failed run leaves the
      // comparer able to run again.
      if (m_Executed) throw new InvalidOperationException("Execute has already been called.  Execute can only be called once.");
      var uniqueScriptNames = new HashSet<string>();
      var orderedScriptNames = new List<string>();
      foreach (var script in m_SourceFolder.Scripts)
      {
        // Lower-casing makes "Init" and "init" one entry; the lower-cased form is also the name
        // used for the lookups below.
        if (uniqueScriptNames.Add(script.Name.ToLower()))
          orderedScriptNames.Add(script.Name.ToLower());
      }

      foreach (var script in m_TargetFolder.Scripts)
      {
        if (uniqueScriptNames.Add(script.Name.ToLower()))
          orderedScriptNames.Add(script.Name.ToLower());
      }

      var results = new List<MigrationScriptComparisonResult>();
      foreach (var scriptName in orderedScriptNames)
      {
        if (m_Cancel)
        {
          // The flag is cleared before throwing, so a later Execute does not cancel at once.
          m_Cancel = false;
          throw new OperationCanceledException();
        }
        // Progress is reported before each script: with 4 names it reports 0, 25, 50 and 75. The
        // count is non-zero inside the loop, so the division is safe.
        if (Status != null)  Status(this, new StatusEventArgs(100 * results.Count / orderedScriptNames.Count));
        // A folder without the name yields null (MigrationsFolder does so through List.Find), and
        // the result then classifies the pair as Added or Removed.
        var sourceScript = m_SourceFolder.GetMigrationScript(scriptName);
        var targetScript = m_TargetFolder.GetMigrationScript(scriptName);
        var scriptComparison = new MigrationScriptComparisonResult(sourceScript, targetScript);
        results.Add(scriptComparison);
      }
      m_Executed = true;
      return new MigrationsComparisonResult(m_SourceFolder, m_TargetFolder, results);
    }

    //
    // ICancellable
    //

    public void CancelOperation()
    {
      m_Cancel = true;
    }


    //
    // IExecutable
    //

    public StatusEventHandler Status { get; set; }
  }
}
