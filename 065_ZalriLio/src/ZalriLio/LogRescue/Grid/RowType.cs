namespace ZalriLio.LogRescue.Grid
{
    /// <summary>
    ///     What a grid row shows: a data row, or the heading of a group of rows that is expanded
    ///     or collapsed (see RowInfo's two constructors).
    /// </summary>
    public enum RowType
    {
        Row,
        ExpandedSubGroup,
        CollapsedSubGroup
    }
}
