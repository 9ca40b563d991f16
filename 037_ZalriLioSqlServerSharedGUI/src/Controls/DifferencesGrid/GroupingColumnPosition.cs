namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
    /// <summary>
    /// The schema grid's grouping, as the int the grids hold (the value of the main window's
    /// GroupingStyle): by state in a first column, by object type in the group rows only, or none.
    /// </summary>
    public static class GroupingColumnPosition
    {
        public const int Ungrouped = 0;
        public const int FirstColumn = 1;
        public const int GroupRowOnly = 2;
    }

    /// <summary>
    /// The data grid's grouping, as the same int: by comparison rule (difference type) then name,
    /// or by name alone with no groups.
    /// </summary>
    public enum DataGroupingStyle
    {
        ByName = 0,
        ByRuleThenName = 1
    }
}
