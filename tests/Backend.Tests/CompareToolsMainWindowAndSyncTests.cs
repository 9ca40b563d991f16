extern alias CompareProgram;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Synchronization;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The compare program (087): the main window's differences, the sync wizard's folder synchronization, the licence commands.</summary>
    public class CompareToolsMainWindowAndSyncTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ct3-" + Guid.NewGuid().ToString("N"));
        private readonly string m_Project;

        public CompareToolsMainWindowAndSyncTests()
        {
            Folder("one", "CREATE TABLE dbo.Customers (id INT NOT NULL, name NVARCHAR(100))\nGO\nCREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\n");
            Folder("two", "CREATE TABLE dbo.Customers (id INT NOT NULL, name NVARCHAR(50))\nGO\n");
            m_Project = Path.Combine(m_Dir, "shop.ctproj");
            new Project { DataSource1 = new FolderDataSource(Path.Combine(m_Dir, "one")), DataSource2 = new FolderDataSource(Path.Combine(m_Dir, "two")) }.SaveToDisk(m_Project);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private void Folder(string name, string script)
        {
            string path = Path.Combine(m_Dir, name);
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, "Tables.sql"), script);
            ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.WriteDatabaseInformationFile(new ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptDatabaseInformation(), path);
        }

        /// <summary>
        /// Runs the program's Main on the project with /compare on an STA thread; once the main
        /// window shows, onMain runs (once) and the window closes. Dialogs opened meanwhile go to
        /// onDialog, which closes them.
        /// </summary>
        private Exception Run(Action onMain, Action<Form> onDialog = null)
        {
            Exception error = null;
            var thread = new Thread(() => {
                bool done = false;
                EventHandler idle = delegate {
                    try {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) {
                            if (form != ApplicationConfiguration.MainForm && form.Visible && onDialog != null) {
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

        private static void Command(string command)
        {
            object none = null;
            AppCommands.ExecuteCommand(command, ref none);
        }

        [Fact]
        public void TheMainWindowListsTheDifferencesShowsAnObjectsTwoScriptsAndSelectsNoneThenAllAgainOnRefresh()
        {
            string[] scripts = null;
            bool noneSelected = false, reselected = false;
            Exception error = Run(() => {
                var list = ApplicationConfiguration.MainForm.Controls.OfType<CompareProgram::CompareTools.DifferenceList>().Single().List;
                ListViewItem customers = list.Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == "[dbo].[Customers]");
                Assert.Equal("Different", customers.Text);
                customers.Selected = true;
                scripts = list.Parent.Controls.OfType<CompareProgram::CompareTools.DifferenceViewer>().Single().Scripts;
                Command("SelectNoTables");
                noneSelected = ((CompareProgram::CompareTools.CompareController.EngineComparison)ApplicationConfiguration.Controller.Comparison).Differences.All(d => !d.Selected);
                Command("Refresh");
                reselected = list.Items.Cast<ListViewItem>().Count(i => i.Checked) == 2;
            });
            Assert.Null(error);
            Assert.Contains("(100)", scripts[0]);
            Assert.Contains("(50)", scripts[1]);
            Assert.True(noneSelected);
            Assert.True(reselected);
        }

        [Fact]
        public void TheSyncWizardsExecutorWritesNothingWithNoObjectsSelectedThenTheSelectedChangesIntoTheTargetFolder()
        {
            int emptyCount = -1, syncCount = -1;
            DialogResult result = DialogResult.None;
            bool confirmed = false;
            Exception error = Run(() => {
                using (var wizard = new SynchronizationWizard()) {
                    var executor = wizard.GetExecutor();
                    Command("SelectNoTables");
                    executor.CreateActionList(wizard);
                    emptyCount = ApplicationConfiguration.Controller.SortedActions.Count(a => a.Value is ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptSynchronizationActionWrite);
                    Command("SelectAllTables");
                    executor.CreateActionList(wizard);
                    syncCount = executor.ObjectSyncCount;
                    executor.SyncAction = SynchronizationAction.SynchronizeDatabases;
                    result = executor.RunSyncAction(wizard, null);
                }
            }, dialog => {
                confirmed = true;
                ((IButtonControl)dialog.AcceptButton).PerformClick();
            });
            Assert.Null(error);
            Assert.Equal(0, emptyCount);
            Assert.True(confirmed, "no confirmation was asked");
            Assert.Equal(DialogResult.OK, result);
            Assert.True(syncCount > 2);
            string written = string.Join("\n", Directory.GetFiles(Path.Combine(m_Dir, "two"), "*.sql", SearchOption.AllDirectories).Select(File.ReadAllText));
            Assert.Contains("[dbo].[Orders]", written);
            Assert.Contains("(100)", written);
        }

        [Fact]
        public void EnteringASerialNumberIsRefusedAndTheTrialStaysInForce()
        {
            string titleBefore = null, titleAfter = null;
            bool activated = true;
            Exception error = Run(() => {
                titleBefore = ApplicationConfiguration.MainForm.Text;
                Command("EnterSerialNumber");
                titleAfter = ApplicationConfiguration.MainForm.Text;
                activated = ApplicationConfiguration.Licensing.Licence.Activated;
            });
            Assert.Null(error);
            Assert.False(activated);
            Assert.Equal(titleBefore, titleAfter);
        }

        [Fact]
        public void TheScriptsFolderPagesSourceControlChoiceIsRefusedWithoutItsAddInThenTheScriptsFolderComparesAgain()
        {
            bool refused = false;
            bool? identical = null;
            Exception error = Run(() => {
                Command("EditProject");
                identical = ApplicationConfiguration.Controller.Comparison.AllObjectsIdentical;
            }, form => {
                var dialog = form as ZalriLio.SQLToolsUI.ProjectConfiguration.ProjectConfigurationForm;
                if (dialog == null) return;
                var config = dialog.ProjectConfiguration;
                config.DataSource2 = new SourceControlDataSource { ExportFolder = Path.Combine(m_Dir, "two") };
                refused = config.DataSource2 is SourceControlDataSource && !config.IsValidSourcesConfiguration();
                config.DataSource2 = new FolderDataSource(Path.Combine(m_Dir, "one"));
                var compareNow = (IButtonControl)typeof(ZalriLio.SQLToolsUI.ProjectConfiguration.ProjectConfigurationForm)
                    .GetField("m_btnCompareNow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog);
                compareNow.PerformClick();
            });
            Assert.Null(error);
            Assert.True(refused, "a source control source was taken with no add-in installed");
            Assert.True(identical);
        }
    }
}
