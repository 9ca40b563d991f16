namespace ZalriLio.SQLSourceControl.Engine.Utils.IO
{
    /// <summary>
    /// Access to the disk that the project-file and history code is handed (FileSystemModule binds
    /// it); nothing in this build calls a member of it yet.
    /// </summary>
    public interface IFileSystem
    {
    }

    public class FileSystem : IFileSystem
    {
    }

    /// <summary>Helpers over the file system, bound by FileSystemModule; no caller here uses one yet.</summary>
    public interface IFileSystemHelper
    {
    }

    public class FileSystemHelper : IFileSystemHelper
    {
    }

    /// <summary>Folder handling for the project-file code, bound by FileSystemModule; no caller here uses one yet.</summary>
    public interface IDirectoryHandler
    {
    }

    public class DirectoryHandler : IDirectoryHandler
    {
    }

    /// <summary>
    /// Makes paths relative to a folder for the project-file code (as 073's internal
    /// PathRelativizer does for the engine); bound by FileSystemModule, no caller here uses one yet.
    /// </summary>
    public interface IPathRelativizer
    {
    }

    public class PathRelativizer : IPathRelativizer
    {
    }
}
