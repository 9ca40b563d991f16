namespace ZalriLio.SQLSourceControl.UI.Services.Tabs
{
    /// <summary>
    /// The main pane's tabs and the tab-like states its callers select, hide or hold as the
    /// singleton tab (None, Nothing). Names as the callers use them; the names one tab has in
    /// different callers are equal values.
    /// </summary>
    public enum Tab
    {
        None,
        Nothing = None,
        Objects,
        Commit = Objects,
        ToCommit = Objects,
        UserChanges,
        GetLatest,
        Retrieve = GetLatest,
        Pull = GetLatest,
        Migrations,
        PrePostScripts,
        Locking,
        ObjectLocks = Locking,
        DatabaseLocking = Locking,
        Setup,
        Link = Setup,
        LicenseMessage
    }
}
