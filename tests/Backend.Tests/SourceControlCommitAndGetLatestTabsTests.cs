using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Retrieve;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Common.Git;
using ZalriLio.Vcs.Common.Generic.Hooks;

namespace Backend.Tests
{
    public class SourceControlCommitAndGetLatestTabsTests
    {
        // Answers every call of an interface through one function (name, arguments: out slots filled in place).
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> m_Answer;
            public readonly List<string> Calls = new List<string>();
            public Fake(Func<string, object[], object> answer) : base(typeof(T)) { m_Answer = answer; }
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

        class AppData : IAppDataSettings
        {
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc7-" + Guid.NewGuid().ToString("N"));
        }

        class Change : IDifference
        {
            public Change(string name) { ObjectName = name; }
            public string OwnerName => "dbo";
            public string ObjectName { get; }
            public bool Selected { get; set; }
            public bool CanBeSelected => true;
            public AssociatedUser AssociatedUser { get; } = new AssociatedUser(default(AssociatedUserState), true);
            public PresentableObjectType ObjectType => PresentableObjectType.Table;
            public ChangeType ChangeType => ChangeType.Edit;
            public bool RelatedToConflict => false;
            public IEnumerable<IDifference> RelatedChanges => new IDifference[0];
            public List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> GetComparisonStrings(out List<ZalriLio.SQLSourceControl.ObjectDifferencePane.ComparisonRegion> collapsedRegions) { collapsedRegions = new List<ZalriLio.SQLSourceControl.ObjectDifferencePane.ComparisonRegion>(); return new List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString>(); }
        }

        class Commitable : ToCommitChangeSet
        {
            public override IDatabaseConnection LiveDatabaseConnection => null;
            public override bool DoCaseSensitiveComparison => false;
            public override ICompareDifferences SchemaDifferences => null;
        }

        class Retrievable : ToRetrieveChangeSet
        {
            public override ZalriLio.SQLSourceControl.Engine.Utils.Task.ICancellableOperationWithPostTask GetCancellableRetrieve(IWarningsAccepter warningsAccepter, IDependencyCallBacks dependencyCallBacks, IEngineOptions engineOptions) => throw new NotSupportedException();
            public override IDatabaseConnection LiveDatabaseConnection => null;
            public override bool DoCaseSensitiveComparison => false;
            public override ICompareDifferences SchemaDifferences => null;
        }

        class Link : ILinkedDatabase
        {
            public DatabaseId DatabaseId { get; set; }
            public ISrcCLocation ScriptFolderProjectRoot { get; set; }
            public ISrcCLocation MigrationsFolderProjectRoot => null;
            public MigrationSupport MigrationSupport => default(MigrationSupport);
            public DevelopmentModel DevModel => DevelopmentModel.Dedicated;
            public IWorkspaceId TransientId => null;
            public IWorkspaceId WorkingBaseId => null;
            public string ScriptFolderWorkspaceRootPath => null;
            public DirectoryInfo GetLivePreScriptsLocation() => null;
            public DirectoryInfo GetLivePostScriptsLocation() => null;
        }

        class Database : IBoundDatabase, IDatabaseConnection
        {
            public Func<ICancellableOperation<IToCommitChangeSet>> Commitable;
            public DatabaseId DatabaseId { get; } = new DatabaseId("Server=.\\SQL2019;Database=Sales", ".\\SQL2019", "Sales");
            public IDatabaseConnection DatabaseConnection => this;
            public IMigrationsLinkedDatabaseDetails LinkedDatabaseDetails => LinkedDatabase;
            public ILinkedDatabase LinkedDatabase { get; set; }
            public bool IsLiveDatabaseCaseSensitive => false;
            public DevelopmentModel DevModel => DevelopmentModel.Dedicated;
            public ICancellableOperation<ToRevertChangeSet> GetCancellableRevertableChanges() => null;
            public ICancellableOperation<IToCommitChangeSet> GetCancellableCommitableChanges(INotifyUserCallbacks callBacks) => Commitable();
            public ICancellableOperation<ToRetrieveChangeSet> GetCancellableRetrievableChanges() => Retrievable();
            public ICancellableOperation GetCancellablePush() => null;
            public Func<ICancellableOperation<ToRetrieveChangeSet>> Retrievable;
            public ICancellableOperation Pull;
            public ICancellableOperation GetCancellablePull() => Pull;
            public string ConnectionString => DatabaseId.ConnectionString;
            public string DatabaseName => "Sales";
            public ServerConnection ServerConnection => null;
            public string ActiveUser => null;
            public bool IsAzure => false;
            public bool IsMasterAvailable => true;
            public bool IsOnline => true;
            public System.Version SqlServerBuild => null;
            public ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.IDifferenceFilterSet DifferenceFilterSet => null;
            public void ApplyNewDifferenceFilter(ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.IDifferenceFilterSet differenceFilterSet) => throw new NotSupportedException();
            public Func<IEnumerable<string>> GetCancellableSchemaPath(IEnumerable<DatabaseObjectId> objectIds, IEnumerable<ZalriLio.DalbeBex.Engine.ObjectType> containedObjectTypes) => throw new NotSupportedException();
            public string GetRelatedScriptsFolder(IDatabaseObjectCollection objectCollection) => throw new NotSupportedException();
            public ICancellableOperation<IHistoryEntries> GetCancellableHistory(IEnumerable<ZalriLio.DalbeBex.Engine.ObjectType> containedObjectTypes, IEnumerable<DatabaseObjectId> databaseObjectIds, IEnumerable<string> customScriptPaths, ZalriLio.SQLSourceControl.Engine.Model.Vcs.HistoryType historyType) => throw new NotSupportedException();
        }

        class Notices : ICommitNotificationMessageFactory
        {
            public IList<IDifference> Shown;
            public IEnumerable<CommitNotificationControl> CreateCommitNotifications(IList<IDifference> changes, Action pushChanges)
            {
                Shown = changes;
                return new CommitNotificationControl[0];
            }
        }

        static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        // The view controller with one bound database, linked and connected.
        static Fake<IViewController> ViewOf(Database database, Action<string, object[]> other = null) => new Fake<IViewController>((name, args) =>
        {
            switch (name)
            {
                case "TryGetCurrentBoundDatabase": args[0] = database; return true;
                case "TryGetCurrentLinkedDatabase": args[0] = database.LinkedDatabaseDetails; return true;
                case "TryGetCurrentDatabaseConnection": args[0] = database; return true;
                case "GetCommitMessagesForLocation": return new string[0];
                default: other?.Invoke(name, args); return null;
            }
        });

        // The add-in's core bindings with a stand-in view controller; the list shows itself under Xvfb.
        static DelayedInvoker Load(IViewController view, Action<Ninject.Modules.NinjectModule> more)
        {
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new ThreadManagementModule(), new InlineModule("tabs", m =>
            {
                CoreBindings.LoadCore<ExceptionReporterNoOp>(m);
                m.Bind<IAppDataSettings>().ToConstant(new AppData());
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlCommitAndGetLatestTabsTests>()));
                m.Bind<IViewController>().ToConstant(view);
                m.Bind<INotifyUserCallbacks>().ToConstant(new Fake<INotifyUserCallbacks>((name, args) => null).Object);
                m.Bind<ITabSelector>().ToConstant(new Fake<ITabSelector>((name, args) => null).Object);
                m.Bind<IUiTaskRunner>().ToConstant(new Fake<IUiTaskRunner>((name, args) => null).Object);
                more(m);
            }));
            return (DelayedInvoker)ServiceLocator.Get<IDelayedInvoker>();
        }

        [Fact]
        public void Commit_tab_of_a_working_folder_database_lists_its_changes_warns_only_of_those_the_filter_lets_through_and_saves_them()
        {
            var changes = new Commitable();
            var orders = new Change("Orders") { Selected = true };
            var hidden = new Change("Audit");
            changes.Changes.Add(orders);
            changes.Changes.Add(hidden);
            changes.Changes.Filter = d => d != hidden;
            var database = new Database();
            database.LinkedDatabase = new Link { DatabaseId = database.DatabaseId, ScriptFolderProjectRoot = new WorkingFolderGenericLocation(Path.GetTempPath(), GenericHooksConfigFiles.Blank) };
            database.Commitable = () => new MutexedCancellableOperation<IToCommitChangeSet>(status => changes, ServiceLocator.Get<IStatusHandlerFactory>());
            var checkedIn = new List<string>();
            var view = ViewOf(database, (name, args) =>
            {
                if (name == "CheckInAndDisposeChangeSet")
                    checkedIn.Add(((IChangeSet)args[0]).Changes.Count + " '" + args[1] + "'");
            });
            var notices = new Notices();
            var invoker = Load(view.Object, m => m.Bind<ICommitNotificationMessageFactory>().ToConstant(notices));
            using (var form = new Form())
            {
                // The add-in registers a window whose handle exists before any list shows.
                Assert.NotEqual(IntPtr.Zero, form.Handle);
                invoker.AddCandidate(form);
                try
                {
                    var tab = new ToCommitTabControl { Dock = DockStyle.Fill };
                    form.Controls.Add(tab);
                    form.Show();
                    tab.OnNext(new DatabaseLinkStateChangedEvent(database.DatabaseId, default(DatabaseLinkStateChange), DevelopmentModel.Dedicated));
                    var until = DateTime.Now.AddSeconds(20);
                    while (notices.Shown == null && DateTime.Now < until)
                        Application.DoEvents();

                    Assert.Equal(new IDifference[] { orders, hidden }, Field<ToCommitChangeSetViewerControl>(tab, "m_ToCommitChangeSetViewerControl").GetChangeSet().Changes);
                    Assert.Equal(new IDifference[] { orders }, notices.Shown);
                    var save = Field<WorkingFolderCheckInPanel>(tab, "m_WorkingFolderCheckInPanel");
                    Assert.True(save.Visible);
                    Field<Button>(save, "m_SaveChangesButton").PerformClick();
                }
                finally
                {
                    // The add-in's shutdown, before its windows go.
                    invoker.OnBeginShutdown();
                }
            }
            Assert.Equal(new[] { "2 ''" }, checkedIn);
        }

        [Fact]
        public void Get_latest_with_no_tracking_branch_tells_the_user_which_branch_and_still_lists_the_changes_to_get()
        {
            var database = new Database();
            var got = new List<Retrievable>();
            database.Retrievable = () => new MutexedCancellableOperation<ToRetrieveChangeSet>(status => { got.Add(new Retrievable()); return got.Last(); }, ServiceLocator.Get<IStatusHandlerFactory>());
            var invoker = Load(ViewOf(database).Object, m => m.Bind<WindowStack>().ToMethod(ctx => new WindowStack(null, ServiceLocator.Get<IDelayedInvoker>())));
            database.Pull = new CancellableOperation("Pull", status => throw new GitPullException(PullError.NoTrackingBranch, "main", "no upstream"), ServiceLocator.Get<IStatusHandlerFactory>());
            var told = new List<string>();
            using (var form = new Form())
            using (var close = new Timer { Interval = 200 })
            {
                // The user reads the message and presses OK.
                close.Tick += (sender, e) =>
                {
                    foreach (var box in Application.OpenForms.OfType<ScrollableMessageBox>().ToList())
                    {
                        told.Add(box.Text + ": " + Field<RichTextBox>(box, "m_MessageBox").Text);
                        box.Close();
                    }
                };
                close.Start();
                Assert.NotEqual(IntPtr.Zero, form.Handle);
                invoker.AddCandidate(form);
                try
                {
                    var list = new ToRetrieveChangeSetViewerControl { Dock = DockStyle.Fill };
                    form.Controls.Add(list);
                    form.Show();
                    list.PullAndRefreshChangeSetView();
                    var until = DateTime.Now.AddSeconds(20);
                    while ((got.Count < 2 || list.CurrentChangeSet != got.Last()) && DateTime.Now < until)
                        Application.DoEvents();

                    Assert.Equal(new[] { "Pull error title: Pull error no tracking branch main" }, told);
                    Assert.Same(got.Last(), list.CurrentChangeSet);
                }
                finally
                {
                    invoker.OnBeginShutdown();
                }
            }
        }
    }
}
