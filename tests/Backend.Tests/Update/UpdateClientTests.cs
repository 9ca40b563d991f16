using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using UpdateServer;
using Xunit;
using ZalriLio.Update;
using ZalriLio.Update.Client;
using ZalriLio.Update.Client.Download;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.Registry;
using ZalriLio.Update.Client.UpdateServer;

namespace Backend.Tests.Update
{
    /// <summary>
    /// The update client against the update-server stand-in, started on a free localhost port and
    /// named in the client's UpdateUrl setting.
    /// </summary>
    [Collection("Update client settings")]
    public sealed class UpdateClientTests : IDisposable
    {
        private const string Key = @"HKEY_CURRENT_USER\Software\ZalriLio\Update";
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "update-tests-" + Guid.NewGuid().ToString("N"));
        private readonly UpdateServerHost m_Server;
        private readonly object m_OldUrl = Registry.GetValue(Key, "UpdateUrl", null);
        private readonly StringWriter m_Log = new StringWriter();

        public UpdateClientTests()
        {
            Directory.CreateDirectory(m_Folder);
            File.WriteAllBytes(Path.Combine(m_Folder, "SQLTool_2.1.exe"), Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray());
            File.WriteAllText(Path.Combine(m_Folder, "products.xml"),
                "<Products><Product name='SQLTool' version='2.1.0.0' updateName='SQL Tool 2.1' summary='Faster' details='http://localhost/details'"
                + " installer='SQLTool_2.1.exe' supportContract='true' id='7'/></Products>");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            m_Server = new UpdateServerHost(Path.Combine(m_Folder, "products.xml"), port);
            m_Server.Start();
            Registry.SetValue(Key, "UpdateUrl", m_Server.CheckUrl);
        }

        public void Dispose()
        {
            m_Server.Dispose();
            Registry.SetValue(Key, "UpdateUrl", m_OldUrl as string ?? string.Empty);
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void ANewerVersionIsFoundAndAnInstalledOneIsUpToDate()
        {
            var update = UpdateClient.TryCheckForUpdate("SQLTool", 1, 5, 0, 0);
            Assert.Equal("SQL Tool 2.1", update.UpdateName);
            Assert.True(update.Version > new ZalriLio.Update.Version(2, 0, 9, 9));
            Assert.EndsWith("/download/7", update.DownloadUrl);

            Assert.Null(UpdateClient.TryCheckForUpdate("SQLTool", 2, 1, 0, 0));
        }

        [Fact]
        public void AnUnreachableServerFailsTheCheck()
        {
            m_Server.Dispose();
            Assert.Throws<WebException>(() => UpdateClient.TryCheckForUpdate("SQLTool", 1, 5, 0, 0));
        }

        [Fact]
        public void TheCommandLineWithTooFewArgumentsChecksNothing()
        {
            var main = typeof(UpdateCheck).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            main.Invoke(null, new object[] { new[] { "SQLTool", "SQL Tool" } });
            Assert.Throws<TargetInvocationException>(() => main.Invoke(null, new object[] { new[] { "SQLTool", "SQL Tool", "two", "1", "5" } }));
        }

        [Fact]
        public void AnUpdateIsDownloadedThenInstalledAndItsDownloadCleanedUp()
        {
            var service = new UpdateService("SQLTool", new System.Version(2, 0), Logger()) { LaunchInstaller = false };
            var facade = new UpdateFacade(new System.Version(2, 0), service, Logger());
            Check(facade);
            Assert.Equal(UpdateFacade.DisplayState.UpdatesAvailable, facade.State);
            Assert.Equal(UpdateFacade.Install, facade.ActionName);
            var installer = facade.Update.InstallerPath;
            Assert.Equal(70000, new FileInfo(installer).Length);

            facade.PerformAction();
            Assert.Equal(UpdateFacade.DisplayState.Hide, facade.State);
            Assert.Contains("Installer launch: " + installer + " CFU=", m_Log.ToString());

            facade.AttemptToDeleteDownloads();
            Assert.False(File.Exists(installer));
            Assert.Throws<InvalidOperationException>(() => facade.PerformAction());
        }

        [Fact]
        public void ASnoozedUpdateStaysHiddenUntilItsTime()
        {
            var settings = new RegistryUpdateSettings(new ZalriLioRegistryProvider(), Logger());
            try
            {
                var facade = new UpdateFacade(new System.Version(2, 0), new UpdateService("SQLTool", new System.Version(2, 0), Logger()) { LaunchInstaller = false }, Logger());
                Check(facade);
                facade.SetUpdateVisibility(DateTime.Now.AddDays(7));
                Assert.Equal(UpdateFacade.DisplayState.Hide, facade.State);

                var later = new UpdateFacade(new System.Version(2, 0), new UpdateService("SQLTool", new System.Version(2, 0), Logger()), Logger());
                Check(later);
                Assert.Equal(UpdateFacade.DisplayState.UpToDate, later.State);
            }
            finally
            {
                settings.SetUpdateVisibility("SQLTool", new System.Version(2, 1, 0, 0), DateTime.MinValue);
            }
        }

        [Fact]
        public void AKeptInstallerOlderThanAMonthIsReusedAndNotDeleted()
        {
            var name = "kept-" + Guid.NewGuid().ToString("N") + ".exe";
            var path = Path.Combine(TempPath.GetTempPath(), name);
            File.WriteAllBytes(path, new byte[100]);
            File.SetLastWriteTime(path, DateTime.Now.AddMonths(-2));
            try
            {
                // An installer already on disk is taken as downloaded, so no request is made.
                var update = new ZalriLio.Update.Client.Update("SQLTool", "SQL Tool 2.1", new System.Version(2, 1, 0, 0), null,
                    new Uri("http://localhost:1/" + name), 100, "Faster", null, 7, true);
                var downloaded = new DownloadManager(Logger()).Download(new IUpdate[] { update }, null).Single();
                Assert.Equal(path, downloaded.InstallerPath);
                Assert.True(File.Exists(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        private IUpdateLogger Logger()
        {
            return new DefaultUpdateLogger(message => { lock (m_Log) m_Log.WriteLine(message); }, (message, e) => { lock (m_Log) m_Log.WriteLine(message + ": " + e); });
        }

        private static void Check(UpdateFacade facade)
        {
            var done = new ManualResetEvent(false);
            facade.StateChanged += delegate
            {
                if (facade.State != UpdateFacade.DisplayState.CheckingForUpdates && facade.State != UpdateFacade.DisplayState.Downloading)
                    done.Set();
            };
            facade.CheckForUpdates(null, false);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)), "the check did not finish");
        }
    }
}
