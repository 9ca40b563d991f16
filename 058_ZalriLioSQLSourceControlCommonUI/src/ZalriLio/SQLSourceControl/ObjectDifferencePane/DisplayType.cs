namespace ZalriLio.SQLSourceControl.ObjectDifferencePane
{
    /// <summary>What the difference viewer is showing: changes to commit, changes to get (the get-latest tab), or two texts (history).</summary>
    public enum DisplayType
    {
        ToCommit,
        Hierarchical,
        TextContent
    }
}
