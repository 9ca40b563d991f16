using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Migrations.MigrationsSynchronizer
{
  /// <summary>
  /// Represents the result of synchronizing an unversioned migration script to a versioned one
  /// </summary>
  public class UnversionedMigrationsSynchronizerResult
  {
    private readonly VersionInfo m_FromVersion;
    private readonly VersionInfo m_ToVersion;
    private readonly IEnumerable<string> m_AddedFiles;
    private readonly string m_SourceFolderOldFilePath; // old file path in source folder of contained script
    private readonly string m_SourceFolderNewFilePath; // new file path in source folder of contained script

    /// <summary>
    /// The added-file list is copied into a read-only list, so the caller cannot change it
    /// afterwards.
    /// </summary>
    internal UnversionedMigrationsSynchronizerResult(VersionInfo fromVersion, VersionInfo toVersion, IEnumerable<string> addedFiles, string sourceFolderOldFilePath, string sourceFolderNewFilePath)
    {
      Aver.ArgumentNotNull(fromVersion, "fromVersion");
      Aver.ArgumentNotNull(toVersion, "toVersion");
      Aver.ArgumentNotNull(addedFiles, "addedFiles");
      m_FromVersion = fromVersion;
      m_ToVersion = toVersion;
      m_AddedFiles = addedFiles.ToList().AsReadOnly();
      m_SourceFolderOldFilePath = sourceFolderOldFilePath;
      m_SourceFolderNewFilePath = sourceFolderNewFilePath;
    }

    /// <summary>
    /// FromVersion of the synchronized unversioned migration
    /// </summary>
    public VersionInfo FromVersion
    {
      get { return m_FromVersion; }
    }

    /// <summary>
    /// ToVersion of the synchronized unversioned migration
    /// </summary>
    public VersionInfo ToVersion
    {
      get { return m_ToVersion; }
    }

    /// <summary>
    /// The paths to any added files in the target directory
    /// </summary>
    public IEnumerable<string> AddedFiles
    {
      get
      {
        return m_AddedFiles;
      }
    }

    /// <summary>
    /// Path of the unversioned script's .sql file in the source folder before promotion. That file
    /// has been deleted.
    /// </summary>
    public string SourceFolderOldFilePath
    {
      get { return m_SourceFolderOldFilePath; }
    }

    /// <summary>
    /// Path of the promoted script's .sql file in the source folder.
    /// </summary>
    public string SourceFolderNewFilePath
    {
      get { return m_SourceFolderNewFilePath; }
    }
  }
}
