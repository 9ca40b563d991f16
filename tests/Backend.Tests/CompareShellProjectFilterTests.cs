using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Events;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Common;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;

namespace Backend.Tests
{
    public class CompareShellProjectFilterTests : IListener<MainformProjectChanged>, IListener<FilterChanged>
    {
        private int m_ProjectChanges;
        private int m_FilterChanges;

        public void OnNext(MainformProjectChanged message) => m_ProjectChanges++;

        public void OnNext(FilterChanged message) => m_FilterChanges++;

        // Filter job: an opened project brings its filter into the pane; a type ticked out there is
        // left out of the project's comparison, an unsaved filter asks for a file, and the saved
        // file brings the rules back under the file's name. Opening and closing the project tell
        // the main window.
        [Fact]
        public void AFilterTickedOutReachesTheOpenProjectAndComesBackFromItsFile()
        {
            var events = new EventAggregator();
            events.AddListener(this);
            var details = new ApplicationDetailsService("CompareShell9 " + Guid.NewGuid().ToString("N"), new Version(13, 1));
            var currentProject = new CurrentProjectService(events, new CommandService(new UIThreadInvoker()), new MainFormSettingsService(details, null, events));
            var filters = new FilterService(new ApplicationConfiguration(), currentProject, events, null);
            events.AddListener(filters);
            var project = new SqlServerProject(new Project());
            project.Project.Filter.SetObjectTypeExclude(ObjectType.View);
            var file = Path.Combine(Path.GetTempPath(), "No views or tables " + Guid.NewGuid().ToString("N") + ".scpf");
            try
            {
                currentProject.UpdateProject(project);
                Assert.Equal(ObjectFilterType.Exclude, filters.Filters.Single().ObjectTypeFilters.Single(f => f.ObjectType == ObjectType.View).FilterType);
                filters.UpdateFilter(ObjectType.Table, false);

                Assert.False(project.Project.Filter.GetFilter(ObjectType.Table).Include);
                Assert.False(filters.SaveFilter());
                filters.SaveFilter(file);
                var reloaded = new FilterService(new ApplicationConfiguration(), currentProject, events, null);
                reloaded.LoadFilter(file);
                var filter = reloaded.Filters.Single();
                Assert.Equal(Path.GetFileNameWithoutExtension(file), filter.DisplayName);
                Assert.Equal(ObjectFilterType.Exclude, filter.ObjectTypeFilters.Single(f => f.ObjectType == ObjectType.Table).FilterType);
                Assert.True(filter.CanBeDeleted);

                currentProject.CloseProject();
                Assert.False(currentProject.IsCurrentProject);
                Assert.Equal(2, m_ProjectChanges);
                Assert.Equal(4, m_FilterChanges);
            }
            finally
            {
                File.Delete(file);
            }
        }
            // Comparison job: the product's comparison service reads both scripts folders of a
        // project through the engine and hands back the project with what differs.
        [Fact]
        public void TheComparisonServiceComparesAProjectsTwoScriptsFolders()
        {
            var left = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var right = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(left);
            Directory.CreateDirectory(right);
            try
            {
                File.WriteAllText(Path.Combine(left, "schema.sql"), "CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\nCREATE TABLE dbo.Notes (id INT)\nGO\n");
                File.WriteAllText(Path.Combine(right, "schema.sql"), "CREATE TABLE dbo.Orders (id INT)\nGO\n");
                var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource { Path = left }, DataSource2 = new FolderDataSource { Path = right } });

                var state = (SqlServerComparisonState)new ComparisonService(null).RunPopulationAndComparison(null, project, true, false);

                Assert.Same(project, state.Project);
                var tables = state.Differences.Where(d => d.DatabaseObjectType == ObjectType.Table).ToDictionary(d => d.Name, d => d.Type);
                Assert.Equal(DifferenceType.Different, tables.Single(d => d.Key.Contains("Orders")).Value);
                Assert.Equal(DifferenceType.OnlyIn1, tables.Single(d => d.Key.Contains("Notes")).Value);
            }
            finally
            {
                Directory.Delete(left, true);
                Directory.Delete(right, true);
            }
        }
    }
}
