namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// Where the pre- and post-deployment scripts of a scripts folder live.
    /// </summary>
    public interface IPrePostScriptLocations
    {
        string PreScriptFolderName { get; }

        string PostScriptFolderName { get; }
    }
}
