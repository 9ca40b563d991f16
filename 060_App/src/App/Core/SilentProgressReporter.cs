/*
 * Progress reporter that discards every message, status and percent and never reports
 * cancellation.
 */
namespace App.Core;

internal class SilentProgressReporter : IProgressReporter
{
    public bool Cancelled => false;

    public void ReportMessage(string message, int percent)
    {
    }

    void IProgressReporter.ReportStatus(string status)
    {
    }

    void IProgressReporter.ReportPercent(int percent)
    {
    }
}
