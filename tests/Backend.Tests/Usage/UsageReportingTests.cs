using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using UsageServerStandIn;
using Xunit;
using ZalriLio.Usage.Client;
using ZalriLio.Usage.Client.Payload.SessionStarted.DotNetFramework;
using ZalriLio.Usage.Client.Providers.FileProperties;

namespace Backend.Tests.Usage
{
    /// <summary>
    /// The usage client: a product starts a usage session and reports product and
    /// feature usage to the usage collector (the local stand-in, its address set through the
    /// client's own endpoint settings); reports are sent only for the streams the user opted in to.
    /// The tests change process environment variables and the user's usage registry key, so they
    /// run one at a time in one class.
    /// </summary>
    [Collection("Usage settings")]
    public class UsageReportingTests : IDisposable
    {
        private static readonly string[] s_Variables = { "RGProductUsage", "RGFeatureUsage", "RGProductUsageEnabled", "RGFeatureUsageEnabled" };

        private readonly LocalUsageServer m_Server = new LocalUsageServer();
        private readonly List<string> m_Errors = new List<string>();

        public UsageReportingTests()
        {
            Environment.SetEnvironmentVariable("RGProductUsage", new Uri(m_Server.BaseUri, "product/v1/usageevents").ToString());
            Environment.SetEnvironmentVariable("RGFeatureUsage", new Uri(m_Server.BaseUri, "feature/v1/usageevents").ToString());
        }

        private UsageSessionFactory NewFactory()
        {
            var logger = new DefaultUsageLogger(info => { }, (error, exception) => { lock (m_Errors) m_Errors.Add(error); });
            return new UsageSessionFactory("zalrilio-test-product", new Version(1, 2, 3, 4), logger) { DisposalTimeOut = TimeSpan.FromSeconds(20) };
        }

        private static JArray Events(ReceivedPost post) => JArray.Parse(post.Body);

        [Fact]
        public void OptedInSession_SendsSessionStartedFirst_ThenReports_AndResendsWhatTheCollectorDidNotReject()
        {
            Environment.SetEnvironmentVariable("RGProductUsageEnabled", "true");
            Environment.SetEnvironmentVariable("RGFeatureUsageEnabled", "yes");

            using (var session = NewFactory().StartUsageSession(new Dictionary<string, string> { { "hostingAppName", "tests" } }))
            {
                session.ReportProductUsage("app.opened");
                // The harmless mistake: an event type against the naming rule. The client logs it
                // and still sends; the collector rejects that one event and the rest is sent again.
                session.ReportFeatureUsage("Compare Started", new { tables = 3 });
                session.ReportFeatureUsage("compare.finished", new { tables = 3 });
            }

            var product = m_Server.Received.Where(p => p.Path == "/product/v1/usageevents").ToList();
            var productEvents = product.SelectMany(p => Events(p)).ToList();
            Assert.Equal("session.started", (string)productEvents[0]["eventType"]);
            Assert.NotNull(productEvents[0]["payload"]["hostMachine"]["software"]["localization"]["currentCulture"]);
            Assert.Contains(productEvents, e => (string)e["eventType"] == "app.opened");
            var headers = (JObject)productEvents.First(e => (string)e["eventType"] == "app.opened")["headers"];
            Assert.Equal("zalrilio-test-product", (string)headers["productId"]);
            Assert.Equal("1.2.3.4", (string)headers["productVersion"]);
            Assert.Equal("tests", (string)headers["hostingAppName"]);
            Assert.Equal((string)productEvents[0]["headers"]["sessionUuid"], (string)headers["sessionUuid"]);
            Assert.All(product, p => Assert.Equal("gzip", p.Headers["Content-Encoding"]));

            var feature = m_Server.Received.Where(p => p.Path == "/feature/v1/usageevents").ToList();
            Assert.Equal(400, feature.First(p => Events(p).Any(e => (string)e["eventType"] == "Compare Started")).StatusCode);
            var accepted = feature.Where(p => p.StatusCode == 200).SelectMany(p => Events(p)).Select(e => (string)e["eventType"]).ToList();
            Assert.Contains("compare.finished", accepted);
            Assert.DoesNotContain("Compare Started", accepted);
            Assert.Contains(m_Errors, e => e.StartsWith("Invalid usage event type: Compare Started"));
            Assert.Contains(m_Errors, e => e.StartsWith("Usage event Compare Started was rejected: invalid eventType"));
        }

        [Fact]
        public void OptIn_IsReadFromEnvironment_ThenConfigFile_ThenRegistry_AndADisabledStreamSendsNothing()
        {
            var factory = NewFactory();
            var stored = factory.UsageOptOutProvider;
            try
            {
                // Environment says no to both streams: nothing reaches the collector.
                Environment.SetEnvironmentVariable("RGProductUsageEnabled", "false");
                Environment.SetEnvironmentVariable("RGFeatureUsageEnabled", "0");
                stored.FeatureUsageEnabled = true;
                using (var session = factory.StartUsageSession(null))
                {
                    session.ReportProductUsage("app.opened");
                    session.ReportFeatureUsage("compare.finished", null);
                }
                Assert.Empty(m_Server.Received);

                // With no environment choice the registry opt-in holds: feature usage only. An
                // unrecognised value counts as no choice.
                Environment.SetEnvironmentVariable("RGProductUsageEnabled", "maybe");
                Environment.SetEnvironmentVariable("RGFeatureUsageEnabled", null);
                using (var session = factory.StartUsageSession(null))
                {
                    session.ReportProductUsage("app.opened");
                    session.ReportFeatureUsage("compare.finished", null);
                }
                Assert.NotEmpty(m_Server.Received);
                Assert.All(m_Server.Received, p => Assert.Equal("/feature/v1/usageevents", p.Path));
            }
            finally
            {
                stored.FeatureUsageEnabled = null;
            }
        }

        [Fact]
        public void ConfigFileOptIn_ReadsItsProperties_AndABrokenFileMeansNoChoice()
        {
            string path = Path.Combine(Path.GetTempPath(), "usage-" + Guid.NewGuid() + ".json");
            try
            {
                var handler = new ConfigFileHandler(path);
                var provider = new ConfigFileUsageEnabledProvider(handler);
                Assert.Null(provider.FeatureUsageEnabled);

                handler.SetProperty("featureUsageEnabled", "true");
                handler.SetProperty("productUsageEnabled", false);
                Assert.Equal(true, provider.FeatureUsageEnabled);
                Assert.Equal(false, provider.ProductUsageEnabled);

                File.WriteAllText(path, "{ not json");
                Assert.Null(provider.FeatureUsageEnabled);
                Assert.Null(provider.ProductUsageEnabled);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SessionStartedDisplayData_NamesTheHighContrastSettingForWhatItIs()
        {
            var summary = JObject.FromObject(new DisplayDataSource(e => { }).GetData().Summary);

            Assert.Equal(SystemInformation.HighContrast, (bool)summary["highContrast"]);
            Assert.Null(summary["highDpiMode"]);
        }

        public void Dispose()
        {
            foreach (var variable in s_Variables)
            {
                Environment.SetEnvironmentVariable(variable, null);
            }
            m_Server.Dispose();
        }
    }
}
