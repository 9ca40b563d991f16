using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.CommonUI.Web.Controllers;
using ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.ObjectExplorerState;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Ninject;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.Vcs.Common.Common;
using ZalriLio.Vcs.Common.Generic;

namespace Backend.Tests
{
    // The link dialogs' location panels, shown under Xvfb as the user fills them in.
    public class SourceControlLinkDialogTests
    {
        static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        // The compare dialog's Add button checks the chosen location this way before taking it.
        [Fact]
        public void A_working_folder_is_taken_for_comparison_only_when_it_holds_a_scripted_database()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ssc23-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var check = new CheckCanCreateFromRemote(new ProjectFileUtils(new FileSystem(), new DirectoryHandler(), new PathRelativizer()));
                using (var remote = new GenericLocation(folder, null).GetRemoteVcsOperations())
                {
                    Assert.False(remote.VerifyConnection(new SilentCancellableOperationStatus(), check));
                    File.WriteAllText(Path.Combine(folder, "ZalriLioDatabaseProperties.xml"), "<DatabaseInformation />");
                    Assert.True(remote.VerifyConnection(new SilentCancellableOperationStatus(), check));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void The_subversion_panel_can_link_and_browse_only_while_its_text_is_a_repository_url()
        {
            using (var form = new Form())
            {
                var panel = new SubversionLocationControl();
                form.Controls.Add(panel);
                form.Show();
                var changes = 0;
                panel.LinkableChangedEvent += (s, e) => changes++;
                var url = Field<TextBox>(panel, "m_DatabaseFolderLocationTextBox");
                var browse = Field<Button>(panel, "m_DatabaseBrowseButton");

                foreach (var text in new[] { "svn://server/sales", "/home/ann/sales", "ftp://server/sales" })
                {
                    url.Text = text;
                    var isUrl = text.StartsWith("svn:");
                    Assert.Equal(isUrl, panel.Linkable);
                    Assert.Equal(isUrl, browse.Enabled);
                }
                Assert.Equal(3, changes);

                url.Text = "https://server/svn/sales";
                Assert.True(panel.TryGetChosenSrcCLocations(out var locations));
                Assert.Equal("https://server/svn/sales", ((ZalriLio.Vcs.Common.Svn.SvnLocation)locations.ScriptFolderLocation).RepositoryUrl.AbsoluteUri);
            }
        }

        [Fact]
        public void The_evaluation_panel_refuses_a_blank_repository_name_and_says_why()
        {
            using (var form = new Form())
            {
                var panel = new EvaluationLocationControl("", new ZalriLio.SQLSourceControl.Engine.Evaluation.EvaluationRepositoryProvider(),
                    new ZalriLio.SQLSourceControl.Engine.Evaluation.EvaluationRepositoryValidator(), null);
                form.Controls.Add(panel);
                form.Show();
                var name = Field<TextBox>(panel, "m_NewEvaluationTextbox");
                var why = Field<Label>(panel, "m_InvalidRepositoryNameLabel");

                name.Text = " ";
                Assert.False(panel.Linkable);
                Assert.True(why.Visible);
                Assert.Equal("Cannot be empty", why.Text);

                name.Text = "Sales";
                Assert.True(panel.Linkable);
                Assert.False(why.Visible);
            }
        }
    
        // Answers every call of an interface through one function (name, arguments: out slots filled in place).
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> m_Answer;
            public Fake(Func<string, object[], object> answer) : base(typeof(T)) { m_Answer = answer; }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args.ToArray();
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        static T Any<T>() => new Fake<T>((n, a) => null).Object;

        class AppData : IAppDataSettings
        {
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc23-" + Guid.NewGuid().ToString("N"));
        }

        // The add-in's event aggregator, delivering to the setup tab only.
        class Aggregator : IEventAggregator
        {
            public object Listener;
            public readonly List<object> Sent = new List<object>();
            public void SendMessage<T>() where T : new() => SendMessage(new T());
            public void SendMessage<T>(T message) { Sent.Add(message); (Listener as IListener<T>)?.OnNext(message); }
            public void AddListener(IRequireInitialization listener) { }
            public void RemoveListener<T>(IListener<T> listener) { }
        }

        // The setup tab's Link, as the add-in hands it on: the dialog opens through the delayed invoker on the
        // studio's window, the user types a folder and presses Link, and the progress dialog runs the engine's link.
        [Fact]
        public void Link_on_the_setup_tab_links_the_database_to_the_full_path_typed_in_the_dialog_and_the_object_explorer_shows_it_linked()
        {
            var appData = new AppData();
            var sales = new DatabaseId("Server=.;Database=Sales", ".", "Sales");
            var connection = new Fake<IDatabaseConnection>((n, a) =>
                n == "get_DatabaseId" ? sales : n == "get_DatabaseName" ? "Sales" : n == "get_SqlServerBuild" ? (object)new Version(15, 0) : null).Object;
            var store = new LinkedDatabaseStore(new PersistentStoreFactory(appData), "LinkedDatabases.xml");
            var state = new ObjectExplorerStateService(store);
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new ThreadManagementModule(), new EngineModule(), new InlineModule("host", m =>
            {
                CoreBindings.LoadCore<ExceptionReporterNoOp>(m);
                m.Bind<ILinkedDatabaseStore>().ToConstant(store);
                m.Bind<IAppDataSettings>().ToConstant(appData);
                m.Bind<ZalriLio.Vcs.Common.ICommitMessagesStore>().To<ZalriLio.Vcs.Common.CommitMessagesStore>();
                m.Bind<IBackgroundErrorReporter>().ToConstant(new ZalriLio.SQLSourceControl.CommonUI.ErrorHandling.BackgroundErrorReporter(ZalriLio.SQLSourceControl.Logging.LogManager.GetLogger<SourceControlLinkDialogTests>()));
                m.Bind<IEngineOptions>().ToConstant(Any<IEngineOptions>());
                m.Bind<IObjectExplorerStateService>().ToConstant(state);
            }));
            var controller = ServiceLocator.Get<IController>();
            var options = ServiceLocator.Get<UIOptions>();
            var invoker = (DelayedInvoker)ServiceLocator.Get<IDelayedInvoker>();
            var view = new Fake<IView>((n, a) => { if (n != "TryGetCurrentDatabaseConnection") return null; a[0] = connection; return true; }).Object;
            var aggregator = new Aggregator();
            var folder = Path.Combine(appData.Folder, "Sales scripts");
            var linkEnabled = new List<bool>();
            Exception error = null;
            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    using (var studio = new Form())
                    {
                        studio.Show();
                        invoker.AddCandidate(studio);
                        var ui = new UIFactory(new WindowStack(studio, invoker));
                        var viewController = new ViewController(view, controller, options, aggregator, state, Any<IObjectExplorerSelectionService>(), ui, invoker,
                            new StoreWatcher(ServiceLocator.Get<IEditableLinkedDatabaseStore>()), Any<IDependencyCallBacks>(), Any<IEngineOptions>(),
                            new DatabaseViewController(controller, view), Any<IConnectionDialogWatcher>(),
                            new WinformsUiTaskRunner(ui, options, new LinkActionRouter(), view), Any<IWinformsRevertController>(), Any<ITabSelector>(), null);
                        var linked = new CurrentLinkedDatabaseDetailsGetter(new DatabaseViewController(controller, view));
                        var tab = new SetupTabViewModel(new SetupTaskController(linked, new AuxiliaryDialogLauncher(viewController, invoker, viewController), invoker,
                            Any<IComparisonOptionsService>(), viewController), linked);
                        aggregator.Listener = tab;

                        var user = new Timer { Interval = 200 };
                        user.Tick += (s, e) =>
                        {
                            var dialog = Application.OpenForms.OfType<DatabaseToSourceControlForm>().SingleOrDefault();
                            if (dialog == null || !dialog.Visible) return;
                            user.Stop();
                            var path = (TextBox)dialog.Controls.Find("m_LocalRepositoryFolderPath", true).Single();
                            var link = (Button)dialog.Controls.Find("m_LinkButton", true).Single();
                            foreach (var typed in new[] { "", "Sales scripts", folder })
                            {
                                path.Text = typed;
                                linkEnabled.Add(link.Enabled);
                            }
                            link.PerformClick();
                        };
                        user.Start();
                        tab.Link();
                        var until = DateTime.Now.AddMinutes(1);
                        while ((user.Enabled || Application.OpenForms.Count > 1) && DateTime.Now < until)
                        {
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(20);
                        }
                        foreach (var left in Application.OpenForms.Cast<Form>().Where(f => f != studio).ToList())
                            left.Close();
                        Assert.True(tab.IsLinked);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            Assert.False(state.GetIsLinked(sales));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            try
            {
                Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the link dialog did not close");
                Assert.Null(error);
                // A blank or relative folder keeps Link disabled; the full path enables it.
                Assert.Equal(new[] { false, false, true }, linkEnabled);
                Assert.True(controller.TryGetLinkedDatabase(sales, out var details));
                Assert.Equal(folder, ((GenericLocation)details.ScriptFolderProjectRoot).LocalRepositoryFolder);
                Assert.True(state.GetIsLinked(sales));
                var change = aggregator.Sent.OfType<DatabaseLinkStateChangedEvent>().Single();
                Assert.Equal(DatabaseLinkStateChange.BecameLinked, change.Change);
                Assert.Equal(DevelopmentModel.Dedicated, change.DevModel);
            }
            finally
            {
                if (Directory.Exists(appData.Folder)) Directory.Delete(appData.Folder, true);
            }
        }
    }
}
