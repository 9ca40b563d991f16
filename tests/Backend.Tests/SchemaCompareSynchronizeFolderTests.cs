extern alias SchemaCompare;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using Program = SchemaCompare::ZalriLio.DalbeBex.CommandLine.Program;

namespace Backend.Tests
{
    /// <summary>
    /// The command-line schema compare (072) synchronizing a scripts folder (073) from another:
    /// into an empty folder, onto a copy whose table lacks its description and its GRANT, and onto
    /// copies whose table differs in its triggers, their order or its column bindings.
    /// </summary>
    [Collection("Console")]
    public class SchemaCompareSynchronizeFolderTests
    {
        private const string Table =
            "CREATE TABLE [dbo].[A] ([ID] int NOT NULL, [Qty] int NULL, [Yr] int NOT NULL, [Doc] [xml] (CONTENT [dbo].[NoteSchema]) NULL) ON [ByYearScheme] ([Yr])\nGO\n" +
            "EXEC sp_addextendedproperty N'MS_Description', N'Yearly rows', 'SCHEMA', N'dbo', 'TABLE', N'A', NULL, NULL\nGO\n" +
            "EXEC sp_addextendedproperty N'MS_Description', N'Quantity', 'SCHEMA', N'dbo', 'TABLE', N'A', 'COLUMN', N'Qty'\nGO\n" +
            "EXEC sp_bindrule N'[dbo].[Positive]', N'[dbo].[A].[Qty]'\nGO\nEXEC sp_bindefault N'[dbo].[Zero]', N'[dbo].[A].[Qty]'\nGO\n";

        private const string Grant = "GRANT SELECT ON [dbo].[A] TO [Readers]";

        private static readonly string[][] Files =
        {
            new[] { "Rules/dbo.Positive.sql", "CREATE RULE [dbo].[Positive] AS @value > 0\nGO\n" },
            new[] { "Defaults/dbo.Zero.sql", "CREATE DEFAULT [dbo].[Zero] AS 0\nGO\n" },
            new[] { "Security/Readers.sql", "CREATE ROLE [Readers] AUTHORIZATION [dbo]\nGO\n" },
            new[] { "Tables/dbo.Doc.sql", "CREATE TABLE [dbo].[Doc] ([Id] int NOT NULL, [Body] nvarchar(max) NULL, CONSTRAINT [PK_Doc] PRIMARY KEY CLUSTERED ([Id]))\nGO\n" +
                "CREATE FULLTEXT INDEX ON [dbo].[Doc] KEY INDEX [PK_Doc] ON [DocsCatalog]\nGO\nALTER FULLTEXT INDEX ON [dbo].[Doc] ADD ([Body] LANGUAGE 1033)\nGO\n" },
            new[] { "Storage/Storage.sql", "CREATE PARTITION FUNCTION [ByYear] (int) AS RANGE RIGHT FOR VALUES (2019, 2020)\nGO\n" +
                "CREATE PARTITION SCHEME [ByYearScheme] AS PARTITION [ByYear] ALL TO ([PRIMARY])\nGO\nCREATE FULLTEXT CATALOG [DocsCatalog]\nGO\n" },
            new[] { "Types/dbo.NoteSchema.sql", "CREATE XML SCHEMA COLLECTION [dbo].[NoteSchema] AS N'<xsd:schema xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><xsd:element name=\"note\" type=\"xsd:string\"/></xsd:schema>'\nGO\n" },
            new[] { "Service Broker/Order.sql", "CREATE MESSAGE TYPE [//shop/Order] AUTHORIZATION [dbo] VALIDATION = WELL_FORMED_XML\nGO\n" +
                "CREATE CONTRACT [//shop/OrderContract] AUTHORIZATION [dbo] ([//shop/Order] SENT BY INITIATOR)\nGO\n" },
        };

        [Fact]
        public void EmptyFolderAndCopyAreSynchronizedToCompareIdentical()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Write(Path.Combine(root, "shop1"), Table + Grant + "\nGO\n");
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                Run(root, "/synchronize");
                AssertIdentical(root);

                // Copies with the description changed, the GRANT left out and then kept.
                foreach (var copy in new[] { Table, Table + Grant + "\nGO\n" })
                {
                    Directory.Delete(Path.Combine(root, "shop2"), true);
                    Write(Path.Combine(root, "shop2"), copy.Replace("Yearly rows", "Rows"));
                    Assert.NotEqual(DifferenceType.Equal, Run(root, "/scriptfile:" + Path.Combine(root, "update.sql")));
                    var script = File.ReadAllText(Path.Combine(root, "update.sql"));
                    File.Delete(Path.Combine(root, "update.sql"));
                    Assert.Contains("sp_updateextendedproperty N'MS_Description', N'Yearly rows'", script);
                    Assert.Equal(copy == Table, script.Contains(Grant));
                    Run(root, "/synchronize");
                    AssertIdentical(root);
                    Assert.Single(File.ReadAllLines(Path.Combine(root, "shop2", "Tables", "dbo.A.sql")), line => line.StartsWith("GRANT"));
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Onto a folder where the table stands: a trigger's body changed; a trigger, its order and a
        /// binding only in shop2, then only in shop1. Each statement is then written once.
        /// </summary>
        [Fact]
        public void TriggersOrderAndBindingsAreSynchronizedOntoTheTable()
        {
            const string one = "CREATE TRIGGER [dbo].[A_One] ON [dbo].[A] FOR INSERT AS SELECT 1\nGO\n";
            const string two = "CREATE TRIGGER [dbo].[A_Two] ON [dbo].[A] FOR INSERT AS RETURN\nGO\n";
            const string order = "EXEC sp_settriggerorder N'[dbo].[A_Two]', 'first', 'insert', null\nGO\n";
            var full = Table + Grant + "\nGO\n" + one + two + order;
            var less = full.Replace("EXEC sp_bindefault N'[dbo].[Zero]', N'[dbo].[A].[Qty]'\nGO\n", "").Replace(two, "").Replace(order, "");
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                foreach (var pair in new[] { new[] { full, full.Replace("SELECT 1", "SELECT 11") }, new[] { less, full }, new[] { full, less } })
                {
                    Write(Path.Combine(root, "shop1"), pair[0]);
                    Write(Path.Combine(root, "shop2"), pair[1]);
                    Assert.NotEqual(DifferenceType.Equal, Run(root, "/synchronize"));
                    AssertIdentical(root);
                    var lines = File.ReadAllLines(Path.Combine(root, "shop2", "Tables", "dbo.A.sql"));
                    foreach (var start in new[] { "CREATE TRIGGER", "EXEC sp_", "GRANT" })
                        Assert.Equal(pair[0].Split('\n').Count(l => l.StartsWith(start)), lines.Count(l => l.StartsWith(start)));
                    Directory.Delete(root, true);
                }
            }
            finally
            {
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        private static void Write(string folder, string table)
        {
            foreach (var file in Files.Concat(new[] { new[] { "Tables/dbo.A.sql", table } }))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file[0])));
                File.WriteAllText(Path.Combine(folder, file[0]), file[1]);
            }
        }

        private static void AssertIdentical(string root)
        {
            using (var shop1 = Register(Path.Combine(root, "shop1")))
            using (var shop2 = Register(Path.Combine(root, "shop2")))
                Assert.Empty(shop1.CompareWith(shop2).Where(d => d.Type != DifferenceType.Equal).Select(d => d.Name));
        }

        /// <summary>
        /// Runs the command-line compare of shop1 with shop2; returns how the table was reported.
        /// </summary>
        private static DifferenceType Run(string root, string switchText)
        {
            var project = new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")) { DatabaseName = "shop1" }, DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) { DatabaseName = "shop2" } };
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
            using (var controller = new CompareController(project) { Parameters = ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(spec, new[] { switchText }, false, false) })
            {
                Exception failure = null;
                controller.AddTasks(1 | 2 | 4 | 16 | 32);
                controller.AddTasks(2688);
                Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                Assert.Null(failure);
                return controller.Differences.Single(d => d.Name == "[dbo].[A]").Type;
            }
        }

        private static Database Register(string folder)
        {
            var database = new Database();
            database.Register(folder, new ScriptDatabaseInformation());
            return database;
        }
    }
}
