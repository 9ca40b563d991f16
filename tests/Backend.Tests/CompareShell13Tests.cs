using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard;

namespace Backend.Tests
{
    /// <summary>The synchronization wizard's backup page (a live target's backup, job 6).</summary>
    public class CompareShell13Tests
    {
        // The backup page won't go on while the backup folder is empty; once a folder is given it
        // saves it with the page's provider and no encryption (the 128-bit/none levels the page names).
        [Fact]
        public void TheBackupPageRefusesAnEmptyFolderAndSavesAGivenOne()
        {
            RunSta(() =>
            {
                // Its own queue for the page's awaits (another test turns AutoInstall off).
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                var options = new ProjectBackupOptions { NameFileAutomatically = true, Folder = "" };
                using (var queries = DatabaseQueryService.Create(null, EngineEdition.Standard))
                using (var form = new Form())
                {
                    var page = new SyncBackupPage_Backup();
                    form.Controls.Add(page);
                    form.Show();
                    var validator = new RemoteFolderValidator(queries);
                    var browser = new RemoteFolderBrowserService(queries);

                    Assert.True(Pump(page.LoadSettings(validator, browser, options, EngineEdition.Standard)));
                    page.Validate(null, EventArgs.Empty);
                    Assert.False(page.IsValid);
                    Assert.False(Pump(page.SaveSettings(options)));

                    options.Folder = @"D:\Backups";
                    Pump(page.LoadSettings(validator, browser, options, EngineEdition.Standard));
                    page.Validate(null, EventArgs.Empty);
                    Assert.True(page.IsValid);
                    Assert.True(Pump(page.SaveSettings(options)));
                    Assert.Equal(@"D:\Backups", options.Folder);
                    Assert.Equal(BackupProvider.SQB, options.ProviderOfBackup);
                    Assert.Equal(SqbEncryptionLevel.NoEncryption, options.EncryptionLevel);
                }
            });
        }

        // The page's checks await work on the pool and come back through the UI thread's queue.
        private static T Pump<T>(Task<T> task)
        {
            while (!task.IsCompleted)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return task.Result;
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
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the test thread did not finish");
            if (error != null)
                throw new Exception("on the UI thread: " + error, error);
        }
    }
}
