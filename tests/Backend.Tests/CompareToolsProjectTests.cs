extern alias CompareProgram;
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.Projects;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The compare program (087): a new project made in its dialog, a project's configuration edited, a project file saved and opened.</summary>
    public class CompareToolsProjectTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ct2-" + Guid.NewGuid().ToString("N"));

        public CompareToolsProjectTests()
        {
            Folder("one", "CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\n");
            Folder("two", "CREATE TABLE dbo.Orders (id INT)\nGO\n");
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private string Folder(string name, string script)
        {
            string path = Path.Combine(m_Dir, name);
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, "Orders.sql"), script);
            ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.WriteDatabaseInformationFile(new ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptDatabaseInformation(), path);
            return path;
        }

        /// <summary>
        /// Runs the program's Main on an STA thread; each idle, the first visible configuration
        /// dialog goes to onDialog (once), then the main window goes to onMain, which says whether to close it.
        /// </summary>
        private static Exception Run(string[] args, Action<ProjectConfigurationForm> onDialog, Func<bool> onMain)
        {
            Exception error = null;
            var thread = new Thread(() => {
                bool busy = false;
                EventHandler idle = delegate {
                    if (busy) return;
                    busy = true;
                    try {
                        foreach (Form form in Application.OpenForms) {
                            var dialog = form as ProjectConfigurationForm;
                            if (dialog != null && dialog.Visible && onDialog != null) {
                                var act = onDialog;
                                onDialog = null;
                                act(dialog);
                                return;
                            }
                        }
                        var main = ApplicationConfiguration.MainForm;
                        if (onDialog == null && main != null && main.Visible && !main.IsDisposed && onMain())
                            main.Close();
                    } catch (Exception ex) {
                        error = error ?? ex;
                        for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                            Application.OpenForms[i].Close();
                    } finally {
                        busy = false;
                    }
                };
                Application.Idle += idle;
                // A project left open by an earlier test would be offered for saving first.
                ApplicationConfiguration.Controller = null;
                try {
                    CompareProgram::CompareTools.Program.Main(args);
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

        private static void CompareNow(ProjectConfigurationForm dialog)
        {
            var button = (Control)typeof(ProjectConfigurationForm).GetField("m_btnCompareNow", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            Assert.True(button.Enabled, "Compare Now is disabled");
            ((IButtonControl)button).PerformClick();
        }

        [Fact]
        public void TheNewProjectDialogRefusesAMissingFolderThenComparesTwoScriptsFoldersIntoTheMainWindow()
        {
            bool? identical = null;
            bool missingRefused = false;
            string second = null;
            Exception error = Run(new string[0], dialog => {
                ProjectConfiguration config = dialog.ProjectConfiguration;
                config.DataSource1 = new FolderDataSource(Path.Combine(m_Dir, "one"));
                config.DataSource2 = new FolderDataSource(Path.Combine(m_Dir, "missing"));
                missingRefused = !config.IsValidSourcesConfiguration();
                config.DataSource2 = new FolderDataSource(Path.Combine(m_Dir, "two"));
                CompareNow(dialog);
            }, () => {
                identical = ApplicationConfiguration.Controller.Comparison.AllObjectsIdentical;
                second = ((FolderDataSource)ApplicationConfiguration.Controller.Project.DataSource2).Path;
                return true;
            });
            Assert.Null(error);
            Assert.True(missingRefused);
            Assert.False(identical);
            Assert.Equal(Path.Combine(m_Dir, "two"), second);
        }

        [Fact]
        public void EditingAnOpenProjectsSecondSourceComparesAgainWithTheNewSource()
        {
            string file = Path.Combine(m_Dir, "edit.ctproj");
            new Project { DataSource1 = new FolderDataSource(Path.Combine(m_Dir, "one")), DataSource2 = new FolderDataSource(Path.Combine(m_Dir, "two")) }.SaveToDisk(file);
            bool edited = false;
            bool? identical = null;
            Exception error = Run(new[] { file, "/compare" }, null, () => {
                if (!edited) {
                    edited = true;
                    Run_EditProject();
                    return false;
                }
                identical = ApplicationConfiguration.Controller.Comparison.AllObjectsIdentical;
                return true;
            });
            Assert.Null(error);
            Assert.True(identical);
        }

        /// <summary>The Edit Project command's dialog, pointed at the first folder on both sides, compares again.</summary>
        private static void Run_EditProject()
        {
            EventHandler idle = null;
            idle = delegate {
                foreach (Form form in Application.OpenForms) {
                    var dialog = form as ProjectConfigurationForm;
                    if (dialog != null && dialog.Visible) {
                        Application.Idle -= idle;
                        dialog.ProjectConfiguration.DataSource2 = dialog.ProjectConfiguration.DataSource1;
                        CompareNow(dialog);
                        return;
                    }
                }
            };
            Application.Idle += idle;
            object none = null;
            AppCommands.ExecuteCommand("EditProject", ref none);
        }

        [Fact]
        public void ASnapshotProjectSavedByTheProgramOpensWithItsSourcesAndDirection()
        {
            CompareProgram::CompareTools.Program.Configure();
            var project = ApplicationConfiguration.ProjectUtilities.NewProject();
            project.DataSource1 = new SnapshotSource(Path.Combine(m_Dir, "before.snp"));
            project.DataSource2 = new FolderDataSource(Path.Combine(m_Dir, "two"));
            project.ChangeSynchronizationDirection();
            project.FileName = Path.Combine(m_Dir, "saved.ctproj");

            Assert.True(UsefulFunctions.SafeSaveProjectWithDialog(null, project, false));
            var opened = AppCommands.LoadProjectFromFile(project.FileName, false, false);

            Assert.Equal(Path.Combine(m_Dir, "before.snp"), ((SnapshotSource)opened.DataSource1).FileName);
            Assert.Equal(Path.Combine(m_Dir, "two"), ((FolderDataSource)opened.DataSource2).Path);
            Assert.Equal(project.Direction, opened.Direction);
            Assert.NotEqual(UISyncDirection.From1To2, opened.Direction);
        }
    }
}
