using System.Collections.Generic;
using System.Linq;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>
    /// A script parsed to trees through StandardFactory.CreateParseStream and
    /// statement()/getAST(), batch by batch the way the analyser drives the parser.
    /// </summary>
    public class ParseTests
    {
        internal static List<Element> ParseScript(string sql, out IStructureParser parser)
        {
            parser = StandardFactory.CreateParseStream(sql, LexerOptions.Defaults);
            var trees = new List<Element>();
            bool firstInBatch = true;
            while (true)
            {
                while (parser.LA(1) == StructureParserTokenTypes.GO) { parser.consume(); firstInBatch = true; }
                if (parser.LA(1) == StructureParserTokenTypes.EOF) break;
                if (firstInBatch) parser.statementFirstInBatch(); else parser.statement();
                firstInBatch = false;
                trees.Add((Element) parser.getAST());
                while (parser.LA(1) == StructureParserTokenTypes.SEMICOLON) parser.consume();
            }
            return trees;
        }

        internal static IEnumerable<Element> Descendants(AST node)
        {
            for (AST child = node.getFirstChild(); child != null; child = child.getNextSibling())
            {
                yield return (Element) child;
                foreach (var below in Descendants(child)) yield return below;
            }
        }

        [Fact]
        public void AScriptOfCommonStatementsParsesWithoutErrors()
        {
            const string script =
                "CREATE TABLE dbo.Orders (id INT NOT NULL PRIMARY KEY, customer_id INT, total MONEY NULL)\n" +
                "GO\n" +
                "CREATE VIEW dbo.BigOrders AS SELECT id, total FROM dbo.Orders WHERE total > 100\n" +
                "GO\n" +
                "CREATE PROCEDURE dbo.GetOrder @id INT, @total MONEY = 0 OUTPUT AS BEGIN SELECT * FROM dbo.Orders WHERE id = @id; END\n" +
                "GO\n" +
                "CREATE FUNCTION dbo.Twice (@x INT) RETURNS INT AS BEGIN RETURN @x * 2 END\n" +
                "GO\n" +
                "SELECT c.name, o.total AS amount, COUNT(*) FROM dbo.Customers c JOIN dbo.Orders o ON o.customer_id = c.id " +
                "LEFT JOIN (SELECT id FROM dbo.Flags) AS f ON f.id = c.id WHERE o.total > 10 GROUP BY c.name, o.total ORDER BY c.name\n" +
                "INSERT INTO dbo.Orders (id, total) VALUES (1, 2.5)\n" +
                "UPDATE dbo.Orders SET total = total + 1 WHERE id = 1\n" +
                "DELETE FROM dbo.Orders WHERE id = 1\n";
            IStructureParser parser;
            var trees = ParseScript(script, out parser);

            Assert.Empty(parser.Errors);
            Assert.Equal(8, trees.Count);
            Assert.IsType<Table>(trees[0].getFirstChild());
            Assert.IsType<View>(trees[1].getFirstChild());
            var procedure = Assert.IsType<Procedure>(trees[2].getFirstChild());
            var parameters = Descendants(procedure).OfType<ProcedureParameter>().ToList();
            Assert.Equal(new[] { "@id", "@total" }, parameters.Select(p => p.Name.getText()));
            Assert.Equal("0", parameters[1].DefaultValue);
            Assert.IsType<Function>(trees[3].getFirstChild());

            var select = Descendants(trees[4]).OfType<Select>().First();
            Assert.Equal(2, Descendants(select.From).OfType<TableJoin>().Count());
            var tables = Descendants(select.From).OfType<TableObject>().Select(t => t.TableName.Object).ToList();
            Assert.Equal(new[] { "Customers", "Flags", "Orders" }, tables.OrderBy(t => t));
        }

        [Fact]
        public void ASyntaxErrorIsReportedAndTheNextStatementStillParses()
        {
            IStructureParser parser;
            var trees = ParseScript("SELECT a FROM WHERE x = 1\nSELECT b FROM dbo.T", out parser);

            var error = Assert.Single(parser.Errors);
            Assert.Contains("WHERE", error.ErrorCause.Message);
            Assert.Equal(2, trees.Count);
            Assert.NotNull(Descendants(trees[1]).OfType<Select>().First().From);
        }
    }
}
