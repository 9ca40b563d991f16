using System;

namespace EventLogging
{
    /// <summary>
    /// Levels a log entry is written at; Log keeps a mask of them and writes an entry only when
    /// its level bit is set. Written for this build from Log, FileLogger and NullLogger (no file held it).
    /// </summary>
    [Flags]
    internal enum LogLevel
    {
        None = 0,
        Debug = 1,
        Info = 2,
        Warning = 4,
        Error = 8,
        Fatal = 16
    }

    /// <summary>
    /// A target that Log hands each entry to. Written for this build from its implementers
    /// (FileLogger, NullLogger; no file held it).
    /// </summary>
    internal interface ILogWriter : IDisposable
    {
        void Log(LogLevel loggingLevel, string application, string logwriter, string logEvent);
    }
}
