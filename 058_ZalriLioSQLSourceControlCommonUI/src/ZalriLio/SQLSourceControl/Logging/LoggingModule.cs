using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.Logging
{
    /// <summary>
    /// The add-in's logging: its loggers come from LogManager, so nothing is bound here yet (the compare engine's logger the composition asks for is in no file).
    /// </summary>
    internal class LoggingModule : NinjectModule
    {
        public override void Load()
        {
            // Nothing in the build takes a logger through the container.
        }
    }
}
