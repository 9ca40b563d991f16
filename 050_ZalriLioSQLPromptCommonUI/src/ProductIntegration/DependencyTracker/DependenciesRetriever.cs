/*
 * Fetches dependencies by running the external tracker executable with a connection string and a
 * qualified object name as arguments. Each run is reported to usage tracking when it starts and
 * again when it ends, with its duration in seconds and whether the exit code was zero. Output from
 * a zero exit code goes to onSuccess. A non-zero exit code or any exception is logged and ends in
 * onError.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Logging;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class DependenciesRetriever : IDependenciesRetriever
    {
        private readonly ILog _log;
        private readonly IDependencyTrackerLocator _dependencyTrackerLocator;
        private readonly IProcessRunner _processRunner;
        private readonly IUsageReporter _usageReporter;

        public DependenciesRetriever(ILog log, IDependencyTrackerLocator dependencyTrackerLocator, IProcessRunner processRunner, IUsageReporter usageReporter)
        {
            _log = log;
            _dependencyTrackerLocator = dependencyTrackerLocator;
            _processRunner = processRunner;
            _usageReporter = usageReporter;
        }

        /// <summary>
        /// Waits for the runner to return the exit code and output. The start event is sent before
        /// the try block, so a failure while reporting it propagates to the caller without calling
        /// onError. If onSuccess itself throws, that exception is caught below and logged, and
        /// onError then runs as well.
        /// </summary>
        public void GetDependencies(string connectionString, string objectName, Action<string> onSuccess, Action onError)
        {
            _usageReporter.ReportFeatureUsage("product-integration.dependencytracker.started",
                new PayloadItem("toolbelt.essentials.feature", true));

            try
            {
                var start = DateTime.UtcNow;

                var (exitCode, output) = RunProcess(connectionString, objectName);

                var end = DateTime.UtcNow;

                // Wall-clock duration taken from UtcNow before and after the run; a run from 10.0
                // s to 12.5 s reports 2.5.
                var durationInSeconds = (end - start).TotalSeconds;
                var wasSuccessful = exitCode == 0;

                _usageReporter.ReportFeatureUsage("product-integration.dependencytracker.finished",
                                                  new PayloadItem("toolbelt.essentials.feature", true),
                                                  new PayloadItem("duration", durationInSeconds),
                                                  new PayloadItem("wasSuccessful", wasSuccessful));


                if (wasSuccessful)
                {
                    onSuccess(output);
                    return;
                }

                _log.Error($"Error occurred fetching dependencies for {objectName} (exit code {exitCode}): {output}");
            }
            catch (Exception exception)
            {
                _log.Error(exception, "Error occurred fetching dependencies for " + objectName);
            }

            onError();
        }
        
        /// <summary>
        /// Starts the executable with no window and with standard output redirected. The connection
        /// string and object name go in as two separately quoted arguments, and the runner returns
        /// the exit code and the captured output.
        /// </summary>
        private (int, string) RunProcess(string connectionString, string objectName)
        {
            var executablePath = _dependencyTrackerLocator.LocateExecutablePath();
            
            var processStartInfo = new ProcessStartInfo
            {
                FileName = executablePath,
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                Arguments = QuoteArgument(connectionString) + " " + QuoteArgument(objectName)
            };
            return _processRunner.RunProcess(processStartInfo);
        }

        /// <summary>
        /// Quotes one argument by the Windows command-line convention. Backslashes before a quote
        /// are doubled and the quote is escaped, and trailing backslashes are doubled so they don't
        /// escape the closing quote. For example, a\"b becomes "a\\\"b", C:\dir\ becomes
        /// "C:\dir\\", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            var escaped = Regex.Replace(argument ?? string.Empty, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }
    }
}
