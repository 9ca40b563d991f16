namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// A change set together with the source-control workspace it was built from.
    /// </summary>
    public interface IChangeSetWithWorkspace
    {
    }
}
