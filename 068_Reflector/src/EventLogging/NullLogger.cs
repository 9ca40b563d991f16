using System;

namespace EventLogging
{
    /// <summary>
    /// A log writer that discards every entry.
    /// </summary>
    internal sealed class NullLogger : ILogWriter, IDisposable
    {
        /// <summary>
        /// Log ignores the level, so every entry is dropped whatever level is set.
        /// </summary>
        private LogLevel level;

        /// <summary>
        /// Does nothing
        /// </summary>
        public void Log(LogLevel loggingLevel, string application, string logwriter, string logEvent)
        {
        }

        /// <summary>
        /// Does nothing
        /// </summary>
        public void Dispose()
        {
        }
    }
}
