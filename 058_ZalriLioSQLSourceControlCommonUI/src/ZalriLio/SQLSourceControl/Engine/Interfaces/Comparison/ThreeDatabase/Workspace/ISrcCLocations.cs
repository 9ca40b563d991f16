using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// The source-control locations chosen when linking a database: where its scripts folder is.
    /// </summary>
    public interface ISrcCLocations
    {
        ISrcCLocation ScriptFolderLocation { get; }
    }
}
