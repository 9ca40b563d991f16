using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare;
using ZalriLio.Oracle.DataCompare.JsonData;
using ZalriLio.Oracle.DataCompare.Synchronization;
using ZalriLio.Oracle.DataCompare.Synchronization.Oracle;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace Backend.Tests
{
    /// <summary>
    /// Job 22.1 and 22.4: two scripts folders of table data (CSV, JSON) compared row by row, then the
    /// synchronization script planned and written from the result.
    /// </summary>
    public class OracleDataCompareTests : IDisposable
    {
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "odc-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_Root))
                Directory.Delete(m_Root, true);
        }

        private SchemaCompareDatabase Folder(string name, string file, string text, bool primaryKey)
        {
            var path = Path.Combine(m_Root, name);
            Directory.CreateDirectory(Path.Combine(path, "HR", "Data"));
            File.WriteAllText(Path.Combine(path, "HR", "Data", file), text);

            var database = new SchemaCompareDatabase(new DatabaseIdentifierScriptsFolder(path, false));
            var table = new Table("HR", "EMP", database);
            table.Columns.Add(new Column(table, "ID", 1) { Datatype = new Number(10, 0) });
            table.Columns.Add(new Column(table, "NAME", 2) { Datatype = new Character(OracleType.Varchar2, 20, false) });
            if (primaryKey)
            {
                var pk = new IndexConstraint(table, "EMP_PK") { PrimaryKey = true };
                pk.Columns.Add("ID");
                table.IndexConstraints.Add(pk);
            }
            database.Tables.Add(table);
            return database;
        }

        private ComparisonSettings Settings(bool primaryKey)
        {
            var settings = new ComparisonSettings(
                Folder("source", "EMP.csv", "ID,NAME\r\n1,Ann\r\n2,Bob\r\n3,Cat\r\n", primaryKey),
                Folder("target", "EMP.json", "{ \"header\": [\"ID\", \"NAME\"], \"rows\": [ [\"1\", \"Ann\"], [\"2\", \"Bobby\"], [\"4\", \"Dan\"], ] }", primaryKey));
            settings.SetDefaultMappings();
            settings.SetDefaultComparisonKeys();
            return settings;
        }

        [Fact]
        public void CsvFoldersCompareByKeyAndScriptTheSync()
        {
            var settings = Settings(primaryKey: true);
            var comparer = new DataComparer(settings,
                new OracleCSVReaderFactory(new DirectoryInfo(Path.Combine(m_Root, "source"))),
                new EnsembleDataReaderFactory(new DirectoryInfo(Path.Combine(m_Root, "target"))));

            using (var result = comparer.Compare())
            {
                var table = result.TableResults.Single();
                Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { table.IdenticalRowCount, table.DifferentRowCount, table.SourceOnlyRowCount, table.TargetOnlyRowCount });

                var syncSettings = new SynchronizationSettings(result);
                var planner = new SynchronizationPlanner(syncSettings);
                planner.Execute();
                using (var scripter = new OracleSynchronizationScripter(syncSettings, planner.Plan))
                {
                    scripter.Execute();
                    var script = string.Join("\n", scripter.Statements);
                    Assert.Contains("statement := 'INSERT INTO hr.emp VALUES (:0, :1)';\r\n  EXECUTE IMMEDIATE statement USING 3, 'Cat';", script);
                    Assert.Contains("statement := 'UPDATE hr.emp SET name=:0 WHERE id=:w0';\r\n  EXECUTE IMMEDIATE statement USING 'Bob', 2;", script);
                    Assert.Contains("statement := 'DELETE FROM hr.emp WHERE id=:w0';\r\n  EXECUTE IMMEDIATE statement USING 4;", script);
                }
            }
        }

        [Fact]
        public void TablesWithDataAndNoKeyAreRefused()
        {
            var comparer = new DataComparer(Settings(primaryKey: false),
                new OracleCSVReaderFactory(new DirectoryInfo(Path.Combine(m_Root, "source"))),
                new OracleCSVReaderFactory(new DirectoryInfo(Path.Combine(m_Root, "target"))));

            var error = Assert.Throws<InvalidOperationException>(() => comparer.Compare());
            Assert.Contains("Missing comparison key", error.Message);
        }
    }
}
