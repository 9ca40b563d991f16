using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.Vcs.Definitions.Interfaces.Git;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    /// <summary>
    /// Whether a location can hold a migrations folder of the first format beside its scripts
    /// (written from the caller, the compare link): a folder of a server repository can; a working
    /// folder or a local Git repository names none (as the links the engine makes say).
    /// </summary>
    internal sealed class IsMigrationsV1SupportedVisitor : ISrcCLocationVisitor<bool>
    {
        public bool Visit(ISvnLocation svnLocation) => true;

        public bool Visit(ITfsLocation tfsLocation) => true;

        public bool Visit(IGenericLocationMarker genericLocation) => false;

        public bool Visit(IGitLocalLocation gitLocalLocation) => false;
    }
}
