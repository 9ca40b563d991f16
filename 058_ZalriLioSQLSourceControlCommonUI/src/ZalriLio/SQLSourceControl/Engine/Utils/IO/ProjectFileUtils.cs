using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.SQLSourceControl.Engine.Utils.IO
{
    /// <summary>
    /// Reads and writes the scripts folder's project file, bound by PersistenceModule and handed to
    /// the generic source-control module; the compare dialog asks it whether a folder is a scripts
    /// folder.
    /// </summary>
    public interface IProjectFileUtils
    {
        bool IsScriptsFolder(string folderPath);
    }

    public class ProjectFileUtils : IProjectFileUtils
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IDirectoryHandler m_DirectoryHandler;
        private readonly IPathRelativizer m_PathRelativizer;

        public ProjectFileUtils(IFileSystem fileSystem, IDirectoryHandler directoryHandler, IPathRelativizer pathRelativizer)
        {
            m_FileSystem = fileSystem;
            m_DirectoryHandler = directoryHandler;
            m_PathRelativizer = pathRelativizer;
        }

        /// <summary>A scripts folder holds a database information file, of any format.</summary>
        public bool IsScriptsFolder(string folderPath) =>
            System.IO.Directory.Exists(folderPath) && FolderUtils.GetDatabaseInformationFileNameToRead(folderPath) != null;
    }
}
