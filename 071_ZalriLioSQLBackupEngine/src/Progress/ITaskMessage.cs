/*
 * A single step message carrying a severity, text, details and a caller-supplied tag.
 */
namespace ZalriLio.SQLBackup.Engine.Progress
{
    public interface ITaskMessage
    {
        TaskSeverity Severity { get; set; }
        string Text { get; set; }
        string Details { get; set; }
        object Tag { get; set; }
    }
}
