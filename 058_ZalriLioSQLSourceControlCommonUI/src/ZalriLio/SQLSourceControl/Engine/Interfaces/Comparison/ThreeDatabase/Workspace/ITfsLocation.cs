namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Marks a location on a Team Foundation Server.
    /// </summary>
    public interface ITfsLocation
    {
    }
}
