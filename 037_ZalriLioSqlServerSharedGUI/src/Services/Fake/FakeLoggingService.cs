/*
 * Supplies loggers that discard everything. GetLogger ignores the name and returns a new
 * NullLogger on each call, and the methods of that logger have empty bodies at every level and
 * overload.
 */
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.DatabaseServerDiscovery.SqlServer.Logging;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    [ExcludeFromCodeCoverage ]
    class FakeLoggingService : ILoggingService
    {
        public ILogger GetLogger(string name)
        {
            // No logger is cached, so two calls with the same name get separate instances.
            return new NullLogger();
        }

        /// <summary>
        /// Implements both ILogger and IProgressLogger, so it can stand where either is expected
        /// while writing nothing.
        /// </summary>
        class NullLogger : ILogger, IProgressLogger
        {
            /// <summary>
            /// Level reports Debug for every instance, though no message is ever written.
            /// </summary>
            public LogLevel Level => LogLevel.Debug;
            public void Debug(string message)
            {
                
            }

            public void Debug(string message, params object[] args)
            {
                
            }

            public void Trace(string message)
            {
                
            }

            public void Trace(string message, params object[] args)
            {
                
            }

            public void Info(string message)
            {
                
            }

            public void Info(string message, params object[] args)
            {
                
            }

            /// <summary>
            /// The overloads taking an exception ignore it as well as the message.
            /// </summary>
            public void Info(string message, System.Exception e)
            {
                
            }

            public void Warn(string message)
            {
                
            }

            public void Warn(string message, params object[] args)
            {
                
            }

            public void Warn(string message, System.Exception e)
            {
                
            }

            public void Error(string message)
            {
                
            }

            public void Error(string message, params object[] args)
            {
                
            }

            public void Error(string message, System.Exception e)
            {
                
            }

            public void Fatal(string message)
            {
                
            }

            public void Fatal(string message, params object[] args)
            {
                
            }

            public void Fatal(string message, System.Exception e)
            {
                
            }
        }
    }
}
