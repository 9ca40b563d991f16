using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.Vcs.Definitions.Interfaces;

namespace ZalriLio.Vcs.Common.Generic
{
    /// <summary>
    /// The working-folder and custom-hooks systems' part of the add-in (written from the caller).
    /// </summary>
    public sealed class GenericModule : IVcsModule
    {
        public GenericModule(IBackgroundErrorReporter backgroundErrorReporter, IProjectFileUtils projectFileUtils, IFilesToInclude filesToInclude)
        {
            // Nothing in the build asks a source-control system's module for anything yet.
        }
    }
}
