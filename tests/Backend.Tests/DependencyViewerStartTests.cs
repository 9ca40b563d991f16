using System.IO;
using System.Reflection;
using App.Core;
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
            }
        }
    }
}
