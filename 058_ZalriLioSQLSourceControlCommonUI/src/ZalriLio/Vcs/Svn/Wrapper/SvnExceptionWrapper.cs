using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn;

namespace ZalriLio.Vcs.Svn.Wrapper
{
    /// <summary>
    /// The Subversion layer's ISvnExceptionWrapper, bound by SqlSourceControlModule; nothing in the
    /// tree calls a member of it yet.
    /// </summary>
    public class SvnExceptionWrapper : ISvnExceptionWrapper
    {
    }
}
