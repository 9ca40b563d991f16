extern alias CompareProgram;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.DeployDialog;
using ZalriLio.SQLToolsUI.Synchronization;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The compare program (087): the review page built and filled, a target the sync wizard refuses, the backup before a sync, Deploy Now and closing it while the tool runs.</summary>
    public class CompareToolsReviewAndDeployNowTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ct5-" + Guid.NewGuid().ToString("N"));
        private readonly string m_Project;

        public CompareToolsReviewAndDeployNowTests()
        {
            foreach (string name in new[] { "one", "two" }) {
                string path = Path.Combine(m_Dir, name);
                Directory.CreateDirectory(path);
                File.WriteAllText(Path.Combine(path, "Tables.sql"), name == "one" ? "CREATE TABLE dbo.T (id INT, name NVARCHAR(10))\nGO\n" : "CREATE TABLE dbo.T (id INT)\nGO\n");
                ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.WriteDatabaseInformationFile(new ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptDatabaseInformation(), path);
            }
            m_Project = Path.Combine(m_Dir, "shop.ctproj");
            new Project { DataSource1 = new FolderDataSource(Path.Combine(m_Dir, "one")), DataSource2 = new FolderDataSource(Path.Combine(m_Dir, "two")) }.SaveToDisk(m_Project);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Main on the project with /compare on an STA thread; once the main window shows, onMain
        /// runs once and the window closes. Dialogs opened meanwhile go to onDialog.
        /// </summary>
        private Exception Run(Action onMain, Action<Form> onDialog)
        {
            Exception error = null;
            var thread = new Thread(() => {
                bool done = false;
                EventHandler idle = delegate {
                    try {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) {
                            if (form != ApplicationConfiguration.MainForm && form.Visible) {
                                onDialog(form);
                                return;
                            }
                        }
                        var main = ApplicationConfiguration.MainForm;
                        if (!done && main != null && main.Visible) {
                            done = true;
                            onMain();
                            main.Close();
                        }
                    } catch (Exception ex) {
                        error = error ?? ex;
                        for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                            Application.OpenForms[i].Close();
                    }
                };
                Application.Idle += idle;
                ApplicationConfiguration.Controller = null;
                try {
                    CompareProgram::CompareTools.Program.Main(new[] { m_Project, "/compare" });
                } catch (Exception ex) {
                    error = error ?? ex;
                } finally {
                    Application.Idle -= idle;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(3)), "the program did not close");
            return error;
        }

        private static IEnumerable<Control> All(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void ASnapshotTargetIsRefusedBeforeTheConfirmation()
        {
            var dialogs = new List<string>();
            DialogResult result = DialogResult.None;
            Exception error = Run(() => {
                string snapshot = Path.Combine(m_Dir, "two.snp");
                ApplicationConfiguration.Controller.TargetDatabase.SaveToDisk(snapshot);
                ApplicationConfiguration.Controller.Project.DataSource2 = new SnapshotSource(snapshot);
                using (var wizard = new SynchronizationWizard()) {
                    var executor = wizard.GetExecutor();
                    executor.CreateActionList(wizard);
                    // The review page the wizard shows builds its coloured script boxes (gdi32's text calls).
                    using (var review = new SyncReviewPage(wizard))
                        Assert.NotEmpty(All(review));
                    executor.SyncAction = SynchronizationAction.SynchronizeDatabases;
                    result = executor.RunSyncAction(wizard, null);
                }
            }, dialog => {
                dialogs.Add(dialog.GetType().Name);
                dialog.Close();
            });
            Assert.Null(error);
            Assert.Equal(DialogResult.Abort, result);
            Assert.Single(dialogs);
            Assert.DoesNotContain("ConfirmSynchronization", dialogs);
        }

        [Fact]
        public void AFolderTargetsReviewPageListsAndDrawsTheEnginesWarnings()
        {
            string tab = null, objects = null;
            Exception error = Run(() => {
                using (var wizard = new SynchronizationWizard()) {
                    // Load builds the pages and fills the review page: the altered table gives an information warning.
                    wizard.Show(ApplicationConfiguration.MainForm);
                    var review = wizard.Controls.OfType<SyncReviewPage>().Single();
                    var warnings = All(review).OfType<TabPage>().Single(t => t.Text.Contains("Warning"));
                    tab = warnings.Text;
                    objects = All(review).OfType<Label>().Single(l => l.Name == "m_ObjectNumber").Text;
                    var grid = All(warnings).OfType<DataGridView>().Single();
                    using (var bitmap = new System.Drawing.Bitmap(grid.Width, grid.Height))
                        grid.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, grid.Width, grid.Height));
                    wizard.Close();
                }
            }, dialog => dialog.Close());
            Assert.Null(error);
            Assert.Equal("1 Warning", tab);
            Assert.Equal("1", objects);
        }

        [Fact]
        public void ALiveTargetsSnapshotFromTheBackupPageIsWrittenBeforeTheScriptRuns()
        {
            string snapshot = Path.Combine(m_Dir, "before.snp");
            Exception syncError = null;
            bool confirmed = false;
            Exception error = Run(() => {
                ApplicationConfiguration.Controller.Project.DataSource2 = new LiveDatabaseSource { ServerName = "nosuchserver.invalid", DatabaseName = "Shop" };
                using (var wizard = new SynchronizationWizard()) {
                    var executor = wizard.GetExecutor();
                    executor.BackupOrSnapshotTarget = true;
                    executor.AutoSaveScript = false;
                    executor.TargetBackupAction = BackupAction.Snapshot;
                    executor.SnapshotFilename = new FileInfo(snapshot);
                    executor.CreateActionList(wizard);
                    executor.SyncAction = SynchronizationAction.SynchronizeDatabases;
                    try {
                        executor.RunSyncAction(wizard, null);
                    } catch (Exception ex) {
                        syncError = ex;
                    }
                }
            }, dialog => {
                confirmed = true;
                ((IButtonControl)dialog.AcceptButton).PerformClick();
            });
            Assert.Null(error);
            Assert.True(confirmed, "no confirmation was asked");
            // The snapshot holds the target's schema; the script then went to the server, which isn't there.
            Assert.True(File.Exists(snapshot) && new FileInfo(snapshot).Length > 0, "no snapshot was taken");
            Assert.IsType<SqlException>(syncError);
        }

        [Fact]
        public void DeployNowRunsTheCommandLineToolOnTheProjectFromTheDeployDialog()
        {
            DeployDialog.Result result = DeployDialog.Result.Success;
            string tool = null, finished = null;
            bool started = false;
            Exception error = Run(() => {
                tool = ApplicationConfiguration.DeployNowSettings.CommandLineToolFileName;
                result = DeployDialog.Show(ApplicationConfiguration.MainForm, ApplicationConfiguration.Controller.Project, false);
            }, dialog => {
                var buttons = All(dialog).OfType<Button>().ToList();
                if (!started) {
                    started = true;
                    buttons.Single(b => b.Text == "&Deploy Now").PerformClick();
                } else if (buttons.Any(b => b.Text == "&Close")) {
                    finished = string.Join("\n", All(dialog).Select(c => c.Text));
                    dialog.Close();
                } else {
                    Thread.Sleep(50);
                }
            });
            Assert.Null(error);
            Assert.True(File.Exists(tool), tool);
            Assert.NotNull(finished);
            // The tool ran the saved project with /sync and refused it (no licence is stored here).
            Assert.Contains("/project:", finished);
            Assert.Equal(DeployDialog.Result.Failed, result);
        }

        // Closing Deploy Now while the tool runs stops the tool; the dialog stays until the run has ended.
        [Fact]
        public void ClosingDeployNowWhileTheToolRunsStopsIt()
        {
            string tool = Path.Combine(m_Dir, "deploy.sh");
            File.WriteAllText(tool, "#!/bin/sh\nsleep 20\n");
            Process.Start("chmod", "+x " + tool).WaitForExit();
            bool closedWhileRunning = true;
            string cancelText = null;
            Exception error = null;
            var thread = new Thread(() => {
                try {
                    using (var dialog = new DeployDialog(m_Project, tool, "CompareTools.exe")) {
                        dialog.Show();
                        var buttons = All(dialog).OfType<Button>().ToList();
                        buttons.Single(b => b.Text == "&Deploy Now").PerformClick();
                        dialog.Close();
                        closedWhileRunning = dialog.IsDisposed;
                        var cancel = buttons.Single(b => b.Text == "&Cancel");
                        for (int i = 0; i < 200 && !dialog.IsDisposed && cancel.Text != "&Close"; i++) {
                            Application.DoEvents();
                            Thread.Sleep(50);
                        }
                        cancelText = cancel.Text;
                    }
                } catch (Exception ex) {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the dialog did not close");
            Assert.Null(error);
            Assert.False(closedWhileRunning, "the dialog closed while the tool ran");
            Assert.Equal("&Close", cancelText);
        }
    }
}
