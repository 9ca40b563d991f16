using System;
using System.Collections.Generic;
using System.Threading;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;
using ZalriLio.SQLSourceControl.Engine.Diff.IDifferences;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using Xunit;

namespace Backend.Tests
{
    public class SourceControl2Tests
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
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControl2Tests>()))));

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
    }
}
