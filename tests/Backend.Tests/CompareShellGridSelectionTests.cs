using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ninject;
using Ninject.Modules;
using Xunit;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI;
using ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Schema;
using ZalriLio.SqlServer.SharedGUI.Controls.Messages;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Forwarders;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Fake;

namespace Backend.Tests
{
    public class CompareShellGridSelectionTests
    {
        private static readonly Type[] s_Services =
        {
            typeof(IDifferencesService), typeof(IApplicationConfiguration), typeof(ICurrentProjectService),
            typeof(IObjectSyncScriptFormLauncher), typeof(ISchemaSelectionsService), typeof(IMainForm)
        };

        private static readonly Type[] s_Controls = { typeof(SchemaDifferencesGridControl), typeof(WarningMessagesControl) };

        // The differences grid, filled through the differences service from a comparison
        // of two scripts folders, groups its rows by state and finds a name; a row unticked in the
        // grid is left out of the deployment; a refresh of the comparison keeps the row the user
        // selected and the tick.
        [Fact]
        public void TheGridGroupsFindsAndUnticksAndARefreshKeepsTheSelectedRowAndTheTick()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var left = Directory.CreateDirectory(Path.Combine(root, "left")).FullName;
            var right = Directory.CreateDirectory(Path.Combine(root, "right")).FullName;
            File.WriteAllText(Path.Combine(left, "schema.sql"), "CREATE TABLE dbo.Items (id INT)\nGO\nCREATE TABLE dbo.Notes (id INT)\nGO\nCREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\n");
            File.WriteAllText(Path.Combine(right, "schema.sql"), "CREATE TABLE dbo.Items (id INT)\nGO\nCREATE TABLE dbo.Orders (id INT)\nGO\nCREATE TABLE dbo.Tags (id INT)\nGO\n");
            var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource(left), DataSource2 = new FolderDataSource(right) });
            Grid grid = null;
            RunSta(() =>
            {
                // The services come from the shell's two modules, as its start loads them.
                var kernel = new StandardKernel();
                kernel.Bind<IEventAggregator>().To<EventAggregator>().InSingletonScope();
                kernel.Load(new INinjectModule[] { new SqlServerCompareDISetup(new ApplicationDetailsService("CompareShell15 " + Guid.NewGuid().ToString("N"), new Version(13, 1)), null), new SqlServerCompareProductDISetup() });
                var differences = kernel.Get<IDifferencesService>();
                var currentProject = kernel.Get<ICurrentProjectService>();
                try
                {
                    Bind<SchemaDifferencesGridControl, IDifferencesService>(differences);
                    Bind<SchemaDifferencesGridControl, IApplicationConfiguration>(new FakeApplicationConfiguration());
                    Bind<SchemaDifferencesGridControl, ICurrentProjectService>(currentProject);
                    Bind<SchemaDifferencesGridControl, IObjectSyncScriptFormLauncher>(null);
                    Bind<SchemaDifferencesGridControl, ISchemaSelectionsService>(kernel.Get<ISchemaSelectionsService>());
                    Bind<WarningMessagesControl, IMainForm>(kernel.Get<IMainForm>());
                    kernel.Get<DifferencesGridControlForwarder>().DifferencesGridControl = grid = new Grid();
                    currentProject.LoadProjectComparisonResults(new ComparisonService(null).RunPopulationAndComparison(null, project, true, false));

                    differences.GroupBy(GroupingStyle.DifferenceType);
                    // One run of rows per state (the stand-in grid keeps groups as runs of rows).
                    var states = grid.Rows().Select(r => r.DifferenceType).ToList();
                    var runs = states.Where((state, i) => i == 0 || state != states[i - 1]).ToList();
                    Assert.True(new[] { SchemaDifferenceType.Different, SchemaDifferenceType.LeftOnly, SchemaDifferenceType.RightOnly, SchemaDifferenceType.Equal }.SequenceEqual(runs), string.Join(", ", runs));

                    differences.Find("ORD");
                    Assert.Equal(new[] { "Orders" }, grid.Rows().Where(r => r.MatchesFind).Select(r => r.LName));
                    differences.ClearFind();

                    grid.AddSelection(grid.Rows().Single(r => r.LName == "Notes").DifferenceRow);
                    grid.IncludeSelected(false);
                    Assert.Equal(new[] { "Orders", "Tags" }, Deployed(currentProject));
                    File.WriteAllText(Path.Combine(right, "schema.sql"), "CREATE TABLE dbo.Orders (id INT)\nGO\n");
                    currentProject.LoadProjectComparisonResults(new ComparisonService(null).RunPopulationAndComparison(null, project, true, false));

                    Assert.Equal(new[] { "Notes" }, grid.GetSelectedDifferences().Select(d => d.LName));
                    Assert.Equal(SchemaDifferenceType.LeftOnly, grid.Rows().Single(r => r.LName == "Items").DifferenceType);
                    Assert.Equal(new[] { "Items", "Orders" }, Deployed(currentProject));
                }
                finally
                {
                    foreach (var service in s_Services) Unbind(service);
                    if (grid != null) ObjectFactory.Get<IEventAggregator>().RemoveListener(grid);
                    grid?.Dispose();
                    kernel.Dispose();
                }
            });
            Directory.Delete(root, true);
        }

        /// <summary>The real grid, with its view's rows in the order it shows them.</summary>
        private sealed class Grid : SchemaDifferencesGridControl
        {
            public BindableSchemaRow[] Rows() =>
                Enumerable.Range(0, m_CustomGridView.RowCount).Select(h => (BindableSchemaRow)m_CustomGridView.GetRow(h)).ToArray();

            /// <summary>As the space key on the selected rows.</summary>
            public void IncludeSelected(bool include) => SetSelectedState(include);
        }

        /// <summary>The objects the deployment wizard's state would deploy, as the wizard command makes it.</summary>
        private static string[] Deployed(ICurrentProjectService currentProject) =>
            new SqlServerSynchronizationState((SqlServerComparisonState)currentProject.ComparisonState, currentProject.SynchronizationDirection)
                .SelectedDifferences.Select(d => d.LName ?? d.RName).OrderBy(n => n).ToArray();

        private static void Bind<TControl, T>(T service)
        {
            Unbind(typeof(T));
            ObjectFactory.Kernel.Bind<T>().ToConstant(service).WhenInjectedInto<TControl>();
        }

        /// <summary>Drops the shared kernel's bindings made for the grid, so other tests see theirs.</summary>
        private static void Unbind(Type service)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var all = (IDictionary)typeof(StandardKernel).GetField("m_Bindings", flags).GetValue(ObjectFactory.Kernel);
            if (!(all[service] is IList bindings)) return;
            for (var i = bindings.Count - 1; i >= 0; i--)
            {
                var configuration = bindings[i].GetType().GetProperty("Configuration", flags).GetValue(bindings[i]);
                if (configuration.GetType().GetProperty("Condition", flags).GetValue(configuration) is Func<Type, bool> condition
                    && s_Controls.Any(condition))
                    bindings.RemoveAt(i);
            }
        }

        private static void RunSta(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the test thread did not finish");
            if (error != null)
                throw new Exception("on the UI thread: " + error, error);
        }
    }
}
