using System.IO;
using System.Reflection;
using App.Core;
using App.ProjectDialogs;
using DependencyTracker.Core;
using ZalriLio.DependencyViewer.UI.Licensing;
using ZalriLio.DependencyViewer.UsageReporting;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The Dependency Tracker's start (AppHost.Main, which programs/DependencyViewer calls): the
    /// arguments it reads once the main window is built.
    /// </summary>
    public class DependencyViewerStartTests
    {
        // Job 1: a project file named first is kept for the main window to open once shown;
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

        // Job 2: a new project saved to its file (through ProjectArchive's structured storage)
        // opens again as the current project with its options.
        [Fact]
        public void ANewProjectSavedToItsFileOpensAgainWithItsOptions()
        {
            typeof(AppHost).GetProperty("ApplicationUsageHelper").SetValue(null, new DependencyTrackerApplicationUsageHelper());
            DependencyViewerForm window = new DependencyViewerForm(new LoggingUiProvider("SQL Dependency Tracker 1"));
            typeof(AppHost).GetProperty("MainForm").SetValue(null, window);
            typeof(AppHost).GetProperty("DependencyViewerProductLicence").SetValue(null, new DependencyViewerProductLicence(window, null));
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
                typeof(AppHost).GetField("ProjectReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        // Job 2's harmless mistake: a file that is no project archive fails to open as a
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
