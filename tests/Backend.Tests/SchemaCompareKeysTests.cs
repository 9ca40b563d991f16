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
    /// Keys and foreign keys of a scripts folder (073 reading through 014's parser), compared,
    /// scripted and synchronized by the command-line schema compare (072), and written back by
    /// SaveToFolder.
    /// </summary>
    [Collection("Console")]
    public class SchemaCompareKeysTests
    {
        private const string Customers =
            "CREATE TABLE dbo.Customers (CustomerID INT NOT NULL PRIMARY KEY, Name NVARCHAR(50) NULL)\nGO\n" +
            "CREATE TABLE dbo.Invoices (InvoiceID INT NOT NULL, CustomerID INT NULL REFERENCES dbo.Customers (CustomerID), CONSTRAINT PK_Invoices PRIMARY KEY (InvoiceID DESC))\nGO\n";

        private const string Orders =
            "CREATE TABLE [dbo].[Orders] ([OrderID] int NOT NULL, [CustomerID] int NULL)\nGO\n" +
            "ALTER TABLE [dbo].[Orders] ADD CONSTRAINT [PK_Orders] PRIMARY KEY CLUSTERED ([OrderID]) WITH (PAD_INDEX = OFF, FILLFACTOR = 80) ON [PRIMARY]\nGO\n" +
            "ALTER TABLE [dbo].[Orders] ADD [Total] money NULL\nGO\n";

        private const string OrdersForeignKey =
            "ALTER TABLE [dbo].[Orders] WITH NOCHECK ADD CONSTRAINT [FK_Orders_Customers] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[Customers] ([CustomerID]) ON DELETE CASCADE\nGO\n";

        private const string Checks =
            "CREATE TABLE dbo.Items (ItemID INT NOT NULL CHECK (ItemID > 0), Price MONEY NULL DEFAULT (1), CONSTRAINT CK_Items_Price CHECK (Price >= 0), CHECK (Price < 1000), CHECK (ItemID < 1000))\nGO\n" +
            "ALTER TABLE [dbo].[Orders] WITH NOCHECK ADD CONSTRAINT [CK_Orders_Total] CHECK ([Total] >= 0)\nGO\n";

        [Fact]
        public void KeysDeclaredInlineAtTableLevelAndByAlterTableAreRegistered()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                using (var database = RegisterFolder(root, Customers + Orders + OrdersForeignKey))
                {
                    var customers = database.Tables["dbo", "Customers"].Indexes.Cast<RelationalIndex>().Single();
                    Assert.Equal(new object[] { "PK__Customers", true, true, "CustomerID" }, new object[] { customers.Name, customers.SystemNamed, customers.Clustered, customers.Fields.Single().Name });

                    var invoices = database.Tables["dbo", "Invoices"];
                    var invoicesKey = invoices.Indexes.Cast<RelationalIndex>().Single();
                    Assert.Equal(new object[] { "PK_Invoices", false, "InvoiceID", true }, new object[] { invoicesKey.Name, invoicesKey.SystemNamed, invoicesKey.Fields.Single().Name, invoicesKey.Fields.Single().Descending });
                    var inline = invoices.ForeignKeys.Single();
                    Assert.Equal(new object[] { "FK__Invoices__CustomerID", true, "[dbo].[Customers]" }, new object[] { inline.Name, inline.SystemNamed, inline.ReferencedTable.FullyQualifiedName });

                    var orders = database.Tables["dbo", "Orders"];
                    var ordersKey = orders.Indexes.Cast<RelationalIndex>().Single();
                    // The key's WITH options end at their bracket: the statements after it are read too.
                    Assert.Equal(new object[] { "PK_Orders", true, "OrderID", (byte) 80 }, new object[] { ordersKey.Name, ordersKey.PrimaryKey, ordersKey.Fields.Single().Name, ordersKey.FillFactor });
                    Assert.Equal(new[] { "OrderID", "CustomerID", "Total" }, orders.Fields.OrderBy(f => f.Ordinal).Select(f => f.Name));
                    var key = orders.ForeignKeys.Single();
                    Assert.Equal(new object[] { "FK_Orders_Customers", true, ReferentialAction.Cascade, "CustomerID", "[dbo].[Customers]", "CustomerID" },
                        new object[] { key.Name, key.NoCheck, key.DeleteAction, key.Fields.Single().Name, key.ReferencedTable.FullyQualifiedName, key.ReferencedFields.Single().Name });
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AForeignKeyOnlyInTheSourceFolderIsScriptedAndSynchronized()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), Customers + Orders + OrdersForeignKey + Checks).Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), Customers + Orders).Dispose();
                var script = Path.Combine(root, "sync.sql");
                foreach (var switches in new[] { "/scriptfile:" + script, "/synchronize" })
                    using (var controller = new CompareController(NewProject(root)) { Parameters = Parse(switches) })
                    {
                        Exception failure = null;
                        controller.AddTasks(1 | 2 | 4 | 16 | 32);
                        controller.AddTasks(2688);
                        Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                        Assert.Null(failure);
                        Assert.Equal(DifferenceType.Different, controller.Differences.Single(d => d.Name == "[dbo].[Orders]").Type);
                    }
                Assert.Contains("[FK_Orders_Customers] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[Customers] ([CustomerID]) ON DELETE CASCADE", File.ReadAllText(script));
                // Unnamed CHECKs and DEFAULTs are named by kind, table and column (a table-level CHECK by its place).
                Assert.All(new[] { "[CK__Items__ItemID] CHECK", "[CK__Items__4] CHECK", "[DF__Items__Price] DEFAULT" }, name => Assert.Contains(name, File.ReadAllText(script)));
                using (var shop1 = RegisterFolder(Path.Combine(root, "shop1"), null))
                using (var shop2 = RegisterFolder(Path.Combine(root, "shop2"), null))
                {
                    Assert.Equal("FK_Orders_Customers", shop2.Tables["dbo", "Orders"].ForeignKeys.Single().Name);
                    Assert.All(shop1.CompareWith(shop2), d => Assert.Equal(DifferenceType.Equal, d.Type));
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AFolderSavedByTheEngineReadsBackEqual()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                using (var database = RegisterFolder(Path.Combine(root, "shop"), Customers + Orders + OrdersForeignKey + Checks))
                {
                    database.SaveToFolder(Path.Combine(root, "saved"));
                    using (var saved = RegisterFolder(Path.Combine(root, "saved"), null))
                    {
                        Assert.Equal(2, saved.ForeignKeys.Count);
                        Assert.Equal(5, saved.Tables.Sum(t => t.CheckConstraints.Count));
                        Assert.All(database.CompareWith(saved), d => Assert.Equal(DifferenceType.Equal, d.Type));
                    }
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheReportAndThePrintedTableNameEachSideOneWay()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var output = new System.IO.StringWriter();
            var console = Console.Out;
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Customers (id INT NOT NULL)\nGO\n").Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Other (id INT NOT NULL)\nGO\n").Dispose();
                var report = Path.Combine(root, "report.xml");
                Console.SetOut(output);
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/report:" + report) })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.RunPendingTasks(null);
                    controller.RunComparison();
                }
                var statuses = System.Xml.Linq.XDocument.Load(report).Descendants("difference").ToDictionary(e => e.Attribute("fqn").Value, e => e.Attribute("status").Value);
                Assert.Equal("onlyin1", statuses["table-[dbo].[Customers]"]);
                Assert.Equal("onlyin2", statuses["table-[dbo].[Other]"]);
                // The summary marks the side that holds the object, >> for database 1 and << for 2,
                // as the detail section marks their scripts.
                var lines = output.ToString().Split('\n');
                Assert.EndsWith(">>", lines.Single(l => l.Contains("[dbo].[Customers]") && !l.StartsWith(">>")).TrimEnd());
                Assert.EndsWith("<<", lines.Single(l => l.Contains("[dbo].[Other]") && !l.StartsWith("<<")).TrimEnd());
            }
            finally
            {
                Console.SetOut(console);
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheReportPairsEachForeignKeyWithItsOwn()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            const string invoicesKey = "ALTER TABLE [dbo].[Orders] ADD CONSTRAINT [FK_Orders_Invoices] FOREIGN KEY ([OrderID]) REFERENCES [dbo].[Invoices] ([InvoiceID])\nGO\n";
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), Customers + Orders + OrdersForeignKey + invoicesKey).Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), Customers + Orders + invoicesKey).Dispose();
                var report = Path.Combine(root, "report.xml");
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/report:" + report) })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.RunPendingTasks(null);
                    controller.RunComparison();
                }
                Assert.Contains(System.Xml.Linq.XDocument.Load(report).Descendants("line"),
                    l => l.Element("left").Value.Contains("[FK_Orders_Invoices]") && l.Element("right").Value.Contains("[FK_Orders_Invoices]"));
            }
            finally
            {
                ExitCode.ResetLock();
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

        private static Database RegisterFolder(string folder, string script)
        {
            Directory.CreateDirectory(folder);
            if (script != null)
                File.WriteAllText(Path.Combine(folder, "schema.sql"), script);
            var database = new Database();
            database.Register(folder, new ScriptDatabaseInformation());
            return database;
        }

        [Fact]
        public void ACheckConstraintFromAVersion1SnapshotPatchesUpWithNoColumns()
        {
            var bytes = new MemoryStream();
            using (var writer = new NullableBinaryWriter(bytes))
            {
                writer.Write(1f);
                writer.Write("CK_Items_Price");
                writer.Write(false);
                writer.Write(false);
                writer.Write("([Price]>=(0))");
            }
            var constraint = new CheckConstraint(new NullableBinaryReader(new MemoryStream(bytes.ToArray())));
            constraint.PatchUpAfterDeserialization(new Table("dbo", "Items", 0, false));
            Assert.Equal("CK_Items_Price", constraint.Name);
            Assert.Equal(0, constraint.Fields.Count);
        }
    }
}
