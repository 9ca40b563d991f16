// Stands in for the Git command-line client's module (a host: no Git client library is here).
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.Vcs.Common;
using ZalriLio.Vcs.Definitions.Interfaces;

namespace ZalriLio.Vcs.GitCommandLine
{
    public sealed class GitCommandLineModule : IVcsModule
    {
        public GitCommandLineModule(IFilesToInclude filesToInclude, ErrorReportedFactory errorReportedFactory, ITemporaryFileManager temporaryFileManager)
        {
        }
    }
}
