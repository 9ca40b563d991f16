using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    /// <summary>
    /// A commit to source control ended, for the database of Connection; Success is false when it
    /// failed.
    /// </summary>
    internal sealed class CommitTaskCompleteEvent
    {
        public CommitTaskCompleteEvent(IDatabaseConnection connection, bool success)
        {
            Connection = connection;
            Success = success;
        }

        public IDatabaseConnection Connection { get; }

        public bool Success { get; }
    }
}
