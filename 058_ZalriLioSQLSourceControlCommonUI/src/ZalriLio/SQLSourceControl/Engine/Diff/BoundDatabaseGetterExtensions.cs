namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The bound database of the current selection, or null when there is none (written from the
    /// callers).
    /// </summary>
    public static class BoundDatabaseGetterExtensions
    {
        public static IBoundDatabase GetBoundDatabase(this IBoundDatabaseGetter getter)
        {
            return getter.TryGetCurrentBoundDatabase(out var boundDatabase) ? boundDatabase : null;
        }
    }
}
