/*
 * Shared types for long-running work: enums for operation state and flags, a handler interface
 * whose control methods all take untyped objects, and a progress reporter that takes messages,
 * statuses and percentages and exposes a cancellation flag.
 */
using System;

namespace App.Core
{
  internal delegate void ProgressEventHandler(object sender, EventArgs e);

  [Flags]
  internal enum OperationFlags
  {
    None = 0,
    /// <summary>
    /// Default shares the value 0 with None, so both name the empty flag set.
    /// </summary>
    Default = 0,
    Primary = 1,
    Secondary = 2,
  }

  internal enum OperationState
  {
    Started = 1,
    Running = 2,
    Paused = 3,
    Finished = 4,
  }

  internal interface IResultHandler
  {
    object RunConnect(object state);

    void PositionControl(object control);

    void ShowControl(object control);

    void HideControl(object control);

    void RefreshControl(object control);
  }

  internal interface IProgressReporter
  {
    bool Cancelled { get; }

    void ReportMessage(string message, int percent);

    void ReportStatus(string status);

    void ReportPercent(int percent);
  }
}
