namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Gives the linked database of the current selection, when there is one.
    /// </summary>
    public interface IBoundDatabaseGetter
    {
        bool TryGetCurrentBoundDatabase(out IBoundDatabase boundDatabase);
    }
}
