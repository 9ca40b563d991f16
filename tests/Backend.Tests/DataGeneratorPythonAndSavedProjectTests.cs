using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Usage;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Python;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The Python script generator through IronPython; a project saved and loaded again and a custom generator saved and offered again.</summary>
    public class DataGeneratorPythonAndSavedProjectTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private DataGeneratorController m_Controller;

        public DataGeneratorPythonAndSavedProjectTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void APythonScriptsListFillsTheColumnAndAScriptErrorIsReported()
        {
            // The "Python script" generator chosen for a column runs its script through IronPython; the list main
            // returns fills the rows in turn. A script naming an unknown variable gives no rows and the field keeps the error.
            SDGField name = PythonColumn("def main(config):\n    return [s.upper() for s in ['ann', 'bob', 'cy']]\n");

            m_Controller.GeneratePreviewDataTask(name.SDGTable, 5, new CancellableController());
            Assert.Equal(new object[] { "ANN", "BOB", "CY", "ANN", "BOB" }, name.SDGTable.PreviewTable.Rows.Select(r => r[1]));

            ((PythonScriptGenerator) name.Generator).Code = "def main(config):\n    return nosuchname\n";
            m_Controller.GeneratePreviewDataTask(name.SDGTable, 5, new CancellableController());
            Assert.Empty(name.SDGTable.PreviewTable.Rows);
            Assert.Contains("nosuchname", Assert.IsType<PythonException>(name.GenerationException).Message);
        }

        [Fact]
        public void ASavedProjectLoadsWithItsColumnsScript()
        {
            // A project saved and loaded again keeps a column's generator and its settings (the script).
            SDGField name = PythonColumn("def main(config):\n    return ['x']\n");
            var file = Path.Combine(m_Folder, "People.sqlgen");
            m_Controller.SaveProjectTask(file);

            SDGProject loaded;
            new DataGeneratorController(ApplicationOptions.Options, new NoUsage()).LoadProjectTask(file, null, new CancellableController(), out loaded);

            var loadedName = loaded.SDGTables.Cast<SDGTable>().Single().SDGFields.Cast<SDGField>().Single(f => f.Name == "name");
            Assert.Equal("def main(config):\n    return ['x']\n", Assert.IsType<PythonScriptGenerator>(loadedName.Generator).Code);
        }

        [Fact]
        public void AnOldProjectsProportionLoadsUnderACommaDecimalCulture()
        {
            // A version 1 population detail holding an invariant "0.5", opened with a comma-decimal culture.
            SDGTable people = NewProject("CREATE TABLE dbo.People (id INT NOT NULL PRIMARY KEY, name NVARCHAR(20) NOT NULL)");
            people.PopulationDetails.Populate(new SDGTableReference(people), 0.5);
            var file = Path.Combine(m_Folder, "People.sqlgen");
            m_Controller.SaveProjectTask(file);
            File.WriteAllText(file, File.ReadAllText(file).Replace("<PopulationDetails version=\"2\"", "<PopulationDetails version=\"1\""));

            SDGProject loaded;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                new DataGeneratorController(ApplicationOptions.Options, new NoUsage()).LoadProjectTask(file, null, new CancellableController(), out loaded);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            Assert.Equal(0.5, loaded.SDGTables.Cast<SDGTable>().Single().PopulationDetails.Proportion);
        }

        [Fact]
        public void AGeneratorSavedAsACustomOneIsOfferedForItsColumnAndKeepsItsSettings()
        {
            // A column's generator saved with its settings as a custom generator (as SaveGeneratorAs does): a
            // definitions file in the shared configuration folder, read back and offered for the column's type and name.
            SDGTable people = NewProject("CREATE TABLE dbo.People (id INT NOT NULL PRIMARY KEY, code VARCHAR(10) NULL)");
            SDGField code = people.SDGFields.Cast<SDGField>().Single(f => f.Name == "code");
            var regex = (RegexpGenerator) code.Generator;
            regex.Expression = "[A-Z]{3}-[0-9]{2}";
            regex.NullsAllowed = false;
            var current = m_Controller.GeneratorManager.SaveGeneratorProperties(code.Generator, code.GeneratorDetails);
            var name = "Codes " + Path.GetFileName(m_Folder);
            var file = Path.Combine((string) ApplicationOptions.Options.Value(NamedApplicationOptions.SharedFolderConfig), name + ".xml");
            try
            {
                m_Controller.SaveGeneratorDetails(file, new GeneratorDetails(current.GeneratorType, current.CategoryName, name, current.Description, current.GeneratorPropertyBag),
                    new List<SqlType> { code.BaseSqlType }, new List<SDGMatch> { new SDGMatch(null, "^code$", 5, -1, -1) });

                code.AssignGenerator(code.GeneratorManager.GetGeneratorList(m_Controller.SDGProject, people, code).Single(d => d.DisplayName == name));
                m_Controller.GeneratePreviewDataTask(people, 5, new CancellableController());
                Assert.Equal(5, people.PreviewTable.Rows.Count);
                Assert.All(people.PreviewTable.Rows, r => Assert.Matches("^[A-Z]{3}-[0-9]{2}$", (string) r[1]));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ADoubleSettingSavedUnderACommaCultureReadsBackTheSame()
        {
            // A generator's float setting is written to the project file and read back unchanged on a
            // machine whose culture writes one and a half as "1,5".
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string text;
                object back;
                Assert.True(TypeSerialization.Serialize(typeof(SqlDouble), new SqlDouble(1.5), out text));
                Assert.True(TypeSerialization.Deserialize(typeof(SqlDouble), text, out back));
                Assert.Equal(1.5, ((SqlDouble) back).Value);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ANotNullCheckWithARangeKeepsTheColumnsBounds()
        {
            // A check constraint naming IS NOT NULL beside a range still gives the column's generator the
            // range, so the preview's values fit the constraint.
            SDGTable stock = NewProject("CREATE TABLE dbo.Stock (id INT NOT NULL PRIMARY KEY, qty INT NULL, CONSTRAINT CK_Stock_qty CHECK (qty IS NOT NULL AND qty >= 5 AND qty <= 50))");

            m_Controller.GeneratePreviewDataTask(stock, 20, new CancellableController());
            Assert.Equal(20, stock.PreviewTable.Rows.Count);
            Assert.All(stock.PreviewTable.Rows, r => Assert.InRange((int) r[1], 5, 50));
        }

        private SDGField PythonColumn(string code)
        {
            SDGTable people = NewProject("CREATE TABLE dbo.People (id INT NOT NULL PRIMARY KEY, name NVARCHAR(20) NOT NULL)");
            SDGField name = people.SDGFields.Cast<SDGField>().Single(f => f.Name == "name");
            name.AssignGenerator(name.GeneratorManager.GetGeneratorList(m_Controller.SDGProject, people, name).Single(d => d.DisplayName == "Python script"));
            ((PythonScriptGenerator) name.Generator).Code = code;
            return name;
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

        private class NoUsage : ISqlDataGeneratorUsage
        {
            public Action<string, object> ReportFeatureUsageFunction => (e, p) => { };
            public void ReportProductUsage(SqlDataGeneratorProductUsageEventType usageEventType) { }
            public void LicenceStateCheckedCallback(IDictionary<string, object> identifiable, IDictionary<string, object> nonIdentifiable) { }
        }
    }
}
