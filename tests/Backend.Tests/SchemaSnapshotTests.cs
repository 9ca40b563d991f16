extern alias Snapshot;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils.CommandLine;
using CommandLineParser = ZalriLio.Shared.Utils.CommandLine.CommandLine;
using Database = ZalriLio.DalbeBex.Engine.Database;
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
    }
}
