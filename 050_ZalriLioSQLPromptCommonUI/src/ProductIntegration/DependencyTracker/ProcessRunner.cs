using System.Diagnostics;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    /// <summary>
    /// Written from DependenciesRetriever: runs the process it describes (output redirected) to the
    /// end and gives back its exit code and what it wrote.
    /// </summary>
    internal sealed class ProcessRunner : IProcessRunner
    {
        public (int exitCode, string output) RunProcess(ProcessStartInfo processStartInfo)
        {
            using (var process = Process.Start(processStartInfo))
            {
                // Read before waiting, so a full output pipe cannot stall the process.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }
    }

    /// <summary>
    /// Written from ConnectionStringProvider: the full connection string (password included) for
    /// the given timeout in seconds, as the dependency tracker is given it.
    /// </summary>
    internal static class ConnectionStringExtensions
    {
        public static string ToConnectionString(this ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties connectionProperties, int connectionTimeout) =>
            new ZalriLio.SqlPrompt.Metadata.Engine.ConnectionCreator().CreateConnectionString(connectionProperties, connectionTimeout);
    }
}
