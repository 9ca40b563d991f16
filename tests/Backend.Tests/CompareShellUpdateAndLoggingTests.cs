using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using UpdateServer;
using Xunit;
using ZalriLio.Shared.Controls.LoggingSystemMenu;
using LoggingUIInterface = ZalriLio.SqlServer.SharedGUI.Logging.LoggingUIInterface;
using ZalriLio.DalbeBex.Engine.Utilities;
using ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer;
using ZalriLio.Update.Client;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.WinForms;
using SharedLogger = ZalriLio.Shared.Utils.Logging.Logger;
using SharedLogLevel = ZalriLio.Shared.Utils.Logging.LogLevel;

namespace Backend.Tests
{
    /// <summary>
    /// The compare shell's update strip against the update-server stand-in (a free localhost port
    /// named in the client's UpdateUrl setting), and its logging menu's level.
    /// </summary>
    [Collection("Update client settings")]
    public sealed class CompareShellUpdateAndLoggingTests : IDisposable
    {
        private const string Key = @"HKEY_CURRENT_USER\Software\ZalriLio\Update";
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "compareshell6-" + Guid.NewGuid().ToString("N"));
        private readonly UpdateServerHost m_Server;
        private readonly object m_OldUrl = Registry.GetValue(Key, "UpdateUrl", null);

        public CompareShellUpdateAndLoggingTests()
        {
            Directory.CreateDirectory(m_Folder);
            File.WriteAllBytes(Path.Combine(m_Folder, "Compare_2.1.exe"), new byte[16]);
            File.WriteAllText(Path.Combine(m_Folder, "products.xml"),
                "<Products><Product name='CompareShell6' version='2.1.0.0' updateName='Compare 2.1' summary='Faster' details='http://localhost/details'"
                + " installer='Compare_2.1.exe' supportContract='true' id='9'/></Products>");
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

        // Check-for-updates job: an automatic check that finds nothing leaves the main window's
        // update strip hidden; a manual check from an older version shows the offer and INSTALL.
        [Fact]
        public void TheUpdateStripStaysHiddenWhenAnAutomaticCheckFindsNothingAndShowsAManualCheck()
        {
            RunSta(() =>
            {
                using (var form = new Form())
                {
                    var latest = AddStrip(form, new System.Version(2, 1, 0, 0), out var latestFacade);
                    var older = AddStrip(form, new System.Version(2, 0), out var olderFacade);
                    form.Show();

                    Check(latest, latestFacade, CheckType.Automatic);
                    Check(older, olderFacade, CheckType.UserInitiated);

                    Assert.False(latest.Visible);
                    Assert.True(older.Visible);
                    var texts = older.Controls.Cast<Control>().Select(c => c.Text).ToList();
                    Assert.Contains(texts, t => t.StartsWith("Update available:"));
                    Assert.Contains(UpdateFacade.Install, texts);
                }
            });
        }

        // Logging menu: a level chosen in the menu goes to the shared logger and is read back from
        // the user's settings; "Warning" is the logger's default set (no verbose messages).
        [Fact]
        public void ALoggingLevelChosenInTheMenuSetsTheSharedLoggerAndIsReadBack()
        {
            var oldLevel = SharedLogger.Level;
            var key = @"Software\ZalriLio\CompareShellUpdateAndLoggingTests\" + Guid.NewGuid().ToString("N");
            try
            {
                var ui = new LoggingUIInterface(key, () => m_Folder, () => "log.txt");

                ui.UpdateLogLevels(LoggingUiLevel.Warning);
                Assert.Equal(SharedLogLevel.Default, SharedLogger.Level);
                Assert.Equal(LoggingUiLevel.Warning, ui.LoggingUiLevel);

                ui.UpdateLogLevels(LoggingUiLevel.Verbose);
                Assert.Equal(SharedLogLevel.All, SharedLogger.Level);
                Assert.Equal(LoggingUiLevel.Verbose, ui.LoggingUiLevel);
            }
            finally
            {
                SharedLogger.Level = oldLevel;
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        // Text comparison job: two object scripts compared as the text comparison form does; the
        // line that differs is shaded on both sides, the line they share is not. (The form's own
        // text boxes paint through gdi32, which Mono lacks, so its format provider is read here.)
        [Fact]
        public void ATextComparisonOfTwoObjectScriptsShadesOnlyTheDifferingLine()
        {
            TextComparisonFormatProvider.ClearLineState();
            var lines = DiffHelper.CompareStrings("CREATE TABLE t (a int)\nGO", "CREATE TABLE t (a bit)\nGO", false, true, true);

            Assert.Equal(new[] { true, false }, lines.Select(l => l.Different));
            foreach (var inRight in new[] { false, true })
            {
                Assert.Contains(TextComparisonFormatProvider.DifferenceBackgroundColor, BackColors(lines, 0, inRight));
                Assert.All(BackColors(lines, 1, inRight), c => Assert.Equal(Color.Transparent, c));
            }
        }

        private static List<Color> BackColors(IList<DiffHelper.ComparisonString> lines, int line, bool inRight)
        {
            var provider = new TextComparisonFormatProvider(new Label(), line, lines[line], -1, -1, inRight, false);
            var colors = new List<Color>();
            provider.MoveTo(0);
            while (provider.GetNextFormat(30))
                colors.Add(provider.CurrentFormat.BackColor);
            return colors;
        }

        private static UpdatesControl AddStrip(Form form, System.Version version, out UpdateFacade facade)
        {
            var logger = new DefaultUpdateLogger(m => { }, (m, e) => { });
            var strip = new UpdatesControl { Dock = DockStyle.Top, Visible = false };
            facade = new UpdateFacade(version, new UpdateService("CompareShell6", version, logger) { LaunchInstaller = false }, logger);
            strip.Initialize(facade);
            form.Controls.Add(strip);
            return strip;
        }

        /// <summary>Checks and pumps messages until the strip has shown the check's outcome.</summary>
        private static void Check(UpdatesControl strip, UpdateFacade facade, CheckType checkType)
        {
            var done = false;
            facade.StateChanged += delegate
            {
                if (facade.State != UpdateFacade.DisplayState.CheckingForUpdates && facade.State != UpdateFacade.DisplayState.Downloading)
                    strip.BeginInvoke(new Action(() => done = true));
            };
            strip.CheckForUpdates(null, checkType);
            var until = DateTime.Now.AddSeconds(30);
            while (!done && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done, "the check did not finish");
        }

        private static void RunSta(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the test thread did not finish");
            if (error != null)
                throw new Exception("on the UI thread: " + error.Message, error);
        }
    }
}
