/*
 * Applies a chosen subset of comparison results to the target folder. For Added, the source SQL is
 * copied into the target folder and registered there. For Removed, the target script is deleted.
 * For Different, the source SQL is copied onto the target script. For Equal, nothing happens.
 * Results with an unversioned script on either side are rejected at construction. Execute may run
 * once and can be cancelled between scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.DalbeBex.Engine.Migrations.MigrationsComparison;
using System.Collections.ObjectModel;

namespace ZalriLio.DalbeBex.Engine.Migrations.MigrationsSynchronizer
{

  public class VersionedMigrationsSynchronizer : IExecutable
  {
    private readonly MigrationsComparisonResult m_ComparisonResult;
    private readonly ReadOnlyCollection<MigrationScriptComparisonResult> m_ScriptComparisonResultsToSynchronize;
    private bool m_Executed;

    private volatile bool m_Cancel;
    
    public VersionedMigrationsSynchronizer(MigrationsComparisonResult comparisonResult, IEnumerable<MigrationScriptComparisonResult> scriptComparisonResultsToSynchronize)
    {
      // Any result whose source or target script has VersionDefined false is refused.
      Aver.False(scriptComparisonResultsToSynchronize.Any(x => (x.SourceScript != null && !x.SourceScript.VersionDefined) || (x.TargetScript != null && !x.TargetScript.VersionDefined)),
        "You cannot use the VersionedMigrationsSynchronizer with a MigrationsScript for which VersionDefined is false");

      m_ComparisonResult = comparisonResult;
      m_ScriptComparisonResultsToSynchronize = new List<MigrationScriptComparisonResult>(scriptComparisonResultsToSynchronize).AsReadOnly();
    }

    public void Execute()
    {
      if (m_Executed) throw new InvalidOperationException("Execute has already been called.  Execute can only be called once.");

      // The flag is set before the loop, so a cancelled or failed run cannot be retried, and
      // changes already made to the target folder remain.
      m_Executed = true;
      int scriptCounter = 0;
      foreach (var result in m_ScriptComparisonResultsToSynchronize)
      {
        if (m_Cancel)
        {
          m_Cancel = false;
          throw new OperationCanceledException();
        }
        // Progress is taken before each result: with 4 results it reports 0, 25, 50 and 75.
        if (Status != null)  Status(this, new StatusEventArgs(100 * scriptCounter / m_ScriptComparisonResultsToSynchronize.Count));
        switch (result.ResultType)
        {
          case DifferenceType.Equal:
            break;
          case DifferenceType.Added:
            var script = result.SourceScript;
            // The destination is named after the source script and lies in the target folder root,
            // which meets the extension and location checks in AddScript.
            var destinationFilePath = m_ComparisonResult.TargetFolder.GetSqlFilePath(script.Name);
            script.CopySqlTo(destinationFilePath);
            m_ComparisonResult.TargetFolder.AddScript(script.FromVersion, script.ToVersion, script.ObjectIdentifiers, destinationFilePath, script.Description);
            break;
          case DifferenceType.Removed:
            // The script is looked up by name in the target folder rather than taken from
            // result.TargetScript. RemoveScript only accepts a script found in that folder's own
            // list.
            m_ComparisonResult.TargetFolder.RemoveScript(m_ComparisonResult.TargetFolder.GetMigrationScript(result.TargetScript.Name));
            break;
          case DifferenceType.Different:
            // Only this call touches the pair; no script is added to or removed from the target
            // folder.
            result.SourceScript.CopySqlTo(result.TargetScript);
            break;
        }
        scriptCounter++;
      }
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
