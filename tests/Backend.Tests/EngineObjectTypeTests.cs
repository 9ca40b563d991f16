using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace Backend.Tests
{
    /// <summary>The object kinds (073's ObjectType) as the script folder writer and reader see them.</summary>
    public class EngineObjectTypeTests
    {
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
        public void ARemoteServiceBindingOnlyInTheSourceIsCreatedByTheDeploymentScript()
        {
            // The binding reports one name of its kind and the deployment's switch tests another.
            var source = Register("CREATE USER [Relay] WITHOUT LOGIN\nGO\n" +
                "CREATE REMOTE SERVICE BINDING [ToAudit] TO SERVICE '//Audit/Service' WITH USER = [Relay]\nGO\n");
            var target = Register("CREATE USER [Relay] WITHOUT LOGIN\nGO\n");
            var differences = source.CompareWith(target);
            foreach (var difference in differences)
                difference.Selected = true;

            var work = new Work();
            work.BuildFromDifferences(differences, ZalriLio.DalbeBex.Engine.Options.Default, true);

            Assert.Contains("CREATE REMOTE SERVICE BINDING [ToAudit]", work.ExecutionBlock.ToString());
        }

        [Fact]
        public void ARemoteServiceBindingKeepsAnApostropheInItsServiceName()
        {
            var source = Register("CREATE USER [Relay] WITHOUT LOGIN\nGO\n" +
                "CREATE REMOTE SERVICE BINDING [ToAudit] TO SERVICE '//Audit/Owner''s Service' WITH USER = [Relay]\nGO\n");
            var differences = source.CompareWith(Register("CREATE USER [Relay] WITHOUT LOGIN\nGO\n"));
            foreach (var difference in differences)
                difference.Selected = true;

            var work = new Work();
            work.BuildFromDifferences(differences, ZalriLio.DalbeBex.Engine.Options.Default, true);

            Assert.Contains("TO SERVICE '//Audit/Owner''s Service'", work.ExecutionBlock.ToString());
        }

        [Fact]
        public void FolderPrefixSettingsReadBackUnderAnyNameOfAKind()
        {
            var options = ScriptDatabaseInformation.WriteToFileOptions.FromXml(
                "<WriteToFileOptions><Prefixes><UserTable>Tabellen</UserTable><Role>Rollen</Role></Prefixes></WriteToFileOptions>");
            Assert.Equal("Tabellen", options.ObjectPrefixes[(int)ObjectType.Table]);
            Assert.Equal("Rollen", options.ObjectPrefixes[(int)ObjectType.DatabaseRole]);

            var written = new MemoryStream();
            options.WriteXml(written);
            Assert.Equal(options, ScriptDatabaseInformation.WriteToFileOptions.FromXml(new MemoryStream(written.ToArray())));
        }

        [Fact]
        public void ATableAViewAndARoleSavedToAFolderLandInTheirSubfoldersAndReadBack()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var source = Path.Combine(root, "source");
            var target = Path.Combine(root, "target");
            Directory.CreateDirectory(source);
            Directory.CreateDirectory(target);
            try
            {
                File.WriteAllText(Path.Combine(source, "schema.sql"),
                    "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n" +
                    "CREATE VIEW dbo.AllOrders AS SELECT id FROM dbo.Orders\nGO\n" +
                    "CREATE ROLE Clerks\nGO\n");
                var database = new Database();
                database.Register(source, new ScriptDatabaseInformation());

                database.SaveToFolder(target);

                var written = Directory.GetFiles(target, "*.sql", SearchOption.AllDirectories)
                    .Select(f => f.Substring(target.Length + 1).Replace('/', '\\')).ToList();
                Assert.Contains(@"Tables\dbo.Orders.sql", written);
                Assert.Contains(@"Views\dbo.AllOrders.sql", written);
                Assert.Contains(@"Security\Roles\Clerks.sql", written);

                var readBack = new Database();
                readBack.Register(target, new ScriptDatabaseInformation());
                Assert.Equal("id", readBack.Tables["dbo", "Orders"].Fields.Single().Name);
                Assert.Contains("FROM dbo.Orders", readBack.Views["dbo", "AllOrders"].Text);
                Assert.Contains(readBack.Roles.Cast<Role>(), r => r.Name == "Clerks" && r.ObjectType == ObjectType.DatabaseRole);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
