using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.Controls;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Usage;
using ZalriLio.SQLDataGenerator.ExpressionGenerators;
using ZalriLio.SQLDataGenerator.Generators.CLR;
using ZalriLio.SQLDataGenerator.Generators.List;
using ZalriLio.SQLDataGenerator.UI;
using ZalriLio.SQLDataGenerator.UI.Forms.TableDetails;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The data generator's window makes a project over a scripts folder (File > New Project from
    /// Scripts Folder); every column type gets a generator, whose settings panel shows, and the project is previewed,
    /// planned, saved and opened again. The progress dialogs are closed as the user would once they finish.</summary>
    public class DataGeneratorScriptsFolderProjectTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly List<string> m_DialogTitles = new List<string>();

        public DataGeneratorScriptsFolderProjectTests()
        {
            Directory.CreateDirectory(m_Folder);
            File.WriteAllText(Path.Combine(m_Folder, "Tables.sql"),
                "CREATE TABLE dbo.Customers (id INT NOT NULL PRIMARY KEY, name VARCHAR(40) NOT NULL, code VARCHAR(10) NULL, born DATETIME NULL, " +
                "photo VARBINARY(100) NULL, place GEOGRAPHY NULL, shape GEOMETRY NULL, node HIERARCHYID NULL)\nGO\n" +
                "CREATE TABLE dbo.Orders (id INT NOT NULL PRIMARY KEY, customer_id INT NOT NULL REFERENCES dbo.Customers(id))\nGO\n");
            EngineClass.DataGeneratorController = new DataGeneratorController(ApplicationOptions.Options, new NoUsage());
            Application.Idle += CloseFinishedProgressDialogs;
        }

        public void Dispose()
        {
            Application.Idle -= CloseFinishedProgressDialogs;
            Controller.Engine = null;
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void ANewProjectOverAScriptsFolderGivesEveryColumnAGeneratorAndIsSavedAndOpenedAgain()
        {
            using (var mainForm = new ZalriLio.SQLDataGenerator.UI.MainForm())
            {
                mainForm.NewProject(new SDGProjectInitialization(new SnapshotSource(m_Folder), false));
                SDGTable customers = Table("Customers");
                Assert.All(customers.SDGFields.Cast<SDGField>(), f => Assert.Equal(SDGFieldType.Generated, f.SDGFieldType));
                Assert.IsType<GeographyGenerator>(Field(customers, "place").Generator);
                Assert.IsType<GeometryGenerator>(Field(customers, "shape").Generator);
                Assert.IsType<HierarchyIDGenerator>(Field(customers, "node").Generator);

                // The File List generator starts on the first list shipped in the data files folder.
                Choose(Field(customers, "name"), "File List");
                var names = File.ReadAllLines(FileListGenerator.GetFilePath(((FileListGenerator) Field(customers, "name").Generator).FileName));
                Choose(Field(customers, "code"), "Weighted List");
                ((WeightedListGenerator) Field(customers, "code").Generator).ListItems.Add(new WeightedListItem("red", 1));

                PreviewTable preview = Controller.Engine.GetPreviewTable(customers, 10, true);
                Assert.Equal(10, preview.Rows.Count);
                Assert.All(preview.Rows, r => Assert.Contains((string) r[1], names));
                Assert.All(preview.Rows, r => Assert.Equal("red", r[2]));
                Assert.Equal(new[] { "Generation [dbo].[Customers]", "Generation [dbo].[Orders]" },
                    EngineClass.GetActionPlan().Where(a => a.TypeOfAction == ActionType.Generation).Select(a => a.TypeOfAction + " " + a.TableName));

                var file = Path.Combine(m_Folder, "Shop.sqlgen");
                Assert.Equal(ProgressExecResult.OK, Controller.Engine.SaveProjectAs(file));
                Controller.Engine = null;
                mainForm.OpenProject(file);

                Assert.Equal(file, Controller.Engine.ProjectFileName);
                SDGTable loaded = Table("Customers");
                Assert.IsType<FileListGenerator>(Field(loaded, "name").Generator);
                Assert.Equal("red", ((WeightedListGenerator) Field(loaded, "code").Generator).ListItems.Single().Item);
                Assert.IsType<GeographyGenerator>(Field(loaded, "place").Generator);
                Assert.Contains("Project Loaded", m_DialogTitles);
            }
        }

        [Fact]
        public void TheColumnDetailsShowTheSettingsOfABinaryAndAWeightedListColumn()
        {
            // Selecting such a column built its settings panel inside itself until the stack overflowed.
            using (var mainForm = new ZalriLio.SQLDataGenerator.UI.MainForm())
            using (var columnDetail = new ColumnDetail())
            {
                mainForm.NewProject(new SDGProjectInitialization(new SnapshotSource(m_Folder), false));
                SDGTable customers = Table("Customers");
                Choose(Field(customers, "code"), "Weighted List");
                columnDetail.SetUpGeneratorFactory(EngineClass.DataGeneratorController);
                foreach (var name in new[] { "photo", "code" })
                {
                    columnDetail.ConfigureFieldAndTable(customers, Field(customers, name));
                    var grid = Descendants(columnDetail).OfType<PropertyGrid>().Single();
                    Assert.Same(Field(customers, name).Generator, grid.SelectedObject);
                }
            }
        }

        [Fact]
        public void AFileListNamingAMissingFileIsReportedOnItsColumn()
        {
            using (var mainForm = new ZalriLio.SQLDataGenerator.UI.MainForm())
            {
                mainForm.NewProject(new SDGProjectInitialization(new SnapshotSource(m_Folder), false));
                SDGField name = Field(Table("Customers"), "name");
                Choose(name, "File List");
                ((FileListGenerator) name.Generator).FileName = "no such list.txt";

                Controller.Engine.CalculateWarningsAndError();

                Assert.Contains(name.SDGMessages, m => m.Title == "File Missing" && m.Message.Contains("no such list.txt"));
            }
        }

        [Fact]
        public void ANewProjectShowsItsFirstTablesDetails()
        {
            using (var mainForm = new ZalriLio.SQLDataGenerator.UI.MainForm())
            {
                mainForm.Show();
                mainForm.NewProject(new SDGProjectInitialization(new SnapshotSource(m_Folder), false));

                Assert.True(Descendants(mainForm).OfType<TableDetail>().Single().Visible);
            }
        }

        [Fact]
        public void SavingANewProjectAsksForItsFileAndWritesIt()
        {
            var file = Path.Combine(m_Folder, "Shop.sqlgen");
            // The user types the file's name into the save dialog and presses Save.
            EventHandler answerSaveDialog = (sender, e) =>
            {
                foreach (var dialog in Application.OpenForms.OfType<Form>().Where(f => f.Visible && f.Text == "Save As").ToList())
                {
                    Descendants(dialog).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    Descendants(dialog).OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                }
            };
            Application.Idle += answerSaveDialog;
            try
            {
                using (var mainForm = new ZalriLio.SQLDataGenerator.UI.MainForm())
                {
                    mainForm.NewProject(new SDGProjectInitialization(new SnapshotSource(m_Folder), false));
                    // Ctrl+S's item (Mono drops a shortcut given to ToolStripMenuItem's constructor).
                    mainForm.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First().DropDownItems.OfType<ToolStripMenuItem>()
                        .Single(i => i.ShortcutKeys == (Keys.Control | Keys.S)).PerformClick();

                    Assert.Equal(file, Controller.Engine.ProjectFileName);
                    Assert.True(File.Exists(file));
                }
            }
            finally
            {
                Application.Idle -= answerSaveDialog;
            }
        }

        private static SDGTable Table(string name)
        {
            return Controller.Engine.Project.SDGTables.Cast<SDGTable>().Single(t => t.Name == name);
        }

        private static SDGField Field(SDGTable table, string name)
        {
            return table.SDGFields.Cast<SDGField>().Single(f => f.Name == name);
        }

        private static void Choose(SDGField field, string generator)
        {
            field.AssignGenerator(field.GetGeneratorList().Single(d => d.DisplayName == generator));
        }

        /// <summary>The user's click on a progress dialog's Close button once its tasks have finished.</summary>
        private void CloseFinishedProgressDialogs(object sender, EventArgs e)
        {
            foreach (var dialog in Application.OpenForms.OfType<ProgressDialogEx>().ToList())
            {
                var close = (Button) dialog.Controls.Find("m_Button", true).Single();
                if (close.Enabled && close.Text == "Close")
                {
                    m_DialogTitles.Add(dialog.Text);
                    close.PerformClick();
                }
            }
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        private class NoUsage : ISqlDataGeneratorUsage
        {
            public Action<string, object> ReportFeatureUsageFunction => (e, p) => { };
            public void ReportProductUsage(SqlDataGeneratorProductUsageEventType usageEventType) { }
            public void LicenceStateCheckedCallback(IDictionary<string, object> identifiable, IDictionary<string, object> nonIdentifiable) { }
        }
    }
}
