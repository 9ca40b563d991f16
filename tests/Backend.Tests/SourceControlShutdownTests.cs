using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ninject.Activation.Strategies;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Interfaces;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace Backend.Tests
{
    public class SourceControlShutdownTests
    {
        // Answers every call of an interface through one function (name, arguments); records the calls.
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
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc10-" + Guid.NewGuid().ToString("N"));
        }

        class Step : ITaskProgress
        {
            public string Description { get; set; }
            public ProgressState State { get; set; } = new ProgressState(ZalriLio.SQLSourceControl.Engine.Utils.Task.TaskStatus.NotStarted, DateTime.Now, DateTime.Now, 0);
            public Exception Exception => null;
            public IEnumerable<ITaskProgress> SubTasks { get; set; } = new ITaskProgress[0];
            public event EventHandler Changed { add { } remove { } }
        }

        class Commit : ICommitTask
        {
            public readonly TaskCompletionSource<IChangeSetDetails> Result = new TaskCompletionSource<IChangeSetDetails>();
            public ITaskProgress Progress { get; } = new Step { SubTasks = new[] { new Step { Description = "Save the scripts" }, new Step { Description = "Record the revision" } } };
            public void Cancel() { }
            public void ContinueWith(Action<Task<IChangeSetDetails>> continuation) => Result.Task.ContinueWith(continuation);
        }

        class Details : IChangeSetDetails
        {
            public IDatabaseConnection LiveDatabaseConnection { get; set; }
            public SourceControlRevision ToRevision => new SourceControlRevision(7);
        }

        static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        [Fact]
        public void A_commit_started_by_the_start_commit_message_makes_shutdown_ask_the_user_and_once_it_finished_no_longer()
        {
            var view = new Fake<IViewController>((name, args) => null);
            var database = new Fake<IDatabaseConnection>((name, args) => name == "get_DatabaseName" ? "Sales" : null).Object;
            CompositionRoot.Reset();
            CompositionRoot.AddComponent<IActivationStrategy, InitializationActivationStrategy>();
            CompositionRoot.LoadModules(new ThreadManagementModule(), new InlineModule("commit", m =>
            {
                CoreBindings.LoadCore<ExceptionReporterNoOp>(m);
                m.Bind<IAppDataSettings>().ToConstant(new AppData());
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlShutdownTests>()));
                m.Bind<IViewController>().ToConstant(view.Object);
                m.Bind<ITabSelector>().ToConstant(new Fake<ITabSelector>((name, args) => null).Object);
                m.Bind<ICommitNotificationMessageFactory>().ToConstant(new Fake<ICommitNotificationMessageFactory>((name, args) => new CommitNotificationControl[0]).Object);
                m.Bind<INotifyUserCallbacks>().ToConstant(new Fake<INotifyUserCallbacks>((name, args) => null).Object);
                m.Bind<IUiTaskRunner>().ToConstant(new Fake<IUiTaskRunner>((name, args) => null).Object);
                m.Bind<WindowStack>().ToMethod(ctx => new WindowStack(null, ServiceLocator.Get<IDelayedInvoker>()));
                m.Bind<IAsyncCommitExitPrompt>().To<AsyncCommitExitPrompt>();
            }));
            var invoker = (DelayedInvoker)ServiceLocator.Get<IDelayedInvoker>();
            var prompt = ServiceLocator.Get<IAsyncCommitExitPrompt>();
            var asked = new List<string>();
            using (var form = new Form())
            using (var answer = new Timer { Interval = 200 })
            {
                // The user answers No: don't wait for the commit.
                answer.Tick += (sender, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    {
                        asked.Add(box.Text);
                        box.DialogResult = DialogResult.No;
                    }
                };
                answer.Start();
                Assert.NotEqual(IntPtr.Zero, form.Handle);
                invoker.AddCandidate(form);
                try
                {
                    var pane = new CommitTabAndProgress(() => new ToCommitTabControl(), () => new CommitProgressControl());
                    form.Controls.Add(pane);
                    form.Show();
                    // What the main pane does for the tab content it holds.
                    InitializationActivationStrategy.Initialize(pane);

                    prompt.PromptUserIfCommitInProgress();
                    Assert.Empty(asked);

                    var commit = new Commit();
                    ServiceLocator.Get<IEventAggregator>().SendMessage(new StartCommitEvent(database, commit));
                    var progress = Field<CommitProgressControl>(pane, "m_T2");
                    Assert.True(progress.Visible);
                    Assert.Equal(new[] { "Save the scripts", "Record the revision" },
                        Field<DataGridView>(progress, "m_ProgressGrid").Rows.Cast<DataGridViewRow>().Select(r => ((OperationView)r.DataBoundItem).TaskDescription));

                    prompt.PromptUserIfCommitInProgress();
                    Assert.Equal(new[] { "Commit in progress" }, asked);

                    commit.Result.SetResult(new Details { LiveDatabaseConnection = database });
                    var until = DateTime.Now.AddSeconds(20);
                    while (!view.Calls.Contains("ShowCommitCompleteToast") && DateTime.Now < until)
                        Application.DoEvents();
                    Assert.Equal(new[] { "SetSingletonTab", "ClearSingletonTab", "ShowCommitCompleteToast" },
                        view.Calls.Where(c => c.Contains("SingletonTab") || c.Contains("Toast")));

                    prompt.PromptUserIfCommitInProgress();
                    Assert.Equal(new[] { "Commit in progress" }, asked);
                }
                finally
                {
                    // The add-in's shutdown, before its windows go.
                    invoker.OnBeginShutdown();
                }
            }
        }
    }
}
