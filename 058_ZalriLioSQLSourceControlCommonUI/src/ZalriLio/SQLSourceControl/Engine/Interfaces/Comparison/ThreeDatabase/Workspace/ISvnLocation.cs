namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Marks a location in a Subversion repository.
    /// </summary>
    public interface ISvnLocation
    {
    }
}
