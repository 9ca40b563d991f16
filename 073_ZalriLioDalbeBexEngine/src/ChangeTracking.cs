namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A table's own change tracking (ALTER TABLE ... ENABLE CHANGE_TRACKING), as
    /// sys.change_tracking_tables gives it: off, on, or on with TRACK_COLUMNS_UPDATED.
    /// </summary>
    public enum ChangeTracking
    {
        None,
        Enabled,
        EnabledWithTrackColumnsUpdated
    }
}
