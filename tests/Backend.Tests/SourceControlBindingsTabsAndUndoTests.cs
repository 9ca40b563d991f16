using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.ProductInformation;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace Backend.Tests
{
    public class SourceControlBindingsTabsAndUndoTests
    {
        class AppData : IAppDataSettings
        {
            public string Folder => System.IO.Path.GetTempPath();
        }

        [Fact]
        public void Core_bindings_hand_out_one_options_set_loaded_for_this_version_and_report_a_steps_error_through_the_bound_reporter()
        {
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new InlineModule("core", m =>
            {
                CoreBindings.LoadCore<ExceptionReporterNoOp>(m);
                m.Bind<IAppDataSettings>().ToConstant(new AppData());
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlBindingsTabsAndUndoTests>()));
            }));

            var options = ServiceLocator.Get<UIOptions>();
            Assert.Same(options, ServiceLocator.Get<UIOptions>());
            Assert.Equal(SscApplication.ProductVersionString, options.AssemblyVersion);
            Assert.Same(ServiceLocator.Get<IEventAggregator>(), ServiceLocator.Get<IEventAggregator>());

            var failure = new InvalidOperationException("step failed");
            var reported = Assert.Throws<InvalidOperationException>(() => ServiceLocator.Get<ExceptionReportingStrategyFactory>().Create(failure).Report());
            Assert.Same(failure, reported);
        }

        class Messages : IEventAggregator
        {
            public readonly List<object> Sent = new List<object>();
            public void SendMessage<T>() where T : new() { Sent.Add(new T()); }
            public void SendMessage<T>(T message) { Sent.Add(message); }
            public void AddListener(IRequireInitialization listener) { }
            public void RemoveListener<T>(IListener<T> listener) { }
        }

        class Updates : IUpdatesChecker
        {
            public int Checks;
            public void CheckForUpdates(bool userInitiatedCheck = false) { Checks++; }
        }

        class Tabs : IWinFormsTabFactory
        {
            public Control CreateCommitTab() => new Label { Text = "commit" };
            public Control CreateGetLatestTab() => new Label { Text = "get latest" };
            public Control CreateMigrationsTab() => new Label { Text = "migrations" };
            public Control CreatePrePostScriptsTab() => new Label { Text = "scripts" };
            public Control CreateLockingTab() => new Label { Text = "locking" };
            public Control CreateSetupTab() => new Label { Text = "setup" };
        }

        [Fact]
        public void Selected_tab_shows_its_page_closes_the_last_one_and_checks_for_updates_only_on_get_latest()
        {
            var messages = new Messages();
            var updates = new Updates();
            var selector = new TabSelector();
            using (var content = new TabbedContentControl())
            {
                content.Initialize(messages, updates, new Tabs(), selector, true);

                // The main pane starts on no tab, which has no page.
                selector.SelectTab(Tab.Nothing);
                Assert.Empty(messages.Sent);
                selector.SelectTab(Tab.Migrations);
                Assert.Equal(new object[] { MessageType.CloseMessage, Tab.Migrations }, messages.Sent);
                Assert.Equal(0, updates.Checks);

                selector.SelectTab(Tab.GetLatest);
                Assert.Equal(new object[] { MessageType.CloseMessage, Tab.Migrations, MessageType.CloseMessage, Tab.GetLatest }, messages.Sent);
                Assert.Equal(1, updates.Checks);
                Assert.Equal("get latest", ((TabControlEx)content.Controls[1]).SelectedTab.Controls[0].Text);
            }
        }

        class Revert : ToRevertChangeSet, ICancellableOperationWithPostTask
        {
            public readonly List<string> Steps = new List<string>();
            public override IDatabaseConnection LiveDatabaseConnection => null;
            public override bool DoCaseSensitiveComparison => false;
            public override ICompareDifferences SchemaDifferences => null;
            public override ICancellableOperationWithPostTask GetCancellableRevert() => this;
            public string DisplayName => "Undo changes";
            public void Invoke() { Steps.Add("undo"); }
            public ZalriLio.Legacy.ProgressTasks.StatusEventHandler Status { get; set; }
            public void CancelOperation() { Steps.Add("cancel"); }
            public void ExecutePostTask() { Steps.Add("post task"); }
        }

        class CancellingRunner : IUiTaskRunner
        {
            public DialogResult RunTask(IMultiStepCancellableOperation operations, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage) => throw new NotSupportedException();
            public void RunTask(ICancellableOperation operation, ZalriLio.Legacy.ProgressTasks.ProgressTaskMethod completeTask, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage) => throw new NotSupportedException();
            public DialogResult RunTask(ICancellableOperation operation, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage)
            {
                operation.CancelOperation();
                return DialogResult.Cancel;
            }
        }

        [Fact]
        public void Undo_that_the_user_cancels_still_runs_its_post_task_and_says_it_was_cancelled()
        {
            var revert = new Revert();
            Assert.Equal(DialogResult.Cancel, new WinformsRevertController(new CancellingRunner()).RevertChangeSet(revert));
            Assert.Equal(new[] { "cancel", "post task" }, revert.Steps);
        }
    }
}
