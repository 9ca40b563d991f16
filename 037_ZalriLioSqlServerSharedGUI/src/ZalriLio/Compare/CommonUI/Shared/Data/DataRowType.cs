namespace ZalriLio.Compare.CommonUI.Shared.Data
{
    /// <summary>
    /// Kind of row within one table's data comparison, used both to count rows and to pick the
    /// rows a tab or a checkbox column works on. The callers use several naming schemes; a name
    /// from another scheme is an alias only where the callers show it is the same value.
    /// </summary>
    public enum DataRowType
    {
        /// <summary>Every differing row: Different, SourceOnly and TargetOnly together.</summary>
        Any,
        SourceOnly,
        Different,
        TargetOnly,
        Identical,
        All,
        NotCompared,
        Selected,
        SelectedDifferent,
        OnlyInSource,
        OnlyInTarget,
        In1NotIn2,
        InBoth,
        LeftOnly,
        RightOnly,
        InLeftSide,
        InRightSide,
        MatchCount,
        Unique,
        Similar,
        Unknown,

        // The grid's checkbox columns (0 all different, 1 LOnly, 3 ROnly) map to these.
        AllDifferent = Any,
        ExistsLeftOnly = SourceOnly,
        ExistsRightOnly = TargetOnly
    }
}
