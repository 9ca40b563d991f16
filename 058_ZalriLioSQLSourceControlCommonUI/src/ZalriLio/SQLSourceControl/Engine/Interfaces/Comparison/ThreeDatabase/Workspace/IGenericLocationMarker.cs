namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Marks a location that is a folder on this machine (a working folder or a hooks-driven one).
    /// </summary>
    public interface IGenericLocationMarker
    {
    }
}
