/*
 * Static helpers that label a data source as server.database, load a project from disk and build a
 * default project file path. They also save a project, choosing where it goes. An empty file name
 * gets a generated name in a per-user local application data folder. If that save throws for any
 * reason, a second attempt writes a GUID-and-timestamp name relative to the current directory. A
 * failure there is swallowed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine;

internal static class ProjectFileHelper {
    public static String SourceLabel(IDataSource source) {
        return String.Format("{0}.{1}", source.ServerName, source.DatabaseName);
    }

    public static Project LoadProject(string s) {
        return Project.LoadFromDisk(s);
    }
    public static String BuildDefaultFileName(Project value) {
        DateTime now = DateTime.Now;
        String timestamp = now.ToString("dd-MM-yyyy.HH-mm-ss.ffff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
        // For servers S1 and S2 with databases A and B this gives "S1.A v S2.B", a space, the
        // timestamp and ".sdc".
        String name = String.Format("{0}.{1} v {2}.{3} {4}{5}",
            value.DataSource1.ServerName, value.DataSource1.DatabaseName,
            value.DataSource2.ServerName, value.DataSource2.DatabaseName,
            timestamp, ".sdc");

        //	check for invalid characters in the default path/name
        if (name.IndexOfAny(Path.GetInvalidPathChars()) != -1) {
            foreach (char character in Path.GetInvalidPathChars()) {
                name = name.Replace(character, ' ');
            }
        }

        // Server names can contain characters such as '\\' or ':' that are allowed in paths but
        // not in a single file name; each is replaced with a space, while the '.' separators are
        // kept.
        char[] invalidChars = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
        if (name.IndexOfAny(invalidChars) != -1) {
            foreach (char character in invalidChars) {
                name = name.Replace(character, ' ');
            }
        }

        String path = Path.Combine(AppDataFolder, name);
        return path;
    }

    public static String AppDataFolder {
        get {
            // The folder is created on first access if missing, so callers can write into the
            // returned path directly.
            String path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            String combinedPath = Path.Combine(path, "ZalriLio\\SQL Data Compare 8");
            if (!Directory.Exists(combinedPath)) {
                Directory.CreateDirectory(combinedPath);
            }
            return combinedPath;
        }
    }

    public static void SaveProject(Project project) {
        ProjectFileHelper.SaveProjectToPath(project, project.FileName);
    }

    public static void SaveProjectToPath(Project project, String fileName) {
        try {
            // A null name throws here inside the try and so also ends in the fallback save.
            if (fileName.Length == 0) {
                fileName = ProjectFileHelper.BuildDefaultFileName(project);
            }
            project.SaveToDisk(fileName);
        } catch {
            // Try to save to a different location
            DateTime now = DateTime.Now;
            String timestamp = now.ToString("dd-MM-yyyy.HH-mm-ss.ffff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            // A relative name, so the fallback file lands in the process's current working
            // directory.
            fileName = String.Format("{0}-{1}{2}",
                Guid.NewGuid(), timestamp, ".sdc");
            try {
                // A second failure is swallowed, leaving the caller with no sign that nothing was
                // saved.
                project.SaveToDisk(fileName);
            } catch {
                // Try /not/ to throw any exceptions
            }
        }
    }
}
