using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Xunit;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.Vcs.Common;

namespace Backend.Tests
{
    public class SourceControlFailuresAndTaskRunnerTests
    {
        class AppData : IAppDataSettings
        {
            public string Folder => Path.GetTempPath();
        }

        class UiFactory : IUIFactory
        {
            public bool UserWantsToUndoMigrationsChange(string descriptionOfMigrationToDelete) => false;
            public DialogResult WindowStackShowDialog(Form form) => DialogResult.None;
            public T WindowStackGetBlockingWithParent<T>(Func<IWin32Window, T> actionWithParent) => default(T);
            public DialogResult RunTasksWithUI(IList<ProgressTask> tasks, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled,
                string titleAborted, string errorLogMessage, Icon productIcon, ILogger logger, UIOptions uiOptions, LinkActionRouter linkActionRouter) => DialogResult.OK;
        }

        // The studio's query window: it records what the opened file held while it was open.
        class QueryWindows : IView
        {
            public string OpenedPath, OpenedText;
            public void OpenNewTab(string templateFile) { OpenedPath = templateFile; OpenedText = File.ReadAllText(templateFile); }
            public bool TryGetCurrentDatabaseConnection(out IDatabaseConnection databaseConnection) { databaseConnection = null; return false; }
            public void ActivateMainPane(bool grabFocus) { }
            public void HideMainPane() { }
            public void SaveTabVisibility() { }
        }

        // SqlException has no public constructor, and the client library's own factory touches
        // Windows-only counters under Mono: the error list is filled field by field.
        static SqlException SqlError(int number, string message)
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var error = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SqlError));
            typeof(SqlError).GetField("_number", flags).SetValue(error, number);
            var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true);
            typeof(SqlErrorCollection).GetMethod("Add", flags).Invoke(errors, new[] { error });
            var exception = (SqlException)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SqlException));
            typeof(SqlException).GetField("_errors", flags).SetValue(exception, errors);
            typeof(Exception).GetField("_message", flags).SetValue(exception, message);
            return exception;
        }

        [Fact]
        public void Edit_script_link_of_a_failed_get_latest_opens_the_script_under_its_not_null_header_and_deletes_the_file()
        {
            var router = new LinkActionRouter();
            var view = new QueryWindows();
            new WinformsUiTaskRunner(new UiFactory(), ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling.Options.Load<UIOptions>(new AppData()), router, view);
            var failure = new CannotExecuteSynchronizationScriptException(SourceControlOperation.GetFromSourceControl, "Sales*/]", "ALTER TABLE [dbo].[T] ADD [C] INT NOT NULL",
                SqlError(515, "Cannot insert the value NULL into column 'C'"));

            Assert.True(router.RouteAction(new Uri("http://internal-action.example/EditSynchronizationScript?" + router.GetTagForObject(failure))));

            Assert.EndsWith(".sql", view.OpenedPath);
            Assert.False(File.Exists(view.OpenedPath));
            var header = LongExceptionExplainer.GetUpdateExceptionScriptTemplate(failure);
            Assert.Equal(string.Format(header, "Sales* /]", "Sales*/]]") + Environment.NewLine + "ALTER TABLE [dbo].[T] ADD [C] INT NOT NULL", view.OpenedText);
            Assert.NotEqual(LongExceptionExplainer.GetUpdateExceptionScriptTemplate(new CannotExecuteSynchronizationScriptException(
                SourceControlOperation.GetFromSourceControl, "Sales", "", SqlError(208, "Invalid object name"))), header);
        }

        [Fact]
        public void Explainer_takes_the_outermost_known_failure_but_out_of_memory_anywhere_first_and_an_unknown_sql_error_ends_the_search()
        {
            LongExceptionExplanation explanation;
            var locked = new ItemLockedException("Tables/dbo.T.sql is locked");
            Assert.True(LongExceptionExplainer.TryGetExceptionExplanation(new Exception("commit failed", locked), "tag", out explanation));
            Assert.Equal("Tables/dbo.T.sql is locked", explanation.Details);
            Assert.True(LongExceptionExplainer.TryGetExceptionExplanation(new Exception("commit failed", new SocGenerateDeploymentScriptException(locked)), "tag", out explanation));
            Assert.Null(explanation.Explanation);

            Assert.True(LongExceptionExplainer.TryGetExceptionExplanation(new SocGenerateDeploymentScriptException(new OutOfMemoryException("no memory")), null, out explanation));
            Assert.Equal("no memory", explanation.Explanation);

            Assert.False(LongExceptionExplainer.TryGetExceptionExplanation(new Exception("x", new UriFormatException("bad path", locked)), null, out explanation));
            Assert.Null(explanation);
            Assert.False(LongExceptionExplainer.TryGetExceptionExplanation(SqlError(208, "Invalid object name"), null, out explanation));
            Assert.True(LongExceptionExplainer.TryGetExceptionExplanation(SqlError(4060, "Cannot open database"), null, out explanation));
        }

        [Fact]
        public void A_failed_sync_script_is_explained_as_an_update_failure_for_get_latest_and_as_a_revert_failure_for_undo()
        {
            LongExceptionExplanation explanation;
            Func<SourceControlOperation, CannotExecuteSynchronizationScriptException> failure = operation => new CannotExecuteSynchronizationScriptException(operation, "Sales", "ALTER TABLE [dbo].[T] ADD [C] INT NOT NULL",
                SqlError(515, "Cannot insert the value NULL into column 'C'"));

            Assert.True(LongExceptionExplainer.TryGetExceptionExplanation(failure(SourceControlOperation.GetFromSourceControl), "tag", out explanation));
            Assert.Equal(string.Format(ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings.ErrorStrings.UpdateSynchronizationScriptFail, "Cannot insert the value NULL into column 'C'", "tag"), explanation.Explanation);
            Assert.True(LongExceptionExplainer.TryGetExceptionExplanation(failure(SourceControlOperation.RevertFromSourceControl), "tag", out explanation));
            Assert.Equal(string.Format(ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings.ErrorStrings.RevertSynchronizationScriptFail, "Cannot insert the value NULL into column 'C'", "tag"), explanation.Explanation);
        }

        class Statuses : IStatusHandlerFactory
        {
            public IProgress<ProgressStatus> Create(Action<ProgressStatus> showStatus) => new Progress<ProgressStatus>(showStatus);
        }

        [Fact]
        public void Task_runner_runs_each_step_under_the_progress_dialog_and_a_failed_step_aborts_the_rest()
        {
            // The steps report their errors through the core bindings' reporter, as in the add-in.
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new InlineModule("core", m =>
            {
                CoreBindings.LoadCore<ExceptionReporterNoOp>(m);
                m.Bind<IAppDataSettings>().ToConstant(new AppData());
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlFailuresAndTaskRunnerTests>()));
            }));
            // ErrorDialog keeps the reporter it first reads in the process, which may be another test's
            // (the disabled start binds the studio's, which shows a failed step and goes on): read this one's.
            typeof(ZalriLio.SQLSourceControl.CommonUI.Forms.ErrorDialog).GetField("s_WithErrorsReported", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, new Lazy<IWithErrorsReported>(() => ServiceLocator.Get<IWithErrorsReported>()));
            var ran = new List<string>();
            ICancellableOperation Step(string name, bool fails = false) => new CancellableOperation(name, status =>
            {
                ran.Add(name);
                if (fails) throw new InvalidOperationException(name + " failed");
            }, new Statuses());
            DialogResult first = DialogResult.None, second = DialogResult.None;
            List<string> ranFirst = null;
            Exception error = null;
            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    var runner = new WinformsUiTaskRunner(new UIFactory(new WindowStack(null, null)), ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling.Options.Load<UIOptions>(new AppData()),
                        new LinkActionRouter(), new QueryWindows());
                    first = runner.RunTask(new MultiStepCancellableOperation(Step("Read"), Step("Write")), "Running", "Done", "Cancelling", "Cancelled", "Failed", "log");
                    ranFirst = ran.ToList();
                    ran.Clear();
                    // A failed run leaves the dialog open for the user to read: close it as the user would.
                    var close = new Timer { Interval = 1000 };
                    close.Tick += (sender, e) => { foreach (var form in Application.OpenForms.OfType<ZalriLio.Shared.Controls.ProgressDialogEx>().ToList()) form.Close(); };
                    close.Start();
                    second = runner.RunTask(new MultiStepCancellableOperation(Step("Read", true), Step("Write")), "Running", "Done", "Cancelling", "Cancelled", "Failed", "log");
                    close.Stop();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the progress dialog did not close");
            Assert.Null(error);
            Assert.Equal(DialogResult.OK, first);
            Assert.Equal(new[] { "Read", "Write" }, ranFirst);
            Assert.Equal(DialogResult.Abort, second);
            Assert.Equal(new[] { "Read" }, ran);
        }

        class Change : IDifference
        {
            public Change(ChangeType changeType) { ChangeType = changeType; }
            public string OwnerName => "dbo";
            public string ObjectName => "Migrations";
            public bool Selected { get; set; }
            public bool CanBeSelected => true;
            public AssociatedUser AssociatedUser { get; } = new AssociatedUser(default(AssociatedUserState), true);
            public PresentableObjectType ObjectType => PresentableObjectType.Unknown;
            public ChangeType ChangeType { get; }
            public bool RelatedToConflict => false;
            public IEnumerable<IDifference> RelatedChanges => new IDifference[0];
            public List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> GetComparisonStrings(out List<ZalriLio.SQLSourceControl.ObjectDifferencePane.ComparisonRegion> collapsedRegions) { collapsedRegions = null; return null; }
        }

        [Fact]
        public void Commit_list_shows_the_migrations_format_notice_only_while_a_legacy_format_change_is_ticked()
        {
            var legacy = new Change(ChangeType.LegacyMigrationFormat);
            var changes = new List<IDifference> { legacy, new Change(ChangeType.Edit) { Selected = true } };
            var factory = new MigrationsFormatUpgradeNotificationFactory();

            Assert.Null(factory.CreateNotification(changes));
            legacy.Selected = true;
            using (var notice = factory.CreateNotification(changes))
                Assert.IsType<MigrationsFormatUpgradeNotificationControl>(notice);
        }
    }
}
