using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using EngineOptions = ZalriLio.DalbeBex.Engine.Options;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers;
using ZalriLio.Shared.SQL.Server;

namespace Backend.Tests
{
    /// <summary>
    /// Reading a database's schema from a backup: the backup views and their name resolvers, the
    /// backup reader loader, and the persisted DMV caches of the live reader.
    /// </summary>
    public class EngineBackupReaderTests
    {
        [Fact]
        public void A2008BackupResolvesItsSystemTablesAndViewsAndRefusesASql2000Backup()
        {
            var views = new BackupViews(SQLVersion.SQL2008, SQLVersion.SQL2008, null);
            var resolver = SqlNameResolver.GetNameResolver(views, SQLVersion.SQL2008);

            Assert.Equal("sysftstops", resolver.GetTableName((int)BackupSystemTableSql2008.SysFTStops).Name);
            Assert.Equal("sysschobjs", resolver.GetTableName((int)BackupSystemTableSql2005.SysSchObjs).Name);
            var tables = resolver.GetDependentTables("SELECT * FROM syssoftobjrefs r JOIN sysschobjs o ON o.id = r.depid");
            Assert.Contains((int)BackupSystemTableSql2008.SysSoftObjRefs, tables);
            Assert.Contains((int)BackupSystemTableSql2005.SysSchObjs, tables);
            Assert.Equal("SC_CTB2008_partitions", resolver.GetViewName((int)BackupViewTypesSql2008.Partitions));
            Assert.Equal("SC_CTB2005_schemas", resolver.GetViewName((int)BackupViewTypesSql2005.Schemas));

            Assert.Throws<ArgumentException>(() => new BackupViews(SQLVersion.SQL2000, SQLVersion.SQL2000, null));
        }

        [Fact]
        public void ReadingABackupNeedsABackupConnectionStringAndTheBackupReader()
        {
            var factory = new DmvModelFactory();
            Assert.Throws<ArgumentException>(() => factory.FromBackup("Server=.;Database=db", default(EngineOptions), null, null));
            Assert.Throws<ArgumentException>(() => factory.FromBackup("C_T_B:", default(EngineOptions), null, null));

            // The backup reader (ZalriLio.BackupReader.BackupConnection) is not in this build, so a
            // file that is not a backup is refused before it is read: the reader can't be loaded.
            string notABackup = Path.GetTempFileName();
            try
            {
                File.WriteAllText(notABackup, "not a backup");
                Assert.Throws<SQLBackupReaderLoadException>(() => factory.FromBackup("C_T_B:" + notABackup, default(EngineOptions), null, null));
            }
            finally
            {
                File.Delete(notABackup);
            }
        }

        [Fact]
        public void PersistedProcedureCacheReadsBackWhatWasWrittenAndAMissingFileIsEmpty()
        {
            string file = Path.Combine(Path.GetTempPath(), "engbackup-procedures-" + Guid.NewGuid().ToString("N"));
            var cache = new PersistentDmvCache<SqlProcedureResult>(file, new SqlProcedureResultSerializer());
            Assert.Same(DmvCacheResult<SqlProcedureResult>.Empty, cache.GetLastResults());
            try
            {
                var updated = new DateTime(2026, 12, 13, 23, 0, 0, DateTimeKind.Utc);
                cache.UpdateResults(updated, new[] { new SqlProcedureResult { ID = 7, ProcedureName = "p", SchemaName = null, IsAnsiNulls = true } });

                var read = cache.GetLastResults();
                Assert.Equal(updated, read.LastUpdate);
                var procedure = read.LastResults.Single();
                Assert.Equal(7, procedure.ID);
                Assert.Equal("p", procedure.ProcedureName);
                Assert.Null(procedure.SchemaName);
                Assert.True(procedure.IsAnsiNulls);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CoalescingAnXmlSchemaCollectionWithoutNamespaceOneFoldsItIntoOneEntry()
        {
            // A collection whose components use namespaces 2 and 3 only is appended once per
            // namespace, as SCXmlSchemaCollectionQueryer.EnumObjects does.
            var set = new SCXmlSchemaCollectionSet(null);
            set.Append(65536, 2, "OrderSchemas");
            set.Append(65536, 3, "OrderSchemas");

            set.Coalesce();

            Assert.Equal(1, set.Count);
        }

        [Fact]
        public void ANegativeIdReadAsBigintKeepsItsValue()
        {
            var table = new DataTable();
            table.Columns.Add("principal_id", typeof(long));
            table.Rows.Add(-5L);
            using (var reader = table.CreateDataReader())
            {
                var resultSet = DatabaseHelperResultSetDataReader.NewInstance(null, reader);
                Assert.True(resultSet.Read());
                Assert.Equal(-5, DatabaseHelperResultSet.GetInt(resultSet, "principal_id", true, 0));
            }
        }

        [Fact]
        public void AfterNextResultTheColumnsOfTheNextResultSetAreFound()
        {
            var set = new DataSet();
            set.Tables.Add("objects").Columns.Add("name", typeof(string));
            set.Tables.Add("columns").Columns.Add("column_id", typeof(int));
            using (var reader = set.CreateDataReader())
            {
                var resultSet = DatabaseHelperResultSetDataReader.NewInstance(null, reader);
                Assert.False(resultSet.HasColumn("column_id"));
                Assert.True(resultSet.NextResult());
                Assert.True(resultSet.HasColumn("column_id"));
            }
        }
    }
}
