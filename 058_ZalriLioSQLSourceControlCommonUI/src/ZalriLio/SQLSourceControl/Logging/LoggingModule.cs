using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.Logging
{
    /// <summary>
    /// The add-in's logging: its own loggers come from LogManager; the SQL parser's component
    /// loggers (DalbeBex.Logging, initialized by the composition) write to the add-in's log.
    /// </summary>
    internal class LoggingModule : NinjectModule
    {
        public override void Load()
        {
            Bind<DalbeBex.Logging.Log.ILogger>().To<CompareEngineLogger>().InSingletonScope();
        }

        sealed class CompareEngineLogger : DalbeBex.Logging.Log.ILogger
        {
            readonly ILogger m_Logger = LogManager.GetLogger<CompareEngineLogger>();

            public void Write(string level, string component, string text)
            {
                if (level == "Warning")
                    m_Logger.Warn("{0}: {1}", component, text);
                else
                    m_Logger.Info("{0}: {1}", component, text);
            }
        }
    }
}
