namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase
{
    /// <summary>
    /// What a change does to its item, whatever its kind: adds it, modifies it or deletes it; or the
    /// item was changed on both sides.
    /// </summary>
    public enum SimpleChangeType
    {
        Added,
        Modified,
        Deleted,
        Conflicted
    }
}
