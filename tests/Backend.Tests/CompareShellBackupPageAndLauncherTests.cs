using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Common;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering;

namespace Backend.Tests
{
    /// <summary>The synchronization wizard's backup page (a live target's backup); the rule editor's check; the object script launcher.</summary>
    public class CompareShellBackupPageAndLauncherTests
    {
        // The backup page won't go on while the backup folder is empty; once a folder is given it
        // saves it with the page's provider and no encryption (the 128-bit/none levels the page names).
        [Fact]
        public void TheBackupPageRefusesAnEmptyFolderAndSavesAGivenOne()
        {
            RunSta(() =>
            {
                var options = new ProjectBackupOptions { NameFileAutomatically = true, Folder = "" };
                using (var queries = DatabaseQueryService.Create(null, EngineEdition.Standard))
                using (var form = new Form())
                {
                    var page = new SyncBackupPage_Backup();
                    form.Controls.Add(page);
                    form.Show();
                    // Set after the controls are made: each new Control puts Mono's own context back.
                    var ui = new UiQueue();
                    SynchronizationContext.SetSynchronizationContext(ui);
                    var validator = new RemoteFolderValidator(queries);
                    var browser = new RemoteFolderBrowserService(queries);

                    Assert.True(ui.Run(page.LoadSettings(validator, browser, options, EngineEdition.Standard)));
                    page.Validate(null, EventArgs.Empty);
                    Assert.False(page.IsValid);
                    Assert.False(ui.Run(page.SaveSettings(options)));

                    options.Folder = @"D:\Backups";
                    ui.Run(page.LoadSettings(validator, browser, options, EngineEdition.Standard));
                    page.Validate(null, EventArgs.Empty);
                    Assert.True(page.IsValid);
                    Assert.True(ui.Run(page.SaveSettings(options)));
                    Assert.Equal(@"D:\Backups", options.Folder);
                    Assert.Equal(BackupProvider.SQB, options.ProviderOfBackup);
                    Assert.Equal(SqbEncryptionLevel.NoEncryption, options.EncryptionLevel);
                }
            });
        }

        // A harmless mistake: a rule whose operator was changed but whose text was left
        // empty keeps the rule editor's OK off until the text is typed.
        [Fact]
        public void ARuleLeftWithoutItsTextKeepsTheRuleEditorsOkOff()
        {
            // Every type opens with a stored rule (a default rule tree needs WPF).
            var filter = new DifferenceFilter();
            foreach (var type in DifferenceFilter.ObjectTypes)
                filter.SetObjectTypeFilter(type, true, new Condition(false, FilterOn.Name, FilterType.LIKE, "x%"));
            var viewModel = new EditFilterViewModel(ObjectType.Table, false, filter, null);
            var rule = (ConditionFilterNodeViewModel)viewModel.CurrentObjectTypeFilterViewModel.Children[0];

            rule.ConditionOperator = ConditionOperator.Contains;
            rule.Expression = "";
            Assert.False(viewModel.OkCommand.CanExecute(null));
            rule.Expression = "tmp";
            Assert.True(viewModel.OkCommand.CanExecute(null));
        }

        // The differences grids' "View object deployment script": the launcher scripts the
        // ticked row's changed table alone (not the other ticked one), in the current direction.
        [Fact]
        public void TheObjectScriptLauncherScriptsTheRowsChangedTableAlone()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var left = Directory.CreateDirectory(Path.Combine(root, "left")).FullName;
            var right = Directory.CreateDirectory(Path.Combine(root, "right")).FullName;
            File.WriteAllText(Path.Combine(left, "schema.sql"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\nCREATE TABLE dbo.Notes (id INT NOT NULL, body NVARCHAR(50) NULL)\nGO\n");
            File.WriteAllText(Path.Combine(right, "schema.sql"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\nCREATE TABLE dbo.Notes (id INT NOT NULL)\nGO\n");
            try
            {
                var details = new ApplicationDetailsService("CompareShell13 " + Guid.NewGuid().ToString("N"), new Version(13, 1));
                var events = new EventAggregator();
                var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource(left), DataSource2 = new FolderDataSource(right) });
                var comparison = (SqlServerComparisonState)new ComparisonService(null).RunPopulationAndComparison(null, project, true, false);
                var currentProject = new CurrentProjectService(events, new CommandService(new UIThreadInvoker()), new MainFormSettingsService(details, null, events));
                currentProject.LoadProjectComparisonResults(comparison);
                foreach (Difference difference in comparison.Differences)
                    difference.Selected = difference.Type != DifferenceType.Equal;
                var row = new SqlServerSynchronizationState(comparison, currentProject.SynchronizationDirection).SelectedDifferences.Single(r => r.LName == "Orders");

                var script = new ObjectSyncScriptFormLauncher(currentProject, null).GetObjectSyncScript(row).GetString();
                Assert.Contains("ALTER TABLE [dbo].[Orders] ADD [total]", script);
                Assert.DoesNotContain("Notes", script);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // The page's checks await work on the pool and come back through the UI thread's context.
        // Mono's WindowsFormsSynchronizationContext posts to one control made on the first thread
        // that used it (an earlier test's, in the whole suite), so this thread drains its own queue.
        private sealed class UiQueue : SynchronizationContext
        {
            private readonly BlockingCollection<Action> m_Work = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => m_Work.Add(() => d(state));

            public T Run<T>(Task<T> task)
            {
                while (!task.IsCompleted)
                    if (m_Work.TryTake(out var work, 10)) work();
                return task.Result;
            }
        }

        private static void RunSta(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the test thread did not finish");
            if (error != null)
                throw new Exception("on the UI thread: " + error, error);
        }
    }
}
