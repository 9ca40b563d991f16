namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// One of a linked database's workspaces on this machine: the folder it is kept in (written
    /// from the callers).
    /// </summary>
    public interface IWorkspaceId
    {
        string RootPath { get; }
    }
}
