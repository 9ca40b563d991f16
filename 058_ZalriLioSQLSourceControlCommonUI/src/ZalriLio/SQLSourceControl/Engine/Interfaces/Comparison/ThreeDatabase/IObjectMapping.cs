namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// How a linked database's schema or data objects map to their source control files (written
    /// from the callers: no caller in the tree reads a member yet).
    /// </summary>
    public interface IObjectMapping
    {
    }
}
