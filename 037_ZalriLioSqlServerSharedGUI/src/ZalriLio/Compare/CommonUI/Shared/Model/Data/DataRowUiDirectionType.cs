namespace ZalriLio.Compare.CommonUI.Shared.Model.Data
{
    /// <summary>
    /// Which side's icon a row shows in the results grid.
    /// </summary>
    public enum DataRowUiDirectionType
    {
        Left,
        Right,
        Both
    }
}
