using System.IO;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// Where a scripts folder keeps its pre- and post-deployment scripts: beside the objects, in
    /// the scripts folder's custom scripts folder (written from the callers).
    /// </summary>
    public sealed class PrePostScriptLocations : IPrePostScriptLocations
    {
        static readonly string s_CustomScriptFolder = new ScriptDatabaseInformation().CustomScriptFolder;

        public string PreScriptFolderName => "Pre-Deployment";

        public string PostScriptFolderName => "Post-Deployment";

        public string CustomScriptPreScriptFolderPath => Path.Combine(s_CustomScriptFolder, PreScriptFolderName);

        public string CustomScriptPostScriptFolderPath => Path.Combine(s_CustomScriptFolder, PostScriptFolderName);

        public string PreScriptFilename => "PreDeployment.sql";

        public string PostScriptFilename => "PostDeployment.sql";
    }
}
