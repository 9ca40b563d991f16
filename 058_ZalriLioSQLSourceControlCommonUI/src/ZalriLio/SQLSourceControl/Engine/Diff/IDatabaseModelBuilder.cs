using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Builds the database models the options and change lists keep. The main pane takes one; the
    /// bound database's change lists read the live database through it (written from the callers).
    /// </summary>
    public interface IDatabaseModelBuilder
    {
        /// <summary>The compare engine's model of the live database the connection reaches.</summary>
        DalbeBex.Engine.Database BuildLiveDatabase(IDatabaseConnection databaseConnection);
    }
}
