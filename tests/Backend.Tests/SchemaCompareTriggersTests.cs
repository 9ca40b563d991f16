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
    /// DML triggers of a table and a view, a synonym, a full-text catalog and a table type of a scripts folder
    /// (073), scripted and synchronized by the command-line schema compare (072).
    /// </summary>
    [Collection("Console")]
    public class SchemaCompareTriggersTests
    {
        private const string Schema =
            "CREATE TYPE [dbo].[Code] FROM [varchar] (10) NOT NULL\nGO\n" +
            "CREATE TYPE [dbo].[LineItems] AS TABLE ( [Id] [int] NOT NULL PRIMARY KEY, [Qty] [int] NOT NULL DEFAULT ((1)), [Price] [money] NULL CHECK ([Price] > 0) )\nGO\n" +
            "CREATE TABLE [dbo].[A] ([Id] int NOT NULL, [Qty] int NULL)\nGO\n" +
            "CREATE TRIGGER [dbo].[A_One] ON [dbo].[A] FOR INSERT AS UPDATE [dbo].[A] SET [Qty] = 1\nGO\n" +
            "CREATE TRIGGER [dbo].[A_Two] ON [dbo].[A] FOR DELETE AS UPDATE [dbo].[A] SET [Qty] = 2\nGO\n" +
            "CREATE SYNONYM [dbo].[Cust] FOR [sales].[Customer]\nGO\n" +
            "CREATE FULLTEXT CATALOG [DocsCatalog] WITH ACCENT_SENSITIVITY = ON\nGO\n" +
            "ALTER AUTHORIZATION ON FULLTEXT CATALOG::[DocsCatalog] TO [Readers]\nGO\n" +
            "CREATE VIEW [dbo].[V] AS SELECT [Id], [Qty] FROM [dbo].[A]\nGO\n" +
            "CREATE TRIGGER [dbo].[V_Ins] ON [dbo].[V] INSTEAD OF INSERT AS INSERT INTO [dbo].[A] ([Id]) SELECT [Id] FROM inserted\nGO\n";

        [Fact]
        public void AFolderIsScriptedAndSynchronizedOntoAnEmptyFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), Schema).Dispose();
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                var script = Path.Combine(root, "sync.sql");
                Run(root, "/scriptfile:" + script).Dispose();
                Run(root, "/synchronize").Dispose();
                var text = File.ReadAllText(script);
                Assert.All(new[] { "CREATE TRIGGER [dbo].[A_One]", "CREATE TRIGGER [dbo].[A_Two]", "CREATE TRIGGER [dbo].[V_Ins]", "CREATE SYNONYM [dbo].[Cust] FOR [sales].[Customer]", "CREATE FULLTEXT CATALOG [DocsCatalog]", "AUTHORIZATION [Readers]" },
                    s => Assert.Contains(s, text));
                var type = text.Substring(text.IndexOf("CREATE TYPE [dbo].[LineItems] AS TABLE", StringComparison.Ordinal));
                type = type.Substring(0, type.IndexOf("\nGO", StringComparison.Ordinal));
                Assert.All(new[] { "PRIMARY KEY", "[Qty] [int] NOT NULL DEFAULT ((1))", "CHECK (" }, s => Assert.Contains(s, type));
                Assert.DoesNotContain("CONSTRAINT", type);

                var tableFile = Directory.GetFiles(Path.Combine(root, "shop2"), "*.sql", SearchOption.AllDirectories).Single(f => File.ReadAllText(f).Contains("CREATE TABLE [dbo].[A]"));
                Assert.Contains("CREATE TRIGGER [dbo].[A_Two]", File.ReadAllText(tableFile));
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1"), null))
                using (var shop2 = RegisterFolder(Path.Combine(root, "shop2"), null))
                {
                    Assert.Empty(shop2.ParserMessages);
                    Assert.Equal(2, shop2.Tables["dbo", "A"].Triggers.Count);
                    Assert.All(shop1.CompareWith(shop2), d => Assert.Equal(DifferenceType.Equal, d.Type));
                }
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ATriggerWhoseBodyDiffersMakesItsTableDifferentAndIsAltered()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), Schema).Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), Schema.Replace("SET [Qty] = 2", "SET [Qty] = 3")).Dispose();
                var script = Path.Combine(root, "sync.sql");
                using (var controller = Run(root, "/scriptfile:" + script))
                    Assert.Equal(DifferenceType.Different, controller.Differences.Single(d => d.Name == "[dbo].[A]").Type);
                Assert.Contains("ALTER TRIGGER [dbo].[A_Two]", File.ReadAllText(script));
                Assert.DoesNotContain("[A_One]", File.ReadAllText(script));
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TriggersAreScriptedUnderTheirFilesSetOptionsOneGoABatch()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE [dbo].[A] ([Id] int NULL)\nGO\nCREATE TRIGGER [dbo].[A_One] ON [dbo].[A] FOR INSERT AS PRINT 1\nGO\n" +
                    "SET QUOTED_IDENTIFIER OFF\nGO\nCREATE TRIGGER [dbo].[A_Q] ON [dbo].[A] FOR DELETE AS PRINT \"x\"\nGO\n").Dispose();
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                var script = Path.Combine(root, "sync.sql");
                Run(root, "/scriptfile:" + script).Dispose();
                // The script's header sets QUOTED_IDENTIFIER and ANSI_NULLS ON; only A_Q, after its file's SET, is created under QUOTED_IDENTIFIER OFF.
                var text = File.ReadAllText(script);
                Assert.DoesNotContain("ANSI_NULLS OFF", text);
                Assert.DoesNotMatch(@"GO\s+GO", text);
                var off = text.IndexOf("SET QUOTED_IDENTIFIER OFF", StringComparison.Ordinal);
                Assert.Equal(off, text.LastIndexOf("SET QUOTED_IDENTIFIER OFF", StringComparison.Ordinal));
                Assert.StartsWith("SET QUOTED_IDENTIFIER OFF\r\nGO\r\nCREATE TRIGGER [dbo].[A_Q]", text.Substring(off));
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ATriggerOrderIsScriptedSynchronizedAndComparedUnlessIgnored()
        {
            const string ordered = "CREATE TABLE [dbo].[A] ([Id] int NOT NULL)\nGO\n" +
                "CREATE TRIGGER [dbo].[A_One] ON [dbo].[A] FOR INSERT AS PRINT 1\nGO\nCREATE TRIGGER [dbo].[A_Two] ON [dbo].[A] FOR INSERT AS PRINT 2\nGO\n" +
                "EXEC sp_settriggerorder N'[dbo].[A_One]', 'last', 'insert', null\nGO\n";
            var setFirst = "EXEC sp_settriggerorder N'[dbo].[A_Two]', 'first', 'insert', null";
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), ordered + setFirst + "\nGO\n").Dispose();
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                var script = Path.Combine(root, "sync.sql");
                Run(root, "/scriptfile:" + script).Dispose();
                Run(root, "/synchronize").Dispose();
                Assert.Contains(setFirst, File.ReadAllText(script));
                Assert.Contains("EXEC sp_settriggerorder N'[dbo].[A_One]', 'last', 'insert', null", File.ReadAllText(script));
                Assert.Contains(setFirst, File.ReadAllText(Directory.GetFiles(Path.Combine(root, "shop2"), "*.sql", SearchOption.AllDirectories).Single()));
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1"), null))
                using (var shop2 = RegisterFolder(Path.Combine(root, "shop2"), null))
                    Assert.All(shop1.CompareWith(shop2), d => Assert.Equal(DifferenceType.Equal, d.Type));

                // The same folder without A_Two's order.
                Directory.Delete(Path.Combine(root, "shop2"), true);
                RegisterFolder(Path.Combine(root, "shop2"), ordered).Dispose();
                script = Path.Combine(root, "update.sql");
                using (var controller = Run(root, "/scriptfile:" + script))
                    Assert.Equal(DifferenceType.Different, controller.Differences.Single(d => d.Name == "[dbo].[A]").Type);
                Assert.Contains(setFirst, File.ReadAllText(script));
                Assert.DoesNotContain("ALTER TRIGGER", File.ReadAllText(script));
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1"), null))
                using (var shop2 = RegisterFolder(Path.Combine(root, "shop2"), null))
                    Assert.Equal(DifferenceType.Equal, shop1.CompareWith(shop2, ZalriLio.DalbeBex.Engine.Options.Default.Plus(ZalriLio.DalbeBex.Engine.Options.IgnoreTriggerOrder)).Single(d => d.Name == "[dbo].[A]").Type);
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        private static CompareController Run(string root, string switches)
        {
            var controller = new CompareController(NewProject(root)) { Parameters = Parse(switches) };
            Exception failure = null;
            controller.AddTasks(1 | 2 | 4 | 16 | 32);
            controller.AddTasks(2688);
            Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
            Assert.Null(failure);
            return controller;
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
