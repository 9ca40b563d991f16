using System;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLDataCompare.Engine.FolderReader;
using ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;
using DBField = ZalriLio.DalbeBex.Engine.Field;
using DBSqlType = ZalriLio.DalbeBex.Engine.SqlType;
using IndexField = ZalriLio.DalbeBex.Engine.Model.IndexField;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The data compare engine (075): the scripts-folder data reader, the results store and the sync SQL.</summary>
    public class DataCompareReaderStoreAndSyncSqlTests
    {
        /// <summary>The reading side: the data reader goes through a scripts folder's files one
        /// after another and gives each INSERT's values typed; reading a text value as binary is
        /// refused.</summary>
        [Fact]
        public void TheScriptsDataReaderReadsTheRowsOfEachFileInTurn()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dc2-" + Guid.NewGuid().ToString("N")));
            try
            {
                var one = Path.Combine(folder.FullName, "dbo.T.Data.sql");
                var two = Path.Combine(folder.FullName, "dbo.T.Data2.sql");
                File.WriteAllText(one, "INSERT INTO [dbo].[T] ([ID], [Name], [Price]) VALUES (1, N'Ann', 1.5)\r\n" +
                    "INSERT INTO [dbo].[T] ([ID], [Name], [Price]) VALUES (-2, 'Bo', NULL)\r\n", Encoding.UTF8);
                File.WriteAllText(two, "INSERT INTO [dbo].[T] ([ID], [Name], [Price]) VALUES (3, N'Cy', 0x0a0b)\r\n", Encoding.UTF8);

                using (var reader = new ScriptFastDataReader(null, null, null, new[] { new FileInfo(one), new FileInfo(two) }))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(3, reader.FieldCount);
                    Assert.Equal(1, reader.GetSqlInt32(0).Value);
                    Assert.Equal("Ann", reader.GetSqlString(1).Value);
                    Assert.Equal(1.5m, reader.GetSqlDecimal(2).Value);

                    Assert.True(reader.Read());
                    Assert.Equal(-2, reader.GetSqlInt32(0).Value);
                    Assert.True(reader.IsDBNull(2));

                    Assert.True(reader.Read());
                    Assert.Equal(3, reader.GetSqlInt32(0).Value);
                    Assert.Equal(new byte[] { 10, 11 }, reader.GetSqlBinary(2).Value);
                    var error = Assert.ThrowsAny<Exception>(() => reader.GetSqlBinary(1));
                    Assert.Contains("expected HexLiteral", error.Message);

                    Assert.False(reader.Read());
                }
            }
            finally
            {
                folder.Delete(true);
            }
        }

        /// <summary>The results store: rows written in write mode are read back by kind, a computed
        /// column's marker included; once read, the store takes no more rows.</summary>
        [Fact]
        public void TheResultsStoreGivesBackTheRowsOfEachKind()
        {
            var id = new IndexField(new DBField { Name = "Id", SqlType = DBSqlType.Integer32, TypeName = "int" });
            var name = new IndexField(new DBField { Name = "Name", SqlType = DBSqlType.NVarchar, TypeName = "nvarchar", DefinedSize = 20 });
            var pairs = new[] { new FieldPair(id, id, 0, 0, true, 0), new FieldPair(name, name, 1, 1, true, 1) };
            using (var store = new Store(pairs, pairs, false, false))
            {
                store.AddRow(new object[] { 1L, "Ann" }, Row.RowType.Same, -1, null);
                store.AddRow(new object[] { 2L, "Bo" }, Row.RowType.In1, -1, null);
                store.AddRow(new object[] { 3L, new SqlDataCompareComputedColumnMarker() }, Row.RowType.In2, -1, null);
                store.StopWriting();

                Assert.Equal(3, store.RowCount);
                var row = store.GetReader(Row.RowType.In1).Single();
                Assert.Equal(new object[] { 2L, "Bo" }, row.Values);
                Assert.Equal(1, row.Bookmark);
                Assert.IsType<SqlDataCompareComputedColumnMarker>(store.GetReader(Row.RowType.In2).Single().Values[1]);
                Assert.Throws<ResultsStoreException>(() => store.AddRow(new object[] { 4L, "Di" }, Row.RowType.Same, -1, null));
            }
        }

        /// <summary>A results filter with only an upper bound keeps the rows up to that bound.</summary>
        [Fact]
        public void AnUpperBoundFilterKeepsTheRowsBelowIt()
        {
            var id = new IndexField(new DBField { Name = "Id", SqlType = DBSqlType.Integer32, TypeName = "int" });
            var pair = new FieldPair(id, id, 0, 0, true, 0);
            using (var store = new Store(new[] { pair }, new[] { pair }, false, false))
            {
                for (long i = 1; i <= 3; i++)
                    store.AddRow(new object[] { i }, Row.RowType.Same, -1, null);
                store.StopWriting();

                var reader = store.GetReader(Row.RowType.Same);
                var constraint = new ColumnConstraint(pair, true);
                constraint.ConstraintRanges.Add(new ColumnRange(null, 2L));
                reader.Filter.ColumnConstraints.Add(constraint);
                reader.ApplyFilter(false);

                Assert.Equal(new object[] { 1L, 2L }, reader.Select(r => r.Values[0]));
            }
        }

        /// <summary>The sync script's INSERT half: a table difference writes the rows found only in database 1
        /// as INSERTs into database 2's table, leaving the timestamp column out.</summary>
        [Fact]
        public void ATableDifferenceWritesTheInsertsForRowsMissingFromTheTarget()
        {
            var table = new ZalriLio.DalbeBex.Engine.Table("dbo", "T", 1, false);
            var fields = new[] { new DBField { Name = "Id", SqlType = DBSqlType.Integer32, TypeName = "int" },
                new DBField { Name = "Name", SqlType = DBSqlType.NVarchar, TypeName = "nvarchar", DefinedSize = 20 },
                new DBField { Name = "Stamp", SqlType = DBSqlType.Timestamp, TypeName = "timestamp" } };
            var pairs = fields.Select((f, i) => { table.Fields.Add(f); var x = new IndexField(f); return new FieldPair(x, x, i, i, i == 0, i); }).ToArray();
            var store = new Store(pairs, pairs, false, false);
            store.AddRow(new object[] { 2L, "O'Neil", new Blob(new byte[] { 0, 1 }) }, Row.RowType.In1, -1, null);
            store.StopWriting();
            var difference = new TableDifference("[dbo].[T]", new DifferencesSummary(3, false, false),
                new TableMapping(table, table, TableMappingStatus.Success), SqlSynchronization.AllSql);
            difference.pset_ResultsRecords(store);
            using (difference)
                Assert.Equal("INSERT INTO [dbo].[T] ([Id], [Name]) VALUES (2, N'O''Neil')", difference.GetSql(Row.RowType.In1, true).Trim());
        }
    }
}
