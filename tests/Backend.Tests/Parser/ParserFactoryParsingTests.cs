using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>
    /// Scripts parsed through StandardFactory and ObjectsOnlyFactory, batch by batch as
    /// the analyser and the object scan drive the parser.
    /// </summary>
    public class ParserFactoryParsingTests
    {
        private sealed class Receiver : ISqlObjectReceiver
        {
            public readonly List<string> Stored = new List<string>();
            public readonly List<string> NotStored = new List<string>();

            public void MatchedSqlObject(string[] objectName, int numParts)
            {
                Stored.Add(string.Join(".", objectName.Take(numParts).Where(p => p != null)));
            }

            public void MatchedNoStoreSqlObject(string[] objectName, int numParts)
            {
                NotStored.Add(string.Join(".", objectName.Take(numParts).Where(p => p != null)));
            }
        }

        private static Receiver Collect(string sql)
        {
            var receiver = new Receiver();
            var parser = ObjectsOnlyFactory.CreateParseStream(sql, LexerOptions.Defaults, receiver);
            bool first = true;
            while (true)
            {
                while (parser.LA(1) == StructureParserTokenTypes.GO) { parser.consume(); first = true; }
                if (parser.LA(1) == StructureParserTokenTypes.EOF) break;
                if (first) parser.statementFirstInBatch(); else parser.statement();
                first = false;
                while (parser.LA(1) == StructureParserTokenTypes.SEMICOLON) parser.consume();
            }
            return receiver;
        }

        [Fact]
        public void AProcedureOrTypeNamedMergeParsesAndIsReported()
        {
            IStructureParser parser;
            var trees = ParseTests.ParseScript("CREATE PROCEDURE dbo.merge AS SELECT 1", out parser);

            Assert.Empty(parser.Errors);
            Assert.Contains(ParseTests.Descendants(Assert.Single(trees)), e => e.Type == StructureParserTokenTypes.MERGE);
            Assert.Equal(new[] { "dbo.merge" }, Collect("CREATE PROCEDURE dbo.merge AS SELECT 1").NotStored);
            Assert.Equal(new[] { "dbo.merge" }, Collect("DECLARE @a dbo.merge").Stored);
        }

        [Fact]
        public void AnAtomicBlockWithASnapshotIsolationLevelParsesWithoutErrors()
        {
            IStructureParser parser;
            ParseTests.ParseScript(
                "CREATE PROCEDURE dbo.p WITH NATIVE_COMPILATION, SCHEMABINDING AS BEGIN ATOMIC WITH " +
                "(TRANSACTION ISOLATION LEVEL = SNAPSHOT, LANGUAGE = N'us_english') SELECT 1 END", out parser);

            Assert.Empty(parser.Errors);
        }

        [Fact]
        public void TheTreeKeepsTrimDirectionWindowNameAndChangeTrackingContext()
        {
            IStructureParser parser;
            var trees = ParseTests.ParseScript(
                "SELECT TRIM(LEADING @s), SUM(x) OVER w FROM dbo.t WINDOW w AS (PARTITION BY y)\n" +
                "WITH CHANGE_TRACKING_CONTEXT (0x1234) UPDATE dbo.t SET a = 1", out parser);

            Assert.Empty(parser.Errors);
            var select = ParseTests.Descendants(trees[0]).ToList();
            var trim = select.Single(e => e.Type == StructureParserTokenTypes.TrimFunctionWithDirection);
            Assert.Contains(ParseTests.Descendants(trim), e => e.Type == StructureParserTokenTypes.LEADING);
            var over = select.Single(e => e.Type == StructureParserTokenTypes.OverClause);
            Assert.Equal("w", over.getFirstChild().getText());
            var context = ParseTests.Descendants(trees[1]).Single(e => e.Type == StructureParserTokenTypes.CHANGE_TRACKING_CONTEXT);
            Assert.Equal("0x1234", context.getFirstChild().getText());
        }
    }
}
