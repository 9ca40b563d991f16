using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.Vcs.Definitions.Interfaces.Git;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// One answer per kind of source-control location; a location calls the Visit for its kind.
    /// </summary>
    public interface ISrcCLocationVisitor<out T>
    {
        T Visit(ISvnLocation svnLocation);

        T Visit(ITfsLocation tfsLocation);

        T Visit(IGenericLocationMarker genericLocation);

        T Visit(IGitLocalLocation gitLocalLocation);
    }
}
