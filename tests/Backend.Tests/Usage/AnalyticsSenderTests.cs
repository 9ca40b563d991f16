using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using UsageServerStandIn;
using Xunit;
using ZalriLio.Analytics.Sender;
using ZalriLio.Analytics.Sender.ApiClient;
using ZalriLio.Analytics.Sender.EventCache.CacheFiles.FileSystem;

namespace Backend.Tests.Usage
{
    /// <summary>
    /// Analytics events are queued to the disk cache (obfuscated files) and uploaded in the
    /// background to the collector (the local stand-in); the uploader holding the global mutex also
    /// uploads what earlier runs left in the cache.
    /// </summary>
    [Collection("Usage settings")]
    public class AnalyticsSenderTests : IDisposable
    {
        private const string c_UserKey = @"Software\ZalriLio\Analytics\Tests";

        private readonly string m_CacheFolder = Path.Combine(Path.GetTempPath(), "analytics-" + Guid.NewGuid());
        private readonly string m_MutexName = "ZalriLio.Analytics.Tests." + Guid.NewGuid();

        private CachingReporterBuilder NewBuilder(Uri endpoint)
        {
            return new CachingReporterBuilder()
                .WithApiClient(new DefaultApiClient(new ZalriLio.Analytics.Sender.ApiClient.SimpleHttpClient(), endpoint))
                .WithUserIdentifier(new SimpleUserIdentifier(c_UserKey, IsolatedStorageFile.GetUserStoreForAssembly()))
                .WithProductName("zalrilio-test-product")
                .WithProductVersion("1.0.0")
                .WithGlobalMutex(m_MutexName)
                .WithCacheFolder(m_CacheFolder)
                .WithEventTypeProvider(new ConstantEventTypeProvider("feature-usage"))
                .WithCacheFileMode(FileService.FileServiceOptions.Obfuscate)
                .WithCacheUploadInterval(TimeSpan.FromHours(1));
        }

        private static Uri UnreachableEndpoint()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new Uri($"http://localhost:{port}/analytics/events");
        }

        [Fact]
        public void QueuedEvents_AreCachedObfuscated_AndTheNextUploaderSendsWhatAnEarlierRunCouldNot()
        {
            // The harmless mistake: a reporter built without its collector is refused.
            Assert.Throws<InvalidOperationException>(() => new CachingReporterBuilder().WithProductName("p").Build());

            // First run: the collector cannot be reached, so the flushed cache file stays on disk.
            var first = NewBuilder(UnreachableEndpoint()).Build();
            first.Send("compare.started", new Dictionary<string, object> { { "tables", 3 } });
            first.Send("compare.finished");
            Assert.True(first.WaitForPendingEvents(TimeSpan.FromSeconds(30)));
            ((IDisposable)first).Dispose();

            var cached = Directory.GetFiles(m_CacheFolder);
            Assert.NotEmpty(cached);
            Assert.All(cached, file => Assert.DoesNotContain("compare.started", File.ReadAllText(file)));

            // Second run holds the global mutex, so its uploader sends the earlier run's file too.
            using (var server = new LocalUsageServer())
            {
                var second = NewBuilder(new Uri(server.BaseUri, "analytics/events")).Build();
                second.Send("compare.opened");
                Assert.True(second.WaitForPendingEvents(TimeSpan.FromSeconds(30)));
                ((IDisposable)second).Dispose();

                var bodies = server.Received.Select(post => post.Body).ToList();
                Assert.Contains(bodies, body => body.Contains("\"compare.started\"") && body.Contains("\"compare.finished\""));
                Assert.Contains(bodies, body => body.Contains("\"compare.opened\""));
                Assert.All(server.Received, post => Assert.Equal("application/json;version=2", post.Headers["Accept"]));
            }
            Assert.Empty(Directory.GetFiles(m_CacheFolder));
        }

        public void Dispose()
        {
            if (Directory.Exists(m_CacheFolder))
            {
                Directory.Delete(m_CacheFolder, true);
            }
            Registry.CurrentUser.DeleteSubKeyTree(c_UserKey, false);
        }
    }
}
