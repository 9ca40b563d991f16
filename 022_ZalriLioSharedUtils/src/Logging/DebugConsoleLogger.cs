/*
 * A logger whose effective level is fixed when Level is assigned: if no Debug listener is attached
 * at that moment, the level becomes None.
 */
namespace ZalriLio.Shared.Utils.Logging
{
    using System;
    using System.Diagnostics;

    public sealed class DebugConsoleLogger : ILogger
    {
        private LogLevel m_Level;
        public DebugConsoleLogger(LogLevel level)
        {
            Level = level;
        }

        public LogLevel Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                // Conditional on a Debug listener because this actually consumes a generous amount of time
                if (Debug.Listeners.Count < 1)
                {
                    // Checked only at assignment; a listener added later has no effect until Level
                    // is set again.
                    m_Level = LogLevel.None;
                }
                else
                {
                    m_Level = value;
                }
            }
        }

        public void Log(LogLevel level, string productName, string component, string message)
        {
            // The entry is dropped unless level and the stored level share a bit after both are
            // truncated to a byte.
            if (0 == (byte)((byte)level & (byte)m_Level))
                return;
        }

        public void Dispose()
        {
        }
    }
}
