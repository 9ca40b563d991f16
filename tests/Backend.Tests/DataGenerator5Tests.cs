using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Usage;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Python;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Issue 25: the Python script generator through IronPython (job 3); a project saved and loaded again (job 5).</summary>
    public class DataGenerator5Tests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private DataGeneratorController m_Controller;

        public DataGenerator5Tests()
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
            // Job 3: the "Python script" generator chosen for a column runs its script through IronPython; the list main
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
            // Job 5: a project saved and loaded again keeps a column's generator and its settings (the script).
            SDGField name = PythonColumn("def main(config):\n    return ['x']\n");
            var file = Path.Combine(m_Folder, "People.sqlgen");
            m_Controller.SaveProjectTask(file);

            SDGProject loaded;
            new DataGeneratorController(ApplicationOptions.Options, new NoUsage()).LoadProjectTask(file, null, new CancellableController(), out loaded);

            var loadedName = loaded.SDGTables.Cast<SDGTable>().Single().SDGFields.Cast<SDGField>().Single(f => f.Name == "name");
            Assert.Equal("def main(config):\n    return ['x']\n", Assert.IsType<PythonScriptGenerator>(loadedName.Generator).Code);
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
