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

        // The table view's reader names of the five tabs' row sets (TableViewTabs: only in source,
        // different, only in target, identical), in the tabs' order.
        MatchCount = OnlyInSource,
        Unique = In1NotIn2,
        Similar = OnlyInTarget,
        Unknown = InBoth,

        // The grid's checkbox columns (0 all different, 1 LOnly, 3 ROnly) map to these.
        AllDifferent = Any,
        ExistsLeftOnly = SourceOnly,
        ExistsRightOnly = TargetOnly
    }
}
