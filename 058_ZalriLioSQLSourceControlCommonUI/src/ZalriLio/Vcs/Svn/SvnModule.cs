// Stands in for the Subversion client's module (a host: no Subversion library is here).
using ZalriLio.Vcs.Common;

namespace ZalriLio.Vcs.Svn
{
    public sealed class SvnModule : IVcsModule
    {
    }
}
