namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid
{
    /// <summary>
    /// Marks the grid's last row that sums up what the filter hides. It is no change of its own:
    /// the difference pane and the grid's clicks skip it by its type.
    /// </summary>
    internal class FilterSummarySentinel
    {
    }
}
