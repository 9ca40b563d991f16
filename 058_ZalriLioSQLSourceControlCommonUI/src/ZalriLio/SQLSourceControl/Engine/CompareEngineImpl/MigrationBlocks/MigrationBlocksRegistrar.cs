using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Migrations.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.Vcs.Definitions.Utils.IO;
using EngineUtils = ZalriLio.DalbeBex.Engine.Utils;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.MigrationBlocks
{
    /// <summary>
    /// Reads the migration scripts of a scripts folder through the compare engine's migrations
    /// folder (073): a .sql file and a .migrationScript file naming the covered objects per script
    /// (written from the callers).
    /// </summary>
    public class MigrationBlocksRegistrar : IMigrationBlocksRegistrar
    {
        /// <summary>
        /// Under the custom scripts folder, which the engine's folder reader leaves out of the
        /// schema, as it does the pre- and post-deployment scripts.
        /// </summary>
        public static string GetMigrationsFolderPath(string scriptsFolderRoot) => Path.Combine(scriptsFolderRoot, "Custom Scripts", "Migrations");

        public IEnumerable<SocMigrationScript> GetMigrationsFromScriptsFolder(IDirectoryInfoWrapper scriptsFolder)
        {
            var folderPath = GetMigrationsFolderPath(scriptsFolder.FullName);
            if (!Directory.Exists(folderPath))
                return Enumerable.Empty<SocMigrationScript>();
            var migrations = Load(folderPath);
            return migrations.Scripts.Select(s => SocMigrationScript.CreateNew(s.Name, File.ReadAllText(migrations.GetSqlFilePath(s.Name)),
                s.ObjectIdentifiers.Select(o => ToObjectId(o)))).ToList();
        }

        internal static MigrationsFolder Load(string folderPath) => new MigrationsLoader(folderPath, new NoLocations()).Execute();

        private static DatabaseObjectId ToObjectId(ObjectIdentifier identifier)
        {
            var names = EngineUtils.RetrieveNames(identifier.FullyQualifiedAndEscapedName);
            return new DatabaseObjectId(names.Last(), names.Count > 1 ? names[names.Count - 2] : null, identifier.Type);
        }

        /// <summary>These scripts carry no versions, so no location is ever looked up.</summary>
        private class NoLocations : ISOCCompareLocationProvider
        {
            public ScriptsFolderLocation GetScriptsFolderLocation(string xml) => null;

            public MigrationsV1FolderLocation GetMigrationsV1FolderLocation(string xml) => null;

            public IEnumerable<RepositoryLocations> GetMatches(string databaseName) => Enumerable.Empty<RepositoryLocations>();

            public IEnumerable<RepositoryLocations> GetMatches(string databaseName, string serverName) => Enumerable.Empty<RepositoryLocations>();
        }
    }
}
