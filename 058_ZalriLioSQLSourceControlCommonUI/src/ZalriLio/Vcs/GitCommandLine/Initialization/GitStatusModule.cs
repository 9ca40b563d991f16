using Ninject.Modules;

namespace ZalriLio.Vcs.GitCommandLine.Initialization
{
    /// <summary>
    /// The Git status services (written from the composition that loads it; the branch-status reader is in no file).
    /// </summary>
    internal class GitStatusModule : NinjectModule
    {
        public override void Load()
        {
            // Nothing in the build takes a Git status service through the container.
        }
    }
}
