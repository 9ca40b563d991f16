using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Web.Routing.Callbacks;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Data;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;

namespace Backend.Tests
{
    public class SourceControlChangesAndMigrationsTests
    {
        // Answers every call of an interface through one function (method name, arguments).
        class Fake<T> : RealProxy, IRemotingTypeInfo
        {
            // Also stands for any other interface the code casts it to.
            public bool CanCastTo(Type fromType, object o) => fromType.IsInterface;
            public string TypeName { get => typeof(T).FullName; set { } }
            readonly Func<string, object[], object> m_Answer;
            public readonly List<string> Calls = new List<string>();
            public Fake(Func<string, object[], object> answer = null) : base(typeof(T)) { m_Answer = answer ?? ((name, args) => null); }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args.ToArray();
                Calls.Add(call.MethodName);
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        class Change : IDatabaseObjectIdDifference
        {
            public Change(string name) { ObjectName = name; }
            public string OwnerName => "dbo";
            public string ObjectName { get; }
            public bool Selected { get; set; }
            public bool CanBeSelected => true;
            public AssociatedUser AssociatedUser => null;
            public PresentableObjectType ObjectType => PresentableObjectType.Table;
            public ChangeType ChangeType => ChangeType.Edit;
            public bool RelatedToConflict => false;
            public IEnumerable<IDifference> RelatedChanges => new IDifference[0];
            public List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> GetComparisonStrings(out List<ZalriLio.SQLSourceControl.ObjectDifferencePane.ComparisonRegion> collapsedRegions) { collapsedRegions = null; return null; }
            public bool TryGetDataLossMessage(out string message) { message = null; return false; }
            public ZalriLio.SQLSourceControl.Engine.Model.Comparison.DatabaseObjectId DatabaseObjectId => null;
        }

        class Commitable : ToCommitChangeSet
        {
            public bool Disposed;
            public override IDatabaseConnection LiveDatabaseConnection => null;
            public override bool DoCaseSensitiveComparison => false;
            public override ICompareDifferences SchemaDifferences => null;
            public override void Dispose() => Disposed = true;
        }

        // A bound database whose commitable changes are fetched afresh on each call.
        static Fake<IBoundDatabase> DatabaseOf(string connectionString, Func<Commitable> changes)
        {
            var connection = new Fake<IDatabaseConnection>((name, args) => name == "get_ConnectionString" ? connectionString : null).Object;
            return new Fake<IBoundDatabase>((name, args) =>
                name == "get_DatabaseConnection" ? connection :
                name == "GetCancellableCommitableChanges" ? new MutexedCancellableOperation<IToCommitChangeSet>(status => changes(), ServiceLocator.Get<IStatusHandlerFactory>()) : (object)null);
        }

        static TaskControllerFactory FactoryFor(IBoundDatabase database) => new TaskControllerFactory(
            new Fake<IBoundDatabaseGetter>((name, args) => { args[0] = database; return database != null; }).Object,
            new Fake<ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace.INotifyUserCallbacks>().Object,
            new Fake<ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores.IConflictResolutionStoreFactory>().Object,
            new ChangeSetMapper(),
            new Fake<IDelayedInvoker>().Object,
            new Fake<ZalriLio.SQLSourceControl.Engine.Interfaces.Database.ICurrentLinkedDatabaseDetailsGetter>().Object,
            new Fake<ZalriLio.SQLSourceControl.CommonUI.Web.Controllers.IAuxiliaryDialogLauncher>().Object,
            new Fake<ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions.IComparisonOptionsService>().Object);

        public SourceControlChangesAndMigrationsTests()
        {
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new ThreadManagementModule(), new InlineModule("errors", m =>
            {
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlChangesAndMigrationsTests>()));
                m.Bind<IWithErrorsReported>().To<SaErrorReporter>();
                m.Bind<IExceptionReporter>().To<ExceptionReporterNoOp>();
            }));
        }

        [Fact]
        public void Changes_page_lists_the_databases_changes_ticks_the_chosen_ones_in_its_change_set_and_lists_nothing_for_an_unsupported_sign_in()
        {
            var changes = new Commitable();
            var orders = new Change("Orders");
            var audit = new Change("Audit") { Selected = true };
            changes.Changes.AddRange(new IDifference[] { orders, audit });
            var database = DatabaseOf("Server=.;Database=Sales;Integrated Security=true", () => changes);
            // As the main module binds it: the page's calls go through the synchronising wrapper.
            var page = new SynchronisedChangesCallbacks(new ChangesCallbacks(FactoryFor(database.Object).CreateCommitTaskController()));

            var listed = page.Refresh().Changes;
            Assert.Equal(new[] { "dbo.Orders Modified False", "dbo.Audit Modified True" }, listed.Select(c => c.Name + " " + c.ChangeType + " " + c.Selected));

            var ticked = page.UpdateSelection(new[]
            {
                new SelectionStateDataModel { Id = listed[0].Id, Selected = true },
                new SelectionStateDataModel { Id = listed[1].Id, Selected = false },
            }).Changes;
            Assert.Equal(new[] { true, false }, ticked.Select(c => c.Selected));
            Assert.True(orders.Selected);
            Assert.False(audit.Selected);

            // The harmless mistake: a database signed in to interactively gets an empty list, and its changes are not fetched.
            var interactive = DatabaseOf("Server=.;Database=Sales;Authentication=Active Directory Interactive", () => throw new InvalidOperationException("fetched"));
            Assert.Empty(new ChangesCallbacks(FactoryFor(interactive.Object).CreateCommitTaskController()).Refresh().Changes);
            Assert.DoesNotContain("GetCancellableCommitableChanges", interactive.Calls);
        }

        [Fact]
        public void New_migration_script_covers_the_chosen_changes_and_a_choice_no_longer_in_the_database_is_refused_as_out_of_date()
        {
            var fetched = new List<Commitable>();
            var database = DatabaseOf("Server=.;Database=Sales", () =>
            {
                fetched.Add(new Commitable());
                fetched.Last().Changes.AddRange(new IDifference[] { new Change("Orders"), new Change("Audit") });
                return fetched.Last();
            });
            var shown = new List<string>();
            var view = new Fake<ZalriLio.SQLSourceControl.UI.Services.Migrations.IMigrationsViewController>((name, args) =>
            {
                if (name == "ShowNewMigrationScriptWindow")
                    shown.AddRange(((List<IDatabaseObjectIdDifference>)args[0]).Select(d => d.ObjectName));
                return null;
            });
            var migrations = FactoryFor(database.Object).CreateMigrationsTaskController(view.Object);

            migrations.OpenNewQueryWindowForChanges(new[] { new VcsTaskModel { Id = "Table:dbo.Audit" } }, database.Object);
            Assert.Equal(new[] { "Audit" }, shown);

            var refused = Assert.Throws<ChangesetOutOfDateException>(() =>
                migrations.OpenNewQueryWindowForChanges(new[] { new VcsTaskModel { Id = "Table:dbo.Customers" } }, database.Object));
            Assert.Equal("Conflict", refused.Message);
            Assert.IsType<IDifferences.InvalidChangeSelectionException>(refused.InnerException);
            Assert.Equal(new[] { "Audit" }, shown);
            Assert.True(fetched.All(c => c.Disposed));
        }
    
        [Fact]
        public void Static_data_choices_reach_the_links_data_config_and_a_table_without_a_primary_key_cannot_be_chosen()
        {
            var orders = new DatabaseObjectId("Orders", "dbo", ZalriLio.DalbeBex.Engine.ObjectType.Table);
            var log = new DatabaseObjectId("Log", "dbo", ZalriLio.DalbeBex.Engine.ObjectType.Table);
            var country = new DatabaseObjectId("Country", "dbo", ZalriLio.DalbeBex.Engine.ObjectType.Table);
            var stored = new List<TableDataConfigRecordModel>();
            var database = new Fake<IBoundDatabase>((name, args) =>
            {
                if (name == "UpdateStore")
                    stored.AddRange((IEnumerable<TableDataConfigRecordModel>)args[0]);
                return name != "GetCancellableTableDataConfig" ? null : new MutexedCancellableOperation<IList<TableDataConfigModel>>(status => new List<TableDataConfigModel>
                {
                    new TableDataConfigModel(orders, "PK_Orders", false, false),
                    new TableDataConfigModel(log, null, false, false),
                    new TableDataConfigModel(country, "PK_Country", true, true),
                }, ServiceLocator.Get<IStatusHandlerFactory>());
            }).Object;
            var control = new ConfigureDataControl();
            control.Initialize(new Fake<IBoundDatabaseGetter>((name, args) => { args[0] = database; return true; }).Object, new Fake<IUsageReporter>().Object);
            control.InitialHightlightedItem = new[] { orders };
            using (var form = new Form())
            {
                form.Controls.Add(control);
                form.Show();
                var grid = ((CancellableConfigureDataGridControl)typeof(ConfigureDataControl).GetField("m_CancellableConfigureDataControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).BindableControl;
                var until = DateTime.Now.AddSeconds(20);
                while (grid.BoundValue == null && DateTime.Now < until)
                    Application.DoEvents();
                Assert.Equal(new[] { 0 }, grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index));

                // Space flips every chosen row that can be chosen; the keyless table stays as it was.
                grid.SelectAll();
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new KeyEventArgs(Keys.Space) });
                control.SaveState();
            }
            Assert.Equal(new[] { "dbo.Orders True False", "dbo.Log False False", "dbo.Country False True" }, stored.Select(r => r.ObjectId + " " + r.Selected + " " + r.InWorkingBase));
        }
    }
}
