using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Usage;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp;
using ZalriLio.SQLDataGenerator.Generators.Number.Distribution;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The regular-expression generator's engine (077) yields matching values; a bad expression is reported.</summary>
    public class DataGeneratorTests
    {
        [Fact]
        public void ARegexYieldsMatchingValuesAndABadOneIsAParseError()
        {
            RENode re = REParse.Parse("[A-C]{2}-[0-9]{1,3}");
            Assert.Equal(9u * (10 + 100 + 1000), re.Count);
            var values = new List<string>();
            IEnumerator<string> random = re.GetRandomValues(new Random(7));
            for (int i = 0; i < 50 && random.MoveNext(); i++)
                values.Add(random.Current);
            Assert.Equal(50, values.Count);
            Assert.All(values, v => Assert.Matches("^[A-C]{2}-[0-9]{1,3}$", v));

            var error = Assert.Throws<ParseError>(() => REParse.Parse("[0-9]{3"));
            Assert.Contains("Missing", error.Message);
        }

        [Fact]
        public void AnActionPlanClearsTheTablesAndThenGeneratesThemInTheReverseOrder()
        {
            // A project made on a schema (a snapshot of a scripts folder), then
            // its action plan: tables are cleared in dependency order (TRUNCATE, as nothing references
            // them) and generated in the reverse order. Their identity columns are the server's.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Tables.sql"),
                    "CREATE TABLE dbo.Customers (id INT IDENTITY(1,1) NOT NULL PRIMARY KEY)\nGO\n" +
                    "CREATE TABLE dbo.Orders (id INT IDENTITY(1,1) NOT NULL PRIMARY KEY)\nGO\n");
                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());
                var snapshot = Path.Combine(folder, "Shop.snp");
                database.SaveToDisk(snapshot);

                var controller = new DataGeneratorController(ApplicationOptions.Options, new NoUsage());
                controller.CreateProjectTask(new SDGProjectInitialization(new SnapshotSource(snapshot), false), new CancellableController());
                controller.CreateActionPlanTask(new CancellableController());

                Assert.Equal(new[] { "Delete [dbo].[Orders] True", "Delete [dbo].[Customers] True", "Generation [dbo].[Customers]", "Generation [dbo].[Orders]" },
                    controller.ActionPlan.Select(a => a.TypeOfAction + " " + a.TableName + (a is DeleteAction ? " " + ((DeleteAction) a).Truncate : "")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void APreviewFillsEachColumnFromItsRegisteredGenerator()
        {
            // The plug-in generators (078's int, string and datetime ones, read from the Generators folder)
            // are chosen per column of a new project over a snapshot, and the preview generates rows with them.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Tables.sql"),
                    "CREATE TABLE dbo.People (id INT NOT NULL PRIMARY KEY, name NVARCHAR(20) NOT NULL, born DATETIME NOT NULL)\nGO\n");
                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());
                var snapshot = Path.Combine(folder, "People.snp");
                database.SaveToDisk(snapshot);

                var controller = new DataGeneratorController(ApplicationOptions.Options, new NoUsage());
                controller.CreateProjectTask(new SDGProjectInitialization(new SnapshotSource(snapshot), false), new CancellableController());
                SDGTable people = controller.SDGProject.SDGTables.Cast<SDGTable>().Single();
                controller.GeneratePreviewDataTask(people, 20, new CancellableController());

                Assert.All(people.SDGFields.Cast<SDGField>(), f => Assert.NotNull(f.Generator));
                Assert.Equal(20, people.PreviewTable.Rows.Count);
                Assert.Equal(20, people.PreviewTable.Rows.Select(r => r[0]).Distinct().Count());
                Assert.All(people.PreviewTable.Rows, r => Assert.InRange(((string) r[1]).Length, 0, 20));
                Assert.All(people.PreviewTable.Rows, r => Assert.IsType<DateTime>(r[2]));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheDatabaseTreeShowsAProjectsTablesAndFiltersThem()
        {
            // The main window's database tree (079) lists a new project's tables with their columns;
            // the find box's filter hides the tables it doesn't match, and a filter matching none is reported (-1).
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Tables.sql"),
                    "CREATE TABLE dbo.Customers (id INT NOT NULL PRIMARY KEY, name NVARCHAR(40) NOT NULL)\nGO\n" +
                    "CREATE TABLE dbo.Orders (id INT NOT NULL PRIMARY KEY, customer_id INT NOT NULL REFERENCES dbo.Customers(id))\nGO\n");
                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());
                var snapshot = Path.Combine(folder, "Shop.snp");
                database.SaveToDisk(snapshot);
                var controller = new DataGeneratorController(ApplicationOptions.Options, new NoUsage());
                controller.CreateProjectTask(new SDGProjectInitialization(new SnapshotSource(snapshot), false), new CancellableController());

                using (var databaseTree = new ZalriLio.SQLDataGenerator.UI.Controls.DatabaseTree())
                {
                    databaseTree.ReloadingProject(controller.SDGProject);
                    var tree = Descendants(databaseTree).OfType<DevExpress.XtraTreeList.TreeList>().Single();
                    Assert.Equal(new[] { "[dbo].[Customers]", "[dbo].[Orders]" },
                        tree.Nodes.Select(n => ((SDGTable) n.GetValue("Table")).FullyQualifiedName));
                    Assert.Equal(2, tree.Nodes.First().Nodes.Count);

                    Assert.Equal(1, databaseTree.RepopulateTree(controller.SDGProject, "ord"));
                    Assert.Equal("[dbo].[Orders]", ((SDGTable) tree.Nodes.Single().GetValue("Table")).FullyQualifiedName);
                    Assert.Equal(-1, databaseTree.RepopulateTree(controller.SDGProject, "invoices"));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ASelectedFieldKeepsTheFocusWhenTheDatabaseTreeIsRebuilt()
        {
            // A refresh of the database tree gives the focus back to the selected field, not to its table.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Tables.sql"), "CREATE TABLE dbo.Customers (id INT NOT NULL PRIMARY KEY, name NVARCHAR(40) NOT NULL)\nGO\n");
                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());
                var snapshot = Path.Combine(folder, "Shop.snp");
                database.SaveToDisk(snapshot);
                var controller = new DataGeneratorController(ApplicationOptions.Options, new NoUsage());
                controller.CreateProjectTask(new SDGProjectInitialization(new SnapshotSource(snapshot), false), new CancellableController());

                using (var databaseTree = new ZalriLio.SQLDataGenerator.UI.Controls.DatabaseTree())
                {
                    // The tree follows the focus once its window exists.
                    databaseTree.CreateControl();
                    databaseTree.ReloadingProject(controller.SDGProject);
                    var tree = Descendants(databaseTree).OfType<DevExpress.XtraTreeList.TreeList>().Single();
                    tree.FocusedNode = tree.Nodes.Single().Nodes.Single(n => ((SDGField) n.GetValue("Field")).Name == "name");

                    databaseTree.RepopulateTree(controller.SDGProject, "");
                    Assert.Equal("name", ((SDGField) tree.FocusedNode.GetValue("Field")).Name);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheProgressDialogRunsItsOneTaskAndClosesFromItsOwnCloseButton()
        {
            // The program's progress dialog (079 MyProgressDialog over 069 ProgressDialogEx) runs the controller's
            // one task; with "Close when finished" off it stays open on its success title, and its Close button, which must
            // lie on the dialog, closes it with OK.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Tables.sql"), "CREATE TABLE dbo.Customers (id INT NOT NULL PRIMARY KEY)\nGO\n");
                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());
                var snapshot = Path.Combine(folder, "Shop.snp");
                database.SaveToDisk(snapshot);
                var controller = new DataGeneratorController(ApplicationOptions.Options, new NoUsage());
                controller.CreateProjectTask(new SDGProjectInitialization(new SnapshotSource(snapshot), false), new CancellableController());

                using (var dialog = new ZalriLio.SQLDataGenerator.UI.MyProgressDialog { TitleRunning = "Saving Project", TitleSuccess = "Project Saved" })
                {
                    var close = (System.Windows.Forms.Button) dialog.Controls.Find("m_Button", true).Single();
                    bool closeOnDialog = false;
                    EventHandler clickWhenDone = null;
                    clickWhenDone = (s, e) =>
                    {
                        if (dialog.Text != "Project Saved") return;
                        System.Windows.Forms.Application.Idle -= clickWhenDone;
                        closeOnDialog = dialog.ClientRectangle.Contains(dialog.RectangleToClient(close.RectangleToScreen(close.ClientRectangle)));
                        close.PerformClick();
                    };
                    System.Windows.Forms.Application.Idle += clickWhenDone;
                    Assert.Equal(ZalriLio.Legacy.ProgressTasks.ProgressExecResult.OK, controller.SaveProject(dialog, Path.Combine(folder, "Shop.sqlgen")));
                    Assert.True(closeOnDialog);
                    Assert.True(File.Exists(Path.Combine(folder, "Shop.sqlgen")));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control control)
        {
            foreach (System.Windows.Forms.Control child in control.Controls)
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

        [Fact]
        public void AUniqueUniformDistributionUsesEachSlotOnceInASeededOrder()
        {
            // 1000 slots over 0..1000: every slot's midpoint comes once, in an order the seed picks.
            var first = new UniformEnumerator(true, 0, 1000, 42, 1000).Cast<double>().ToList();
            Assert.Equal(Enumerable.Range(0, 1000), first.Select(v => (int) v).OrderBy(i => i));
            Assert.NotEqual(first, first.OrderBy(v => v));
            Assert.Equal(first, new UniformEnumerator(true, 0, 1000, 42, 1000).Cast<double>());
            Assert.NotEqual(first, new UniformEnumerator(true, 0, 1000, 43, 1000).Cast<double>());
        }
    }
}
