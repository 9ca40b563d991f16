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
    public class CompareShell9Tests : IListener<MainformProjectChanged>, IListener<FilterChanged>
    {
        private int m_ProjectChanges;
        private int m_FilterChanges;

        public void OnNext(MainformProjectChanged message) => m_ProjectChanges++;

        public void OnNext(FilterChanged message) => m_FilterChanges++;

        // Filter job: a type ticked out in the filter pane is left out of the open project's
        // comparison, an unsaved filter asks for a file, and the saved file brings the rule back
        // under the file's name. Opening and closing the project tell the main window.
        [Fact]
        public void AFilterTickedOutReachesTheOpenProjectAndComesBackFromItsFile()
        {
            var events = new EventAggregator();
            events.AddListener(this);
            var details = new ApplicationDetailsService("CompareShell9 " + Guid.NewGuid().ToString("N"), new Version(13, 1));
            var currentProject = new CurrentProjectService(events, new CommandService(new UIThreadInvoker()), new MainFormSettingsService(details, null, events), null);
            var filters = new FilterService(new ApplicationConfiguration(), currentProject, events, null);
            var project = new SqlServerProject(new Project());
            var file = Path.Combine(Path.GetTempPath(), "Views only " + Guid.NewGuid().ToString("N") + ".scpf");
            try
            {
                currentProject.UpdateProject(project);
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
                Assert.Equal(3, m_FilterChanges);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
