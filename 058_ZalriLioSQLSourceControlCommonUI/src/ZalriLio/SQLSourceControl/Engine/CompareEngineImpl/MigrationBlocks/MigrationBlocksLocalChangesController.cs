using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Migrations.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.Vcs.Definitions.Utils.IO;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.MigrationBlocks
{
    /// <summary>
    /// Keeps the migration scripts of a live migrations folder as the compare engine's migrations
    /// folder (073) holds them: the SQL in a .sql file, the name and covered objects beside it
    /// (written from the callers).
    /// </summary>
    public class MigrationBlocksLocalChangesController : IMigrationBlocksLocalChangesController
    {
        public void CreateMigrationScript(SocMigrationScript migrationScript, IDirectoryInfoWrapper liveMigrationsFolder)
        {
            Directory.CreateDirectory(liveMigrationsFolder.FullName);
            var migrations = MigrationBlocksRegistrar.Load(liveMigrationsFolder.FullName);
            // Before the SQL is written, so a script of the same name keeps its file.
            if (migrations.GetMigrationScript(migrationScript.Name) != null)
                throw new InvalidOperationException("A migration script named " + migrationScript.Name + " already exists.");
            var sqlFilePath = migrations.GetSqlFilePath(migrationScript.Name);
            File.WriteAllText(sqlFilePath, migrationScript.Content);
            migrations.AddScript(null, null, migrationScript.ObjectIds.Select(o => new ObjectIdentifier(o.Owner, o.Name, o.ObjectType)), sqlFilePath, string.Empty);
        }

        /// <summary>The committed script's files give way to the edited one.</summary>
        public void EditMigrationScript(SocMigrationScript editedMigrationScript, SocMigrationScript remoteMigrationScript, IDirectoryInfoWrapper liveMigrationsFolder)
        {
            RemoveMigrationsChangeFromFolder(liveMigrationsFolder, new[] { remoteMigrationScript });
            CreateMigrationScript(editedMigrationScript, liveMigrationsFolder);
        }

        public void RemoveMigrationsChangeFromFolder(IDirectoryInfoWrapper liveMigrationsFolder, IEnumerable<SocMigrationScript> migrationScripts)
        {
            if (!Directory.Exists(liveMigrationsFolder.FullName))
                return;
            var migrations = MigrationBlocksRegistrar.Load(liveMigrationsFolder.FullName);
            foreach (var script in migrationScripts.Select(s => migrations.GetMigrationScript(s.Name)).Where(s => s != null))
                migrations.RemoveScript(script);
        }

        public void DeleteMigrationScript(SocMigrationScript migrationScript, IDirectoryInfoWrapper liveMigrationsFolder) =>
            RemoveMigrationsChangeFromFolder(liveMigrationsFolder, new[] { migrationScript });
    }
}
