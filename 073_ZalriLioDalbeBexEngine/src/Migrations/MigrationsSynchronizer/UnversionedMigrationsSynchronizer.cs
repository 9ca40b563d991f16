/*
 * Turns one unversioned script in the source folder into a versioned one and repeats it in the
 * target folder. The constructor requires the chosen result to have an unversioned source script,
 * and requires that no target script in the comparison is unversioned. Execute first copies the
 * source SQL to a new file name in the source folder and registers it there with the given
 * versions. It then removes the old unversioned script, copies the new SQL file into the target
 * folder and registers it there too. The result lists the files added to the target folder and the
 * old and new source SQL paths. Cancelling has no effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine.Migrations.MigrationsComparison;

namespace ZalriLio.DalbeBex.Engine.Migrations.MigrationsSynchronizer
{
  public class UnversionedMigrationsSynchronizer : IExecutable<UnversionedMigrationsSynchronizerResult>
  {
    private readonly MigrationsComparisonResult m_MigrationsComparisonResult;
    private readonly MigrationScriptComparisonResult m_UnversionedMigrationScriptResult;
    private readonly VersionInfo m_FromVersion;
    private readonly VersionInfo m_ToVersion;
    private readonly string m_DestSqlFilename;

    public UnversionedMigrationsSynchronizer(MigrationsComparisonResult migrationsComparisonResult, MigrationScriptComparisonResult scriptComparisonResultToSynchronize, VersionInfo fromVersion, VersionInfo toVersion, string destSqlFilename)
    {

      Aver.ArgumentNotNull(migrationsComparisonResult, "migrationsComparisonResult");
      Aver.ArgumentNotNull(scriptComparisonResultToSynchronize, "scriptComparisonResultToSynchronize");
      Aver.ArgumentNotNull(fromVersion, "fromVersion");
      Aver.ArgumentNotNull(toVersion, "toVersion");
      // A missing source script, or one whose VersionDefined is true, is rejected.
      if (scriptComparisonResultToSynchronize.SourceScript == null || scriptComparisonResultToSynchronize.SourceScript.VersionDefined)
        throw new ArgumentException("This must be an unversioned migration script", "scriptComparisonResultToSynchronize");
      Aver.ArgumentNotNull(destSqlFilename, "destSqlFilename");

      Aver.False(migrationsComparisonResult.ScriptResults.Any(result => result.TargetScript != null && !result.TargetScript.VersionDefined),
        "There must be no MigrationScripts where VersionedDefined is false in the TargetFolder");

      m_UnversionedMigrationScriptResult = scriptComparisonResultToSynchronize;
      m_MigrationsComparisonResult = migrationsComparisonResult;
      m_FromVersion = fromVersion;
      m_ToVersion = toVersion;
      m_DestSqlFilename = destSqlFilename;
    }

    public UnversionedMigrationsSynchronizerResult Execute()
    {
      var sourceScripts = m_MigrationsComparisonResult.SourceFolder;
      // destSqlFilename is joined to each folder path. AddScript rejects it unless it ends in .sql
      // and the joined path sits directly in the folder.
      var destPath = Path.Combine(sourceScripts.FolderPath, m_DestSqlFilename);
      // The copy must come before AddScript, which refuses paths whose file does not exist.
      m_UnversionedMigrationScriptResult.SourceScript.CopySqlTo(destPath);
      // The new script is named after destSqlFilename without its extension. AddScript throws if
      // that name, compared without case, or the version pair is already taken; this includes the
      // name of the unversioned script still present at this point.
      var script = sourceScripts.AddScript(m_FromVersion, m_ToVersion, m_UnversionedMigrationScriptResult.SourceScript.ObjectIdentifiers, destPath, m_UnversionedMigrationScriptResult.SourceScript.Description);
      // Removing the old script deletes its XML and SQL files from the source folder.
      sourceScripts.RemoveScript(m_UnversionedMigrationScriptResult.SourceScript);

      var targetDestPath = Path.Combine(m_MigrationsComparisonResult.TargetFolder.FolderPath, m_DestSqlFilename);
      // File.Copy without the overwrite flag throws if the target folder already has a file with
      // this name.
      File.Copy(destPath, targetDestPath);
      var newTargetScript = m_MigrationsComparisonResult.TargetFolder.AddScript(script.FromVersion,
        script.ToVersion, script.ObjectIdentifiers, targetDestPath, script.Description);

      var targetScriptXmlFilePath = m_MigrationsComparisonResult.TargetFolder.GetXmlFilePath(newTargetScript.Name);

      // The old source path is rebuilt from the old name; its file was deleted by RemoveScript
      // above.
      return new UnversionedMigrationsSynchronizerResult(m_FromVersion, m_ToVersion, new List<string> { targetScriptXmlFilePath, targetDestPath }, sourceScripts.GetSqlFilePath(m_UnversionedMigrationScriptResult.SourceScript.Name), sourceScripts.GetSqlFilePath(newTargetScript.Name));
    }

    //
    // ICancellable
    //

    public void CancelOperation()
    {
      // can't cancel
    }


    //
    // IExecutable
    //

    public StatusEventHandler Status { get; set; }
  }
}
