using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// Written from the callers: the migration scripts are listed from the transient workspace as
    /// it stands. Fetching the latest revision into it is the source-control layer's work, in no
    /// file, so the revision is not known here (null).
    /// </summary>
    public static class LinkedDatabaseWorkspaces
    {
        public static IWorkspaces GetDatabaseFolderWorkspaces(this ILinkedDatabase linkedDatabase, ICancellableOperationStatus status, out SourceControlRevision revision)
        {
            revision = null;
            return new Workspaces(linkedDatabase.TransientId);
        }

        private class Workspaces : IWorkspaces
        {
            public Workspaces(IWorkspaceId transient)
            {
                Transient = transient;
            }

            public IWorkspaceId Transient { get; }

            public void Dispose()
            {
            }
        }
    }
}
