using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;
using ZalriLio.SQLSourceControl.Engine.Diff.IDifferences;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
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
    }
}
