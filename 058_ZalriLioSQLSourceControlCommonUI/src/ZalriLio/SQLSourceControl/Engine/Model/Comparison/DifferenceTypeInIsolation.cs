namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// How one object differs from source control taken on its own (written from the callers: no
    /// caller in the tree names a value yet).
    /// </summary>
    public enum DifferenceTypeInIsolation
    {
    }
}
