using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Facts;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace Backend.Tests
{
    /// <summary>Jobs of the schema engine (073) that no other test class runs.</summary>
    public class EngineJobsTests
    {
        private static MigrationScript Script(string name, string from, string to)
        {
            return new MigrationScript(name, from, to, Enumerable.Empty<ObjectIdentifier>(), null);
        }

        /// <summary>A schema read from a scripts folder holding the one given script.</summary>
        private static Database Register(string script)
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "schema.sql"), script);
                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());
                return database;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AMigrationPlanTakesTheWidestOfOverlappingScriptsAndComparesAcrossTheGaps()
        {
            var plan = VersionedSynchronizationPlanner.GetPlan("1", "10",
                new[] { Script("a", "2", "4"), Script("b", "3", "6"), Script("c", "7", "8") });

            Assert.Equal(new[] { "b", "c" }, plan.MigrationScripts.Select(s => s.Name));
            Assert.Equal(new[] { "-3", "3-6b", "6-7", "7-8c", "8-10" },
                plan.PlanItems.Select(i => i.FromVersion?.Version + "-" + i.ToVersion.Version + i.Script?.Name));
        }

        [Fact]
        public void AMigrationScriptOutsideThePlannedRangeIsRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                VersionedSynchronizationPlanner.GetPlan("3", "10", new[] { Script("early", "1", "4") }));
        }

        [Fact]
        public void ComparingTwoFoldersFindsTheChangedTableAndTheTableOnlyInOne()
        {
            var source = Register("CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\nCREATE TABLE dbo.Notes (id INT)\nGO\n");
            var target = Register("CREATE TABLE dbo.Orders (id INT)\nGO\n");

            var differences = source.CompareWith(target).Where(d => d.DatabaseObjectType == ObjectType.Table)
                .ToDictionary(d => d.Name, d => d.Type);

            Assert.Equal(DifferenceType.Different, differences.Single(d => d.Key.Contains("Orders")).Value);
            Assert.Equal(DifferenceType.OnlyIn1, differences.Single(d => d.Key.Contains("Notes")).Value);
        }

        [Fact]
        public void TheDeploymentScriptCreatesTheMissingTableAndComesWithWarnings()
        {
            var source = Register("CREATE TABLE dbo.Orders (id INT)\nGO\nCREATE TABLE dbo.Notes (id INT)\nGO\n");
            var target = Register("CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\n");
            var differences = source.CompareWith(target);
            foreach (var difference in differences)
                difference.Selected = true;

            var work = new Work();
            work.BuildFromDifferences(differences, ZalriLio.DalbeBex.Engine.Options.Default, true);

            Assert.Contains("CREATE TABLE [dbo].[Notes]", work.ExecutionBlock.ToString());
            // The target's column "total", absent from the source, would be dropped with its data.
            Assert.Contains(work.Warnings, w => w.MessageTypeID == "TableColumnDropDataLoss");
        }

        [Fact]
        public void AComputedColumnWhoseFormulaChangedIsDroppedAndAddedAgain()
        {
            var source = Register("CREATE TABLE dbo.Orders (qty INT, price INT, total AS (qty * price))\nGO\n");
            var differences = source.CompareWith(Register("CREATE TABLE dbo.Orders (qty INT, price INT, total AS (qty + price))\nGO\n"));
            foreach (var difference in differences)
                difference.Selected = true;

            var work = new Work();
            work.BuildFromDifferences(differences, ZalriLio.DalbeBex.Engine.Options.Default, true);

            var script = work.ExecutionBlock.ToString();
            Assert.Contains("DROP COLUMN [total]", script);
            Assert.Contains("ADD [total] AS (qty * price)", script);
        }

        [Fact]
        public void TheDeploymentScriptAddsANewTablesKeysAndIndexInOneStatementEach()
        {
            var source = Register("CREATE TABLE dbo.Notes (id INT NOT NULL CONSTRAINT PK_Notes PRIMARY KEY, body INT," +
                                  " parent INT CONSTRAINT FK_Notes_Notes REFERENCES dbo.Notes (id))\nGO\n" +
                                  "CREATE UNIQUE INDEX IX_Notes_body ON dbo.Notes (body DESC) INCLUDE (id)\nGO\n");
            var differences = source.CompareWith(Register("CREATE TABLE dbo.Orders (id INT)\nGO\n"));
            foreach (var difference in differences)
                difference.Selected = true;

            var work = new Work();
            work.BuildFromDifferences(differences, ZalriLio.DalbeBex.Engine.Options.Default, true);

            var script = work.ExecutionBlock.ToString();
            Assert.Contains("CREATE UNIQUE NONCLUSTERED INDEX [IX_Notes_body] ON [dbo].[Notes] ([body] DESC) INCLUDE ([id])", script);
            Assert.Contains("ADD CONSTRAINT [PK_Notes] PRIMARY KEY CLUSTERED ([id])", script);
            Assert.Contains("ALTER TABLE [dbo].[Notes] ADD CONSTRAINT [FK_Notes_Notes] FOREIGN KEY ([parent]) REFERENCES [dbo].[Notes] ([id])", script);
            Assert.DoesNotContain("CREATE CREATE", script);
            Assert.DoesNotContain("ADD ALTER TABLE", script);
        }

        [Fact]
        public void AFoldersTableKeepsItsCheckConstraintAndForeignKey()
        {
            var database = Register("CREATE TABLE dbo.A (id INT NOT NULL PRIMARY KEY)\nGO\n" +
                                    "CREATE TABLE dbo.B (id INT, a_id INT, b_id INT REFERENCES dbo.C (id) ON DELETE CASCADE, CONSTRAINT CK_B CHECK (id > 0)," +
                                    " CONSTRAINT FK_B_A FOREIGN KEY (a_id) REFERENCES dbo.A (id))\nGO\nCREATE TABLE dbo.C (id INT NOT NULL PRIMARY KEY)\nGO\n");

            var table = database.Tables["dbo", "B"];
            Assert.Equal("CK_B", table.CheckConstraints.Single().Name);
            var named = table.ForeignKeys.Single(k => !k.SystemNamed);
            Assert.Equal(new[] { "FK_B_A", "a_id", "[dbo].[A]", "id" },
                new[] { named.Name, named.Fields.Single().Name, named.ReferencedTable.FullyQualifiedName, named.ReferencedFields.Single().Name });
            var inline = table.ForeignKeys.Single(k => k.SystemNamed);
            Assert.Equal("[dbo].[C]", inline.ReferencedTable.FullyQualifiedName);
            Assert.Equal(ReferentialAction.Cascade, inline.DeleteAction);
        }

        [Fact]
        public void TheUsageFactsOfAFolderCountItsTablesAndSeeAnNtextColumn()
        {
            var facts = (Dictionary<string, object>)DatabaseFurFacts.GetPropertiesForDatabase(
                Register("CREATE TABLE dbo.Notes (id INT, body NTEXT)\nGO\n"));

            Assert.Equal("folder", facts["type"]);
            Assert.Equal(1, ((Dictionary<string, int>)facts["object-count-by-type"])["Table"]);
            Assert.Equal(true, ((Dictionary<string, object>)facts["datatype-usage"])["contains-text-ntext-image-columns"]);
            // Asked about no database, the facts say so instead of failing.
            Assert.Equal("{ empty = empty }", DatabaseFurFacts.GetPropertiesForDatabase(null).ToString());
        }

        [Fact]
        public void AFolderWithABadStatementKeepsItsOtherObjectsAndReportsTheLine()
        {
            var database = Register("CREATE TABLE dbo.Orders (id INT)\nGO\nCREATE PROCEDURE dbo.GetOrders AS SELECT id FROM dbo.Orders\nGO\n" +
                                    "CREATE TABLE dbo.Lines (id INT,, qty INT)\nGO\n");

            Assert.NotNull(database.StoredProcedures["dbo", "GetOrders"]);
            var message = Assert.Single(database.ParserMessages);
            Assert.Equal(ParserMessageType.InvalidSyntax, message.Type);
            Assert.Equal(5, message.LineNumber);
        }

        [Fact]
        public void ASnapshotStreamReadsBackAndAStreamThatIsNoSnapshotIsRefused()
        {
            var saved = new MemoryStream();
            Register("CREATE TABLE dbo.Orders (id INT)\nGO\n").SaveToStream(saved);
            var readBack = new Database();
            readBack.LoadFromStream(new MemoryStream(saved.ToArray()));
            Assert.Equal("id", readBack.Tables["dbo", "Orders"].Fields.Single().Name);

            var other = new MemoryStream();
            new NullableBinaryWriter(other).Write("SNAPSHOT");
            Assert.Throws<InvalidSnapshotFileException>(() => new Database().LoadFromStream(new MemoryStream(other.ToArray())));
        }

        [Fact]
        public void MappedTablesAndSchemasPairTheirObjectsAndAFilterLeavesOutTheView()
        {
            var source = Register("CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\nCREATE VIEW dbo.AllOrders AS SELECT id FROM dbo.Orders\nGO\n");
            var target = Register("CREATE TABLE dbo.OrdersV2 (id INT, total MONEY)\nGO\n");
            var mappings = new DalbeBexOwnerMappings(false);
            mappings.CreateMappings(source, target);
            mappings.TableMappings.Join(source.Tables["dbo", "Orders"], target.Tables["dbo", "OrdersV2"]);

            var differences = source.CompareWith(target, ZalriLio.DalbeBex.Engine.Options.Default, mappings);
            Assert.Equal(DifferenceType.Equal, differences.Single(d => d.DatabaseObjectType == ObjectType.Table).Type);
            var filter = new DifferenceFilter();
            filter.SetObjectTypeExclude(ObjectType.View);
            Assert.False(filter.DifferenceIncluded(differences.Single(d => d.DatabaseObjectType == ObjectType.View)));
            var withSchema = Register("CREATE SCHEMA sales\nGO\nCREATE PROCEDURE sales.GetOrders AS SELECT 1\nGO\n");
            var withDbo = Register("CREATE PROCEDURE dbo.GetOrders AS SELECT 1\nGO\n");
            var owners = new DalbeBexOwnerMappings(false);
            owners.CreateMappings(withSchema, withDbo);
            owners.Join(withSchema.Schemas["[sales]"], withDbo.Schemas["[dbo]"]);
            // With schema sales mapped to dbo the two procedures pair up, rather than one only in each.
            Assert.Single(withSchema.CompareWith(withDbo, null, owners), d => d.DatabaseObjectType == ObjectType.StoredProcedure);
            // A mapping of nothing to nothing is refused.
            Assert.Throws<ArgumentException>(() => mappings.TableMappings.Join(null, null));
        }

        [Fact]
        public void SynchronisingAFolderWritesTheNewTableButNotPastAReadOnlyFile()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var targetFolder = Path.Combine(root, "target");
            Directory.CreateDirectory(targetFolder);
            try
            {
                var orders = Path.Combine(targetFolder, "Orders.sql");
                File.WriteAllText(orders, "CREATE TABLE dbo.Orders (id INT)\nGO\n");
                var target = new Database();
                target.Register(targetFolder, new ScriptDatabaseInformation());
                var differences = Register("CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\nCREATE TABLE dbo.Notes (id INT)\nGO\n").CompareWith(target);
                foreach (var difference in differences)
                    difference.Selected = true;
                var work = new Work();
                work.BuildFromDifferences(differences, ZalriLio.DalbeBex.Engine.Options.Default, true, new ScriptDatabaseInformation(), null);

                File.SetAttributes(orders, FileAttributes.ReadOnly);
                var refused = Assert.Throws<AggregateException>(() => work.ScriptSynchronizationActions.Check());
                Assert.IsType<DalbeBexException>(refused.InnerException);
                File.SetAttributes(orders, FileAttributes.Normal);
                work.ScriptSynchronizationActions.Execute();

                var readBack = new Database();
                readBack.Register(targetFolder, new ScriptDatabaseInformation());
                Assert.Equal(new[] { "id", "total" }, readBack.Tables["dbo", "Orders"].Fields.Select(f => f.Name));
                Assert.NotNull(readBack.Tables["dbo", "Notes"]);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AnAssemblyBesideTheScriptsIsReadAndAMissingOneIsReported()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var built = typeof(EngineJobsTests).Assembly;
                File.Copy(built.Location, Path.Combine(folder, "Sales.dll"));
                File.WriteAllText(Path.Combine(folder, "Sales.sql"), "CREATE ASSEMBLY [Sales] FROM '/build/Sales.dll' WITH PERMISSION_SET = SAFE\nGO\n");
                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());
                Assert.Equal(built.ManifestModule.ModuleVersionId, database.Assemblies["[Sales]"].MvID);

                File.Delete(Path.Combine(folder, "Sales.dll"));
                var error = Assert.Throws<DalbeBexException>(() => new Database().Register(folder, new ScriptDatabaseInformation()));
                Assert.Equal("Failed to locate the assembly file for the CLR assembly Sales.", error.Message);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ARecreatedSynonymGetsItsPermissionsGrantedAgain()
        {
            const string tables = "CREATE TABLE dbo.A (id INT)\nGO\nCREATE TABLE dbo.B (id INT)\nGO\n";
            var source = Register(tables + "CREATE SYNONYM dbo.S FOR dbo.A\nGO\n");
            var target = Register(tables + "CREATE SYNONYM dbo.S FOR dbo.B\nGO\n");
            // Both sides grant the same permission (the folder reader reads no grants on synonyms).
            foreach (var database in new[] { source, target })
                database.Synonyms["dbo", "S"].Permissions.Add("public", new PermissionLevel("SELECT"), PermissionStatementType.Grant);
            var differences = source.CompareWith(target);
            foreach (var difference in differences)
                difference.Selected = true;

            var work = new Work();
            work.BuildFromDifferences(differences, ZalriLio.DalbeBex.Engine.Options.Default, true);

            // The synonym is dropped and created again, which takes its grants with it.
            var script = work.ExecutionBlock.ToString();
            Assert.Contains("DROP SYNONYM [dbo].[S]", script);
            Assert.Matches(@"GRANT SELECT ON (OBJECT::)?\[dbo\]\.\[S\] TO \[public\]", script);
        }

        [Fact]
        public void TheSqlBackupRestoreCommandQuotesADatabaseNameWithAnApostrophe()
        {
            var backup = new BackupOptions { ProviderOfBackup = ZalriLio.DalbeBex.Engine.Deployment.BackupProvider.SQB, DatabaseName = "O'Brien", Folder = @"C:\Backups", Filename = "shop.sqb" };

            var restore = new ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.BackupCommandGenerator(backup).GetPostSQL();

            // The restore command sits inside N'...', so the name's quote is doubled as in the backup command.
            Assert.Contains("RESTORE DATABASE [O''Brien]", restore);
            Assert.DoesNotContain("[O'Brien]", restore);
        }

        [Fact]
        public void AFullTextIndexWithNoColumnsIsCreatedWithoutAColumnListWhenFieldsAreInlined()
        {
            var source = Register("CREATE TABLE dbo.Doc (Id INT NOT NULL CONSTRAINT PK_Doc PRIMARY KEY, Body NVARCHAR(MAX) NULL)\nGO\n" +
                                  "CREATE FULLTEXT CATALOG DocsCatalog\nGO\nCREATE FULLTEXT INDEX ON dbo.Doc KEY INDEX PK_Doc ON DocsCatalog\nGO\n");
            var differences = source.CompareWith(Register("CREATE TABLE dbo.Orders (id INT)\nGO\n"));
            foreach (var difference in differences)
                difference.Selected = true;

            var work = new Work();
            work.BuildFromDifferences(differences, ZalriLio.DalbeBex.Engine.Options.Default | ZalriLio.DalbeBex.Engine.Options.InlineFulltextFields, true);

            Assert.Contains("CREATE FULLTEXT INDEX ON [dbo].[Doc] KEY INDEX [PK_Doc] ON [DocsCatalog]", work.ExecutionBlock.ToString());
        }

        [Fact]
        public void AMigrationScriptFileWrittenFromNonAsciiTextHasTheSameContentAsThatText()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sql");
            try
            {
                var text = new StringScript("UPDATE dbo.Notes SET body = N'caf\u00e9'");
                var file = new FileScript(path);
                file.CopyFrom(text);

                Assert.True(file.ContentEquals(text));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
