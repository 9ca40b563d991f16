using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.Engine.DatabasePolling
{
    /// <summary>
    /// The polling of linked databases for changes (written from the composition that loads it; the poller is in no file).
    /// </summary>
    internal class DatabasePollingModule : NinjectModule
    {
        public override void Load()
        {
            // Nothing in the build has a polling service to bind.
        }
    }
}
