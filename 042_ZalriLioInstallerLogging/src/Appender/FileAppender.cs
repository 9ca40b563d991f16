/*
 * Writes each already-formatted line to the relative path ZalriLio.Logfile.txt through a Serilog
 * file sink, which adds its own timestamp and level prefix.
 */
using System;
using Serilog;

namespace ZalriLio.Installer.Logging.Appender
{
    public class FileAppender : IDisposable
    {
        public const string File = "ZalriLio.Logfile.txt";
        /// <summary>
        /// shared: true lets several instances append to the same file. Every line goes in at
        /// Information level, so the tag is always [INF].
        /// </summary>
        private readonly Serilog.Core.Logger m_Logger = new LoggerConfiguration().WriteTo.File(File, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}", shared: true).CreateLogger();
        /// <summary>
        /// Called on all log messages.
        /// </summary>
        /// <param name="line">An already-formatted log line.</param>
        public void Log(string line)
        {
            m_Logger.Information(line);
        }

        public void Dispose()
        {
            m_Logger.Dispose();
        }
    }
}
