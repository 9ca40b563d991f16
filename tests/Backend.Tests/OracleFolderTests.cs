using System;
using System.IO;
using System.Linq;
using Parser;
using Xunit;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation;
using ZalriLio.Oracle.SchemaCompare.Parser;

namespace Backend.Tests
{
    /// <summary>
    /// A scripts folder (HR with a table and a view) read into the model through
    /// ScriptsFolderPopulator; a script with a mistake gives the populator's own error. The
    /// model read from a folder is scripted into a new folder by DatabaseToFolderScripter, and an old
    /// folder is rescripted in place by ScriptsFolderUpgrader.
    /// </summary>
    public class OracleFolderTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "ora-folder-" + Guid.NewGuid().ToString("N"));

        public OracleFolderTests()
        {
            Directory.CreateDirectory(Path.Combine(m_Folder, "HR", "Tables"));
            Directory.CreateDirectory(Path.Combine(m_Folder, "HR", "Views"));
            new DatabaseInformationFile(DatabaseVersion.TwelveC).SaveToFile(Path.Combine(m_Folder, "DatabaseInformation.xml"));
            new SchemaInformationFile("HR").SaveToFile(Path.Combine(m_Folder, "HR", "SchemaInformation.xml"));
            File.WriteAllText(Path.Combine(m_Folder, "HR", "Views", "EMP_NAMES.sql"),
                "CREATE OR REPLACE VIEW hr.emp_names AS SELECT id, name FROM hr.emp WITH READ ONLY;\n" +
                "COMMENT ON TABLE hr.emp_names IS 'Names only';\n");
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        private ScriptsFolderPopulator Populate(string tableScript)
        {
            File.WriteAllText(Path.Combine(m_Folder, "HR", "Tables", "EMP.sql"), tableScript);
            return new ScriptsFolderPopulator(m_Folder, DatabaseVersion.TwelveC, new[] { "HR" }, null);
        }

        [Fact]
        public void TableAndViewScriptsAreReadIntoTheModel()
        {
            var populator = Populate(
                "CREATE TABLE hr.emp (\n" +
                "  id NUMBER(10) NOT NULL,\n" +
                "  name VARCHAR2(30 CHAR),\n" +
                "  CONSTRAINT emp_pk PRIMARY KEY (id)\n" +
                ") TABLESPACE users;\n" +
                "COMMENT ON COLUMN hr.emp.name IS 'Full name';\n" +
                "/\n");

            populator.Populate();

            var database = populator.Database;
            Assert.True(database.Populated);
            var emp = database.Tables["HR", "EMP"];
            Assert.Equal(new[] { "ID", "NAME" }, emp.Columns.Select(c => c.Name).ToArray());
            Assert.Equal(10, ((Number)emp.Columns["ID"].Datatype).Precision);
            Assert.False(emp.Columns["ID"].Nullable);
            Assert.Equal("Full name", emp.Columns["NAME"].Comment);
            Assert.Equal("EMP_PK", emp.IndexConstraints.Single(x => x.PrimaryKey).Name);
            var view = database.Views["HR", "EMP_NAMES"];
            Assert.Equal("Names only", view.Comment);
            Assert.Equal(ViewConstraintType.ReadOnly, view.SubQueryRestriction.ViewConstraintType);
            // The view's FROM clause made it depend on the table.
            Assert.Contains(database.Dependencies, d => d.Referencing.Name == "EMP_NAMES" && d.Referenced.Name == "EMP");
        }

        [Fact]
        public void AnObjectTableTakesItsColumnsFromTheIndentedTypeScript()
        {
            Directory.CreateDirectory(Path.Combine(m_Folder, "HR", "Types"));
            File.WriteAllText(Path.Combine(m_Folder, "HR", "Types", "ADDR_T.sql"),
                "CREATE OR REPLACE TYPE hr.addr_t AS OBJECT (\n  street  VARCHAR2,\n  zip NUMBER\n);\n/\n");
            var populator = Populate("CREATE TABLE hr.emp OF hr.addr_t;\n");

            populator.Populate();

            Assert.Equal(new[] { "STREET", "ZIP" }, populator.Database.Tables["HR", "EMP"].Columns.Select(c => c.Name).ToArray());
        }

        [Fact]
        public void AFolderReadIntoTheModelIsScriptedToANewFolderAndReadAgain()
        {
            var populator = Populate("CREATE TABLE hr.emp (id NUMBER(10) NOT NULL, name VARCHAR2(30));");
            populator.Populate();
            var copy = m_Folder + "-copy";

            try
            {
                new DatabaseToFolderScripter(populator.Database, copy).Script();

                var again = new ScriptsFolderPopulator(copy, DatabaseVersion.TwelveC, ScriptsFolderPopulator.GetSchemas(copy), null);
                again.Populate();
                Assert.Equal(new[] { "ID", "NAME" }, again.Database.Tables["HR", "EMP"].Columns.Select(c => c.Name).ToArray());
                Assert.Equal("Names only", again.Database.Views["HR", "EMP_NAMES"].Comment);
            }
            finally
            {
                if (Directory.Exists(copy)) Directory.Delete(copy, true);
            }
        }

        [Fact]
        public void AnOldFolderIsUpgradedToTheCurrentLayout()
        {
            File.WriteAllText(Path.Combine(m_Folder, "HR", "Tables", "emp table.sql"), "CREATE TABLE hr.emp (id NUMBER(10) NOT NULL);");

            ScriptsFolderUpgrader.Upgrade(m_Folder);

            Assert.Equal(new[] { "EMP.sql", "EMP_NAMES.sql" }, Directory.GetFiles(m_Folder, "*.sql", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(x => x).ToArray());
        }

        [Fact]
        public void ScriptWithAMistakeGivesTheFileAndThePlace()
        {
            var populator = Populate("CREATE TABLE hr.emp (id NUMBER(10) NOT NULL,, name VARCHAR2(30));");

            var error = Assert.Throws<AggregateException>(() => populator.Populate()).InnerExceptions.Single();

            var scriptError = Assert.IsType<ScriptPopulationException>(error);
            Assert.EndsWith("EMP.sql", scriptError.FileName);
            Assert.IsType<SqlParseException>(scriptError.InnerException);
            Assert.Contains("Line 1, column 45: expected a name but found ','", scriptError.Message);
        }

        [Fact]
        public void DictionaryValuesReadFromALiveDatabaseAreKept()
        {
            Assert.Same(ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.CompressionLevel.ColumnStoreArchiveLowRowLocking,
                ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.CompressionLevel.Parse("ARCHIVE LOW ROW LEVEL LOCKING"));

            // Three rows with one join key are all joined.
            var joins = new JoinRowDictionary<string, int>();
            joins.Add("HR.EMP", 1);
            joins.Add("HR.EMP", 2);
            joins.Add("HR.EMP", 3);
            Assert.True(joins.TryGetValueList("HR.EMP", out var rows));
            Assert.Equal(new[] { 1, 2, 3 }, rows);
        }
    }
}
