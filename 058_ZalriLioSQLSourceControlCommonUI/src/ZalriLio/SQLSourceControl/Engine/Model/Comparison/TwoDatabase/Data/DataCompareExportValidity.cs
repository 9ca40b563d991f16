namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Data
{
    /// <summary>
    /// Whether the data comparison tool can take a comparison from here; only Success lets one start.
    /// </summary>
    public enum DataCompareExportValidity
    {
        Success,
        NotInstalled
    }
}
