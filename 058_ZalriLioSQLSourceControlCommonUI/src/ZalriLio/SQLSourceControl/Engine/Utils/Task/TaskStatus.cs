namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// Where one step of a long task stands (written from the callers: the commit progress grid
    /// shows start and finish times for Running and Completed, and a report link for Error).
    /// </summary>
    public enum TaskStatus
    {
        NotStarted,
        Running,
        Completed,
        Error
    }
}
