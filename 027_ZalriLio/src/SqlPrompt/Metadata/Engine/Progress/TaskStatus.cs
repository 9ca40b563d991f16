/*
 * Lifecycle states for a task. Queued comes first and so is the zero default.
 */
namespace ZalriLio.SqlPrompt.Metadata.Engine.Progress
{
    public enum TaskStatus
    {
        Queued,
        Running,
        Succeeded,
        Failed,
        FinishedWithWarning,
        Cancelling,
        Cancelled,
        Skipped,
        WillNotBeDone,
    }
}
