using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering;

namespace Backend.Tests
{
    /// <summary>The synchronization wizard's backup page (a live target's backup, job 6); the rule editor's check (job 5).</summary>
    public class CompareShell13Tests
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

        // Job 5's harmless mistake: a rule whose operator was changed but whose text was left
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
