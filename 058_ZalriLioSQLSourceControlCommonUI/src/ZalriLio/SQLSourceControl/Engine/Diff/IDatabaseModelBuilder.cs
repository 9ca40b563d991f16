namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Builds the database models the options and change lists keep. The main pane takes one; no
    /// file calls a member of it (written from the callers).
    /// </summary>
    public interface IDatabaseModelBuilder
    {
    }
}
