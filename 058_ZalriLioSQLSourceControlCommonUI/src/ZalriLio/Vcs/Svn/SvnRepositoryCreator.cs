// Stands in for the Subversion client's repository creation (a host: no Subversion library is
// here); it is made and bound, and creates nothing.
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn;

namespace ZalriLio.Vcs.Svn
{
    public sealed class SvnRepositoryCreator : IRepositoryCreator
    {
        SvnRepositoryCreator()
        {
        }

        public static IRepositoryCreator Create() => new SvnRepositoryCreator();
    }
}
