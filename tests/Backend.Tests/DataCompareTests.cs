using System;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLDataCompare.CommandLine;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The table-data comparison engine (075).</summary>
    public class DataCompareTests
    {
        /// <summary>Scripts-folder rows: the insert parser reads a data script's rows, with the
        /// UPDATE .WRITE that extends a row; an UPDATE of another table is refused.</summary>
        [Fact]
        public void TheInsertParserReadsTheRowsOfADataScript()
        {
            const string script =
                "SET IDENTITY_INSERT [dbo].[Customers] ON\r\n" +
                "INSERT INTO [dbo].[Customers] ([ID], [Name], [Balance], [Notes]) VALUES (1, N'Ann', -12.50, NULL)\r\n" +
                "INSERT INTO [dbo].[Customers] ([ID], [Name], [Balance], [Notes]) VALUES (2, N'Bo' + N'b', 3.25, N'x')\r\n" +
                "UPDATE [dbo].[Customers] SET [Notes].WRITE(N'yz',NULL,NULL) WHERE [ID]=2\r\n";
            var parser = new InsertParser(new InsertLexer(new StringReader(script), Encoding.Unicode));

            Assert.True(parser.ParseDataCompareStatement());
            Assert.Equal("dbo", parser.Schema);
            Assert.Equal("Customers", parser.Table);
            Assert.Equal(new[] { "ID", "Name", "Balance", "Notes" }, parser.Columns);
            Assert.Equal("1", parser.Values[0].Value);
            Assert.Equal("Ann", parser.Values[1].Value);
            Assert.True(parser.Values[2].IsNegative);
            Assert.Equal("12.50", parser.Values[2].Value);
            Assert.True(parser.Values[3].IsNull);

            Assert.True(parser.ParseDataCompareStatement());
            Assert.Equal(new[] { "2", "Bob", "3.25", "xyz" }, parser.Values.Select(v => v.Value));
            Assert.False(parser.ParseDataCompareStatement());

            var wrongTable = new InsertParser(new InsertLexer(new StringReader(
                "INSERT INTO [dbo].[A] ([ID], [T]) VALUES (1, N'a')\r\nUPDATE [dbo].[B] SET [T].WRITE(N'b',NULL,NULL) WHERE [ID]=1"), Encoding.Unicode));
            var error = Assert.Throws<ParseException>(() => wrongTable.ParseDataCompareStatement());
            Assert.Contains("not applied to the same table", error.Message);
        }

        /// <summary>Rows inside EXEC strings, and CONVERT/CAST values that carry the target type's length,
        /// precision and scale; a CONVERT without its comma is refused.</summary>
        [Fact]
        public void TheInsertParserReadsExecBlocksAndTypedValues()
        {
            const string script =
                "EXEC(N'INSERT INTO [dbo].[T] ([A], [B]) VALUES (CONVERT(decimal(10, 2), 1.5), ' + N'CAST(N''x'' AS nvarchar(max)))')";
            var parser = new InsertParser(new InsertLexer(new StringReader(script), Encoding.Unicode));

            Assert.True(parser.ParseDataCompareStatement());
            Assert.Equal(0, parser.StatementByteOffset);
            Assert.Equal("T", parser.Table);
            Assert.Equal(BuiltInDataType.Decimal, parser.Values[0].BuiltInDataType);
            Assert.Equal(new int?[] { 10, 2 }, new[] { parser.Values[0].Precision, parser.Values[0].Scale });
            Assert.Equal("1.5", parser.Values[0].Value);
            Assert.Equal(BuiltInDataType.NVarChar, parser.Values[1].BuiltInDataType);
            Assert.Equal(-1, parser.Values[1].MaxByteLength);
            Assert.Equal("x", parser.Values[1].Value);

            var noComma = new InsertParser(new InsertLexer(new StringReader("INSERT INTO [T] ([A]) VALUES (CONVERT(int 5))"), Encoding.Unicode));
            Assert.Contains("Comma expected", Assert.Throws<ParseException>(() => noComma.ParseDataCompareStatement()).Message);
        }

        /// <summary>An EXEC block with no INSERT in it is left at its closing ), so the INSERT right
        /// after it is read, not skipped.</summary>
        [Fact]
        public void TheInsertParserReadsTheInsertAfterAnExecBlock()
        {
            var parser = new InsertParser(new InsertLexer(new StringReader(
                "EXEC(N'SET NOCOUNT ON')\r\nINSERT INTO [dbo].[T] ([A]) VALUES (7)\r\n"), Encoding.Unicode));

            Assert.True(parser.ParseDataCompareStatement());
            Assert.Equal("7", parser.Values[0].Value);
        }

        /// <summary>A CAST to a type written in upper case keeps the type and its length.</summary>
        [Fact]
        public void TheInsertParserReadsUpperCaseCastTypes()
        {
            var parser = new InsertParser(new InsertLexer(new StringReader(
                "INSERT INTO [dbo].[T] ([A]) VALUES (CAST(N'x' AS NVARCHAR(10)))"), Encoding.Unicode));

            Assert.True(parser.ParseDataCompareStatement());
            Assert.Equal(BuiltInDataType.NVarChar, parser.Values[0].BuiltInDataType);
            Assert.Equal(10, parser.Values[0].MaxByteLength);
        }

        /// <summary>Value comparison: text compares as its column's collation (Windows, binary,
        /// legacy SQL_); a name no table knows falls back to ordinal order.</summary>
        [Fact]
        public void TextComparesAsTheColumnsCollation()
        {
            Assert.Equal(0, Collations.Compare("abc", "ABC", "Latin1_General_CI_AS", true));
            Assert.NotEqual(0, Collations.Compare("abc", "ABC", "Latin1_General_CS_AS", true));
            Assert.True(Collations.Compare("B", "a", "Latin1_General_BIN2", true) < 0);
            Assert.True(Collations.Compare("\u00e9", "z", "Latin1_General_BIN", false) > 0);
            Assert.Equal(0, Collations.Compare("abc", "ABC", "SQL_Latin1_General_CP1_CI_AS", false));

            Assert.True(Collations.Compare("a", "B", "Klingon_CI_AS", true) > 0);
        }

        /// <summary>The table filter: an -include of object types drops the difference-type words
        /// (different, missing...) and makes one type rule for each other word; "all" is refused.</summary>
        [Fact]
        public void TheTypeFilterDropsDifferenceTypeWords()
        {
            var factory = new DifferenceTypeRuleFactory();
            var rules = factory.CreateRule(RuleType.Include, new[] { "different,table,Missing,view" });
            Assert.Equal(new[] { "table", "view" }, rules.Select(r => r[0].Value));
            Assert.All(rules, r => Assert.Equal("type", r.TargetType));
            Assert.Empty(factory.CreateRule(RuleType.Include, new[] { "identical,additional" }));

            Assert.Throws<FatalExecutionException>(() => factory.CreateRule(RuleType.Include, new[] { "different,all" }));
        }

        private static string ScriptsFolder(string rows)
        {
            var folder = Path.Combine(Path.GetTempPath(), "dc18-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Data"));
            File.WriteAllText(Path.Combine(folder, "T.sql"), "CREATE TABLE [dbo].[T] ([ID] INT NOT NULL PRIMARY KEY, [Name] NVARCHAR(20) NULL)\nGO\n");
            File.WriteAllText(Path.Combine(folder, "Data", "dbo.T_Data.sql"), rows, new ScriptDatabaseInformation().TextEncoder);
            return folder;
        }

        private static ZalriLio.DalbeBex.Engine.Database Register(string folder)
        {
            var database = new ZalriLio.DalbeBex.Engine.Database();
            database.Register(folder, new ScriptDatabaseInformation());
            return database;
        }

        /// <summary>Two scripts folders' rows are merged by the primary key: one row changed,
        /// one only in the first and one only in the second; the sync script updates,
        /// inserts and deletes them. A mapping set without databases is refused.</summary>
        [Fact]
        public void TwoScriptsFoldersCompareByTheirKeyAndGiveTheSyncScript()
        {
            const string insert = "INSERT INTO [dbo].[T] ([ID], [Name]) VALUES ";
            var one = ScriptsFolder(insert + "(3, N'Cy')\r\n" + insert + "(1, N'Ann')\r\n" + insert + "(2, N'Bo')\r\n");
            var two = ScriptsFolder(insert + "(1, N'Ann')\r\n" + insert + "(4, N'Di')\r\n" + insert + "(2, N'Bob')\r\n");
            try
            {
                var db1 = Register(one);
                var db2 = Register(two);
                var mappings = new SchemaMappings();
                mappings.CreateMappings(db1, db2);
                using (var session = new ComparisonSession())
                {
                    session.CompareDatabases(db1, db2, mappings, SessionSettings.Default);

                    var difference = Assert.Single(session.TableDifferences);
                    var summary = difference.DifferencesSummary;
                    Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Row.RowType.Same, Row.RowType.Different, Row.RowType.In1, Row.RowType.In2 }.Select(summary.DifferenceCount));
                    Assert.Equal(3L, difference.ResultsStore.GetReader(Row.RowType.In1).Single().Values[0]);

                    var block = new SqlProvider(session.Options).GetMigrationSQL(session, null, true);
                    var sql = ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlockExtensions.GetString(block);
                    Assert.Contains("UPDATE [dbo].[T] SET [Name]=N'Bo' WHERE [ID] = 2", sql);
                    Assert.Contains("INSERT INTO [dbo].[T] ([ID], [Name]) VALUES (3, N'Cy')", sql);
                    Assert.Contains("DELETE FROM [dbo].[T] WHERE [ID] = 4", sql);
                }
                Assert.Throws<ArgumentNullException>(() => new ComparisonSession().CompareDatabases(null, db2, mappings, SessionSettings.Default));
            }
            finally
            {
                Directory.Delete(one, true);
                Directory.Delete(two, true);
            }
        }

        /// <summary>A data script the parser can't read stops the comparison with the side and
        /// reader kind named.</summary>
        [Fact]
        public void ABrokenDataScriptStopsTheComparison()
        {
            var one = ScriptsFolder("INSERT INTO [dbo].[T] ([ID], [Name]) VALUES (1, N'Ann')\r\n");
            var two = ScriptsFolder("INSERT INTO [dbo].[T] ([ID], [Name]) VALUES (1, \r\n");
            try
            {
                var db1 = Register(one);
                var db2 = Register(two);
                var mappings = new SchemaMappings();
                mappings.CreateMappings(db1, db2);
                var error = Assert.Throws<ComparisonSessionSQLException>(() => new ComparisonSession().CompareDatabases(db1, db2, mappings, SessionSettings.Default));
                Assert.Contains("parser encountered an error", error.Message);
            }
            finally
            {
                Directory.Delete(one, true);
                Directory.Delete(two, true);
            }
        }

        /// <summary>A data-compare project saved through 074's ProjectFileHelper loads back
        /// with its two scripts folders, which then compare; a file that is not there is refused.</summary>
        [Fact]
        public void AProjectSavedAndLoadedBackComparesItsScriptsFolders()
        {
            const string insert = "INSERT INTO [dbo].[T] ([ID], [Name]) VALUES ";
            var one = ScriptsFolder(insert + "(1, N'Ann')\r\n");
            var two = ScriptsFolder(insert + "(1, N'Ann')\r\n" + insert + "(2, N'Bo')\r\n");
            try
            {
                var file = Path.Combine(one, "shop.sdc");
                ProjectFileHelper.SaveProjectToPath(new ZalriLio.DalbeBex.Engine.Project { DataSource1 = new ZalriLio.DalbeBex.Engine.FolderDataSource(one), DataSource2 = new ZalriLio.DalbeBex.Engine.FolderDataSource(two) }, file);

                var project = ProjectFileHelper.LoadProject(file);
                var db1 = Register(((ZalriLio.DalbeBex.Engine.FolderDataSource)project.DataSource1).Path);
                var db2 = Register(((ZalriLio.DalbeBex.Engine.FolderDataSource)project.DataSource2).Path);
                var mappings = new SchemaMappings();
                mappings.CreateMappings(db1, db2);
                using (var session = new ComparisonSession())
                {
                    session.CompareDatabases(db1, db2, mappings, SessionSettings.Default);
                    var summary = Assert.Single(session.TableDifferences).DifferencesSummary;
                    Assert.Equal(new[] { 1, 0, 1 }, new[] { Row.RowType.Same, Row.RowType.In1, Row.RowType.In2 }.Select(summary.DifferenceCount));
                }
                Assert.ThrowsAny<Exception>(() => ProjectFileHelper.LoadProject(Path.Combine(one, "none.sdc")));
            }
            finally
            {
                Directory.Delete(one, true);
                Directory.Delete(two, true);
            }
        }

        /// <summary>The row-selection tally counts each row kind's default selection less its
        /// exceptions; identical rows are never deployed, so they can't be selected.</summary>
        [Fact]
        public void TheRowTallyCountsTheSelectedRows()
        {
            var tally = new RowResultTally(10, 5, 0);
            tally.SetCounted(Row.RowType.Different, 3, false);
            tally.SetCounted(Row.RowType.Different, 7, false);
            Assert.False(tally.IsCounted(Row.RowType.Different, 3));
            Assert.Equal(13, tally.TotalCount);
            Assert.Throws<ArgumentException>(() => tally.SetCounted(Row.RowType.Same, 1, true));
        }
    }
}
