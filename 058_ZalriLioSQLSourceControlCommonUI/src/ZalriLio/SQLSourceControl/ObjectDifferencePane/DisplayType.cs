namespace ZalriLio.SQLSourceControl.ObjectDifferencePane
{
    /// <summary>What the difference viewer is showing: changes to commit, or two texts (history).</summary>
    public enum DisplayType
    {
        ToCommit,
        TextContent
    }
}
