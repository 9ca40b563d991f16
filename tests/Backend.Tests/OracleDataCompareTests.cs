using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;
using ZalriLio.Oracle.Compare.EngineController.Shared.DataSources;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare;
using ZalriLio.Oracle.DataCompare.JsonData;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.DataCompare.Settings.Serialization;
using ZalriLio.Oracle.DataCompare.Synchronization;
using ZalriLio.Oracle.DataCompare.Synchronization.FileSaver;
using ZalriLio.Oracle.DataCompare.Synchronization.Oracle;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Shared.Utils.IO.Serialization;

namespace Backend.Tests
{
    /// <summary>
    /// Two scripts folders of table data (CSV, JSON) compared row by row, the
    /// results paged and sorted, settings and results saved and loaded, data types mapped,
    /// the synchronization script planned and written, and the data saved back as files.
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

        private ComparisonSettings Settings(bool primaryKey, string csv = "ID,NAME\r\n1,Ann\r\n2,Bob\r\n3,Cat\r\n")
        {
            var settings = new ComparisonSettings(
                Folder("source", "EMP.csv", csv, primaryKey),
                Folder("target", "EMP.json", "{ \"header\": [\"ID\", \"NAME\"], \"rows\": [ [\"1\", \"Ann\"], [\"2\", \"Bobby\"], [\"4\", \"Dan\"], ] }", primaryKey));
            settings.SetDefaultMappings();
            settings.SetDefaultComparisonKeys();
            return settings;
        }

        private ComparisonResult Compare(ComparisonSettings settings)
        {
            return new DataComparer(settings,
                new OracleCSVReaderFactory(new DirectoryInfo(Path.Combine(m_Root, "source"))),
                new EnsembleDataReaderFactory(new DirectoryInfo(Path.Combine(m_Root, "target")))).Compare();
        }

        /// <summary>Entries kept in memory, as a project file would hold them.</summary>
        private sealed class EntryStore : ISerializedEntryStore
        {
            public readonly Dictionary<string, MemoryStream> Entries = new Dictionary<string, MemoryStream>();
            public Stream Write(string entryName) => Entries[entryName] = new MemoryStream();
            public Stream Read(string entryName) => new MemoryStream(Entries[entryName].ToArray());
        }

        [Fact]
        public void CsvFoldersCompareByKeyAndScriptTheSync()
        {
            using (var result = Compare(Settings(primaryKey: true)))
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
                    // ToList copies through ICollection.CopyTo.
                    Assert.Equal(scripter.Statements, scripter.Statements.ToList());
                    Assert.Equal(scripter.Lines, scripter.Lines.ToList());
                }
            }
        }

        [Fact]
        public void LobColumnsAreExtendedAndNationalTextColumnsAreNot()
        {
            var settings = Settings(primaryKey: true, "ID,NAME\r\n1,Ann\r\n2,Bob\r\n3," + new string('x', 9000) + "\r\n");
            foreach (var database in new[] { settings.SourceDatabase, settings.TargetDatabase })
                ((Column)database.Tables.Single().Columns["NAME"]).Datatype = new Datatype(OracleType.Clob);
            using (var result = Compare(settings))
            {
                var syncSettings = new SynchronizationSettings(result);
                var planner = new SynchronizationPlanner(syncSettings);
                planner.Execute();
                Assert.Equal(new[] { 1 }, planner.Plan.Actions.OfType<ExtendLobsAction>().First().ColumnIndices);
                using (var scripter = new OracleSynchronizationScripter(syncSettings, planner.Plan))
                {
                    scripter.Execute();
                    // The 9000 characters go as the first 8000, then the rest appended.
                    Assert.Contains("DBMS_LOB.APPEND", string.Join("\n", scripter.Statements));
                }
            }

            settings = Settings(primaryKey: true);
            foreach (var database in new[] { settings.SourceDatabase, settings.TargetDatabase })
                ((Column)database.Tables.Single().Columns["NAME"]).Datatype = new Character(OracleType.NVarchar2, 20, false);
            using (var result = Compare(settings))
            {
                var planner = new SynchronizationPlanner(new SynchronizationSettings(result));
                planner.Execute();
                Assert.Empty(planner.Plan.Actions.OfType<ExtendLobsAction>());
            }
        }

        [Theory]
        [InlineData("ID,NAME\n1,Ann\n2,Bob\n3,Cat\n")]
        [InlineData("ID,NAME\r\n1,Ann\r\n2,Bob\r\n3,Cat")]
        public void CsvWithLfEndingsOrNoFinalLineBreakIsReadInFull(string csv)
        {
            using (var result = Compare(Settings(primaryKey: true, csv)))
            {
                var table = result.TableResults.Single();
                Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { table.IdenticalRowCount, table.DifferentRowCount, table.SourceOnlyRowCount, table.TargetOnlyRowCount });
            }
        }

        [Fact]
        public void SyncScriptMapsEverySchemaOfTheMapping()
        {
            using (var result = Compare(Settings(primaryKey: true)))
            {
                var syncSettings = new SynchronizationSettings(result);
                var planner = new SynchronizationPlanner(syncSettings);
                planner.Execute();
                using (var scripter = new OracleSynchronizationScripter(syncSettings, planner.Plan))
                {
                    // HR is mapped first; a later pair must not undo its rewrite.
                    scripter.Execute(new Dictionary<string, string> { { "HR_T", "HR" }, { "SCOTT_T", "SCOTT" } });
                    var script = string.Join("\n", scripter.Statements);
                    Assert.Contains("statement := 'INSERT INTO hr_t.emp VALUES (:0, :1)';", script);
                    Assert.Contains("statement := 'DELETE FROM hr_t.emp WHERE id=:w0';", script);
                    Assert.DoesNotContain("hr.emp", script);
                }
            }
        }

        [Fact]
        public void ARefusedComparisonKeepsNoCancelForTheNext()
        {
            var settings = Settings(primaryKey: false);
            var comparer = new DataComparer(settings,
                new OracleCSVReaderFactory(new DirectoryInfo(Path.Combine(m_Root, "source"))),
                new EnsembleDataReaderFactory(new DirectoryInfo(Path.Combine(m_Root, "target"))));
            Assert.Throws<InvalidOperationException>(() => comparer.Compare());

            // Nothing runs now, so this cancel is not recorded; the user then picks a key.
            comparer.CancelOperation();
            settings.TableComparisonSettings.Single().ColumnComparisonSettings.First().ComparisonKey = true;
            using (var result = comparer.Compare())
            {
                var table = result.TableResults.Single();
                Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { table.IdenticalRowCount, table.DifferentRowCount, table.SourceOnlyRowCount, table.TargetOnlyRowCount });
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

        [Fact]
        public void ResultsArePagedAndSortedByColumn()
        {
            using (var result = Compare(Settings(primaryKey: true)))
            using (var view = result.TableResults.Single().GetView(RowComparisonResultType.Undefined, SortMode.Default,
                       new[] { new ColumnSortInfo(1, ColumnSortInfo.SortIdentifier.Source, SortDirection.Descending) }))
            {
                // All rows (Undefined), NAME descending: Cat, Bob, Ann, then the target-only row with no source value.
                Assert.Equal(4, view.RowCount);
                Assert.Equal(new[] { RowComparisonResultType.Different, RowComparisonResultType.Identical },
                    view.GetRows(1, 2).Select(r => r.ComparisonResultType).ToArray());
                Assert.True(view.FindValue("Dan", 0, 0, out var row, out var column));
                Assert.Equal(new[] { 3, 1 }, new[] { row, column });
                // From NAME on the first row, a later row is searched from its ID: Ann's 1.
                Assert.True(view.FindValue("1", 0, 1, out row, out column));
                Assert.Equal(new[] { 2, 0 }, new[] { row, column });
            }
            Assert.Throws<ArgumentOutOfRangeException>(() => new ColumnSortInfo(-1, ColumnSortInfo.SortIdentifier.Both, SortDirection.Ascending));
        }

        [Fact]
        public void SettingsAndResultsAreSavedAndLoaded()
        {
            var store = new EntryStore();
            var settings = Settings(primaryKey: true);
            settings.TrimTrailingSpaces = true;
            var settingsSerializer = new V0ComparisonSettingsSerializer(new V0TableComparisonSettingsCollectionSerializer(
                new V0TableComparisonSettingsSerializer(new V0ColumnComparisonSettingsCollectionSerializer(new V0ColumnComparisonSettingsSerializer()))));
            settingsSerializer.SerializeComparisonSettings(settings, store);
            var loaded = settingsSerializer.DeserializeComparisonSettings(store, settings.SourceDatabase, settings.TargetDatabase);
            Assert.True(loaded.TrimTrailingSpaces);
            Assert.True(loaded.TableComparisonSettings.Single().ColumnComparisonSettings.First().ComparisonKey);

            var resultSerializer = new ComparisonResultSerializer();
            using (var result = Compare(settings))
                resultSerializer.SerializeComparisonResult(result, store);
            using (var again = resultSerializer.DeserializeComparisonResult(loaded, store))
                Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { again.TableResults.Single().IdenticalRowCount, again.TableResults.Single().DifferentRowCount,
                    again.TableResults.Single().SourceOnlyRowCount, again.TableResults.Single().TargetOnlyRowCount });

            // A result saved by a later version is refused rather than misread.
            using (var writer = new StreamWriter(store.Write("ComparisonResultSerializer.metadata.json")))
                writer.Write("{\"Version\":7}");
            Assert.Throws<ComparisonResultMetadataVersionUnknownException>(() => resultSerializer.DeserializeComparisonResult(loaded, store));
        }

        [Fact]
        public void UnsupportedAndMismatchedColumnsAreNotMapped()
        {
            var settings = Settings(primaryKey: true);
            foreach (var database in new[] { settings.SourceDatabase, settings.TargetDatabase })
            {
                var table = (Table)database.Tables.Single();
                table.Columns.Add(new Column(table, "PHOTO", 3) { Datatype = new Datatype(OracleType.LongRaw) });
                // HIRED is a DATE in the source but a NUMBER in the target: the mistake.
                table.Columns.Add(new Column(table, "HIRED", 4) { Datatype = database == settings.SourceDatabase ? new Datatype(OracleType.Date) : new Number(8, 0) });
            }
            settings.SetDefaultMappings();
            Assert.Equal(new[] { "ID", "NAME" }, settings.TableComparisonSettings.Single().ColumnComparisonSettings.Select(c => c.SourceColumn.Name));
            Assert.False(DataTypeSupportInfo.IsSupportedDatatype(settings.SourceDatabase.Tables.Single().Columns["PHOTO"]));
        }

        [Fact]
        public void RawColumnsAreMapped()
        {
            var settings = Settings(primaryKey: true);
            foreach (var database in new[] { settings.SourceDatabase, settings.TargetDatabase })
            {
                var table = (Table)database.Tables.Single();
                table.Columns.Add(new Column(table, "TOKEN", 3) { Datatype = new Datatype(OracleType.Raw) });
            }
            settings.SetDefaultMappings();
            Assert.Equal(new[] { "ID", "NAME", "TOKEN" }, settings.TableComparisonSettings.Single().ColumnComparisonSettings.Select(c => c.SourceColumn.Name));
        }

        [Fact]
        public void SyncedDataIsSavedInTheFolderFormatFound()
        {
            using (var result = Compare(Settings(primaryKey: true)))
            {
                var syncSettings = new SynchronizationSettings(result);
                var planner = new SynchronizationPlanner(syncSettings);
                planner.Execute();
                using (var scripter = new OracleSynchronizationScripter(syncSettings, planner.Plan))
                {
                    scripter.Execute();
                    var target = new ScriptsFolderDataSource { Folder = Path.Combine(m_Root, "target") };
                    new EnsembleTextDataFileSaver(new CancellableCsvDataFileSaver(), new CancellableJsonDataFileSaver())
                        .SaveFiles(target, result.TableResults, scripter);
                }
            }
            // The target held EMP.json, so the JSON saver is chosen over the CSV default.
            var data = Path.Combine(m_Root, "target", "HR", "Data");
            Assert.False(File.Exists(Path.Combine(data, "EMP.csv")));
            var json = File.ReadAllText(Path.Combine(data, "EMP.json"));
            Assert.Contains("\"header\": [\"ID\",\"NAME\"]", json);
            // Strict JSON: rows are comma-separated, with no comma after the last.
            using (var document = System.Text.Json.JsonDocument.Parse(json))
                Assert.Equal(3, document.RootElement.GetProperty("rows").GetArrayLength());
            Assert.True(new[] { "Ann", "Bob", "Cat" }.All(json.Contains));
            Assert.DoesNotContain("Dan", json);
        }

        [Fact]
        public void SavedPreFiltersLoadBackAndATypeWithNoPatternsIsLeftUnfiltered()
        {
            Directory.CreateDirectory(m_Root);
            var path = Path.Combine(m_Root, "filters.json");
            var generator = new PreFilteringJsonGenerator(path);
            generator.AddFilters(new Dictionary<string, IList<string>>
            {
                { "materializedView", new List<string> { "MV_SALES" } },
                { "table", new List<string> { "EMP\\d+", "\"Mixed\"" } },
                { "view", new List<string>() }
            });
            generator.Save();

            Assert.Equal(new[] { "EMP\\d+", "\"Mixed\"" }, generator.GetFilters()["table"]);
            var filter = FilteringDataSource.LoadFromDisk(path);
            Assert.Contains("MV_SALES", filter.SelectedObjectsList["userobjectprivileges"]);
            Assert.True(filter.IsSkipped("table", "DEPT.sql"));
            Assert.False(filter.IsSkipped("view", "V1.sql"));
            Assert.Equal(new[] { "V1.sql" }, filter.FilterFolder(new[] { "V1.sql" }, m_Root, "view"));
        }

        /// <summary>A saved file holding one data source, as a project would.</summary>
        [Serializable]
        public sealed class SourceHolder : ISerializable
        {
            public LiveManualDataSource Source;

            public SourceHolder()
            {
            }

            SourceHolder(SerializationInfo info, StreamingContext context)
            {
                Source = (LiveManualDataSource)info.GetValue("source", typeof(LiveManualDataSource));
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("name", "project");
                info.AddValue("source", Source);
            }
        }

        [Fact]
        public void ALiveSourceSavedAndLoadedAgainKeepsItsEdition()
        {
            var formatter = new XmlFormatter(new XmlTypeBinder(new[]
            {
                new KeyValuePair<System.Type, Tuple<string, string>>(typeof(SourceHolder), Tuple.Create("Tests", "SourceHolder")),
                new KeyValuePair<System.Type, Tuple<string, string>>(typeof(LiveManualDataSource), Tuple.Create("Tests", "LiveManualDataSource"))
            }));
            var stream = new MemoryStream();
            formatter.Serialize(stream, new SourceHolder { Source = new LiveManualDataSource { UserId = "HR", Edition = "RELEASE_2" } });

            stream.Position = 0;
            var read = ((SourceHolder)formatter.Deserialize(stream)).Source;
            Assert.Equal("HR", read.UserId);
            Assert.Equal("RELEASE_2", read.Edition);
        }
    }
}
