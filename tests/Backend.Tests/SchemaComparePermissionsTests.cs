extern alias SchemaCompare;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils.CommandLine;
using Program = SchemaCompare::ZalriLio.DalbeBex.CommandLine.Program;

namespace Backend.Tests
{
    /// <summary>
    /// GRANT statements with a class (OBJECT::, SCHEMA::, TYPE::) in a scripts folder (073), read,
    /// scripted and synchronized by the command-line schema compare (072).
    /// </summary>
    [Collection("Console")]
    public class SchemaComparePermissionsTests
    {
        private static readonly string[] Grants =
        {
            "GRANT SELECT ON SCHEMA::[Sales] TO [Writers]",
            "GRANT REFERENCES ON TYPE::[Sales].[Money2] TO [Writers]",
            "GRANT EXECUTE ON OBJECT::[Sales].[AddOrder] TO [Writers]",
        };

        private static readonly string Schema =
            "CREATE ROLE [Writers] AUTHORIZATION [dbo]\nGO\nCREATE SCHEMA [Sales] AUTHORIZATION [dbo]\nGO\n" + Grants[0] + "\nGO\n" +
            "CREATE TYPE [Sales].[Money2] FROM [decimal] (19, 4) NULL\nGO\n" + Grants[1] + "\nGO\n" +
            "CREATE PROCEDURE [Sales].[AddOrder] AS SELECT 1\nGO\n" + Grants[2] + "\nGO\n";

        [Fact]
        public void GrantsOnAClassAreReadScriptedAndSynchronized()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1"), Schema))
                {
                    Assert.Empty(shop1.ParserMessages);
                    Assert.Equal(new[] { 1, 1, 1 }, new[] { shop1.Schemas["[Sales]"].Permissions.Count(), shop1.UserDefinedTypes["Sales", "Money2"].Permissions.Count(), shop1.StoredProcedures["Sales", "AddOrder"].Permissions.Count() });
                }
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                var script = Path.Combine(root, "sync.sql");
                Run(root, "/scriptfile:" + script);
                Run(root, "/synchronize");
                Assert.All(Grants, grant => Assert.Contains(grant, File.ReadAllText(script)));
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1"), null))
                using (var shop2 = RegisterFolder(Path.Combine(root, "shop2"), null))
                {
                    Assert.Empty(shop2.ParserMessages);
                    Assert.All(shop1.CompareWith(shop2), d => Assert.Equal(DifferenceType.Equal, d.Type));
                }
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        private static void Run(string root, string switches)
        {
            var project = new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")) { DatabaseName = "shop1" }, DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) { DatabaseName = "shop2" } };
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
            using (var controller = new CompareController(project) { Parameters = ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(spec, new[] { switches }, false, false) })
            {
                Exception failure = null;
                controller.AddTasks(1 | 2 | 4 | 16 | 32);
                controller.AddTasks(2688);
                Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                Assert.Null(failure);
            }
        }

        private static Database RegisterFolder(string folder, string script)
        {
            Directory.CreateDirectory(folder);
            if (script != null)
                File.WriteAllText(Path.Combine(folder, "schema.sql"), script);
            var database = new Database();
            database.Register(folder, new ScriptDatabaseInformation());
            return database;
        }
    }
}
