using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// A tool's controller as its command processor drives it: it queues tasks by their bits,
    /// runs them on the console, and gives the synchronization script and its messages.
    /// </summary>
    public interface IController : IDisposable
    {
        Parameters Parameters { get; set; }

        void AddTasks(int tasks);

        ProgressExecResult RunPendingTasks(WorkerThreadExceptionEvent handler);

        ExecutionBlock DirectedExecutionBlock { get; }

        ScriptDatabaseInformation ScriptDBInfo { get; }
    }

    /// <summary>Which of the two data sources; its value forms the switch names (server1, scripts2…).</summary>
    public enum DataSourceNumber
    {
        One = 1,
        Two = 2
    }

    /// <summary>Ends a run: sets the exit code and throws a FatalExecutionException.</summary>
    public static class FatalExecutionExceptionHelper
    {
        public static void Throw(ExitCodes code, Exception e)
        {
            ExitCode.Value = code;
            throw new FatalExecutionException(e.Message, e);
        }

        public static void Throw(ExitCodes code, Exception e, string format, params object[] args)
        {
            ExitCode.Value = code;
            throw new FatalExecutionException(string.Format(format, args), e);
        }

        public static void Throw(ExitCodes code, string format, params object[] args)
        {
            ExitCode.Value = code;
            throw new FatalExecutionException(string.Format(format, args));
        }
    }
}

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// Ends a run in which nothing is left to compare or synchronize (identical sources, or nothing
    /// selected); the thrower sets the exit code first.
    /// </summary>
    public class NothingToCompareException : FatalExecutionException
    {
        public NothingToCompareException(string message) : base(message)
        {
        }
    }
}
