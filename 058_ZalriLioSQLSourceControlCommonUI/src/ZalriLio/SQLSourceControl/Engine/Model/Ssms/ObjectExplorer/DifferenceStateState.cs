namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer
{
    /// <summary>What a node's difference state amounts to for its icon (written from IconChooser).</summary>
    public enum DifferenceStateState
    {
        Equal,
        Loading,
        HasDifferences
    }
}
