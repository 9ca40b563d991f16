using System.IO;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A database's link as the controller makes it (written from the callers): the scripts
    /// folder on this machine is the live workspace, and the transient and working-base
    /// workspaces are folders of their own.
    /// </summary>
    internal sealed class LinkedDatabase : ILinkedDatabase
    {
        public LinkedDatabase(DatabaseId databaseId, ISrcCLocation scriptFolderProjectRoot, DevelopmentModel devModel,
                              string scriptFolderWorkspaceRootPath, string transientPath, string workingBasePath)
        {
            DatabaseId = databaseId;
            ScriptFolderProjectRoot = scriptFolderProjectRoot;
            DevModel = devModel;
            ScriptFolderWorkspaceRootPath = scriptFolderWorkspaceRootPath;
            TransientId = new WorkspaceId(transientPath);
            WorkingBaseId = new WorkspaceId(workingBasePath);
        }

        public DatabaseId DatabaseId { get; }

        public ISrcCLocation ScriptFolderProjectRoot { get; }

        // Links made here name no separate migrations folder of the first format.
        public ISrcCLocation MigrationsFolderProjectRoot => null;

        public MigrationSupport MigrationSupport { get; } = new MigrationSupport(false);

        public DevelopmentModel DevModel { get; }

        public IWorkspaceId TransientId { get; }

        public IWorkspaceId WorkingBaseId { get; }

        public string ScriptFolderWorkspaceRootPath { get; }

        public DirectoryInfo GetLivePreScriptsLocation() =>
            new DirectoryInfo(Path.Combine(ScriptFolderWorkspaceRootPath, new PrePostScriptLocations().CustomScriptPreScriptFolderPath));

        public DirectoryInfo GetLivePostScriptsLocation() =>
            new DirectoryInfo(Path.Combine(ScriptFolderWorkspaceRootPath, new PrePostScriptLocations().CustomScriptPostScriptFolderPath));

        private sealed class WorkspaceId : IWorkspaceId
        {
            public WorkspaceId(string rootPath)
            {
                RootPath = rootPath;
            }

            public string RootPath { get; }
        }
    }
}
