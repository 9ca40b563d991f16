using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The event handles that let one management-studio instance at a time work on a database.
    /// </summary>
    public interface IDatabaseEventWaitHandleStore
    {
        /// <summary>
        /// True when this instance holds (or has now taken) the database's handle.
        /// </summary>
        bool RequestEventWaitHandle(DatabaseId databaseId);

        /// <summary>
        /// Gives up the handles held for other databases than the one given (null: all of them).
        /// </summary>
        void ReleaseOldEventHandles(DatabaseId databaseId);
    }
}
