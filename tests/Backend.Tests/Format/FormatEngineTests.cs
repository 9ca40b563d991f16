using System;
using System.Collections.Generic;
using System.Threading;
using Format.Engine.Formatting;
using Format.Engine.Formatting.AutoDetection;
using Format.Engine.Formatting.Options;
using Xunit;

namespace Backend.Tests.Format
{
    /// <summary>
    /// Formatting a T-SQL script with a style and inferring a style from sample SQL,
    /// through the engine's own SqlFormatter and AutoDetector.
    /// </summary>
    public class FormatEngineTests
    {
        private static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        private static string Format(string script, LayoutOptions options, out IList<FormatError> errors)
        {
            var writer = new ScriptWriter();
            new SqlFormatter(options).Format(script, writer, CancellationToken.None, out errors);
            return writer.GetScript();
        }

        [Fact]
        public void FormatsAScriptWithAStyle()
        {
            var style = new LayoutOptions { IndentListItems = true };
            var result = Format("select a,b from t join u on t.id=u.id where a=1 and b=2", style, out var errors);

            Assert.Empty(errors);
            Assert.Equal(Lines(
                "select a,",
                "    b",
                "from t",
                "join u on t.id = u.id",
                "where a = 1",
                "and b = 2"), result);
        }

        [Fact]
        public void CommasBeforeListItemsStartEachFollowingLine()
        {
            var style = new LayoutOptions { IndentListItems = true, PlaceCommasBeforeListItems = true };
            var result = Format("select a, b, c from t", style, out var errors);

            Assert.Empty(errors);
            Assert.Equal(Lines("select a", "   ,b", "   ,c", "from t"), result);
        }

        [Fact]
        public void BlockContentsAreIndented()
        {
            var result = Format("if 1=1 begin select 1 end", new LayoutOptions(), out var errors);

            Assert.Empty(errors);
            Assert.Equal(Lines("if 1 = 1", "begin", "    select 1", "end"), result);
        }

        [Fact]
        public void AParseErrorIsReportedAndNothingIsWritten()
        {
            var result = Format("select from where", new LayoutOptions(), out var errors);

            Assert.NotEmpty(errors);
            Assert.Equal(string.Empty, result);
        }

        [Theory]
        [InlineData("ALTER DATABASE CURRENT SET RECOVERY SIMPLE;", new[] { "ALTER DATABASE CURRENT SET RECOVERY SIMPLE;" })]
        [InlineData("ALTER SERVER CONFIGURATION SET PROCESS AFFINITY CPU = 0 TO 3, 5;", new[] { "ALTER SERVER CONFIGURATION SET PROCESS AFFINITY CPU = 0 TO 3, 5;" })]
        [InlineData("CREATE DATABASE d ON (NAME = a, FILENAME = 'c:\\a.mdf');", new[] { "CREATE DATABASE d ON (NAME = a, FILENAME = 'c:\\a.mdf');" })]
        [InlineData("SEND ON CONVERSATION @h (@body);", new[] { "SEND ON CONVERSATION @h", "   (@body);" })]
        [InlineData("SELECT a FROM t OPTION (IGNORE_NONCLUSTERED_COLUMNSTORE_INDEX);", new[] { "SELECT a", "FROM t", "OPTION (IGNORE_NONCLUSTERED_COLUMNSTORE_INDEX);" })]
        [InlineData("SELECT * FROM OPENXML(@h, '/r', 1) AS x;", new[] { "SELECT *", "FROM OPENXML(@h, '/r', 1) AS x;" })]
        [InlineData("CREATE PROCEDURE p WITH NATIVE_COMPILATION, SCHEMABINDING AS BEGIN ATOMIC WITH (TRANSACTION ISOLATION LEVEL = SNAPSHOT, LANGUAGE = N'us_english') SELECT 1; END",
            new[] { "CREATE PROCEDURE p", "WITH NATIVE_COMPILATION, SCHEMABINDING", "AS", "BEGIN ATOMIC WITH (TRANSACTION ISOLATION LEVEL = SNAPSHOT, LANGUAGE = N'us_english')", "    SELECT 1;", "END" })]
        [InlineData("CREATE ENDPOINT e STATE = STARTED AS TCP (LISTENER_PORT = 4022) FOR SERVICE_BROKER (AUTHENTICATION = CERTIFICATE c1, ENCRYPTION = REQUIRED);",
            new[] { "CREATE ENDPOINT e", " STATE = STARTED", "    AS TCP (LISTENER_PORT = 4022)", "   FOR SERVICE_BROKER (AUTHENTICATION = CERTIFICATE c1,", "   ENCRYPTION = REQUIRED);" })]
        public void StatementsLeavingOutOptionalPartsAreFormatted(string script, string[] expected)
        {
            var result = Format(script, new LayoutOptions(), out var errors);

            Assert.Empty(errors);
            Assert.Equal(Lines(expected), result);
        }

        [Fact]
        public void ClausesKeepTheirSpacing()
        {
            var identity = Format("CREATE TABLE t (id int NOT NULL IDENTITY(1,1) NOT FOR REPLICATION, p int REFERENCES x(id) ON DELETE CASCADE) ON [PRIMARY];", new LayoutOptions(), out _);
            var validation = Format("CREATE MESSAGE TYPE m AUTHORIZATION dbo VALIDATION = NONE;", new LayoutOptions(), out _);
            var comment = Format(Lines("select a, /* x", "y */", " b from t"), new LayoutOptions { PlaceCommasBeforeListItems = true }, out _);

            Assert.Equal(Lines(
                "CREATE TABLE t (",
                "id int NOT NULL IDENTITY(1, 1) NOT FOR REPLICATION,",
                "p int REFERENCES x (id) ON DELETE CASCADE) ON [PRIMARY];"), identity);
            Assert.Equal("CREATE MESSAGE TYPE m AUTHORIZATION dbo VALIDATION = NONE;", validation);
            Assert.Equal(Lines("select a /* x", "y */", ",b", "from t"), comment);
        }

        [Fact]
        public void ListsAreChoppedOnlyPastTheWrapColumn()
        {
            const string call = "select f(aaaa, bbbb, cccc, dddd) from t";
            var fits = Format(call, new LayoutOptions { WrapColumn = 32 }, out _);
            var tooLong = Format(call, new LayoutOptions { WrapColumn = 31 }, out _);
            var selectList = Format("select aaaa, bbbb from t", new LayoutOptions { WrapColumn = 17, SubsequentListItemsBreakType = BreakType.ChopIfLong }, out _);

            Assert.Equal(Lines("select f(aaaa, bbbb, cccc, dddd)", "from t"), fits);
            Assert.Equal(Lines("select f(", "       aaaa, bbbb, cccc, dddd)", "from t"), tooLong);
            Assert.Equal(Lines("select aaaa, bbbb", "from t"), selectList);
        }

        [Fact]
        public void InfersAStyleFromSampleSql()
        {
            var sample = Lines("select a", "   ,b", "from t");
            var initial = new LayoutOptions { IndentListItems = true };

            var inferred = AutoDetector.ImproveOptions(initial, sample);

            Assert.True(inferred.PlaceCommasBeforeListItems);
            Assert.False(initial.PlaceCommasBeforeListItems);
            Assert.Equal(sample, AutoDetector.FormatWithoutUnformatting(sample, inferred));
        }
    }
}
