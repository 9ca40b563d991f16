using System.IO;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    public static class ProjectUtils
    {
        /// <summary>
        /// The file a project is offered to be saved as in a folder: "source v target" and the
        /// project extension, each side named by its database (or its folder or file), for example
        /// "Sales v Sales_Test.scp"; "NewProject" while neither side names one.
        /// </summary>
        public static FileInfo GetProjectFilename(this IProject project, string directory)
        {
            var sanitizer = new FileNameSanitizer();
            var left = NameOf(project.LeftDataSource);
            var right = NameOf(project.RightDataSource);
            var baseName = string.IsNullOrEmpty(left) && string.IsNullOrEmpty(right)
                ? "NewProject"
                : sanitizer.SanitizeForFileName(NameOrUnspecified(left)) + " v " + sanitizer.SanitizeForFileName(NameOrUnspecified(right));
            return new FileInfo(Path.Combine(directory, baseName + SQLApplication.ProjectFileExtension));
        }

        private static string NameOrUnspecified(string name) => string.IsNullOrEmpty(name) ? "unspecified" : name;

        private static string NameOf(IDataSource dataSource)
        {
            switch (dataSource)
            {
                case LiveDatabaseSource live:
                    return live.DatabaseName;
                case BackupDatabaseSource backup:
                    return backup.DatabaseName;
                case SourceControlDataSource sourceControl:
                    return sourceControl.DatabaseName;
                case FolderDataSource folder:
                    return Path.GetFileName(folder.Path);
                case SnapshotSource snapshot:
                    return Path.GetFileNameWithoutExtension(snapshot.FileName);
                case ScaDataSource sca:
                    return Path.GetFileNameWithoutExtension(sca.ProjectFilePath);
                default:
                    return null;
            }
        }
    }
}
