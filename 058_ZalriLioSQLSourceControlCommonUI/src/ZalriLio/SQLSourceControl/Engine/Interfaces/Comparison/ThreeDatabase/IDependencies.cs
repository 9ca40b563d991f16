namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// The objects the chosen changes depend on, and the conflicts among them.
    /// </summary>
    public interface IDependencies
    {
    }
}
