extern alias SchemaCompare;
extern alias Snapshot;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils.CommandLine;
using CommandLineParser = ZalriLio.Shared.Utils.CommandLine.CommandLine;
using Database = ZalriLio.DalbeBex.Engine.Database;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;
using Program = SchemaCompare::ZalriLio.DalbeBex.CommandLine.Program;
using SnapperCommandProcessor = Snapshot::ZalriLio.DalbeBex.SQLSnapper.SnapperCommandProcessor;

namespace Backend.Tests
{
    /// <summary>
    /// The schema snapshot tool (programs/SchemaSnapshot): its argument checks, and the snapshot
    /// file it writes (Database.SaveToDisk) and reads back, from a schema read from a scripts folder
    /// since no SQL Server runs here.
    /// </summary>
    [Collection("Console")]
    public class SchemaSnapshotTests
    {
        [Fact]
        public void WithoutADatabaseTheSnapshotStopsWithTheUsageExitCode()
        {
            try
            {
                ExitCode.ResetLock();
                Parameters parameters;
                using (var spec = typeof(SnapperCommandProcessor).Assembly.GetManifestResourceStream("SchemaSnapshot.xml"))
                    parameters = CommandLineParser.ParseCommandLine(spec, new[] { "/server:localhost", "/makesnapshot:x.snp" }, false, false);

                var e = Assert.Throws<FatalExecutionException>(() => new SnapperCommandProcessor(parameters).Run());
                Assert.Equal("No Database parameter supplied.", e.Message);
                Assert.Equal(ExitCodes.Usage, ExitCode.Value);
            }
            finally
            {
                Environment.ExitCode = 0;
            }
        }

        [Fact]
        public void ASnapshotOfARegisteredSchemaIsWritten()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Orders.sql"),
                    "CREATE TABLE dbo.Orders (id INT NOT NULL PRIMARY KEY, total MONEY NULL)\nGO\n");
                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());
                var snapshot = Path.Combine(folder, "Orders.snp");
                database.SaveToDisk(snapshot);

                var readBack = new Database();
                readBack.LoadFromDisk(snapshot);
                Assert.Equal(new[] { "id", "total" }, readBack.Tables["dbo", "Orders"].Fields.Select(f => f.Name));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ASnapshotKeepsTheTablesPartitionSchemeTypedXmlBindingsAndFullTextIndex()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var folder = Path.Combine(root, "shop1");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Tables.sql"),
                    "CREATE TABLE [dbo].[A] ([Id] int NOT NULL, [Qty] int NULL, [Yr] int NOT NULL, [Doc] [xml] (CONTENT [dbo].[NoteSchema]) NULL) ON [ByYearScheme] ([Yr])\nGO\n" +
                    "EXEC sp_bindrule N'[dbo].[Positive]', N'[dbo].[A].[Qty]'\nGO\nEXEC sp_bindefault N'[dbo].[Zero]', N'[dbo].[A].[Qty]'\nGO\n" +
                    "CREATE TABLE [dbo].[Doc] ([Id] int NOT NULL, [Body] nvarchar(max) NULL, CONSTRAINT [PK_Doc] PRIMARY KEY CLUSTERED ([Id]))\nGO\n" +
                    "CREATE FULLTEXT INDEX ON [dbo].[Doc] KEY INDEX [PK_Doc] ON [DocsCatalog]\nGO\nALTER FULLTEXT INDEX ON [dbo].[Doc] ADD ([Body] LANGUAGE 1033)\nGO\n");
                File.WriteAllText(Path.Combine(folder, "Others.sql"),
                    "CREATE RULE [dbo].[Positive] AS @value > 0\nGO\nCREATE DEFAULT [dbo].[Zero] AS 0\nGO\nCREATE FULLTEXT CATALOG [DocsCatalog]\nGO\n" +
                    "CREATE PARTITION FUNCTION [ByYear] (int) AS RANGE RIGHT FOR VALUES (2019, 2020)\nGO\nCREATE PARTITION SCHEME [ByYearScheme] AS PARTITION [ByYear] ALL TO ([PRIMARY])\nGO\n" +
                    "CREATE XML SCHEMA COLLECTION [dbo].[NoteSchema] AS N'<xsd:schema xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><xsd:element name=\"note\" type=\"xsd:string\"/></xsd:schema>'\nGO\n");
                var snapshot = SaveAndCompare(folder, Path.Combine(root, "shop1.snp"));

                // /synchronize into an empty folder writes the same table files from the snapshot as from the folder.
                foreach (var source in new IDataSource[] { new FolderDataSource(folder), new SnapshotSource(snapshot) })
                    Synchronize(source, Path.Combine(root, source.GetType().Name));
                foreach (var file in new[] { "dbo.A.sql", "dbo.Doc.sql" })
                    Assert.Equal(File.ReadAllText(Path.Combine(root, "FolderDataSource", "Tables", file)), File.ReadAllText(Path.Combine(root, "SnapshotSource", "Tables", file)));
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ASnapshotKeepsTriggerOrderAndAViewsIndexAndTrigger()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var folder = Path.Combine(root, "shop1");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "schema.sql"), "CREATE TABLE [dbo].[A] ([ID] int NOT NULL)\nGO\n" +
                    "CREATE TRIGGER [dbo].[A_One] ON [dbo].[A] FOR INSERT AS PRINT 1\nGO\nCREATE TRIGGER [dbo].[A_Two] ON [dbo].[A] FOR INSERT AS PRINT 2\nGO\n" +
                    "EXEC sp_settriggerorder N'[dbo].[A_One]', 'last', 'insert', null\nGO\nEXEC sp_settriggerorder N'[dbo].[A_Two]', 'first', 'insert', null\nGO\n" +
                    "CREATE VIEW [dbo].[AV] WITH SCHEMABINDING AS SELECT [ID] FROM [dbo].[A]\nGO\nCREATE UNIQUE CLUSTERED INDEX [IX_AV] ON [dbo].[AV] ([ID])\nGO\n" +
                    "CREATE TRIGGER [dbo].[AV_Ins] ON [dbo].[AV] INSTEAD OF INSERT AS PRINT 3\nGO\n");
                var snapshot = SaveAndCompare(folder, Path.Combine(root, "shop.snp"));

                Synchronize(new SnapshotSource(snapshot), Path.Combine(root, "shop2"));
                var written = string.Concat(Directory.GetFiles(Path.Combine(root, "shop2"), "*.sql", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.All(new[] { "EXEC sp_settriggerorder N'[dbo].[A_Two]', 'first', 'insert'", "CREATE UNIQUE CLUSTERED INDEX [IX_AV]", "CREATE TRIGGER [dbo].[AV_Ins]" }, s => Assert.Contains(s, written));
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ASnapshotsDescriptionsAreFoundByName()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var folder = Path.Combine(root, "shop1");
            Directory.CreateDirectory(folder);
            try
            {
                const string schema = "CREATE TABLE [dbo].[A] ([Id] int NOT NULL, [Qty] int NULL)\nGO\nCREATE PROCEDURE [dbo].[P] AS SELECT 1\nGO\n" +
                    "EXEC sp_addextendedproperty N'MS_Description', N'Yearly rows', 'SCHEMA', N'dbo', 'TABLE', N'A', NULL, NULL\nGO\n" +
                    "EXEC sp_addextendedproperty N'MS_Description', N'Quantity', 'SCHEMA', N'dbo', 'TABLE', N'A', 'COLUMN', N'Qty'\nGO\n" +
                    "EXEC sp_addextendedproperty N'MS_Description', N'Runs', 'SCHEMA', N'dbo', 'PROCEDURE', N'P', NULL, NULL\nGO\n";
                File.WriteAllText(Path.Combine(folder, "schema.sql"), schema);
                var snapshot = SaveAndCompare(folder, Path.Combine(root, "shop.snp"));

                // A description whose text differs is updated, not dropped.
                File.WriteAllText(Path.Combine(folder, "schema.sql"), schema.Replace("N'Quantity'", "N'Count'"));
                var script = Path.Combine(root, "update.sql");
                Synchronize(new SnapshotSource(snapshot), folder, "/scriptfile:" + script);
                var sql = File.ReadAllText(script);
                Assert.Contains("EXEC sp_updateextendedproperty N'MS_Description', N'Quantity', 'SCHEMA', N'dbo', 'TABLE', N'A', 'COLUMN', N'Qty'", sql);
                Assert.DoesNotContain("sp_dropextendedproperty", sql);
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Reads the folder, writes its snapshot and checks the snapshot read back compares identical with the folder.
        /// </summary>
        private static string SaveAndCompare(string folder, string snapshot)
        {
            using (var database = new Database())
            {
                database.Register(folder, new ScriptDatabaseInformation());
                database.SaveToDisk(snapshot);
                using (var readBack = new Database())
                {
                    readBack.LoadFromDisk(snapshot);
                    Assert.Empty(readBack.CompareWith(database).Where(d => d.Type != DifferenceType.Equal).Select(d => d.Name));
                }
            }
            return snapshot;
        }

        /// <summary>
        /// Runs the command-line compare's /synchronize (or the given switch) from the source into the target scripts folder, made when missing.
        /// </summary>
        private static void Synchronize(IDataSource source, string target, string switchText = "/synchronize")
        {
            Directory.CreateDirectory(target);
            var project = new Project { DataSource1 = source, DataSource2 = new FolderDataSource(target) { DatabaseName = "shop2" } };
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
            using (var controller = new CompareController(project) { Parameters = CommandLineParser.ParseCommandLine(spec, new[] { switchText }, false, false) })
            {
                Exception failure = null;
                controller.AddTasks(1 | 2 | 4 | 16 | 32);
                controller.AddTasks(2688);
                Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                Assert.Null(failure);
            }
        }
    }
}
