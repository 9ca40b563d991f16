/*
 * Creates a new SocMigrationScript whose name comes from MigrationScriptNameGenerator and whose
 * content is the generated header, followed by a generated migration script when both objects and
 * a change set are supplied.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using Environment = System.Environment;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class SocMigrationScriptFactory : ISocMigrationScriptFactory
    {
        private readonly IMigrationScriptGenerator m_MigrationScriptGenerator;
        private readonly IMigrationScriptHeaderGenerator m_MigrationScriptHeaderGenerator;

        public SocMigrationScriptFactory(IMigrationScriptGenerator migrationScriptGenerator, IMigrationScriptHeaderGenerator migrationScriptHeaderGenerator)
        {
            m_MigrationScriptGenerator = migrationScriptGenerator;
            m_MigrationScriptHeaderGenerator = migrationScriptHeaderGenerator;
        }

        public SocMigrationScript CreateScript(IEnumerable<DatabaseObjectId> databaseObjectIds, IChangeSet changeSet, IBoundDatabase database)
        {
            // Turns the ids into an array once, so they are enumerated a single time before being
            // counted, named and stored on the script.
            var affectedObjects = databaseObjectIds as DatabaseObjectId[] ?? databaseObjectIds.ToArray();
            var objectNames = affectedObjects.Select(o => o.Name).ToArray();

            string scriptName = MigrationScriptNameGenerator.GetDefaultMigrationScriptName(objectNames);

            string scriptHeader = m_MigrationScriptHeaderGenerator.CreateScriptHeader(objectNames);
            // The blank-script path passes no ids and a null change set, so its content is the
            // header alone; when a body is added, it is generated from changeSet.SchemaDifferences
            // rather than from databaseObjectIds.
            if (affectedObjects.Any() && changeSet != null) 
            {
                string migrationScript = m_MigrationScriptGenerator.CreateScriptFromDifferences(changeSet.SchemaDifferences, database);
                scriptHeader += Environment.NewLine + migrationScript;
            }
            return SocMigrationScript.CreateNew(scriptName, scriptHeader, affectedObjects);
        }

        
    }
}
