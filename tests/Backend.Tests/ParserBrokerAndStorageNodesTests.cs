using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace Backend.Tests
{
    /// <summary>
    /// What the scripts-folder reader reads off the parser's CREATE nodes for Service Broker,
    /// fulltext and partitioning statements: the parts are found among the statement's own words.
    /// </summary>
    public class ParserBrokerAndStorageNodesTests
    {
        private static T Statement<T>(string sql) where T : Element
        {
            var result = new TSQLParser(new FileInfo("Broker.sql"), new LazyFileContents(sql), LexerOptions.Defaults).Parse();
            Assert.Empty(result.ParserErrors);
            return Assert.IsType<T>(result.Results.First().getFirstChild().getFirstChild());
        }

        [Fact]
        public void AQueueReadsItsActivationAndTheSettingsLeftAtTheirDefaults()
        {
            var queue = Statement<Queue>(
                "CREATE QUEUE dbo.Orders WITH RETENTION = ON, ACTIVATION (PROCEDURE_NAME = sales.Take, MAX_QUEUE_READERS = 5, " +
                "EXECUTE AS 'clerk'), POISON_MESSAGE_HANDLING (STATUS = OFF) ON [DEFAULT]");

            // STATUS is not given, so the queue takes messages; activation has no STATUS = OFF.
            Assert.Equal(ComponentOptions.Enqueue | ComponentOptions.DisableRetention | ComponentOptions.Activation |
                         ComponentOptions.MaxReaders | ComponentOptions.User | ComponentOptions.PoisonMessageHandling, queue.Options);
            Assert.Equal("clerk", queue.ExecuteAsUser);
            Assert.Equal(5, queue.MaxQueueReaders);
            Assert.Equal("DEFAULT", queue.Filegroup);
            Assert.Equal("sales", queue.ProcedureName.Schema);
            Assert.Equal("Take", queue.ProcedureName.Object);
        }

        [Fact]
        public void AServiceReadsItsOwnerQueueAndContracts()
        {
            var service = Statement<Service>("CREATE SERVICE [//Orders] AUTHORIZATION [sales] ON QUEUE Orders ([//Order], [DEFAULT])");

            Assert.Equal("sales", service.Owner);
            Assert.Null(service.Queue.Schema);
            Assert.Equal("Orders", service.Queue.Object);
            Assert.Equal(new[] { "//Order", "DEFAULT" }, service.Contracts);
        }

        [Fact]
        public void AFulltextIndexReadsItsColumnsKeyIndexCatalogAndFilegroup()
        {
            var index = Statement<FulltextIndex>(
                "CREATE FULLTEXT INDEX ON dbo.Docs (Body TYPE COLUMN Ext LANGUAGE 1033, Title) KEY INDEX PK_Docs " +
                "ON (Texts, FILEGROUP FT) WITH CHANGE_TRACKING OFF, NO POPULATION");

            Assert.Equal("Docs", index.Table.Object);
            Assert.Equal("PK_Docs", index.KeyIndex);
            Assert.Equal("Texts", index.FulltextCatalog);
            Assert.Equal("FT", index.FileGroup);
            Assert.Equal(FulltextChangeTracking.OffNoPopulation, index.ChangeTracking);
            Assert.Null(index.Stoplist);
            Assert.Equal(new[] { "Body", "Title" }, index.Columns.Select(c => c.ColumnName));
            Assert.Equal("Ext", index.Columns[0].TypeColumn);
            Assert.Equal("1033", index.Columns[0].Language.getText());
            Assert.Null(index.Columns[1].Language);
        }

        [Fact]
        public void APartitionFunctionAndSchemeReadTheirRangeValuesAndFilegroups()
        {
            var function = Statement<PartitionFunction>("CREATE PARTITION FUNCTION ByYear (int) AS RANGE RIGHT FOR VALUES (2019, 2020, 2021)");
            var scheme = Statement<PartitionScheme>("CREATE PARTITION SCHEME ByYearOnAll AS PARTITION ByYear ALL TO ([PRIMARY])");

            Assert.Equal(PartitionRangeType.Right, function.RangeType);
            Assert.Equal(3, function.Expressions.Count);
            Assert.Equal("ByYear", scheme.PartitionFunctionName);
            Assert.True(scheme.IsAll);
            Assert.Equal(new[] { "PRIMARY" }, scheme.Filegroups);
        }
    }
}
