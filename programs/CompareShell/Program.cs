using System;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using FileLogger = ZalriLio.Shared.Utils.Logging.FileLogger;
using SharedLogger = ZalriLio.Shared.Utils.Logging.Logger;
using SharedLogLevel = ZalriLio.Shared.Utils.Logging.LogLevel;
using ZalriLio.SqlServer.SharedGUI;
using ZalriLio.SqlServer.SharedGUI.Logging;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.Usage.Client;

namespace CompareShell
{
    internal static class Start
    {
        private const string c_ProductId = "compare-shell";

        [STAThread]
        private static void Main(string[] args)
        {
            SQLApplication.Name = "Compare Shell";
            SQLApplication.ApplicationType = ApplicationType.Schema;
            var applicationDetails = new ApplicationDetailsService("CompareShell", new Version(13, 1));

            SharedLogger.Initialize(applicationDetails.ApplicationName, SharedLogLevel.Default);
            var fileLogger = new FileLogger(SharedLogLevel.All);
            SharedLogger.Loggers.Add(fileLogger);
            var logger = new SharedUtilsLoggingService().GetLogger("CompareShell");
            var loggingUi = new LoggingUIInterface(@"Software\ZalriLio\CompareShell\Logging", () => fileLogger.LogFolder, () => fileLogger.Filename);

            ObjectFactory.Load(new SqlServerCompareDISetup(applicationDetails, loggingUi), new SqlServerCompareProductDISetup());

            var usageSessions = new UsageSessionFactory(c_ProductId, applicationDetails.ApplicationVersion, new DefaultUsageLogger(m => logger.Info(m), (m, e) => logger.Error(m, e)));
            using (var usageSession = usageSessions.StartUsageSession(null))
                StartUp.Start(logger, usageSession, usageSessions.UserIdProvider, c_ProductId);
        }
    }
}
