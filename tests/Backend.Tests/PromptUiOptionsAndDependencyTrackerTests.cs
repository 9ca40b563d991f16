using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI;
using ZalriLio.SQLPrompt.CommonUI.TaskExecuter;
using ZalriLio.SQLPrompt.CommonUI.Options.Controls;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages;
using ZalriLio.SQLPrompt.CommonUI.ProductIntegration;
using ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Options;

namespace Backend.Tests
{
    /// <summary>
    /// The add-in's options in the shape the options form and commands read them, and
    /// the dependency tracker run through the process runner.
    /// </summary>
    [Collection("v1 options")]
    public class PromptUiOptionsAndDependencyTrackerTests
    {
        private sealed class DiskFile : IFile
        {
            public bool Exists(string path) => File.Exists(path);
            public string ReadAllText(string path) => File.ReadAllText(path);
            public void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);
        }

        private sealed class NotInstalled : IPathProvider
        {
            public string GetDirectoryPath(Product product) => string.Empty;
        }

        [Fact]
        public void TheAddInsOptionsLoadEveryGroupAndStageIntoTheOptionsFormsCopy()
        {
            using (var options = SqlPromptOptions.Load())
            {
                Assert.True(options.UI.SuggestionsEnabled);
                Assert.Equal(4, options.Layout.TabSize);
                Assert.False(options.TabHistory.Supported);
                Assert.Equal(20, options.TabHistory.MaximumNumberOfTabsToRestore);

                // The options form stages every group in an AllOptions copy and maps it back on OK.
                var staged = new AllOptions();
                staged.TabHistory.MaximumQuerySize = 1;
                staged.Layout.FormatActionLayout = !options.Layout.FormatActionLayout;
                OptionsMapper.Map(options.TabHistory, staged.TabHistory);
                OptionsMapper.Map(options.Layout, staged.Layout);
                Assert.Equal(1048576, staged.TabHistory.MaximumQuerySize);
                Assert.Equal(options.Layout.FormatActionLayout, staged.Layout.FormatActionLayout);
            }
        }

        [Fact]
        public void TheTabsPageShowsTheStagedHistoryOptionsAndWritesEveryChangeBack()
        {
            var options = new AllOptions();
            options.TabHistory.MaximumNumberOfTabsToRestore = 50;
            using (var page = new TabMagicPage(options))
            {
                page.RefreshData();
                T Find<T>(string name) => (T)(object)page.Controls.Find(name, true).Single();
                var tabs = Find<MaximumTabsToOpenComboBox>("_tabsToRestoreComboBox");
                Assert.Equal(50, tabs.MaximumTabsToOpen);

                Find<CheckBox>("_reconnectTabsCheckBox").Checked = false;
                Assert.False(options.TabHistory.ReconnectTabs);
                tabs.MaximumTabsToOpen = 7;
                Assert.Equal(20, options.TabHistory.MaximumNumberOfTabsToRestore);

                // Not restoring tabs greys out how many to restore.
                Find<CheckBox>("_restoreTabsCheckBox").Checked = false;
                Assert.False(options.TabHistory.OpenTabsOnStartup);
                Assert.False(tabs.Enabled);
            }
        }

        [Fact]
        public void TheDependencyTrackerIsRunWithTheConnectionAndObjectAndOnlyAZeroExitGivesItsOutput()
        {
            var dir = Path.Combine(Path.GetTempPath(), "sdt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var tool = Path.Combine(dir, DependencyTrackerLocator.IntegrationExecutableFileName);
            File.WriteAllText(tool, "#!/bin/sh\n[ \"$2\" = dbo.Missing ] && exit 3\necho \"$2 on $1\"\n");
            Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("ZALRILIO_SQLPROMPT_INTEGRATIONPATH_SDT", dir);
            try
            {
                var log = LogService.GetLogger();
                var retriever = new DependenciesRetriever(log, new DependencyTrackerLocator(log, new DiskFile(), new NotInstalled()),
                    new ProcessRunner(), UsageReportingService.GetUsageReporter());

                string output = null;
                var errors = 0;
                retriever.GetDependencies("Server=s1;Database=Sales", "dbo.Orders", o => output = o, () => errors++);
                Assert.Equal("dbo.Orders on Server=s1;Database=Sales", output?.Trim());
                Assert.Equal(0, errors);

                output = null;
                retriever.GetDependencies("Server=s1;Database=Sales", "dbo.Missing", o => output = o, () => errors++);
                Assert.Null(output);
                Assert.Equal(1, errors);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ZALRILIO_SQLPROMPT_INTEGRATIONPATH_SDT", null);
                Directory.Delete(dir, true);
            }
        }
    }
}
