using System.IO;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// A database's link to source control as the engine holds it: the linking details (where its
    /// scripts folder is) and the work done on that folder.
    /// </summary>
    public interface ILinkedDatabase : IMigrationsLinkedDatabaseDetails
    {
        /// <summary>The root of the scripts folder's workspace on this machine.</summary>
        string ScriptFolderWorkspaceRootPath { get; }

        /// <summary>The folder on this machine holding the live pre-deployment script.</summary>
        DirectoryInfo GetLivePreScriptsLocation();

        DirectoryInfo GetLivePostScriptsLocation();
    }
}
