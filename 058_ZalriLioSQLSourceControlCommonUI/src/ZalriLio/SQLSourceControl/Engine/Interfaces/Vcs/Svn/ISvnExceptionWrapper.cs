namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn
{
    /// <summary>
    /// Turns Subversion's errors into the source-control exceptions, bound by
    /// SqlSourceControlModule; nothing in the tree calls a member of it yet.
    /// </summary>
    public interface ISvnExceptionWrapper
    {
    }
}
