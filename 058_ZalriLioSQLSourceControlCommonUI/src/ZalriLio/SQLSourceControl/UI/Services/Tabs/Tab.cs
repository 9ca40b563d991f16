namespace ZalriLio.SQLSourceControl.UI.Services.Tabs
{
    /// <summary>
    /// The main pane's tabs and the tab-like states its callers select, hide or hold as the
    /// singleton tab (None, Nothing). Names as the callers use them.
    /// </summary>
    public enum Tab
    {
        None,
        Nothing,
        Objects,
        Commit,
        ToCommit,
        UserChanges,
        GetLatest,
        Retrieve,
        Pull,
        Migrations,
        PrePostScripts,
        Locking,
        ObjectLocks,
        DatabaseLocking,
        Setup,
        Link,
        LicenseMessage
    }
}
