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
                var snapshot = Path.Combine(root, "shop.snp");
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

                var project = new Project { DataSource1 = new SnapshotSource(snapshot), DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) { DatabaseName = "shop2" } };
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
                using (var controller = new CompareController(project) { Parameters = CommandLineParser.ParseCommandLine(spec, new[] { "/synchronize" }, false, false) })
                {
                    Exception failure = null;
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.AddTasks(2688);
                    Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                    Assert.Null(failure);
                }
                var written = string.Concat(Directory.GetFiles(Path.Combine(root, "shop2"), "*.sql", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.All(new[] { "EXEC sp_settriggerorder N'[dbo].[A_Two]', 'first', 'insert'", "CREATE UNIQUE CLUSTERED INDEX [IX_AV]", "CREATE TRIGGER [dbo].[AV_Ins]" }, s => Assert.Contains(s, written));
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }
    }
}
