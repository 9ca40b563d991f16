using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace Backend.Tests
{
    public class SourceControlSelectionAndUndoListTests
    {
        // A proxy, not a class: a class implementing the interface can't load under Mono, since
        // HookUpEvents takes the studio's embedded interop type.
        class Explorer : RealProxy
        {
            public readonly List<string> Calls = new List<string>();
            public Explorer() : base(typeof(ISharedSsmsObjectExplorer)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var name = call.InArgs.OfType<DatabaseName>().SingleOrDefault();
                Calls.Add(name == null ? call.MethodName : name.Server + "/" + name.Database + " " + call.InArgs[1]);
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void Selection_service_selects_the_named_database_and_unhooks_once_only_after_hooking()
        {
            var explorer = new Explorer();
            // Built by reflection for the same reason (the constructor takes the interop type).
            var service = (ObjectExplorerSelectionService)System.Activator.CreateInstance(typeof(ObjectExplorerSelectionService), new object[] { null, explorer.GetTransparentProxy() });
            service.Dispose();
            service.Select("srv", "Sales", "Server=srv;Database=Sales");
            service.HookUpEvents();
            service.Dispose();
            service.Dispose();
            Assert.Equal(new[] { "srv/Sales Server=srv;Database=Sales", "HookUpEvents", "UnHookEvents" }, explorer.Calls);
        }

        class Change : IDifference
        {
            public Change(PresentableObjectType type, string name, bool canBeSelected) { ObjectType = type; ObjectName = name; CanBeSelected = canBeSelected; }
            public string OwnerName => "dbo";
            public string ObjectName { get; }
            public bool Selected { get; set; }
            public bool CanBeSelected { get; }
            public AssociatedUser AssociatedUser { get; } = new AssociatedUser(default(AssociatedUserState), true);
            public PresentableObjectType ObjectType { get; }
            public ChangeType ChangeType => ChangeType.Edit;
            public bool RelatedToConflict => false;
            public IEnumerable<IDifference> RelatedChanges => new IDifference[0];
            public List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> GetComparisonStrings(out List<ZalriLio.SQLSourceControl.ObjectDifferencePane.ComparisonRegion> collapsedRegions) { collapsedRegions = null; return null; }
        }

        class Undo : ToRevertChangeSet
        {
            public override IDatabaseConnection LiveDatabaseConnection => null;
            public override bool DoCaseSensitiveComparison => false;
            public override ICompareDifferences SchemaDifferences => null;
            public override ICancellableOperationWithPostTask GetCancellableRevert() => null;
        }

        [Fact]
        public void Undo_list_sorts_by_type_and_name_and_A_ticks_only_the_changes_that_can_be_undone()
        {
            var view = new Change(PresentableObjectType.View, "Orders", true);
            var zTable = new Change(PresentableObjectType.Table, "Zones", true);
            var aTable = new Change(PresentableObjectType.Table, "Accounts", false);
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new InlineModule("undo", m =>
            {
                m.Bind<IWithErrorsReported>().To<SaErrorReporter>();
                m.Bind<IExceptionReporter>().To<ExceptionReporterNoOp>();
            }));
            var undo = new Undo();
            undo.Changes.Add(view);
            undo.Changes.Add(zTable);
            undo.Changes.Add(aTable);
            using (var list = new CancellableDifferencesGridControl())
            {
                IList<IDifference> ticked = null;
                list.BindableControl.SelectedDifferenceChanged += (s, e) => ticked = e.SelectedChanges;
                list.BindableControl.BoundValue = undo;

                var grid = list.BindableControl.Controls.OfType<GridControl>().Single();
                var rows = (GridView)grid.MainView;
                Assert.Equal(new object[] { aTable, zTable, view }, Enumerable.Range(0, rows.RowCount).Select(rows.GetRow));
                Assert.Empty(ticked);

                var keyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance);
                keyUp.Invoke(grid.Controls[0], new object[] { new KeyEventArgs(Keys.A) });
                Assert.Equal(new IDifference[] { view, zTable }, ticked);
                Assert.False(aTable.Selected);

                keyUp.Invoke(grid.Controls[0], new object[] { new KeyEventArgs(Keys.A) });
                Assert.Empty(ticked);
            }
        }
    }
}
