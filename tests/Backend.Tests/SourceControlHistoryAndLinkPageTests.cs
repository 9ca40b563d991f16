using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;
using ZalriLio.SQLSourceControl.Engine.Diff.IDifferences;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using Xunit;

namespace Backend.Tests
{
    public class SourceControlHistoryAndLinkPageTests
    {
        [Fact]
        public void History_change_under_the_data_folder_is_a_data_change()
        {
            Assert.True(new HistoryChange(BasicHistoryChangeType.Modified, System.IO.Path.Combine("Data", "dbo.Customer_Data.sql"), null, true).IsDataChange());
            Assert.False(new HistoryChange(BasicHistoryChangeType.Modified, System.IO.Path.Combine("Tables", "dbo.Customer.sql"), null, true).IsDataChange());
        }

        class ObjectChange : IDatabaseObjectIdDifference
        {
            public ObjectChange(PresentableObjectType objectType, ChangeType changeType) { ObjectType = objectType; ChangeType = changeType; }
            public string OwnerName => "dbo";
            public string ObjectName => "Customer";
            public bool Selected { get; set; }
            public bool CanBeSelected => true;
            public AssociatedUser AssociatedUser => null;
            public PresentableObjectType ObjectType { get; }
            public ChangeType ChangeType { get; }
            public bool RelatedToConflict => false;
            public IEnumerable<IDifference> RelatedChanges => new IDifference[0];
            public bool TryGetDataLossMessage(out string message) { message = null; return false; }
            public ZalriLio.SQLSourceControl.Engine.Model.Comparison.DatabaseObjectId DatabaseObjectId => null;
            public List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> GetComparisonStrings(out List<ZalriLio.SQLSourceControl.ObjectDifferencePane.ComparisonRegion> collapsedRegions) { collapsedRegions = null; return null; }
        }

        [Fact]
        public void Commit_list_menu_follows_the_highlighted_changes()
        {
            var menu = new ToCommitContextMenu();
            var editedTable = new ObjectChange(PresentableObjectType.Table, ChangeType.Edit);
            var newView = new ObjectChange(PresentableObjectType.View, ChangeType.New);
            var preScript = new PrePostScriptDifference(PresentableObjectType.PreDataScript, "PreDeployment.sql", ChangeType.PreDeploymentScriptEdit);

            Assert.Equal(MenuItemState.Disabled, menu.GetState(new IDifference[] { editedTable }, ContextMenuItem.Revert));
            Assert.Equal(MenuItemState.Enabled, menu.GetState(new IDifference[] { editedTable, newView }, ContextMenuItem.Revert));
            Assert.Equal(MenuItemState.Enabled, menu.GetState(new IDifference[] { editedTable }, ContextMenuItem.History));
            Assert.Equal(MenuItemState.Disabled, menu.GetState(new IDifference[] { newView }, ContextMenuItem.History));
            Assert.Equal(MenuItemState.Enabled, menu.GetState(new IDifference[] { preScript }, ContextMenuItem.EditScriptContents));
            Assert.Equal(MenuItemState.Hidden, menu.GetState(new IDifference[] { editedTable }, ContextMenuItem.EditScriptContents));
            Assert.Equal(MenuItemState.Disabled, menu.GetState(new IDifference[] { preScript }, ContextMenuItem.Filter));
        }
    
        [Fact]
        public void Operation_made_by_the_factory_shows_its_progress_and_stops_on_cancel()
        {
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new ThreadManagementModule(), new InlineModule("errors", m =>
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlHistoryAndLinkPageTests>()))));

            // The linking step fills 0-90% of the bar, as ViewController maps it.
            var shown = new List<int>();
            var reported = new ManualResetEvent(false);
            var link = CancellableOperationFactory.Create("Link", status => new StatusProgressMapper(x => 9 * x / 10, status).Report(50));
            link.Status = (sender, e) => { shown.Add(e.Percentage); reported.Set(); };
            link.Invoke();
            Assert.True(reported.WaitOne(5000));
            Assert.Equal(new[] { 45 }, shown);

            var cancelled = CancellableOperationFactory.Create("Link", status => status.CancelOperation());
            Assert.Throws<OperationCanceledException>(() => cancelled.Invoke());
        }

        class Server : ICurrentServerDatabaseIdProvider, IDatabasesProvider, ILinkedDatabaseStore
        {
            public DatabaseId GetServerDatabaseId() => new DatabaseId("Server=.;Database=master", ".", "master");
            public IEnumerable<LinkableDatabaseModel> GetDatabases(DatabaseId databaseId) =>
                new[] { "master", "Sales", "Stock", "tempdb" }.Select(name => new LinkableDatabaseModel { ServerName = ".", DatabaseName = name, ConnectionString = "Server=.;Database=" + name });
            public bool IsLinked(DatabaseId databaseId) => databaseId.DatabaseName == "Stock";
            public IEnumerable<ILinkedDatabase> GetLinkedDatabases() => throw new NotSupportedException();
            public void Persist() { }
        }

        [Fact]
        public void Link_page_offers_the_servers_databases_that_are_neither_system_nor_linked()
        {
            var server = new Server();
            var service = new LinkableDatabasesCallbacks(server, server, new SystemDatabasesFilter(), new LinkedDatabasesFilter(server));

            Assert.Equal(new[] { "Sales" }, service.GetLinkableDatabases().Select(d => d.DatabaseName));
        }
    }
}
