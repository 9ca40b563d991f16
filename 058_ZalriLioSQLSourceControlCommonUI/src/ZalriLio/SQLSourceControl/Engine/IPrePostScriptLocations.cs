namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// Where the pre- and post-deployment scripts of a scripts folder live.
    /// </summary>
    public interface IPrePostScriptLocations
    {
        string PreScriptFolderName { get; }

        string PostScriptFolderName { get; }

        /// <summary>The pre-deployment scripts folder, relative to the workspace root.</summary>
        string CustomScriptPreScriptFolderPath { get; }

        string CustomScriptPostScriptFolderPath { get; }

        string PreScriptFilename { get; }

        string PostScriptFilename { get; }
    }
}
