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
    /// A scripts folder's (073) CREATE STATISTICS, and a primary key written without CLUSTERED beside a
    /// clustered index, compared, scripted and synchronized by the command-line schema compare (072).
    /// </summary>
    [Collection("Console")]
    public class SchemaCompareStatisticsTests
    {
        private const string Table =
            "CREATE TABLE [dbo].[A] ([ID] int NOT NULL, [Qty] int NULL)\nGO\n" +
            "CREATE CLUSTERED INDEX [IX_A_Qty] ON [dbo].[A] ([Qty])\nGO\n" +
            "ALTER TABLE [dbo].[A] ADD CONSTRAINT [PK_A] PRIMARY KEY ([ID])\nGO\n";

        [Fact]
        public void StatisticsAreComparedScriptedAndSynchronized()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Write(Path.Combine(root, "shop1"), Table + "CREATE STATISTICS [ST_A] ON [dbo].[A] ([Qty], [ID])\nGO\n");
                Write(Path.Combine(root, "shop2"), Table);
                var script = Run(root, "/scriptfile:" + Path.Combine(root, "update.sql"));
                Assert.Contains("CREATE STATISTICS [ST_A] ON [dbo].[A] ([Qty], [ID])", script);

                Directory.Delete(Path.Combine(root, "shop2"), true);
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                script = Run(root, "/scriptfile:" + Path.Combine(root, "new.sql"), "/synchronize");
                Assert.Contains("PRIMARY KEY NONCLUSTERED ([ID])", script);
                using (var shop1 = Register(Path.Combine(root, "shop1")))
                using (var shop2 = Register(Path.Combine(root, "shop2")))
                    Assert.Equal(DifferenceType.Equal, shop1.CompareWith(shop2).Single(d => d.Name == "[dbo].[A]").Type);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Runs the command-line compare of shop1 with shop2 once per switch, finding the table
        /// different each time; the first switch's script file is returned.
        /// </summary>
        private static string Run(string root, params string[] switches)
        {
            foreach (var switchText in switches)
                using (var controller = new CompareController(new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")) { DatabaseName = "shop1" }, DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) { DatabaseName = "shop2" } }) { Parameters = Parse(switchText) })
                {
                    Exception failure = null;
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.AddTasks(2688);
                    controller.RunPendingTasks((sender, e) => failure = e.WorkerException);
                    Assert.True(failure == null, failure?.ToString());
                    Assert.NotEqual(DifferenceType.Equal, controller.Differences.Single(d => d.Name == "[dbo].[A]").Type);
                }
            return File.ReadAllText(switches[0].Substring("/scriptfile:".Length));
        }

        private static Parameters Parse(string arg)
        {
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
                return ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(spec, new[] { arg }, false, false);
        }

        private static void Write(string folder, string script)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "schema.sql"), script);
        }

        private static Database Register(string folder)
        {
            var database = new Database();
            database.Register(folder, new ScriptDatabaseInformation());
            return database;
        }
    }
}
