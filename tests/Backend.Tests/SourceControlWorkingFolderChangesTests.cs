using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Ninject;
using Xunit;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Ninject;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Common.Generic.Hooks;

namespace Backend.Tests
{
    public class SourceControlWorkingFolderChangesTests : IDisposable
    {
        // Answers every call of an interface through one function (name, arguments).
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> m_Answer;
            public Fake(Func<string, object[], object> answer) : base(typeof(T)) { m_Answer = answer; }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, call.Args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, call.Args, call.Args.Length, call.LogicalCallContext, call);
            }
        }

        class AppData : IAppDataSettings
        {
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc21-" + Guid.NewGuid().ToString("N"));
        }

        // SQL Server can't run here: the "live" database is read from a scripts folder instead.
        class FolderBuilder : IDatabaseModelBuilder
        {
            public string Folder;
            public ZalriLio.DalbeBex.Engine.Database BuildLiveDatabase(IDatabaseConnection databaseConnection)
            {
                var database = new ZalriLio.DalbeBex.Engine.Database();
                database.Register(Folder, new ScriptDatabaseInformation());
                return database;
            }
        }

        readonly AppData m_AppData = new AppData();
        readonly string m_Live;
        readonly string m_WorkingFolder;
        readonly IBoundDatabase m_Bound;

        // Links Sales to a working folder through the engine module as the composition loads it.
        public SourceControlWorkingFolderChangesTests()
        {
            m_Live = Directory.CreateDirectory(Path.Combine(m_AppData.Folder, "live")).FullName;
            m_WorkingFolder = Path.Combine(m_AppData.Folder, "Sales scripts");
            var store = new LinkedDatabaseStore(new PersistentStoreFactory(m_AppData), "LinkedDatabases.xml");
            var kernel = new StandardKernel(new ThreadManagementModule(), new EngineModule(), new InlineModule("host", m =>
            {
                m.Bind<ILinkedDatabaseStore>().ToConstant(store);
                m.Bind<IAppDataSettings>().ToConstant(m_AppData);
                m.Bind<ZalriLio.Vcs.Common.ICommitMessagesStore>().To<ZalriLio.Vcs.Common.CommitMessagesStore>();
                m.Bind<IBackgroundErrorReporter>().ToConstant(new ZalriLio.SQLSourceControl.CommonUI.ErrorHandling.BackgroundErrorReporter(ZalriLio.SQLSourceControl.Logging.LogManager.GetLogger<SourceControlWorkingFolderChangesTests>()));
                m.Bind<IEngineOptions>().ToConstant(new Fake<IEngineOptions>((n, a) => null).Object);
                // A conditional binding wins over the module's plain one.
                m.Bind<IDatabaseModelBuilder>().ToConstant(new FolderBuilder { Folder = m_Live }).WhenInjectedInto<Controller>();
            }));
            var controller = kernel.Get<IController>();
            var sales = new DatabaseId("Server=.;Database=Sales", ".", "Sales");
            var connection = new Fake<IDatabaseConnection>((n, a) => n == "get_DatabaseId" ? sales : null).Object;
            var details = new DatabaseLinkingDetails(connection, new Locations(new WorkingFolderGenericLocation(m_WorkingFolder, GenericHooksConfigFiles.Blank)),
                DevelopmentModel.Dedicated, "");
            new CancellableOperation("Link", s => controller.LinkDatabase(details, c => { }, s), kernel.Get<IStatusHandlerFactory>()).Invoke();
            Assert.True(controller.TryGetBoundDatabase(connection, out m_Bound));
        }

        public void Dispose()
        {
            if (Directory.Exists(m_AppData.Folder)) Directory.Delete(m_AppData.Folder, true);
        }

        void Table(string folder, string name, string columns) =>
            File.WriteAllText(Path.Combine(folder, name + ".sql"), "CREATE TABLE dbo." + name + " (" + columns + ")\nGO\n");

        IToCommitChangeSet Commitable() => m_Bound.GetCancellableCommitableChanges(null).Invoke();

        void Commit(IToCommitChangeSet changes)
        {
            var done = new TaskCompletionSource<Task<IChangeSetDetails>>();
            changes.CheckInAndDispose("", null, null, null).ContinueWith(done.SetResult);
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)));
            Assert.Null(done.Task.Result.Exception);
        }

        string FolderScript(string name) =>
            File.ReadAllText(Directory.GetFiles(m_WorkingFolder, "*" + name + "*.sql", SearchOption.AllDirectories).Single());

        [Fact]
        public void A_new_live_table_is_listed_committed_into_the_working_folder_and_a_table_added_to_the_folder_is_listed_to_get()
        {
            Table(m_Live, "Orders", "id INT NOT NULL");
            var first = Commitable();
            var orders = Assert.Single(first.Changes);
            Assert.Equal(("dbo", "Orders", ChangeType.New), (orders.OwnerName, orders.ObjectName, orders.ChangeType));

            orders.Selected = true;
            Commit(first);

            Assert.Contains(Directory.GetFiles(m_WorkingFolder, "*.sql", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("[Orders]"));
            Assert.Empty(Commitable().Changes);

            Table(m_WorkingFolder, "Customers", "id INT");
            var toGet = Assert.Single(m_Bound.GetCancellableRetrievableChanges().Invoke().Changes);
            Assert.Equal(("Customers", ChangeType.New), (toGet.ObjectName, toGet.ChangeType));
        }

        [Fact]
        public void A_conflict_kept_mine_is_committed_one_taking_source_control_is_left_out_for_get_latest_and_both_choices_outlive_a_refresh()
        {
            Table(m_Live, "Orders", "id INT NOT NULL");
            Table(m_Live, "Notes", "id INT NOT NULL");
            var first = Commitable();
            first.Changes.ForEach(c => c.Selected = true);
            Commit(first);
            Table(m_Live, "Orders", "id INT NOT NULL, total MONEY");
            Table(m_Live, "Notes", "id INT NOT NULL, body NVARCHAR(100)");
            File.WriteAllText(Directory.GetFiles(m_WorkingFolder, "*Orders*.sql", SearchOption.AllDirectories).Single(), "CREATE TABLE dbo.Orders (id INT NOT NULL, note NVARCHAR(100))\nGO\n");
            File.WriteAllText(Directory.GetFiles(m_WorkingFolder, "*Notes*.sql", SearchOption.AllDirectories).Single(), "CREATE TABLE dbo.Notes (id INT NOT NULL, title NVARCHAR(50))\nGO\n");
            var conflicts = Commitable().Changes.Cast<IConflictedDifference>().ToDictionary(c => c.ObjectName);
            // Changed on both sides since the base: neither can be ticked until a side is chosen.
            Assert.All(conflicts.Values, c => { Assert.Equal(ChangeType.ChangedInScriptsFolderAndDatabase, c.ChangeType); Assert.False(c.CanBeSelected); });
            conflicts["Orders"].ConflictResolution = ConflictResolution.TakeSource;
            conflicts["Notes"].ConflictResolution = ConflictResolution.KeepMine;

            // Fetched again, as a refresh does: the choices stay, so both rows can be ticked.
            var refreshed = Commitable();
            Assert.All(refreshed.Changes, c => Assert.True(c.CanBeSelected));
            refreshed.Changes.ForEach(c => c.Selected = true);
            Commit(refreshed);

            Assert.Contains("body", FolderScript("Notes"));
            Assert.Contains("note", FolderScript("Orders"));
            var toGet = Assert.IsAssignableFrom<IConflictedDifference>(Assert.Single(m_Bound.GetCancellableRetrievableChanges().Invoke().Changes));
            Assert.Equal(("Orders", ConflictResolution.TakeSource), (toGet.ObjectName, toGet.ConflictResolution));
        }

        [Fact]
        public void An_object_of_a_type_the_link_filter_leaves_out_is_counted_as_filtered_not_listed()
        {
            Table(m_Live, "Orders", "id INT");
            File.WriteAllText(Path.Combine(m_Live, "Recent.sql"), "CREATE VIEW dbo.Recent AS SELECT 1 AS id\nGO\n");
            File.WriteAllText(Path.Combine(m_Live, "Total.sql"), "CREATE FUNCTION dbo.Total() RETURNS INT AS BEGIN RETURN 1 END\nGO\n");
            var filters = m_Bound.DifferenceFilterSet;
            filters.SetIncluded(filters.FilterTypes.Single(t => t.Name == "Table"), false);
            // The engine can't tell a scalar function from the other kinds: one kind left out hides none.
            filters.SetIncluded(filters.FilterTypes.Single(t => t.Name == "Scalar function"), false);
            m_Bound.ApplyNewDifferenceFilter(filters);

            var changes = Commitable();
            Assert.Equal(new[] { "Recent", "Total" }, changes.Changes.Select(c => c.ObjectName).OrderBy(name => name));
            Assert.Equal(1, changes.NumberOfFilteredObjects);
        }

        [Fact]
        public void Get_latest_hands_the_engine_s_data_loss_warning_to_the_accepter_and_a_refusal_cancels_it()
        {
            Table(m_Live, "Orders", "id INT NOT NULL");
            var first = Commitable();
            first.Changes.Single().Selected = true;
            Commit(first);
            File.Delete(Directory.GetFiles(m_WorkingFolder, "*Orders*.sql", SearchOption.AllDirectories).Single());
            var toGet = m_Bound.GetCancellableRetrievableChanges().Invoke();
            toGet.Changes.Single().Selected = true;

            var warned = new List<IWarning>();
            var refuse = new Fake<IWarningsAccepter>((n, a) => { warned.AddRange((ICollection<IWarning>)a[0]); return false; }).Object;
            Assert.Throws<OperationCanceledException>(() => toGet.GetCancellableRetrieve(refuse, null, null).Invoke());

            Assert.Contains(warned, w => w.HasDatabaseObject && w.DatabaseObjectName == "Orders");
            // Nothing ran: the working base still holds the table, so its drop is still to get.
            Assert.Equal(ChangeType.Drop, m_Bound.GetCancellableRetrievableChanges().Invoke().Changes.Single().ChangeType);
        }
    }
}
