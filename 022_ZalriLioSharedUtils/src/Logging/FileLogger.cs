/*
 * Writes each accepted log entry as one text line to the file opened by FileLoggerBase, under the
 * base class's lock, and flushes after every line. A line holds a zero-padded time of day, a
 * seven-character level name, the component padded or cut to 20 characters, the managed thread id
 * padded to 3, and the message, separated by '|' and ended with CRLF. Files use the log extension
 * and UTF-8 text.
 */
namespace ZalriLio.Shared.Utils.Logging
{
    using System;
    using System.Diagnostics;
    using System.IO.Compression;
    using System.Text;
    using System.Threading;

    [DebuggerNonUserCode]
    public class FileLogger : FileLoggerBase
    {

        /// <summary>
        /// Must agree with the width in c_ComponentFormat: the format pads short names to 20 and
        /// the Substring below cuts longer ones, so the column is 20 wide.
        /// </summary>
        private const int c_MaxComponent = 20;
        private const string c_ComponentFormat = "{0,-20}";

        /// <summary>
        /// Uses the base class's default log folder.
        /// </summary>
        public FileLogger(LogLevel level)
        {
            this.Level = level;
        }

        public FileLogger(string defaultLogPath, LogLevel level)
            : base(defaultLogPath)
        {
            this.Level = level;
        }

        /// <summary>
        /// Called by FileLoggerBase.Log after level filtering and lazy opening of the file.
        /// </summary>
        protected override void Log(LogLevel level, string component, string message)
        {
            try
            {
                // while performing time consuming operation, it is safe to read member varibale
                // inside lock() because even if it changes, logging temporarily to m_Stream which is about to change 
                // isn't going to cause runtime exceptions
                if (m_CanLogToFile) 
                {
                    // While the file is not open, entries are discarded without error.
                    lock (m_LockableObject)
                    {
                        // Example: 9:05:03 and 7 ms print as 09:05:03.007; each field is padded by
                        // hand rather than through a format string.
                        var now = DateTime.Now;
                        if (now.Hour < 10)
                            m_Stream.Write('0');
                        m_Stream.Write(now.Hour);
                        m_Stream.Write(':');
                        if (now.Minute < 10)
                            m_Stream.Write('0');
                        m_Stream.Write(now.Minute);
                        m_Stream.Write(':');
                        if (now.Second < 10)
                            m_Stream.Write('0');
                        m_Stream.Write(now.Second);
                        m_Stream.Write('.');
                        if (now.Millisecond < 10)
                            m_Stream.Write("00");
                        else if (now.Millisecond < 100)
                            m_Stream.Write('0');
                        m_Stream.Write(now.Millisecond);
                        m_Stream.Write('|');
                        // Each label is seven characters so the columns line up; a value matching
                        // no case gets seven spaces.
                        switch (level)
                        {
                            case LogLevel.None:
                                m_Stream.Write("None   ");
                                break;
                            case LogLevel.Verbose:
                                m_Stream.Write("Verbose");
                                break;
                            case LogLevel.Debug:
                                m_Stream.Write("Debug  ");
                                break;
                            case LogLevel.Trace:
                                m_Stream.Write("Trace  ");
                                break;
                            case LogLevel.Information:
                                m_Stream.Write("Info   ");
                                break;
                            case LogLevel.Warning:
                                m_Stream.Write("Warn   ");
                                break;
                            case LogLevel.Error:
                                m_Stream.Write("Error  ");
                                break;
                            case LogLevel.Fatal:
                                m_Stream.Write("Fatal  ");
                                break;
                            case LogLevel.All:
                                m_Stream.Write("All    ");
                                break;
                            case LogLevel.Serious:
                                m_Stream.Write("Serious");
                                break;
                            default:
                                m_Stream.Write("       ");
                                break;
                        }
                        m_Stream.Write('|');
                        if (component.Length <= c_MaxComponent)
                            m_Stream.Write(c_ComponentFormat, component);
                        else
                            m_Stream.Write(c_ComponentFormat, component.Substring(0, c_MaxComponent));

                        m_Stream.Write('|');
                        // Thread ids below 1000 are left-aligned in three characters; longer ids
                        // widen the column.
                        m_Stream.Write("{0,-3}", Thread.CurrentThread.ManagedThreadId);
                        m_Stream.Write('|');
                        m_Stream.Write(message);
                        m_Stream.Write("\r\n");
                        
                        // Flushing the writer pushes the line through the FileStream as well, so
                        // the text reaches the file even if Dispose is never called.
                        m_Stream.Flush();   
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while writing drops the rest of the entry. Only OutOfMemoryException
                // is rethrown, so other errors never reach the caller.
                if (e is OutOfMemoryException)
                {
                    throw;
                }
            }
        }

        protected override string FileExtension
        {
            get { return "log"; }
        }

        protected override Encoding FileEncoding
        {
            get { return Encoding.UTF8; }
        }

    }
}
