using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls.PrePostScripts;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Menus;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Web.Controllers;
using ZalriLio.SQLSourceControl.CommonUI.Web.Routing.Callbacks;
using ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Locking;
using ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Migrations;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.Migrations;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ObjectLocking;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.PrePostScripts;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Model;

namespace Backend.Tests
{
    // The view models behind WinFormsTabFactory's four WPF tabs (WPF itself does not load under Mono).
    public class SourceControlTabViewModelsTests
    {
        // Answers every call of an interface through one function (method name, arguments).
        class Fake<T> : RealProxy, IRemotingTypeInfo
        {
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
                Calls.Add(call.MethodName + string.Concat(args.Select(a => " " + a)));
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        // Hands each message to the one listener, as the real aggregator does to the registered tab.
        class Aggregator : IEventAggregator
        {
            public object Listener;
            public readonly List<object> Sent = new List<object>();
            public void SendMessage<T>() where T : new() => SendMessage(new T());
            public void SendMessage<T>(T message) { Sent.Add(message); (Listener as IListener<T>)?.OnNext(message); }
            public void AddListener(IRequireInitialization listener) { }
            public void RemoveListener<T>(IListener<T> listener) { }
        }

        class Status : IObjectLockingStatusProvider
        {
            public bool Installed;
            public bool CanSetupInCurrentContext() => !Installed;
            public bool IsInstalledForCurrentContext() => Installed;
        }

        [Fact]
        public async Task Locking_tab_offers_set_up_only_where_locking_is_not_installed_and_unlocking_the_chosen_lock_reloads_the_list()
        {
            var locks = new List<LockedObject>
            {
                new LockedObject("Sales", "dbo", "Orders", "Table", "alice", DateTimeOffset.Now),
                new LockedObject("Sales", "dbo", "GetOrders", "StoredProcedure", "bob", DateTimeOffset.Now),
                new LockedObject("Hr", "dbo", "People", "Table", "alice", DateTimeOffset.Now),
            };
            var query = new Fake<IGetLocksQuery>((name, args) => locks.Where(l => l.DatabaseName == (string)args[0]).ToList());
            var unlock = new Fake<IUnlockObjectCommand>((name, args) =>
            {
                var target = (ZalriLio.SQLSourceControl.Engine.Model.Databases.SocDatabaseObject)args[0];
                locks.RemoveAll(l => l.DatabaseName == target.DatabaseName && l.SchemaName == target.Schema && l.ObjectName == target.Name);
                return null;
            });
            string opened = null;
            var window = new Fake<IQueryWindowOpener>((name, args) => { opened = (string)args[0]; return null; });
            var invoker = new Fake<IDelayedInvoker>((name, args) => { ((Delegate)args[0]).DynamicInvoke((object[])args[1]); return null; });
            var status = new Status();
            var aggregator = new Aggregator();
            var sales = new DatabaseId("Server=.;Database=Sales", ".", "Sales");
            var current = new Fake<ICurrentDatabaseIdGetter>((name, args) => { args[0] = sales; return true; });
            var tab = new ObjectLockingViewModel(
                new LockingTabCallbacks(window.Object, invoker.Object, status, query.Object, unlock.Object, aggregator), current.Object);

            // Not installed: set-up is offered, nothing is queried.
            await tab.Refresh();
            Assert.True(tab.CanSetUp);
            Assert.Empty(tab.LockedObjects);
            Assert.Empty(query.Calls);
            tab.SetUp();
            Assert.Contains("CREATE TABLE [SQLSourceControl].[LockedObjects]", opened);

            // Installed: the selected database's locks, and set-up (which would drop them) no longer offered.
            status.Installed = true;
            await tab.Refresh();
            Assert.False(tab.CanSetUp);
            Assert.Equal(new[] { "Orders", "GetOrders" }, tab.LockedObjects.Select(l => l.ObjectName));

            await tab.Unlock(tab.LockedObjects.Take(1));
            Assert.Equal(new[] { "GetOrders" }, tab.LockedObjects.Select(l => l.ObjectName));
            Assert.Single(unlock.Calls);
            var changed = Assert.IsType<ObjectLockStateChangedEvent>(Assert.Single(aggregator.Sent));
            Assert.Equal("Orders", Assert.Single(changed.ObjectIds).Name);
        }

        [Fact]
        public void Pre_post_scripts_tab_offers_delete_and_history_once_the_script_is_saved_and_no_delete_after_it_is_deleted()
        {
            var root = Path.Combine(Path.GetTempPath(), "ssc12-" + Guid.NewGuid().ToString("N"));
            var preFolder = Path.Combine(root, "Custom Scripts", "Pre-Deployment");
            var postFolder = Path.Combine(root, "Custom Scripts", "Post-Deployment");
            var link = new Fake<ILinkedDatabase>((name, args) =>
                name == "GetLivePreScriptsLocation" ? new DirectoryInfo(preFolder) :
                name == "GetLivePostScriptsLocation" ? new DirectoryInfo(postFolder) :
                name == "get_ScriptFolderWorkspaceRootPath" ? root : null);
            var database = new Fake<IBoundDatabase>((name, args) => name == "get_LinkedDatabase" ? link.Object : null);
            var bound = false;
            var getter = new Fake<IBoundDatabaseGetter>((name, args) => { args[0] = bound ? database.Object : null; return bound; });
            var locations = new Fake<IPrePostScriptLocations>((name, args) =>
                name == "get_PreScriptFilename" ? "PreDeployment.sql" : name == "get_PostScriptFilename" ? "PostDeployment.sql" :
                name == "get_CustomScriptPreScriptFolderPath" ? Path.Combine("Custom Scripts", "Pre-Deployment") :
                name == "get_CustomScriptPostScriptFolderPath" ? Path.Combine("Custom Scripts", "Post-Deployment") : null);
            var opened = new List<object[]>();
            var queryWindows = new Fake<IQueryWindowManager>((name, args) =>
            {
                if (name == "CreateDecoratedQueryWindow") opened.Add(args);
                return name == "GetActiveQueryWindowText" ? "PRINT 'before';" : null;
            });
            var aggregator = new Aggregator();
            var controller = new PrePostScriptsViewController(queryWindows.Object, new PrePostScriptFileInteraction(), aggregator,
                new Fake<IWinformsAuxiliaryDialogLauncher>().Object, new Fake<IUsageReporter>().Object, new Fake<IMainWindowActivator>().Object,
                getter.Object, locations.Object);
            try
            {
                // No database bound: nothing offered, and no folder is asked for.
                var tab = new PrePostScriptsTabViewModel(controller, getter.Object);
                aggregator.Listener = tab;
                Assert.False(tab.HasPreScript || tab.HasPreScriptHistory);
                Assert.Empty(link.Calls);

                bound = true;
                aggregator.SendMessage<DatabaseContextChangedEvent>();
                Assert.False(tab.HasPreScript || tab.HasPreScriptHistory);

                tab.EditPreScript();
                using (var form = new Form())
                {
                    form.Controls.Add((Control)opened[0][0]);
                    form.Show();
                    ((Button)form.Controls.Find("m_SaveButton", true).Single()).PerformClick();
                }
                Assert.True(tab.HasPreScript && tab.HasPreScriptHistory);
                Assert.False(tab.HasPostScript || tab.HasPostScriptHistory);

                tab.DeletePreScript();
                Assert.False(tab.HasPreScript);
                Assert.True(tab.HasPreScriptHistory);
            }
            finally
            {
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        [Fact]
        public void Setup_tab_offers_linking_only_to_an_unlinked_database_and_the_linked_settings_once_a_link_is_made()
        {
            var link = new Fake<IMigrationsLinkedDatabaseDetails>().Object;
            var linked = false;
            var details = new Fake<ICurrentLinkedDatabaseDetailsGetter>((name, args) => { args[0] = linked ? link : null; return linked; });
            object unlinked = null;
            var dialogs = new Fake<IAuxiliaryDialogLauncher>((name, args) => { if (name == "LaunchUnlinkDialog") unlinked = args[0]; return null; });
            var tab = new SetupTabViewModel(new SetupTaskController(details.Object, dialogs.Object, new Fake<IDelayedInvoker>().Object,
                new Fake<IComparisonOptionsService>().Object, new Fake<IBoundDatabaseGetter>().Object), details.Object);

            Assert.True(tab.CanLink);
            Assert.False(tab.IsLinked);
            tab.Link();
            tab.Unlink();
            Assert.Equal(new[] { "LaunchLinkDialog " + SrcCSystem.WorkingFolder }, dialogs.Calls);

            linked = true;
            tab.OnNext(new ZalriLio.SQLSourceControl.Engine.Model.Ssms.DatabaseLinkStateChangedEvent(null, default, default));
            Assert.True(tab.IsLinked);
            Assert.False(tab.CanLink);
            tab.Unlink();
            Assert.StartsWith("LaunchUnlinkDialog", dialogs.Calls.Last());
            Assert.Same(link, unlinked);
        }

        [Fact]
        public void New_script_from_the_migrations_tab_opens_the_blank_editor_without_fetching_the_databases_changes()
        {
            var database = new Fake<IBoundDatabase>();
            var view = new Fake<IMigrationsViewController>();
            var tab = new MigrationsTabViewModel(
                new MigrationsTaskController(view.Object, new ChangeSetMapper(), new Fake<INotifyUserCallbacks>().Object),
                new Fake<IBoundDatabaseGetter>((name, args) => { args[0] = database.Object; return true; }).Object);

            tab.NewMigrationScript();

            Assert.Equal(new[] { "ShowNewBlankMigrationScriptWindow" }, view.Calls);
            Assert.Empty(database.Calls);
        }
    }
}
