using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FurHelper;
using Xunit;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation;
using ZalriLio.Usage.Client;

namespace Backend.Tests
{
    public class CompareShellUsageTests
    {
        sealed class Recorded : IUsageSession
        {
            public readonly List<KeyValuePair<string, object>> Features = new List<KeyValuePair<string, object>>();
            public void ReportProductUsage(string eventType, object payload) { }
            public void ReportFeatureUsage(string eventType, object payload) => Features.Add(new KeyValuePair<string, object>(eventType, payload));
        }

        // A new database from the connection window, cancelled before it starts: no
        // connection is made, the task ends cancelled and the failed creation is reported as usage.
        [Fact]
        public void ADatabaseCreationCancelledBeforeItStartsIsReportedAsFailed()
        {
            var session = new Recorded();
            var service = new DatabaseCreatorService(new AppInsightsUsageReporter(session, "user", "product"));

            var task = service.CreateDatabase(new RedactedString("Server=(local);Database=master"), "Widgets", null, new List<DatabaseFileToCreate>(), new CancellationToken(true));

            var error = Assert.Throws<AggregateException>(() => task.Wait());
            Assert.IsType<TaskCanceledException>(error.InnerException);
            var reported = Assert.Single(session.Features);
            Assert.Equal("database.creation.failed", reported.Key);
            Assert.Equal("TaskCanceledException", ((IDictionary<string, string>) reported.Value)["exception-type"]);
        }
    }
}
