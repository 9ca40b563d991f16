using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Core;
using App.ProjectDialogs;
using DependencyTracker.Core;
using Dependencies;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DependencyViewer.UI.Licensing;
using ZalriLio.DependencyViewer.UsageReporting;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The Dependency Tracker's start (AppHost.Main, which programs/DependencyViewer calls): the
    /// arguments it reads once the main window is built. Windows shown here begin behind the
    /// first-shown work (SsmsIntegration's licence check), as if it had run.
    /// </summary>
    public class DependencyViewerStartTests
    {
        // The main window's first show runs SsmsIntegration's first-shown work: a new
        // project, then the licence check, which closes the window the refusing client gives no
        // licence.
        [Fact]
        public void TheFirstShowClosesTheWindowAtTheLicence()
        {
            DependencyViewerForm window = NewWindow();
            try
            {
                window.Show();
                for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end && window.Visible; )
                    Application.DoEvents();

                Assert.False(window.Visible);
            }
            finally
            {
                window.Dispose();
                FirstShownWorkDone(false);
                typeof(AppHost).GetField("ProjectReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        // Edit Project's Save keeps the window's diagram panel on the open project's
        // diagram (the project's clone makes no diagram of its own), and the project saved after
        // it reopens with its objects and their dependencies.
        [Fact]
        public void EditProjectsSaveKeepsTheDiagramOnTheWindowsPanel()
        {
            DependencyViewerForm window = NewWindow();
            FirstShownWorkDone(true);
            string file = Path.GetTempFileName();
            string folder = Path.Combine(Path.GetTempPath(), "DependencyViewerStartTests-" + Guid.NewGuid().ToString("N"));
            try
            {
                window.Show();
                AppHost.NewProject(null);
                AppHost.Project.FileName = file;
                MapFolderAsLiveDatabase(folder,
                    "CREATE TABLE [dbo].[customers] ([id] int NOT NULL PRIMARY KEY, [name] nvarchar(50))\nGO\n" +
                    "CREATE TABLE [dbo].[orders] ([id] int NOT NULL PRIMARY KEY, [customer] int NOT NULL REFERENCES [dbo].[customers]([id]))\nGO\n" +
                    "CREATE VIEW [dbo].[ordertotals] AS SELECT o.id, c.name FROM dbo.orders o JOIN dbo.customers c ON c.id = o.customer\nGO\n");
                int nodes = AppHost.Project.Diagram.Controller.AllNodes.Count, edges = AppHost.Project.Diagram.Controller.AllEdges.Count;
                using (Timer user = new Timer { Interval = 100 })
                {
                    user.Tick += delegate
                    {
                        Form edit = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form is EditProjectForm && form.Visible);
                        if (edit != null)
                            ((IButtonControl)edit.Controls.Find("btnSave", true)[0]).PerformClick();
                    };
                    user.Start();
                    Assert.Equal(DialogResult.OK, EditProjectForm.ShowEditDialog(window, AppHost.Project));
                }

                Assert.Same(AppHost.Project.Diagram.Controller.AllNodes, window.GraphPanel.DataModel.AllNodes);
                Assert.True(edges > 0);
                Assert.True(AppHost.SaveProject(null));
                Assert.True(AppHost.LoadProject(null, file));
                Assert.Equal(nodes, window.GraphPanel.DataModel.AllNodes.Count);
                Assert.Equal(edges, AppHost.Project.Diagram.Controller.AllEdges.Count);
            }
            finally
            {
                window.Dispose();
                File.Delete(file);
                Directory.Delete(folder, true);
                FirstShownWorkDone(false);
                typeof(AppHost).GetField("ProjectReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        // A source's SQL login password is saved encrypted and reads back as typed; a project saved
        // before holds it as written and reads the same.
        [Fact]
        public void ASourcesPasswordIsSavedEncryptedAndReadsBack()
        {
            var text = new System.IO.StringWriter();
            using (var writer = new System.Xml.XmlTextWriter(text))
                new DependencyTracker.Core.ServerSource { ServerName = "dbhost", UserName = "reader", Password = "Shop-Pass1" }.WriteXml(writer);
            Assert.DoesNotContain("Shop-Pass1", text.ToString());

            var saved = new System.Xml.XmlDocument();
            saved.LoadXml(text.ToString());
            var read = new DependencyTracker.Core.ServerSource();
            read.ReadXml(saved.DocumentElement);
            Assert.Equal("Shop-Pass1", read.Password);

            var older = new System.Xml.XmlDocument();
            older.LoadXml("<serverSourceBase><serverName>dbhost</serverName><userName>reader</userName><password>Old-Pass2</password>" +
                "<integratedSecurity>false</integratedSecurity></serverSourceBase>");
            read.ReadXml(older.DocumentElement);
            Assert.Equal("Old-Pass2", read.Password);
        }

        /// <summary>
        /// No SQL Server runs here: a database the engine reads from a scripts folder is handed to
        /// the live-database cache for dbhost.shop, which the project's network then loads and maps
        /// as the /switcher start does (ProjectDiagram.TakeOverEngine).
        /// </summary>
        private static void MapFolderAsLiveDatabase(string folder, string script)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "schema.sql"), script);
            var database = new Database();
            database.Register(folder, new ScriptDatabaseInformation());
            var source = new LiveDatabaseSource { ServerName = "dbhost", DatabaseName = "shop" };
            Assembly backend = typeof(AppHost).Assembly;
            Type cacheType = backend.GetType("Dependencies.DalbeBexDatabaseCache");
            object cache = cacheType.GetMethod("GetInstance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            object wrapper = cacheType.GetMethod("GetDatabase", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cache, new object[] { source });
            wrapper.GetType().GetMethod("SetDatabase", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wrapper, new object[] { database });

            var diagram = AppHost.Project.Diagram;
            IServer server = diagram.Engine.CreateServer(new LiveDatabaseSource { ServerName = "dbhost" });
            diagram.Engine.Network.Servers.Add(server);
            server.Databases.Add((ZalriLio.DependencyViewer.Engine.IDatabase)Activator.CreateInstance(backend.GetType("ZalriLio.DependencyViewer.Engine.DefaultDatabase"),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { diagram.Engine, source, ZalriLio.Util.TriState.False }, null));
            diagram.TakeOverEngine(diagram.Network, null, null, ZalriLio.DependencyViewer.UI.Projects.ProjectDiagram.MapMode.Default,
                (IProgressReporter)Activator.CreateInstance(backend.GetType("App.Core.SilentProgressReporter"), true));
        }

        /// <summary>The main window as AppHost.Main builds it, with the refusing licence.</summary>
        private static DependencyViewerForm NewWindow()
        {
            typeof(AppHost).GetProperty("ApplicationUsageHelper").SetValue(null, new DependencyTrackerApplicationUsageHelper());
            DependencyViewerForm window = new DependencyViewerForm(new LoggingUiProvider("SQL Dependency Tracker 1"));
            typeof(AppHost).GetProperty("MainForm").SetValue(null, window);
            typeof(AppHost).GetProperty("DependencyViewerProductLicence").SetValue(null, new DependencyViewerProductLicence(window, null));
            return window;
        }

        /// <summary>
        /// SsmsIntegration's first-shown work runs once a process: tests begin behind it by
        /// marking it done, and clear the mark after.
        /// </summary>
        internal static void FirstShownWorkDone(bool done)
        {
            typeof(SsmsIntegration).GetField("formShown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, done);
        }

        // A project file named first is kept for the main window to open once shown;
        // "/switcher <file>" (in any case) reads the live database another program handed over.
        [Fact]
        public void TheStartKeepsTheProjectFileAndReadsTheSwitchersDatabase()
        {
            MethodInfo load = typeof(AppHost).GetMethod("LoadCommandLineParameters", BindingFlags.NonPublic | BindingFlags.Static);
            string project = Path.GetTempFileName();
            string context = Path.GetTempFileName();
            try
            {
                File.WriteAllText(context, "{\"ProductContextClassName\":\"LiveDatabaseProductContext\",\"Server\":\"dbhost\",\"Database\":\"shop\",\"IntegratedSecurity\":true}");

                load.Invoke(null, new object[] { new[] { project } });
                load.Invoke(null, new object[] { new[] { "/SWITCHER", context } });

                Assert.Equal(project, AppHost.StartupProjectFile);
                Assert.Equal("dbhost", AppHost.LiveDatabaseProductContext.Server);
                Assert.Equal("shop", AppHost.LiveDatabaseProductContext.Database);
            }
            finally
            {
                File.Delete(project);
                File.Delete(context);
                // Later windows in this run start without them.
                typeof(AppHost).GetProperty("StartupProjectFile").SetValue(null, null);
                typeof(AppHost).GetProperty("LiveDatabaseProductContext", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        // A new project saved to its file (through ProjectArchive's structured storage)
        // opens again as the current project with its options.
        [Fact]
        public void ANewProjectSavedToItsFileOpensAgainWithItsOptions()
        {
            typeof(AppHost).GetProperty("ApplicationUsageHelper").SetValue(null, new DependencyTrackerApplicationUsageHelper());
            DependencyViewerForm window = new DependencyViewerForm(new LoggingUiProvider("SQL Dependency Tracker 1"));
            typeof(AppHost).GetProperty("MainForm").SetValue(null, window);
            typeof(AppHost).GetProperty("DependencyViewerProductLicence").SetValue(null, new DependencyViewerProductLicence(window, null));
            FirstShownWorkDone(true);
            string file = Path.GetTempFileName();
            try
            {
                window.Show();
                AppHost.NewProject(null);
                AppHost.Project.Options.HideProgressDialogs = !AppHost.Project.Options.HideProgressDialogs;
                bool hidden = AppHost.Project.Options.HideProgressDialogs;
                AppHost.Project.FileName = file;
                Assert.True(AppHost.SaveProject(null));
                Project2 saved = AppHost.Project;

                Assert.True(AppHost.LoadProject(null, file));

                Assert.NotSame(saved, AppHost.Project);
                Assert.Equal(file, AppHost.Project.FileName);
                Assert.Equal(hidden, AppHost.Project.Options.HideProgressDialogs);
                Assert.False(AppHost.Project.IsDirty);
            }
            finally
            {
                window.Dispose();
                File.Delete(file);
                FirstShownWorkDone(false);
                typeof(AppHost).GetField("ProjectReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        // A harmless mistake: a file that is no project archive fails to open as a
        // ProjectException (the main window shows its message) and keeps the name it was given.
        [Fact]
        public void AFileThatIsNoProjectFailsToOpenAsAProjectError()
        {
            typeof(AppHost).GetProperty("ApplicationUsageHelper").SetValue(null, new DependencyTrackerApplicationUsageHelper());
            DependencyViewerForm window = new DependencyViewerForm(new LoggingUiProvider("SQL Dependency Tracker 1"));
            typeof(AppHost).GetProperty("MainForm").SetValue(null, window);
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<project version=\"1\" />");
                Project2 project = new Project2();

                Assert.Throws<ProjectException>(() => project.LoadFromFile(file, AppHost.DataSourceFactory));
                Assert.Equal(file, project.FileName);
            }
            finally
            {
                window.Dispose();
                File.Delete(file);
                // The closed window's lists stay subscribed to the next project's readiness.
                typeof(AppHost).GetField("ProjectReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
    }
}
