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
    /// Functions, procedures and triggers that set session options, and an indexed view, of a
    /// scripts folder (073 reading through 014's parser), scripted and synchronized by the
    /// command-line schema compare (072).
    /// </summary>
    [Collection("Console")]
    public class SchemaCompareFunctionsTests
    {
        private const string Modules =
            "CREATE TABLE [dbo].[T] ([Id] int NOT NULL, [Yr] int NOT NULL)\nGO\n" +
            "CREATE FUNCTION [dbo].[Twice] (@n int) RETURNS int AS BEGIN RETURN @n * 2 END\nGO\n" +
            "CREATE FUNCTION [dbo].[Ids] () RETURNS TABLE AS RETURN (SELECT [Id] FROM [dbo].[T])\nGO\n" +
            "CREATE FUNCTION [dbo].[Years] () RETURNS @r TABLE ([Yr] int NOT NULL DEFAULT (2000)) AS BEGIN INSERT @r SELECT [Yr] FROM [dbo].[T] RETURN END\nGO\n" +
            "CREATE PROCEDURE [dbo].[Quiet] AS SET NOCOUNT ON SELECT 1\nGO\n" +
            "CREATE TRIGGER [dbo].[T_Ins] ON [dbo].[T] FOR INSERT AS SET NOCOUNT ON SELECT 2\nGO\n" +
            "CREATE VIEW [dbo].[AV] WITH SCHEMABINDING AS SELECT [Id], [Yr] FROM [dbo].[T]\nGO\n" +
            "CREATE UNIQUE CLUSTERED INDEX [IX_AV] ON [dbo].[AV] ([Id], [Yr])\nGO\n";

        [Fact]
        public void ModulesAndAnIndexedViewAreCreatedAndSynchronizedOntoAnEmptyFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), Modules).Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), null).Dispose();
                var script = Path.Combine(root, "sync.sql");
                Run(root, "/scriptfile:" + script);
                Assert.All(new[] { "CREATE FUNCTION [dbo].[Twice]", "CREATE FUNCTION [dbo].[Ids]", "DEFAULT (2000)", "CREATE PROCEDURE [dbo].[Quiet]",
                    "CREATE TRIGGER [dbo].[T_Ins]", "CREATE UNIQUE CLUSTERED INDEX [IX_AV] ON [dbo].[AV] ([Id], [Yr])" }, s => Assert.Contains(s, File.ReadAllText(script)));
                Run(root, "/synchronize");
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1"), null))
                using (var shop2 = RegisterFolder(Path.Combine(root, "shop2"), null))
                {
                    Assert.Equal(new object[] { 3, "IX_AV" }, new object[] { shop2.Functions.Count, shop2.Views["dbo", "AV"].Indexes.Single().Name });
                    Assert.Contains("SET NOCOUNT ON", shop2.StoredProcedures["dbo", "Quiet"].Text);
                    Assert.All(shop1.CompareWith(shop2), d => Assert.Equal(DifferenceType.Equal, d.Type));
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AFunctionWhoseBodyDiffersIsAltered()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), Modules).Dispose();
                // Years is created with ANSI_NULLS OFF in shop2 only.
                RegisterFolder(Path.Combine(root, "shop2"), Modules.Replace("@n * 2", "@n + @n").Replace("CREATE FUNCTION [dbo].[Years]", "SET ANSI_NULLS OFF\nGO\nCREATE FUNCTION [dbo].[Years]")
                    .Replace("CREATE PROCEDURE", "SET ANSI_NULLS ON\nGO\nCREATE PROCEDURE")).Dispose();
                var script = Path.Combine(root, "sync.sql");
                Run(root, "/scriptfile:" + script, c => Assert.All(new[] { "[dbo].[Twice]", "[dbo].[Years]" }, n => Assert.Equal(DifferenceType.Different, c.Differences.Single(d => d.Name == n).Type)));
                Assert.Contains("ALTER FUNCTION [dbo].[Twice] (@n int) RETURNS int AS BEGIN RETURN @n * 2 END", File.ReadAllText(script));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static void Run(string root, string switches, Action<CompareController> check = null)
        {
            var project = new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")) { DatabaseName = "shop1" }, DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) { DatabaseName = "shop2" } };
            using (var controller = new CompareController(project) { Parameters = Parse(switches) })
            {
                Exception failure = null;
                controller.AddTasks(1 | 2 | 4 | 16 | 32);
                controller.AddTasks(2688);
                Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                Assert.Null(failure);
                check?.Invoke(controller);
            }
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
