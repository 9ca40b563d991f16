using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>Job 2: the objects a script refers to, reported through ObjectsOnlyFactory.</summary>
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
        public void TheTablesAndProceduresAScriptUsesAreReported()
        {
            var receiver = Collect(
                "SELECT c.name FROM dbo.Customers c JOIN Sales.dbo.Orders o ON o.customer_id = c.id\n" +
                "EXEC dbo.Recalculate @id = 1\n");
            Assert.Equal(new[] { "dbo.Customers", "Sales.dbo.Orders", "dbo.Recalculate" }, receiver.Stored);
        }
    }
}
