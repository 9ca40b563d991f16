using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>The objects a script refers to, reported through ObjectsOnlyFactory.</summary>
    public class ObjectReferenceTests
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

        private sealed class MetadataReceiver : ISqlObjectMetadataReceiver
        {
            public readonly List<string> Events = new List<string>();

            public void MatchSqlType(SqlObjectType objectType) { Events.Add(objectType.ToString()); }

            public void MatchCreate() { Events.Add("create"); }

            public void MatchName(string[] objectName, int numParts) { Events.Add(string.Join(".", objectName.Take(numParts))); }
        }

        private static void ParseAll(IStructureParser parser)
        {
            bool first = true;
            while (true)
            {
                while (parser.LA(1) == StructureParserTokenTypes.GO) { parser.consume(); first = true; }
                if (parser.LA(1) == StructureParserTokenTypes.EOF) break;
                if (first) parser.statementFirstInBatch(); else parser.statement();
                first = false;
                while (parser.LA(1) == StructureParserTokenTypes.SEMICOLON) parser.consume();
            }
        }

        private static Receiver Collect(string sql)
        {
            var receiver = new Receiver();
            ParseAll(ObjectsOnlyFactory.CreateParseStream(sql, LexerOptions.Defaults, receiver));
            return receiver;
        }

        [Fact]
        public void TheTablesAndProceduresAScriptUsesAreReported()
        {
            var receiver = Collect(
                "SELECT c.name FROM dbo.Customers c JOIN Sales.dbo.Orders o ON o.customer_id = c.id\n" +
                "EXEC dbo.Recalculate @id = 1\n");
            Assert.Equal(new[] { "dbo.Customers", "Sales.dbo.Orders", "dbo.Recalculate" }, receiver.Stored);
        }

        [Fact]
        public void AStatementWithASyntaxErrorDoesNotStopTheReportsOfTheNextOne()
        {
            var receiver = Collect("SELECT a FROM WHERE\nSELECT b FROM dbo.Later");

            Assert.Equal("dbo.Later", receiver.Stored.Last());
        }
    
        [Fact]
        public void TheKindAndNameOfEachCreatedObjectAreReported()
        {
            var metadata = new MetadataReceiver();
            var parser = ObjectMetadataFactory.CreateParseStream(new StringReader(
                "CREATE TABLE dbo.Orders (id INT)\nGO\nCREATE PROCEDURE dbo.GetOrders AS SELECT id FROM dbo.Orders\n"),
                LexerOptions.Defaults, new Receiver(), metadata);

            ParseAll(parser);

            // Every later run of names (column name and type too) is reported as well; the kind
            // and name follow each create.
            Assert.Equal(new[] { "create", "Table", "dbo.Orders" }, metadata.Events.Take(3));
            Assert.Equal(new[] { "create", "StoredProcedure", "dbo.GetOrders" },
                metadata.Events.Skip(metadata.Events.LastIndexOf("create")).Take(3));
        }
    }
}
