/*
 * Keeps the in-memory list of migration scripts for one folder and mirrors each add and remove
 * onto disk. Each script there is a pair of files named after it: a .migrationScript XML file and
 * a .sql file. Name lookups ignore case. Version-pair lookups and GetMigrationScripts consider
 * only scripts whose VersionDefined is true. GetMigrationScripts selects the scripts lying inside
 * a version range and running in the direction of travel. CancelOperation does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.DalbeBex.Engine.Migrations
{  
  /// <summary>
  /// A folder containing migration scripts
  /// </summary>
  public class MigrationsFolder : IMigrationsFolder, IMigrationScriptProvider, ICancellable
  {
    private readonly string m_FolderPath;
    private readonly List<MigrationScript> m_Scripts;

    /// <summary>
    /// The scripts are copied into a new list, so the folder owns its list and later changes to the
    /// passed sequence have no effect.
    /// </summary>
    internal MigrationsFolder(string folderPath, IEnumerable<MigrationScript> migrationScripts)
    {
      m_FolderPath = folderPath;
      m_Scripts = new List<MigrationScript>(migrationScripts);
    }


    //
    // IMigrationsFolder
    //

    public string FolderPath
    {
      get { return m_FolderPath; }
    }

    /// <summary>
    /// Overload that parses both version strings with a null second argument and attaches no object
    /// identifiers.
    /// </summary>
    internal void AddScript(string fromVersion, string toVersion, string sqlScriptPath, string description = "")
    {
      AddScript(VersionInfo.FromVersionString(fromVersion, null), VersionInfo.FromVersionString(toVersion, null), new List<ObjectIdentifier>(), sqlScriptPath, description);
    }

    /// <summary>
    /// The checks run in order: .sql extension, location in the folder root, unique name, unique
    /// version pair, and file existence. Any failed check throws before anything is written. Only
    /// then is the XML file written and the script added to the list.
    /// </summary>
    public MigrationScript AddScript(VersionInfo fromVersion, VersionInfo toVersion, IEnumerable<ObjectIdentifier> objectIdentifiers, string sqlScriptPath, string description)
    {
      Aver.ArgumentNotNull(objectIdentifiers, "objectIdentifiers");
      Aver.PathValid(sqlScriptPath);
      // The extension test ignores case, so ".SQL" is accepted.
      if (!Path.GetExtension(sqlScriptPath).Equals(".sql", StringComparison.OrdinalIgnoreCase))
        throw new ArgumentException(string.Format("The specified script path {0} does not end with .sql.", sqlScriptPath));
      // The script file must lie directly in the folder root, not in a subfolder or a sibling folder.
      if (!string.Equals(Path.GetDirectoryName(Path.GetFullPath(sqlScriptPath)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), Path.GetFullPath(m_FolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
        throw new ArgumentException(string.Format("The specified script path {0} is not within the script folder root {1}.", sqlScriptPath, m_FolderPath));

      // The script name is the file name without extension, so "0002_add.sql" gives "0002_add".
      // That name also names the XML file and is used for every later lookup.
      var scriptName = Path.GetFileNameWithoutExtension(sqlScriptPath);

      if (GetMigrationScript(scriptName) != null)
        throw new InvalidOperationException(string.Format("A migration script with name {0} already exists.  Migration script names must be unique.", scriptName));
      if (GetMigrationScript(fromVersion, toVersion) != null)
        throw new InvalidOperationException(string.Format("A migration script with FromVersion {0} and ToVersion {1} already exists.  Migration script from-to version pair values must be unique.", fromVersion, toVersion));
      if (!File.Exists(sqlScriptPath))
        throw new InvalidOperationException(string.Format("The specified script path {0} does not exist.", sqlScriptPath));

      var fileScript = new FileScript(sqlScriptPath);

      var script = new MigrationScript(scriptName, fromVersion, toVersion, objectIdentifiers, fileScript, description);

      // The script is added in memory only after its .migrationScript file is written. If the write
      // throws, the in-memory list does not hold the script.
      var xmlFilePath = GetXmlFilePath(scriptName);
      // File.CreateText overwrites any existing XML file of the same name.
      using (TextWriter writer = File.CreateText(xmlFilePath))
      {
        var serializer = new XMLSerializeFormatter();
        MigrationScript.AddTypes(serializer);
        serializer.SerializeRootObject(writer, typeof (MigrationScript).Name, script, ((IZalriLioSerializable)script).Version);
      }

      m_Scripts.Add(script);

      return script;
    }

    /// <summary>
    /// Membership is tested with List.Contains, so the passed object must match one held in this
    /// folder's list. The XML file is deleted, then the SQL file, then the list entry; if a delete
    /// throws, the script stays in the list.
    /// </summary>
    public void RemoveScript(MigrationScript script)
    {
      Aver.ArgumentNotNull(script, "script");

      if (!m_Scripts.Contains(script))
        throw new InvalidOperationException("The specified migration script does not exist within this scripts folder.");

      // Both paths are rebuilt from the folder path and the script name, not taken from the
      // script's own FileScript.
      File.Delete(GetXmlFilePath(script.Name));
      File.Delete(GetSqlFilePath(script.Name));
      m_Scripts.Remove(script);
    }

    public IEnumerable<string> GetScriptFilePaths(MigrationScript script)
    {
      return new[] {GetXmlFilePath(script.Name), GetSqlFilePath(script.Name)};
    }

    public System.Collections.ObjectModel.ReadOnlyCollection<MigrationScript> Scripts
    {
      // AsReadOnly gives a view over the live list, so later adds and removes show through it.
      get { return m_Scripts.AsReadOnly(); }
    }

    /// <summary>
    /// Upgrade from 3 to 7 keeps scripts with from ≥ 3, to ≤ 7 and to &gt; from, such as 3→5, 5→7
    /// and 3→7, but not 2→4 or 7→5. Downgrade from 7 to 3 keeps scripts with to ≥ 3, from ≤ 7 and
    /// to &lt; from, such as 7→5. Equal versions count as an upgrade, and no script can satisfy to
    /// &gt; from within an empty range, so the result is empty. A null version also gives an empty
    /// list.
    /// </summary>
    public IEnumerable<MigrationScript> GetMigrationScripts(VersionInfo fromVersion, VersionInfo toVersion)
    {
      if (fromVersion == null || toVersion == null)
        return new List<MigrationScript>();
      long longToVersion = long.Parse(toVersion.Version);
      long longFromVersion = long.Parse(fromVersion.Version);
      bool upgrade = longToVersion >= longFromVersion;
      var range = upgrade ? m_Scripts.FindAll(s => s.VersionDefined && long.Parse(s.ToVersion.Version) <= longToVersion && long.Parse(s.FromVersion.Version) >= longFromVersion && long.Parse(s.ToVersion.Version) > long.Parse(s.FromVersion.Version))
        : m_Scripts.FindAll(s => s.VersionDefined && long.Parse(s.ToVersion.Version) >= longToVersion && long.Parse(s.FromVersion.Version) <= longFromVersion && long.Parse(s.ToVersion.Version) < long.Parse(s.FromVersion.Version));

      // range is already a fixed list from FindAll, while this Where filter runs lazily each time
      // the result is enumerated.
      return range.Where(s => s.StartsAndEndsInOneOf(new ScriptsFolderLocation[] { fromVersion.ScriptFolderLocation, toVersion.ScriptFolderLocation }));
    }

    public MigrationScript GetMigrationScript(string name)
    {
      // Find returns the first match or null. A null name throws NullReferenceException from
      // name.ToLower().
      return m_Scripts.Find(s => s.Name.ToLower() == name.ToLower());
    }

    public MigrationScript GetMigrationScript(VersionInfo fromVersion, VersionInfo toVersion)
    {
      return m_Scripts.Find(s => s.VersionDefined && s.FromVersion == fromVersion && s.ToVersion == toVersion);
    }

    public string GetSqlFilePath(string scriptName)
    {
      // The extension is appended after Combine, so folder "scripts" and name "0002" give
      // "0002.sql" inside "scripts".
      return Path.Combine(m_FolderPath, scriptName) + ".sql";
    }

    public string GetXmlFilePath(string scriptName)
    {
      return Path.Combine(m_FolderPath, scriptName) + ".migrationScript";
    }

    //
    // ICancellable
    //

    public void CancelOperation()
    {
    }

    public StatusEventHandler Status { get; set; }
  }
}
