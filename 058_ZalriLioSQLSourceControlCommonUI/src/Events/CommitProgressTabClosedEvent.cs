namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    /// <summary>
    /// The commit progress panel was closed; Success tells whether the commit it showed succeeded.
    /// </summary>
    internal sealed class CommitProgressTabClosedEvent
    {
        public CommitProgressTabClosedEvent(bool success)
        {
            Success = success;
        }

        public bool Success { get; }
    }
}
