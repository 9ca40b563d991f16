extern alias SchemaCompare;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using Program = SchemaCompare::ZalriLio.DalbeBex.CommandLine.Program;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace Backend.Tests
{
    /// <summary>
    /// What a scripts folder's tables name in other files (073's second pass): a typed xml column's
    /// collection, a table's partition scheme, a full-text index, and a contract's messages; scripted,
    /// synchronized into a folder and compared by the command-line schema compare (072).
    /// </summary>
    [Collection("Console")]
    public class SchemaCompareStorageTests
    {
        private static readonly string[][] Files =
        {
            new[] { "Tables/dbo.A.sql", "CREATE TABLE [dbo].[A] ([Id] int NOT NULL, [Yr] int NOT NULL, [Doc] [xml] (CONTENT [dbo].[NoteSchema]) NULL) ON [ByYearScheme] ([Yr])\nGO\n" },
            new[] { "Tables/dbo.Doc.sql", "CREATE TABLE [dbo].[Doc] ([Id] int NOT NULL, [Body] nvarchar(max) NULL, CONSTRAINT [PK_Doc] PRIMARY KEY CLUSTERED ([Id]))\nGO\n" +
                "CREATE FULLTEXT INDEX ON [dbo].[Doc] KEY INDEX [PK_Doc] ON [DocsCatalog]\nGO\nALTER FULLTEXT INDEX ON [dbo].[Doc] ADD ([Body] LANGUAGE 1033)\nGO\n" },
            new[] { "Storage/ByYear.sql", "CREATE PARTITION FUNCTION [ByYear] (int) AS RANGE RIGHT FOR VALUES (2019, 2020)\nGO\n" },
            new[] { "Storage/ByYearScheme.sql", "CREATE PARTITION SCHEME [ByYearScheme] AS PARTITION [ByYear] ALL TO ([PRIMARY])\nGO\n" },
            new[] { "Storage/DocsCatalog.sql", "CREATE FULLTEXT CATALOG [DocsCatalog]\nGO\n" },
            new[] { "Types/dbo.NoteSchema.sql", "CREATE XML SCHEMA COLLECTION [dbo].[NoteSchema] AS N'<xsd:schema xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><xsd:element name=\"note\" type=\"xsd:string\"/></xsd:schema>'\nGO\n" },
            new[] { "Service Broker/Order.sql", "CREATE MESSAGE TYPE [//shop/Order] AUTHORIZATION [dbo] VALIDATION = WELL_FORMED_XML\nGO\n" },
            new[] { "Service Broker/OrderContract.sql", "CREATE CONTRACT [//shop/OrderContract] AUTHORIZATION [dbo] ([//shop/Order] SENT BY INITIATOR)\nGO\n" },
        };

        [Fact]
        public void TypedXmlPartitionedFullTextAndContractMessagesAreScriptedAndSynchronized()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                foreach (var file in Files)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, "shop1", file[0])));
                    File.WriteAllText(Path.Combine(root, "shop1", file[0]), file[1]);
                }
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                var script = Path.Combine(root, "sync.sql");
                foreach (var switches in new[] { "/scriptfile:" + script, "/synchronize" })
                    using (var controller = new CompareController(NewProject(root)) { Parameters = Parse(switches) })
                    {
                        Exception failure = null;
                        controller.AddTasks(1 | 2 | 4 | 16 | 32);
                        controller.AddTasks(2688);
                        Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                        Assert.Null(failure);
                    }
                var expected = new[]
                {
                    "[Doc] [xml] (CONTENT [dbo].[NoteSchema]) NULL", ")\r\nON [ByYearScheme] ([Yr])", "ALL TO ([PRIMARY])",
                    "CREATE FULLTEXT INDEX ON [dbo].[Doc] KEY INDEX [PK_Doc] ON [DocsCatalog]", "ALTER FULLTEXT INDEX ON [dbo].[Doc] ADD ([Body] LANGUAGE 1033)",
                    "(\r\n[//shop/Order] SENT BY INITIATOR\r\n)"
                };
                Assert.All(expected, text => Assert.Contains(text, File.ReadAllText(script)));
                // The synchronized folder's files keep them too.
                var written = string.Concat(Directory.GetFiles(Path.Combine(root, "shop2"), "*.sql", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.All(expected, text => Assert.Contains(text, written));
                File.WriteAllText(Path.Combine(root, "shop1", Files[0][0]), "CREATE TABLE [dbo].[A] ([Id] int NOT NULL, [Yr] int NOT NULL, [Doc] [xml] (CONTENT [dbo].[NoteSchema]) NULL)\nGO\n");
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1")))
                using (var shop2 = RegisterFolder(Path.Combine(root, "shop2")))
                {
                    var doc = shop2.Tables["dbo", "Doc"];
                    Assert.Equal(new object[] { "DocsCatalog", "PK_Doc", true, 1033 },
                        new object[] { doc.CatalogUsedForFullTextIndex.Name, doc.KeyIndexForFullTextIndex.Name, doc.Fields["Body"].IsIncludedInFullTextIndex, doc.Fields["Body"].FullTextLanguage });
                    Assert.Equal("[dbo].[NoteSchema]", shop2.Tables["dbo", "A"].Fields["Doc"].XmlSchemaCollection.FullyQualifiedName);
                    Assert.Equal("[//shop/Order]", shop2.Contracts.Single(c => c.Name == "//shop/OrderContract").Usages.Single().MessageType.FullyQualifiedName);
                    // The synchronized folder is the source but for the table now taken off its scheme.
                    Assert.Equal(new[] { "[dbo].[A]" }, shop1.CompareWith(shop2).Where(d => d.Type != DifferenceType.Equal).Select(d => d.Name));
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static Project NewProject(string root)
        {
            return new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")) { DatabaseName = "shop1" }, DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) { DatabaseName = "shop2" } };
        }

        private static Parameters Parse(params string[] args)
        {
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
                return ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(spec, args, false, false);
        }

        private static Database RegisterFolder(string folder)
        {
            var database = new Database();
            database.Register(folder, new ScriptDatabaseInformation());
            return database;
        }

        [Fact]
        public void AFullTextIndexWithoutAStoplistClauseKeepsTheSystemStoplist()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                foreach (var file in Files.Where(f => f[0] == "Tables/dbo.Doc.sql" || f[0] == "Storage/DocsCatalog.sql"))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file[0])));
                    File.WriteAllText(Path.Combine(root, file[0]), file[1]);
                }
                // SQL Server gives an index created without STOPLIST the system stoplist; read as none,
                // a deployment would add STOPLIST OFF.
                using (var database = RegisterFolder(root))
                    Assert.Equal(FullTextStoplistType.System, database.Tables["dbo", "Doc"].FullTextStoplistType);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
