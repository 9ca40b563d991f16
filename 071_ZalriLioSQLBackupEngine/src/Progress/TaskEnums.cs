/*
 * Severity grades step messages; TaskStatus tracks both tasks and steps, with Pending as the zero
 * default.
 */
namespace ZalriLio.SQLBackup.Engine.Progress
{
    public enum TaskSeverity
    {
        Information,
        Warning,
        Error
    }

    public enum TaskStatus
    {
        Pending,
        Active,
        Complete,
        Failed
    }
}
