/*
 * Reports one task's title, status, percent, weight, message and cancellability, and exposes an
 * Updated event for listeners.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Engine.Progress
{
    public interface ITaskProgress
    {
        string Title { get; }
        event EventHandler Updated;
        TaskStatus Status { get; }
        float PercentProgress { get; }
        float Weight { get; }
        string Message { get; }
        bool Cancellable { get; }
    }
}
