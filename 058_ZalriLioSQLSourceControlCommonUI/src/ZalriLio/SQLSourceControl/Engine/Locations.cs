using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;

namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// The locations chosen in the link wizard.
    /// </summary>
    public sealed class Locations : ISrcCLocations
    {
        public Locations(ISrcCLocation scriptFolderLocation)
        {
            ScriptFolderLocation = scriptFolderLocation;
        }

        public ISrcCLocation ScriptFolderLocation { get; }
    }
}
