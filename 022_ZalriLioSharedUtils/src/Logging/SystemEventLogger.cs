namespace ZalriLio.Shared.Utils.Logging
{
    using System.Diagnostics;

    /// <summary>
    /// Writes the messages of its levels to the system event log, under the product name as the
    /// event source: fatal and error entries as errors, warnings as warnings, the rest as
    /// information.
    /// </summary>
    public sealed class SystemEventLogger : ILogger
    {
        private LogLevel m_Level;

        public SystemEventLogger(LogLevel level)
        {
            m_Level = level;
        }

        public LogLevel Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }

        public void Log(LogLevel level, string productName, string component, string message)
        {
            if (0 == (byte)((byte)level & (byte)m_Level))
                return;

            EventLogEntryType type = EventLogEntryType.Information;
            if ((level & (LogLevel.Fatal | LogLevel.Error)) != 0)
                type = EventLogEntryType.Error;
            else if ((level & LogLevel.Warning) != 0)
                type = EventLogEntryType.Warning;

            EventLog.WriteEntry(productName, string.Format("{0}: {1}", component, message), type);
        }

        public void Dispose()
        {
        }
    }
}
