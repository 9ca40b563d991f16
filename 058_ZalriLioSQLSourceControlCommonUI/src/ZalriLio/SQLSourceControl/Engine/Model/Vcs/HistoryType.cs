namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// Where a history window was opened from: the whole database, or objects picked in the object explorer.
    /// </summary>
    public enum HistoryType
    {
        Database,
        ObjectExplorer
    }
}
