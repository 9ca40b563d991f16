extern alias SchemaCompare;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils.CommandLine;
using Program = SchemaCompare::ZalriLio.DalbeBex.CommandLine.Program;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace Backend.Tests
{
    /// <summary>
    /// What a scripts folder (073) keeps for its second pass: descriptions, bound rules and
    /// defaults, trigger order and permissions, read, compared, scripted and synchronized by the
    /// command-line schema compare (072).
    /// </summary>
    [Collection("Console")]
    public class SchemaComparePostProcessTests
    {
        private const string Shared =
            "CREATE RULE [dbo].[Positive] AS @value > 0\nGO\nCREATE DEFAULT [dbo].[Zero] AS 0\nGO\nCREATE ROLE [Readers] AUTHORIZATION [dbo]\nGO\n";

        private const string Table =
            "CREATE TABLE [dbo].[A] ([ID] int NOT NULL, [Qty] int NULL)\nGO\n" +
            "ALTER TABLE [dbo].[A] ADD CONSTRAINT [PK_A] PRIMARY KEY CLUSTERED ([ID])\nGO\n" +
            "EXEC sp_addextendedproperty N'MS_Description', N'Yearly rows', 'SCHEMA', N'dbo', 'TABLE', N'A', NULL, NULL\nGO\n" +
            "EXEC sp_addextendedproperty N'MS_Description', N'Quantity', 'SCHEMA', N'dbo', 'TABLE', N'A', 'COLUMN', N'Qty'\nGO\n" +
            "EXEC sp_bindrule N'[dbo].[Positive]', N'[dbo].[A].[Qty]'\nGO\n" +
            "EXEC sp_bindefault N'[dbo].[Zero]', N'[dbo].[A].[Qty]'\nGO\n";

        private const string Grant = "GRANT SELECT ON [dbo].[A] TO [Readers]\nGO\n";

        [Fact]
        public void DescriptionsBindingsAndAGrantAreReadScriptedAndSynchronized()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), Table + Grant).Dispose();
                File.WriteAllText(Path.Combine(root, "shop1", "shared.sql"), Shared);
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                var script = Run(root, "/scriptfile:" + Path.Combine(root, "new.sql"), "/synchronize");
                Assert.All(new[] { "sp_addextendedproperty N'MS_Description', N'Yearly rows', 'SCHEMA', N'dbo', 'TABLE', N'A'",
                    "sp_addextendedproperty N'MS_Description', N'Quantity', 'SCHEMA', N'dbo', 'TABLE', N'A', 'COLUMN', N'Qty'",
                    "sp_bindrule N'[dbo].[Positive]', N'[dbo].[A].[Qty]'", "sp_bindefault N'[dbo].[Zero]', N'[dbo].[A].[Qty]'",
                    "GRANT SELECT ON [dbo].[A] TO [Readers]" }, line => Assert.Contains(line, script));
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1"), null))
                using (var shop2 = RegisterFolder(Path.Combine(root, "shop2"), null))
                {
                    var qty = shop2.Tables["dbo", "A"].Fields["Qty"];
                    Assert.Equal(new object[] { 2, 1, "[dbo].[Positive]", "[dbo].[Zero]" },
                        new object[] { shop2.Tables["dbo", "A"].ExtendedProperties.Count, shop2.Tables["dbo", "A"].Permissions.Count(), qty.Rule.FullyQualifiedName, qty.Default.FullyQualifiedName });
                    Assert.Equal(DifferenceType.Equal, shop1.CompareWith(shop2).Single(d => d.Name == "[dbo].[A]").Type);
                }

                // A copy with the description changed and the GRANT left out.
                Directory.Delete(Path.Combine(root, "shop2"), true);
                RegisterFolder(Path.Combine(root, "shop2"), Table.Replace("Yearly rows", "Rows")).Dispose();
                File.WriteAllText(Path.Combine(root, "shop2", "shared.sql"), Shared);
                script = Run(root, "/scriptfile:" + Path.Combine(root, "update.sql"));
                Assert.Contains("sp_updateextendedproperty N'MS_Description', N'Yearly rows'", script);
                Assert.Contains("GRANT SELECT ON [dbo].[A] TO [Readers]", script);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Runs the command-line compare of shop1 with shop2 once per switch; the first switch's
        /// script file is returned. The table is reported different each time.
        /// </summary>
        private static string Run(string root, params string[] switches)
        {
            foreach (var switchText in switches)
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse(switchText) })
                {
                    Exception failure = null;
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.AddTasks(2688);
                    var result = controller.RunPendingTasks((sender, e) => failure = e.WorkerException);
                    Assert.True(failure == null, failure?.ToString());
                    Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, result);
                    Assert.NotEqual(DifferenceType.Equal, controller.Differences.Single(d => d.Name == "[dbo].[A]").Type);
                }
            return File.ReadAllText(switches[0].Substring("/scriptfile:".Length));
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
