namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The database-model builder the main pane takes (written from the callers: no file calls a
    /// member of it, so it has none).
    /// </summary>
    internal sealed class DatabaseModelBuilder : IDatabaseModelBuilder
    {
    }
}
