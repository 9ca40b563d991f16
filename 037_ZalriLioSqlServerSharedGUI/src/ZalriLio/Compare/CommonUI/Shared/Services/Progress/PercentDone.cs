using System;
using System.Threading.Tasks;

namespace ZalriLio.Compare.CommonUI.Shared.Services.Progress
{
    /// <summary>One progress report of a task: how far it has got (0 to 100) and what it is doing.</summary>
    public class PercentDone
    {
        public PercentDone(int percent, string message)
        {
            Percent = percent;
            Message = message;
        }

        public int Percent { get; }

        public string Message { get; }

        /// <summary>Set on the last report of a task that threw.</summary>
        public Exception Error { get; set; }
    }

    public static class PercentDoneProgressExtensions
    {
        public static void Report(this IProgress<PercentDone> progress, int percent, string message)
        {
            progress.Report(new PercentDone(percent, message));
        }

        public static void ReportComplete(this IProgress<PercentDone> progress)
        {
            progress.Report(new PercentDone(100, string.Empty));
        }

        /// <summary>Awaits task; if it throws, the failure is reported to progress and the exception goes on.</summary>
        public static async Task HandleErrorsIn(this IProgress<PercentDone> progress, Task task)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                progress.Report(new PercentDone(0, e.Message) { Error = e });
                throw;
            }
        }
    }
}
