/*
 * Rewrites a scripts folder in place. It reads the folder's schemas into a database model,
 * force-deletes the folder, recreates it empty and scripts the model back into it. Population must
 * finish before the delete, because the model is then the only copy of the folder's content.
 */
using System.IO;
using ZalriLio.Oracle.Common;
using DirectoryUtils = ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.IO.DirectoryUtils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using Parser;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
    public class ScriptsFolderUpgrader
    {
        public static void Upgrade(string path)
        {
            var sfp = new ScriptsFolderPopulator(path, DatabaseVersion.ElevenG,
                ScriptsFolderPopulator.GetSchemas(path), null);
            sfp.Initialize();
            sfp.Populate();
            
            DirectoryUtils.ForceDelete(path);
            Directory.CreateDirectory(path);
            var scripter = new DatabaseToFolderScripter(sfp.Database, path);
            scripter.Script();
        }
    }
}
