using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Every prompt the engine may put to the user, handed to it at start (written from the
    /// callers: the add-in binds its dependency callbacks to the implementation, and its
    /// IVcsCallbacks and ILinkCallbacks to the one the host hands SqlSourceControlModule).
    /// </summary>
    public interface ISourceControlUserCallBacks : IDependencyCallBacks, IVcsCallbacks, ILinkCallbacks
    {
    }
}
