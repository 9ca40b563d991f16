/*
 * Reads a migrations folder from disk once. Each *.migrationScript file is deserialized into a
 * MigrationScript, fixed up with the location provider, and paired with the .sql file of the same
 * name as its SQL script. The resulting MigrationsFolder holds the scripts in the order GetFiles
 * returned them. CancelOperation sets a volatile flag checked before each file.
 */
using System;
using System.IO;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
  public class MigrationsLoader : IExecutable<MigrationsFolder>
  {
    private readonly string m_FolderPath;
    private bool m_Loaded;
    private readonly ISOCCompareLocationProvider m_LocationProvider;
    private volatile bool m_Cancel;

    public MigrationsLoader(string folderPath, ISOCCompareLocationProvider locationProvider)
    {
      Aver.ArgumentNotNullOrEmpty(folderPath, "folderPath");
      Aver.PathValid(folderPath);
      Aver.ArgumentNotNull(locationProvider, "locationProvider");
      // The directory is checked only here; if it disappears before Execute, GetFiles throws
      // there.
      if (!Directory.Exists(folderPath)) throw new ArgumentException("The directory identified by folderPath does not exist.");
      m_FolderPath = folderPath;
      m_LocationProvider = locationProvider;
    }

    public MigrationsFolder Execute()
    {
      if (m_Loaded) throw new InvalidOperationException("Execute has already been called.  Execute can only be called once.");

      var scripts = new System.Collections.Generic.List<MigrationScript>();
      var folderInfo = new DirectoryInfo(m_FolderPath);
      // With only a pattern, GetFiles searches the top directory and not subfolders.
      var fileInfos = folderInfo.GetFiles("*.migrationScript");
      int fileCounter = 0;
      foreach (FileInfo fileInfo in fileInfos)
      {
        if (m_Cancel)
        {
          m_Cancel = false;
          throw new OperationCanceledException();
        }
        // Progress is taken before each file: with 5 files it reports 0, 20, 40, 60 and 80. The
        // length is non-zero inside the loop.
        if (Status != null)  Status(this, new StatusEventArgs(100 * fileCounter / fileInfos.Length));
        var serializer = new XMLSerializeFormatter();
        MigrationScript.AddTypes(serializer);

        MigrationScript script;
        using (TextReader reader = fileInfo.OpenText())
        {
          script = (MigrationScript)serializer.DeserializeRootObject(reader, typeof(MigrationScript).Name, typeof(MigrationScript).Name);
        }
        script.PostDeserializeFixup(m_LocationProvider);

        // hack to load the sql script
        string sqlFilePath = Path.Combine(m_FolderPath, script.Name) + ".sql";
        script.SQLScript = new FileScript(sqlFilePath);
        scripts.Add(script);
        // A missing .sql file aborts the whole load. The partial scripts list is then dropped with
        // the exception, and m_Loaded stays false.
        if (!File.Exists(sqlFilePath))
        {
          throw new InvalidOperationException("Missing a corresponding .sql file for migration script file " + script.Name + ".");
        }
        fileCounter++;
      }
      m_Loaded = true;
      return new MigrationsFolder(m_FolderPath, scripts);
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
