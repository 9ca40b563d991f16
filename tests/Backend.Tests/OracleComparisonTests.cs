using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Actions;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace Backend.Tests
{
    public class OracleComparisonTests
    {
        // Works out, prepares and writes the deployment of the included differences.
        private static SyncActions Deploy(DatabaseComparison comparison)
        {
            var actions = new SyncActions(comparison, null);
            actions.CalculateDependencies();
            actions.FindSyncIssues();
            actions.PrepareActions();
            actions.GenerateActions();
            return actions;
        }

        private static SchemaCompareDatabase Database(string folder, decimal incrementBy)
        {
            var db = new SchemaCompareDatabase(new DatabaseIdentifierScriptsFolder(folder, false)) { Populated = true };
            db.Schemas.Add(new KeyValuePair<string, bool>("HR", true));
            db.Sequences.Add(new Sequence("HR", "ORDERS_SEQ", db) { IncrementBy = incrementBy, MaxValue = 1000 });
            return db;
        }

        [Fact]
        public void CompareFindsTheSequenceWhoseIncrementDiffers()
        {
            using (var comparison = new DatabaseComparison(Database("source", 1), Database("target", 10), new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                // Including differences before comparing is refused.
                Assert.Throws<InvalidOperationException>(() => comparison.IncludeAll());

                comparison.Compare();
                var difference = (SequenceDifference) comparison.FindDifferenceBySourceName("HR", "ORDERS_SEQ");

                Assert.Equal(ComparisonStatus.Different, difference.ComparisonStatus);
                Assert.True(difference.IncrementByDifferent);
                Assert.False(difference.MaxValueDifferent);
                // The comparison log lists the differing object and only the flags that are set.
                var log = ComparisonResultFileLogger.WriteInfoToString(comparison);
                Assert.Contains("hr.orders_seq <-> hr.orders_seq: Different", log);
                Assert.Contains("IncrementByDifferent: True", log);
                Assert.DoesNotContain("MaxValueDifferent", log);
            }
        }

        [Fact]
        public void IdenticalTablesWithANumberColumnCompareEqual()
        {
            Func<string, SchemaCompareDatabase> database = folder =>
            {
                var db = Database(folder, 1);
                var table = new Table("HR", "EMP", db);
                table.Columns.Add(new Column(table, "ID", 1, true) { Datatype = new ZalriLio.Oracle.Common.Datatypes.Number(10, 0) });
                db.Tables.Add(table);
                return db;
            };
            using (var comparison = new DatabaseComparison(database("source"), database("target"), new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                comparison.Compare();
                var table = (TableDifference) comparison.FindDifferenceBySourceName("HR", "EMP");
                Assert.Equal(ComparisonStatus.Equal, table.ComparisonStatus);
                // The character length is never compared for a NUMBER, so it is unknown.
                Assert.Null(table.Columns.Single().Datatype.CharLengthDifferent);
            }
        }

        [Fact]
        public void ForeignKeysWhoseReferencedKeyIsUnresolvedCompareEqual()
        {
            // A snapshot leaves ReferencedIndex unset when the referenced table is missing.
            Func<string, SchemaCompareDatabase> database = folder =>
            {
                var db = Database(folder, 1);
                var table = new Table("HR", "EMP", db);
                table.Columns.Add(new Column(table, "DEPT_ID", 1, true) { Datatype = new ZalriLio.Oracle.Common.Datatypes.Number(10, 0) });
                var fk = new ForeignKeyConstraint(table, "SYS_C001") { SystemName = true };
                fk.Columns.Add(new KeyValuePair<string, string>("DEPT_ID", "ID"));
                table.ForeignKeyConstraints.Add(fk);
                db.Tables.Add(table);
                return db;
            };
            using (var comparison = new DatabaseComparison(database("source"), database("target"), new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                comparison.Compare();
                var table = (TableDifference) comparison.FindDifferenceBySourceName("HR", "EMP");
                Assert.Equal(ComparisonStatus.Equal, table.ComparisonStatus);
                Assert.False(table.ForeignKeyConstraints.Single().ColumnsDifferent);
            }
        }

        [Fact]
        public void ExternalTableWhoseSecondFileChangedCompareDifferent()
        {
            Func<string, string, SchemaCompareDatabase> database = (folder, secondFile) =>
            {
                var db = Database(folder, 1);
                db.Tables.Add(new Table("HR", "EMP_EXT", db) { ExternalAccessDriver = "ORACLE_LOADER",
                    ExternalLocations = new Dictionary<string, string> { { "DATA1", "emp.csv" }, { "DATA2", secondFile } } });
                return db;
            };
            using (var comparison = new DatabaseComparison(database("source", "emp.csv"), database("target", "emp2.csv"), new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                comparison.Compare();
                var table = (TableDifference) comparison.FindDifferenceBySourceName("HR", "EMP_EXT");
                Assert.True(table.ExternalInformation.ExternalLocationsDifferent);
            }
        }

        [Fact]
        public void AnExcludedTriggerOnARebuiltTableIsCreatedAgain()
        {
            Func<string, bool, SchemaCompareDatabase> database = (folder, rowDependencies) =>
            {
                var db = Database(folder, 1);
                var table = new Table("HR", "EMP", db) { RowDependencies = rowDependencies };
                table.Columns.Add(new Column(table, "ID", 1, true) { Datatype = new ZalriLio.Oracle.Common.Datatypes.Number(10, 0) });
                db.Tables.Add(table);
                db.Triggers.Add(new Trigger("HR", "EMP_TRG", db) { BaseObjectSchema = "HR", BaseObjectName = "EMP", BaseObjectType = "TABLE", TextID = db.TextStore.AddText("TRIGGER hr.emp_trg BEFORE INSERT ON hr.emp BEGIN NULL; END;") });
                return db;
            };
            using (var comparison = new DatabaseComparison(database("source", true), database("target", false), new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                comparison.Compare();
                comparison.IncludeAll();
                // Rebuilding the table drops its trigger, which the user left out of the deployment.
                comparison.FindDifferenceBySourceName("HR", "EMP_TRG").Include = false;
                var actions = Deploy(comparison);
                Assert.Contains("TRIGGER hr.emp_trg", actions.Script.GetScript());
            }
        }

        [Fact]
        public void CommentsDifferingOnlyInInnerWhitespaceCompareEqual()
        {
            var options = ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default;
            Assert.False(SqlComparator.PLSQLComparison("BEGIN /* a b */ NULL; END;", "BEGIN /* ab */ NULL; END;", new Dictionary<string, string>(), options).Different);
            Assert.True(SqlComparator.PLSQLComparison("BEGIN /* a b */ NULL; END;", "BEGIN /* ac */ NULL; END;", new Dictionary<string, string>(), options).Different);
        }

        [Fact]
        public void TheLogOfAnExcludedMaterializedViewIsDroppedByItself()
        {
            var target = Database("target", 1);
            target.MaterializedViews.Add(new MaterializedView("HR", "EMP_MV", target));
            target.MaterializedViewLogs.Add(new MaterializedViewLog("HR", "EMP_MV", target) { RefreshMode = RefreshMode.Synchronous });
            using (var comparison = new DatabaseComparison(Database("source", 1), target, new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                comparison.Compare();
                comparison.IncludeAll();
                // The view stays in the target, so nothing drops its log with it.
                comparison.MaterializedViews.Single().Include = false;
                var actions = Deploy(comparison);
                Assert.Contains("DROP MATERIALIZED VIEW LOG ON hr.emp_mv", actions.Script.GetScript(), StringComparison.OrdinalIgnoreCase);
            }
        }

        [Fact]
        public void APartitionAddedWithAutomaticListPartitioningRebuildsTheTable()
        {
            Func<string, bool, string[], SchemaCompareDatabase> database = (folder, automatic, partitions) =>
            {
                var db = Database(folder, 1);
                var storage = new PartitionedHeapTableStorage(PartitioningType.List, PartitioningType.None, automatic, partitions.Length, 0);
                for (var i = 0; i < partitions.Length; i++)
                    storage.Partitions.Add(new HeapTablePartition(partitions[i], "'" + partitions[i] + "'", i + 1, 0, PartitioningType.List, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing.On, null));
                db.Tables.Add(new Table("HR", "EMP", db) { Storage = storage });
                return db;
            };
            var options = ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default;
            options[Option.IncludeStoragePartitioning] = true;
            using (var comparison = new DatabaseComparison(database("source", true, new[] { "P_EU", "P_US" }), database("target", false, new[] { "P_EU" }), new Dictionary<string, string>(), options))
            {
                comparison.Compare();
                var storage = ((TableDifference) comparison.FindDifferenceBySourceName("HR", "EMP")).Storage.PartitionedHeapTableStorageDifference;
                Assert.True(storage.IsAutomaticDifferent);
                // The partition only in the source is a change besides the automatic flag.
                Assert.True(ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table.TableActionGenerator.HasAnyDifferenceOtherThanAutomaticness(storage));
            }
        }

        [Fact]
        public void AChangedIdentityColumnKeepsTheTargetSequencePosition()
        {
            Func<string, decimal, decimal, SchemaCompareDatabase> database = (folder, cacheSize, lastNumber) =>
            {
                var db = Database(folder, 1);
                var table = new Table("HR", "EMP", db);
                table.Columns.Add(new Column(table, "ID", 1, true) { Datatype = new ZalriLio.Oracle.Common.Datatypes.Number(10, 0), IdentityAlways = true,
                    IdentitySequence = new Sequence("HR", "ISEQ$$_1", db) { IncrementBy = 1, MinValue = 1, MaxValue = 1000, CacheSize = cacheSize, LastNumber = lastNumber } });
                db.Tables.Add(table);
                return db;
            };
            // The default options keep the target's current sequence value.
            using (var comparison = new DatabaseComparison(database("source", 20, 1), database("target", 50, 500), new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                comparison.Compare();
                comparison.IncludeAll();
                var actions = Deploy(comparison);
                var script = actions.Script.GetScript();
                Assert.Contains("CACHE 20", script);
                Assert.DoesNotContain("START WITH", script);
                Assert.DoesNotContain(actions.Warnings, w => w.WarningType == ZalriLio.Oracle.SchemaCompare.Actions.Warnings.WarningType.IdentitySequenceNumberLost);
            }
        }

        [Fact]
        public void ATableWhoseTablespaceChangedIsMovedThere()
        {
            Func<string, string, SchemaCompareDatabase> database = (folder, tablespace) =>
            {
                var db = Database(folder, 1);
                var table = new Table("HR", "EMP", db);
                table.Columns.Add(new Column(table, "ID", 1, true) { Datatype = new ZalriLio.Oracle.Common.Datatypes.Number(10, 0) });
                ((SegmentStorage) table.Storage).Tablespace = tablespace;
                db.Tables.Add(table);
                return db;
            };
            var options = ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default;
            options[Option.IncludeStorageTablespace] = true;
            using (var comparison = new DatabaseComparison(database("source", "USERS"), database("target", "DATA"), new Dictionary<string, string>(), options))
            {
                comparison.Compare();
                comparison.IncludeAll();
                var actions = Deploy(comparison);
                // A table reaches another tablespace only by a MOVE.
                Assert.Contains("ALTER TABLE hr.emp MOVE", actions.Script.GetScript());
            }
        }

        [Fact]
        public void AJobRaisingSeveralEventsIsReadWithAllOfThem()
        {
            var read = typeof(DatabaseFactory).GetMethod("GetJobRaiseEvents", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(JobRaiseEvents.JOB_RUN_COMPLETED, read.Invoke(null, new object[] { "JOB_SUCCEEDED,JOB_FAILED,JOB_STOPPED" }));
            Assert.Equal(JobRaiseEvents.JOB_STARTED | JobRaiseEvents.JOB_FAILED, read.Invoke(null, new object[] { "JOB_STARTED,JOB_FAILED" }));
            Assert.Equal(JobRaiseEvents.JOB_FAILED, read.Invoke(null, new object[] { "JOB_FAILED" }));
        }

        [Fact]
        public void TheLobStorageOfAClobColumnIsRecorded()
        {
            var db = Database("live", 1);
            var table = new Table("HR", "DOCS", db);
            table.Columns.Add(new Column(table, "BODY", 1) { Datatype = new ZalriLio.Oracle.Common.Datatypes.Datatype(ZalriLio.Oracle.Common.Datatypes.OracleType.Clob) });
            var rows = new System.Data.DataTable();
            foreach (var name in new[] { "OWNER", "TABLE_NAME", "COLUMN_NAME", "SEGMENT_NAME", "TABLESPACE_NAME" })
                rows.Columns.Add(name);
            rows.Rows.Add("HR", "DOCS", "BODY", "SYS_LOB0001", "LOBS");
            var populator = new LobPopulator((schema, name) => table, (storage, record, xml) => storage.Tablespace = (string) record["TABLESPACE_NAME"], new string[0]);

            using (var reader = rows.CreateDataReader())
                while (reader.Read())
                    populator.PopulateLob(reader, null);

            var lob = ((SegmentStorage) table.Storage).LobPartitions.Single();
            Assert.Equal("BODY", lob.ColumnName);
            Assert.Equal("LOBS", lob.Tablespace);
        }

        [Fact]
        public void SyncActionsScriptTheDeploymentInDependencyOrderWithWarnings()
        {
            var source = Database("source", 1);
            source.DatabaseVersion = DatabaseVersion.TenG2;
            source.Sequences.Add(new Sequence("HR", "INVOICE_SEQ", source) { IncrementBy = 1, MaxValue = 1000 });
            // A_SYN refers to Z_SYN, which refers to the new sequence.
            source.Synonyms.Add(new Synonym("HR", "A_SYN", source) { TargetSchema = "HR", TargetName = "Z_SYN" });
            source.Synonyms.Add(new Synonym("HR", "Z_SYN", source) { TargetSchema = "HR", TargetName = "INVOICE_SEQ" });
            source.Dependencies.Add(new ObjectReference(ObjectType.Synonym, "HR", "A_SYN"), new ObjectReference(ObjectType.Synonym, "HR", "Z_SYN"));
            source.Dependencies.Add(new ObjectReference(ObjectType.Synonym, "HR", "Z_SYN"), new ObjectReference(ObjectType.Sequence, "HR", "INVOICE_SEQ"));
            var target = Database("target", 10);
            target.DatabaseVersion = DatabaseVersion.NineteenC;
            target.Sequences.Add(new Sequence("HR", "OLD_SEQ", target) { IncrementBy = 1, MaxValue = 1000 });
            using (var comparison = new DatabaseComparison(source, target, new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                comparison.Compare();
                comparison.IncludeAll();
                var actions = new SyncActions(comparison, null);
                actions.CalculateDependencies();
                actions.FindSyncIssues();
                // Generating before preparing is refused.
                Assert.Throws<InvalidOperationException>(() => actions.GenerateActions());
                actions.PrepareActions();
                actions.GenerateActions();

                var file = new System.IO.FileInfo(System.IO.Path.GetTempFileName());
                actions.Script.SaveScript(file, System.Text.Encoding.UTF8);
                var script = System.IO.File.ReadAllText(file.FullName);
                file.Delete();
                Assert.Equal(actions.Script.GetScript(), script);

                // Each object is created after the one it refers to; the extra sequence is dropped.
                var createSequence = script.IndexOf("CREATE SEQUENCE hr.invoice_seq", StringComparison.Ordinal);
                var createZ = script.IndexOf("SYNONYM hr.z_syn FOR hr.invoice_seq;", StringComparison.Ordinal);
                Assert.True(createSequence >= 0 && createSequence < createZ && createZ < script.IndexOf("SYNONYM hr.a_syn FOR hr.z_syn;", StringComparison.Ordinal));
                Assert.Contains("DROP SEQUENCE hr.old_seq;", script);
                Assert.Equal(ZalriLio.Oracle.SchemaCompare.Actions.Warnings.WarningType.DeprecatedOracleVersion, actions.Warnings.Single().WarningType);
            }
        }
    }
}
