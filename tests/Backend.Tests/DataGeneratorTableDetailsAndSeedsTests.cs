using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Usage;
using ZalriLio.SQLDataGenerator.Generators.CSV;
using ZalriLio.SQLDataGenerator.Generators.CSV.UI;
using ZalriLio.SQLDataGenerator.UI.Forms.TableDetails;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The data generator's table details (row count), the CSV generator's import wizard and the change of
    /// all seeds (the preview, tree and progress dialog are in DataGeneratorTests).</summary>
    public class DataGeneratorTableDetailsAndSeedsTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private DataGeneratorController m_Controller;

        public DataGeneratorTableDetailsAndSeedsTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void ARowCountTypedInTheTableDetailsIsTheTablesAndIsReported()
        {
            SDGTable people = NewProject("CREATE TABLE dbo.People (id INT NOT NULL PRIMARY KEY, city NVARCHAR(20) NOT NULL)");
            using (var tableDetail = new TableDetail())
            {
                var reports = new List<ModifiedGeneratorDataEventArgs>();
                tableDetail.Modified += (sender, e) => reports.Add(e);
                tableDetail.ConfigureFieldAndTable(people, null);
                var rowCount = Descendants(tableDetail).OfType<NumericUpDown>().Single();

                Assert.Equal(1000m, rowCount.Value);
                rowCount.Value = 250;

                Assert.Equal(PopulationType.RowCount, people.PopulationDetails.PopulationType);
                Assert.Equal(250, people.PopulationDetails.RowCount);
                Assert.True(reports.Single().UpdatePreviewTable);
            }
        }

        [Fact]
        public void AMoneyColumnsDetailsShowTheBasicSettingsWithItsGeneratorsRange()
        {
            // The column details host ColumnBasic for the min-max-increment style (078's money generator has no own panel).
            SDGTable orders = NewProject("CREATE TABLE dbo.Orders (id INT NOT NULL PRIMARY KEY, amount MONEY NOT NULL)");
            SDGField amount = orders.SDGFields.Cast<SDGField>().Single(f => f.Name == "amount");
            using (var columnDetail = new ColumnDetail())
            {
                columnDetail.ConfigureFieldAndTable(orders, amount);

                var basic = Descendants(columnDetail).OfType<ColumnBasic>().Single();
                var max = Descendants(basic).OfType<NumericUpDown>().Single(c => c.Name == "m_MaxValue");
                Assert.Equal(((SqlMoney) amount.Generator.GetType().GetProperty("MaxValue").GetValue(amount.Generator)).Value, max.Value);
            }
        }

        [Fact]
        public void TheCsvWizardsDelimitersMakeTheGeneratorReadItsColumn()
        {
            SDGTable people = NewProject("CREATE TABLE dbo.People (id INT NOT NULL PRIMARY KEY, city NVARCHAR(20) NOT NULL)");
            var file = Path.Combine(m_Folder, "cities.csv");
            File.WriteAllText(file, "name;city\nAnna;Oslo\nBen;\"Rome; Italy\"\nCara;Lima\n");
            var generator = new CSVColumnGenerator(new GeneratorParameters(people.SDGFields.Cast<SDGField>().Single(f => f.Name == "city")))
            {
                ColumnId = 1, ShuffleData = false
            };

            // The wizard's first step (delimiters, header row, text qualifier) as ImportCSVController applies it; its second
            // step's preview grid is left out here (the grid stand-in recurses when it fills its columns, see the report).
            using (var wizard = new ConfigureCSVFile(file, generator))
            {
                Descendants(wizard).OfType<ComboBox>().First().Text = "Semicolon";
                generator.CSVSettings = wizard.CSVSettings;
                generator.FileName = file;
            }

            Assert.Equal(new object[] { "Oslo", "Rome; Italy", "Lima" }, Values(generator.GetNonNullEnumerator(null)));
        }

        [Fact]
        public void ChangingAllSeedsMovesEachSeedableGeneratorsSeedByTheOffset()
        {
            // The main window's Tools > Change All Seeds: the offset of the ChangeSeed dialog goes to the controller's task.
            SDGTable people = NewProject("CREATE TABLE dbo.People (id INT NOT NULL PRIMARY KEY, city NVARCHAR(20) NOT NULL)");
            var seeds = people.SDGFields.Cast<SDGField>().Select(f => ((ISeedableGenerator) f.Generator).Seed).ToList();

            using (var dialog = new ZalriLio.SQLDataGenerator.UI.MyProgressDialog { AutoQuitDialogBox = true })
                m_Controller.ChangeAllSeeds(dialog, 5);

            Assert.Equal(seeds.Select(s => s + 5), people.SDGFields.Cast<SDGField>().Select(f => ((ISeedableGenerator) f.Generator).Seed));
        }

        [Fact]
        public void RefreshingMarksAColumnThatBecameThePrimaryKeyAsChanged()
        {
            // City turns from a unique column into the primary key, its size unchanged.
            NewProject("CREATE TABLE dbo.People (id INT NOT NULL PRIMARY KEY, city NVARCHAR(20) NOT NULL UNIQUE)");
            m_Controller.SDGProject.ClearAllSchemaChangedFlags();
            File.WriteAllText(Path.Combine(m_Folder, "Tables.sql"), "CREATE TABLE dbo.People (id INT NOT NULL UNIQUE, city NVARCHAR(20) NOT NULL PRIMARY KEY)\nGO\n");
            var database = new Database();
            database.Register(m_Folder, new ScriptDatabaseInformation());
            database.SaveToDisk(Path.Combine(m_Folder, "Project.snp"));

            m_Controller.RefreshProjectTask(m_Controller.SDGProject, new CancellableController());

            SDGTable people = m_Controller.SDGProject.SDGTables.Cast<SDGTable>().Single();
            SDGField city = people.SDGFields.Cast<SDGField>().Single(f => f.Name == "city");
            Assert.True(city.PrimaryKey);
            Assert.True(city.SchemaChanged);
        }

        private static List<object> Values(IEnumerator values)
        {
            var list = new List<object>();
            while (values.MoveNext())
                list.Add(values.Current);
            return list;
        }

        private SDGTable NewProject(string createTable)
        {
            File.WriteAllText(Path.Combine(m_Folder, "Tables.sql"), createTable + "\nGO\n");
            var database = new Database();
            database.Register(m_Folder, new ScriptDatabaseInformation());
            var snapshot = Path.Combine(m_Folder, "Project.snp");
            database.SaveToDisk(snapshot);
            m_Controller = new DataGeneratorController(ApplicationOptions.Options, new NoUsage());
            m_Controller.CreateProjectTask(new SDGProjectInitialization(new SnapshotSource(snapshot), false), new CancellableController());
            return m_Controller.SDGProject.SDGTables.Cast<SDGTable>().Single();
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
