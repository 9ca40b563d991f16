namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// The prompts a source-control operation puts to the user; SqlSourceControlModule binds the
    /// add-in's ISourceControlUserCallBacks to it. Nothing in the tree calls a member through it yet.
    /// </summary>
    public interface IVcsCallbacks
    {
    }

    /// <summary>
    /// The prompts linking a database puts to the user, bound with IVcsCallbacks; nothing in the
    /// tree calls a member through it yet.
    /// </summary>
    public interface ILinkCallbacks
    {
    }
}
