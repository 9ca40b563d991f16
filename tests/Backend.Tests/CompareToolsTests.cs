extern alias CompareProgram;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.ProjectChooser;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.SQLToolsUI.Projects;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The compare program's shared UI (087): projects saved and opened through its commands.</summary>
    public class CompareToolsTests
    {
        [Fact]
        public void MainComparesTheTwoScriptsFoldersOfTheProjectItIsGiven()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ct-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "one"));
            Directory.CreateDirectory(Path.Combine(dir, "two"));
            try
            {
                File.WriteAllText(Path.Combine(dir, "one", "Orders.sql"), "CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\n");
                File.WriteAllText(Path.Combine(dir, "two", "Orders.sql"), "CREATE TABLE dbo.Orders (id INT)\nGO\n");
                string file = Path.Combine(dir, "folders.ctproj");
                new Project { DataSource1 = new FolderDataSource(Path.Combine(dir, "one")), DataSource2 = new FolderDataSource(Path.Combine(dir, "two")) }.SaveToDisk(file);

                bool? identical = null;
                Exception error = null;
                var thread = new Thread(() => {
                    try {
                        // The main window's message loop starts only after the comparison: its
                        // first idle reads the result and closes the window, which ends Main.
                        System.Windows.Forms.Application.Idle += delegate {
                            var main = ApplicationConfiguration.MainForm;
                            if (main != null && main.Visible && identical == null) {
                                identical = ApplicationConfiguration.Controller.Comparison.AllObjectsIdentical;
                                main.Close();
                            }
                        };
                        CompareProgram::CompareTools.Program.Main(new[] { file, "/compare" });
                    } catch (Exception ex) {
                        error = ex;
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the program did not close");
                Assert.Null(error);
                Assert.False(identical);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MainOpensTheProjectChooserOverTheMainWindow()
        {
            bool chooserShown = false;
            Exception error = null;
            var thread = new Thread(() => {
                try {
                    // The chooser is modal: its first idle closes it, then the main window's first idle closes that.
                    EventHandler idle = delegate {
                        foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms) {
                            if (form is ProjectChooserForm && form.Visible) {
                                chooserShown = true;
                                form.Close();
                                return;
                            }
                        }
                        var main = ApplicationConfiguration.MainForm;
                        if (chooserShown && main != null && main.Visible)
                            main.Close();
                    };
                    System.Windows.Forms.Application.Idle += idle;
                    try {
                        CompareProgram::CompareTools.Program.Main(new[] { "/projectchooser" });
                    } finally {
                        System.Windows.Forms.Application.Idle -= idle;
                    }
                } catch (Exception ex) {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the program did not close");
            Assert.Null(error);
            Assert.True(chooserShown);
        }

        [Fact]
        public void TheScriptsFolderPageAcceptsAFolderWithItsDatabaseInformationAndFlagsAnEmptyOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ct-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "scripts"));
            Directory.CreateDirectory(Path.Combine(dir, "empty"));
            try
            {
                CompareProgram::CompareTools.Program.Configure();
                File.WriteAllText(Path.Combine(dir, "scripts", "Orders.sql"), "CREATE TABLE dbo.Orders (id INT)\nGO\n");
                ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.WriteDatabaseInformationFile(new ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptDatabaseInformation(), Path.Combine(dir, "scripts"));
                using (var page = new ZalriLio.SQLToolsUI.ProjectConfiguration.DataSourceScript())
                {
                    page.PopulateFrom(new FolderDataSource(Path.Combine(dir, "empty")), true);
                    Assert.False(page.IsValid);
                    page.PopulateFrom(new FolderDataSource(Path.Combine(dir, "scripts")), true);
                    Assert.True(page.IsValid);
                    Assert.Equal(Path.Combine(dir, "scripts"), ((FolderDataSource)page.GetNewDataSource()).Path);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TheProjectChooserListsTheFoldersProjectsAndMarksAnUnreadableFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ct-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                CompareProgram::CompareTools.Program.Configure();
                Assert.Equal(ZalriLio.SQLToolsUI.ApplicationHandling.Edition.Trial, ApplicationConfiguration.Licensing.Edition);
                var project = new Project { DataSource1 = new FolderDataSource(dir), DataSource2 = new SnapshotSource(Path.Combine(dir, "missing.snp")) };
                project.SaveToDisk(Path.Combine(dir, "scripts.ctproj"));
                File.WriteAllText(Path.Combine(dir, "broken.ctproj"), "not a project");

                var refreshed = new ManualResetEvent(false);
                using (var binding = new ProjectBinding(dir, null))
                {
                    binding.Refreshed += delegate { refreshed.Set(); };
                    binding.RefreshList();
                    Assert.True(refreshed.WaitOne(TimeSpan.FromSeconds(30)));

                    Assert.Equal(2, binding.AllItems.Count);
                    var good = binding[binding.IndexOfFilename(Path.Combine(dir, "SCRIPTS.ctproj"))];
                    Assert.Equal(ProjectState.OK, good.ProjectState);
                    Assert.IsType<FolderDataSource>(good.Project.DataSource1);
                    Assert.False(good.Project.IsValid);
                    Assert.Equal(ProjectState.InvalidFile, binding[binding.IndexOfFilename(Path.Combine(dir, "broken.ctproj"))].ProjectState);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ProjectSavedThroughTheSaveCommandOpensAgainAndAMissingFileOpensNothing()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ct-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ApplicationConfiguration.ProjectLoader = new NoteLoader();
                var project = new NoteProject { FileName = Path.Combine(dir, "first.proj"), Note = "two scripts folders" };

                Assert.True(UsefulFunctions.SafeSaveProjectWithDialog(null, project, false));
                Assert.NotEqual(DateTime.MinValue, project.LastModified);

                var opened = (NoteProject)AppCommands.LoadProjectFromFile(project.FileName, false, true);
                Assert.Equal("two scripts folders", opened.Note);
                Assert.Null(AppCommands.LoadProjectFromFile(Path.Combine(dir, "missing.proj"), false, false));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private sealed class NoteLoader : IProjectLoader
        {
            public IProject LoadProject(string filename)
            {
                return new NoteProject { FileName = filename, Note = File.ReadAllText(filename) };
            }
        }

        /// <summary>A project that keeps one note in its file; the members the save and open path never reads throw.</summary>
        private sealed class NoteProject : IProject
        {
            public string Note;
            public override string FileName { get; set; }
            public override DateTime LastModified { get; set; }
            public override DateTime LastCompared { get; set; }
            public override bool Dirty { get; set; }
            public override void SaveToDisk(string fileName) { File.WriteAllText(fileName, Note); }
            public override DataSourcePainter PainterForDataSource1 => throw new NotSupportedException();
            public override DataSourcePainter PainterForDataSource2 => throw new NotSupportedException();
            public override IDataSourceSorter SorterForDataSource1 => throw new NotSupportedException();
            public override IDataSourceSorter SorterForDataSource2 => throw new NotSupportedException();
            public override UISyncDirection Direction => UISyncDirection.From1To2;
            public override IDataSource DataSource1 { get; set; }
            public override IDataSource DataSource2 { get; set; }
            public override int GroupingStyle { get; set; }
            public override bool RefreshFromSource() => throw new NotSupportedException();
            public override bool IsValid => true;
            public override void ChangeSynchronizationDirection() => throw new NotSupportedException();
            public override void ClearUserActions() => throw new NotSupportedException();
            public override void AddUserAction(SelectTableEvent e) => throw new NotSupportedException();
            public override void SaveStatesIntoProject(IList<IOption> options, long allOptions, List<SelectTableEvent> userActions) => throw new NotSupportedException();
            public override bool NeedPasswordDataSource1 => false;
            public override bool NeedPasswordDataSource2 => false;
            public override bool ValidateBackingFiles() => throw new NotSupportedException();
            public override bool SyncToFolder => false;
            public override bool MappingEquals(IProject p) => throw new NotSupportedException();
            public override bool CaseSensitive => false;
            public override UIProjectChangesEffect ChangesEffect => throw new NotSupportedException();
        }
    }
}
