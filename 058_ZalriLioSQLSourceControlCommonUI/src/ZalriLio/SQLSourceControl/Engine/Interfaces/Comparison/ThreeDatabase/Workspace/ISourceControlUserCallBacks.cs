using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Every prompt the engine may put to the user, handed to it at start (written from the
    /// callers: the add-in binds its dependency callbacks to the implementation; the engine's
    /// IVcsCallbacks and ILinkCallbacks that it also stands for are in no file).
    /// </summary>
    public interface ISourceControlUserCallBacks : IDependencyCallBacks
    {
    }
}
