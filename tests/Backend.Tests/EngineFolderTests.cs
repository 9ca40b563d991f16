using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.ASTParser;
using Database = ZalriLio.DalbeBex.Engine.Database;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace Backend.Tests
{
    /// <summary>
    /// Reading a database from a scripts folder, the parse step: each script file is parsed into
    /// the statement trees the folder reader walks (ReadScriptAnalysis through the Analyser).
    /// Then the register-from-folder job itself, through Database.
    /// </summary>
    public class EngineFolderTests
    {
        private static ParseResult Parse(string sql)
        {
            return new TSQLParser(new FileInfo("Orders.sql"), new LazyFileContents(sql), LexerOptions.Defaults).Parse();
        }

        [Fact]
        public void AScriptFileParsesIntoOneBatchNodePerStatementWithABreakAfterGo()
        {
            var result = Parse(
                "CREATE TABLE dbo.Orders (id INT NOT NULL PRIMARY KEY, total MONEY NULL)\n" +
                "GO\n" +
                "CREATE VIEW dbo.BigOrders AS SELECT id, total FROM dbo.Orders WHERE total > 100\n");

            Assert.Empty(result.ParserErrors);
            var nodes = result.Results.ToList();
            Assert.Equal(new[] { StructureParserTokenTypes.GoBlock, StructureParserTokenTypes.Generic, StructureParserTokenTypes.GoBlock },
                nodes.Select(n => n.Type));
            // Each batch node holds the statement node, whose child is the CREATE statement.
            Assert.IsType<Table>(nodes[0].getFirstChild().getFirstChild());
            Assert.IsType<View>(nodes[2].getFirstChild().getFirstChild());
            Assert.Equal("Orders", ((Table) nodes[0].getFirstChild().getFirstChild()).NewObjectNode.Object);
        }

        private static IEnumerable<Element> Descendants(Element node)
        {
            return node.GetChildren().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        [Fact]
        public void ColumnConstraintsAreReadFromTheColumnDefinitions()
        {
            var result = Parse(
                "CREATE TABLE dbo.Lines (id INT IDENTITY(-1, 1) NOT NULL PRIMARY KEY, " +
                "qty INT CONSTRAINT DF_qty DEFAULT 0 CHECK (qty > 0) NULL, orderId INT REFERENCES dbo.Orders (id), " +
                "CONSTRAINT FK_Lines FOREIGN KEY (orderId) REFERENCES dbo.Orders (id))\n");

            Assert.Empty(result.ParserErrors);
            var nodes = Descendants((Element) result.Results.Single()).ToList();
            var columns = nodes.OfType<ColumnDefinition>().ToList();
            Assert.Equal(Nullability.NotNull, columns[0].Nullability);
            Assert.True(columns[0].Identity.SeedIsNegated);
            Assert.Equal(1, columns[0].Identity.Seed.IntValue);
            Assert.Contains(columns[0].Constraints, c => c.ConstraintType == ConstraintType.PrimaryKey);
            Assert.Equal(Nullability.Null, columns[1].Nullability);
            Assert.Equal("DF_qty", columns[1].Default.ConstraintName);
            Assert.Contains(columns[1].Constraints, c => c.ConstraintType == ConstraintType.Check);
            Assert.Equal(Nullability.NotSpecified, columns[2].Nullability);
            Assert.Equal("Orders", columns[2].Constraints.Single().ForeignTable.Object);
            Assert.Equal("Orders", nodes.OfType<Constraint>().Single(c => !c.IsColumnConstraint).ForeignTable.Object);
        }

        [Fact]
        public void ASyntaxErrorIsReportedWithItsFileAndLine()
        {
            var result = Parse(
                "CREATE TABLE dbo.Orders (id INT NOT NULL)\n" +
                "GO\n" +
                "CREATE TABLE dbo.Lines (id INT,, qty INT)\n");

            var error = Assert.Single(result.ParserErrors);
            Assert.Equal(3, error.Line);
            Assert.Equal("Orders.sql", error.File.Name);
        }

        [Fact]
        public void RegisteringAFolderReadsTheTablesFieldsAndTheView()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Orders.sql"),
                    "CREATE TABLE dbo.Orders (id INT NOT NULL PRIMARY KEY, total MONEY NULL)\nGO\n");
                File.WriteAllText(Path.Combine(folder, "BigOrders.sql"),
                    "CREATE VIEW dbo.BigOrders AS SELECT id, total FROM dbo.Orders WHERE total > 100\nGO\n");

                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());

                var table = database.Tables["dbo", "Orders"];
                Assert.Equal(new[] { "id", "total" }, table.Fields.Select(f => f.Name));
                Assert.False(table.Fields["id"].AllowNulls);
                Assert.True(table.Fields["total"].AllowNulls);
                var key = Assert.Single(table.Indexes.Relational, i => i.PrimaryKey);
                Assert.Equal("id", key.Fields.Single().Field.Name);
                Assert.Contains("total > 100", database.Views["dbo", "BigOrders"].Text);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AScriptFileThatCannotBeReadFailsTheParseInsteadOfWaitingForIt()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var orders = new FileInfo(Path.Combine(folder, "Orders.sql"));
                File.WriteAllText(orders.FullName, "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
                var missing = new FileInfo(Path.Combine(folder, "Missing.sql"));
                var fileParser = new ConcurrentScriptFileParser(new ScriptDatabaseInformation(), null, null);
                // The timeout only bounds a run that would otherwise wait for the missing file.
                using (var timeout = new System.Threading.CancellationTokenSource(System.TimeSpan.FromSeconds(20)))
                {
                    var parser = new OrderedScriptFileParser(fileParser, 2, timeout.Token);

                    var error = Assert.Throws<System.AggregateException>(() => parser.Parse(new List<FileInfo> { orders, missing }).ToList());
                    Assert.Contains(error.Flatten().InnerExceptions, e => e is IOException);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AClonedFolderInformationKeepsTheSettingsItDoesNotKnowWhenSaved()
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<DatabaseInformation Version=\"2\"><ScriptFileEncoding>UTF8</ScriptFileEncoding><DefaultSchema>dbo</DefaultSchema>" +
                "<DefaultUser>dbo</DefaultUser><DefaultFilegroup>PRIMARY</DefaultFilegroup><DatabaseVersion>14</DatabaseVersion>" +
                "<MaxDataFileSize>10485760</MaxDataFileSize><TeamNote>keep me</TeamNote><DataFileSet><Count>0</Count></DataFileSet></DatabaseInformation>");
            var errors = FolderInformationErrors.OK;
            var info = ScriptDatabaseInformation.ReadFromXml(doc, ref errors);

            // A registered database holds a clone of the folder's information, and that clone is what gets saved.
            Assert.Contains("<TeamNote>keep me</TeamNote>", info.Clone().GetXml());
        }
    }
}
