extern alias CompareProgram;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Synchronization;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The compare program (087): the sync wizard's backup page.</summary>
    public class CompareToolsBackupPageTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ct4-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void TheBackupPagesSnapshotIsRefusedWithoutAFileThenTheChosenSnapshotReachesTheSync()
        {
            foreach (string name in new[] { "one", "two" }) {
                Directory.CreateDirectory(Path.Combine(m_Dir, name));
                File.WriteAllText(Path.Combine(m_Dir, name, "Tables.sql"), "CREATE TABLE dbo.T (id INT)\nGO\n");
            }
            string project = Path.Combine(m_Dir, "shop.ctproj");
            new Project { DataSource1 = new FolderDataSource(Path.Combine(m_Dir, "one")), DataSource2 = new FolderDataSource(Path.Combine(m_Dir, "two")) }.SaveToDisk(project);
            bool? emptyValid = null, chosenValid = null, saved = null;
            SynchronizationWizardExecutor executor = null;
            Exception error = null;
            var thread = new Thread(() => {
                bool done = false;
                EventHandler idle = delegate {
                    var main = ApplicationConfiguration.MainForm;
                    if (done || main == null || !main.Visible) return;
                    done = true;
                    try {
                        // The target becomes a live database: the page the wizard adds before the review.
                        ApplicationConfiguration.Controller.Project.DataSource2 = new LiveDatabaseSource { ServerName = "nosuchserver", DatabaseName = "Shop" };
                        using (var wizard = new SynchronizationWizard())
                        using (var page = new SyncBackupPage(wizard)) {
                            executor = wizard.GetExecutor();
                            page.ValidationChanged += (s, e) => chosenValid = e.IsValid;
                            page.DoPopulationWork();
                            emptyValid = chosenValid;
                            var location = page.Controls.OfType<SnapshotLocationPage>().Single().Controls.OfType<SpecifyFileLocationControl>().Single();
                            location.DirectoryName = m_Dir;
                            location.FileName = "before";
                            saved = page.SaveState(true);
                        }
                    } catch (Exception ex) {
                        error = ex;
                    }
                    main.Close();
                };
                Application.Idle += idle;
                ApplicationConfiguration.Controller = null;
                try {
                    CompareProgram::CompareTools.Program.Main(new[] { project, "/compare" });
                } catch (Exception ex) {
                    error = error ?? ex;
                } finally {
                    Application.Idle -= idle;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(3)), "the program did not close");
            Assert.Null(error);
            Assert.False(emptyValid, "a snapshot with no file was taken");
            Assert.True(chosenValid);
            Assert.True(saved);
            Assert.Equal(BackupAction.Snapshot, executor.TargetBackupAction);
            Assert.Equal(Path.Combine(m_Dir, "before.snp"), executor.SnapshotFilename.FullName);
        }
    }
}
