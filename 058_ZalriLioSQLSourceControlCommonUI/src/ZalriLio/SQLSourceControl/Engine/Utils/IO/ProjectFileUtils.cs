using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.SQLSourceControl.Engine.Utils.IO
{
    /// <summary>
    /// Bound by PersistenceModule and handed to the generic source-control module; the compare
    /// dialog asks it whether a folder is a scripts folder.
    /// </summary>
    public interface IProjectFileUtils
    {
        bool IsScriptsFolder(string folderPath);
    }

    public class ProjectFileUtils : IProjectFileUtils
    {
        // The compare dialog hands in the add-in's file helpers; the check needs none of them.
        public ProjectFileUtils(IFileSystem fileSystem, IDirectoryHandler directoryHandler, IPathRelativizer pathRelativizer)
        {
        }

        /// <summary>A scripts folder holds a database information file, of any format.</summary>
        public bool IsScriptsFolder(string folderPath) =>
            System.IO.Directory.Exists(folderPath) && FolderUtils.GetDatabaseInformationFileNameToRead(folderPath) != null;
    }
}
