/*
 * Binds a fixed component name to logging calls and forwards each call to the static Logger.Log
 * overloads, so callers supply only a level and a message, an exception, or format arguments. The
 * LogFatal, LogError, LogWarning, LogInformation, LogDebug, LogTrace and LogVerbose groups each
 * fix the level and route through the matching instance Log overload, which adds the stored
 * component name. Instances can be created only from inside the assembly, since the constructor is
 * internal.
 */
namespace ZalriLio.Shared.Utils.Logging
{
    using System;
    using System.Diagnostics;

    [DebuggerNonUserCode]
    public sealed class ComponentLogger
    {
        /// <summary>
        /// Never null: the constructor maps null to an empty string, so every forwarded call
        /// carries a string component.
        /// </summary>
        private readonly string m_CurrentComponent;

        internal ComponentLogger(string currentComponent)
        {
            m_CurrentComponent = currentComponent ?? "";
        }

        /// <summary>
        /// Passes null for the argument array rather than an empty one; a call with only a level
        /// and a message binds here, not to the params overload.
        /// </summary>
        public void Log(LogLevel level, string message)
        {
            Logger.Log(level, m_CurrentComponent, message, null);
        }

        /// <summary>
        /// args is forwarded as received, without copying or checking.
        /// </summary>
        public void Log(LogLevel level, string message, params object[] args)
        {
            Logger.Log(level, m_CurrentComponent, message, args);
        }

        /// <summary>
        /// The exception overloads forward to Logger.Log overloads that take an Exception, and
        /// those overloads decide how the exception is rendered.
        /// </summary>
        public void Log(LogLevel level, Exception e)
        {
            Logger.Log(level, m_CurrentComponent, e);
        }

        public void Log(LogLevel level, Exception e, string message)
        {
            Logger.Log(level, m_CurrentComponent, e, message);
        }

        public void Log(LogLevel level, Exception e, string message, params object[] args)
        {
            Logger.Log(level, m_CurrentComponent, e, message, args);
        }

        /// <summary>
        /// The level-named helpers below differ only in the level they fix; each calls the instance
        /// Log overload with the same shape of arguments.
        /// </summary>
        public void LogFatal(string message)
        {
            Log(LogLevel.Fatal, message);
        }

        public void LogFatal(string message, params object[] args)
        {
            Log(LogLevel.Fatal, message, args);
        }
        public void LogFatal(Exception e)
        {
            Log(LogLevel.Fatal, e);
        }

        public void LogFatal(Exception e, string message)
        {
            Log(LogLevel.Fatal, e, message);
        }

        public void LogFatal(Exception e, string message, params object[] args)
        {
            Log(LogLevel.Fatal, e, message, args);
        }

        public void LogError(string message)
        {
            Log(LogLevel.Error, message);
        }

        public void LogError(string message, params object[] args)
        {
            Log(LogLevel.Error, message, args);
        }

        public void LogError(Exception e)
        {
            Log(LogLevel.Error, e);
        }

        public void LogError(Exception e, string message)
        {
            Log(LogLevel.Error, e, message);
        }

        public void LogError(Exception e, string message, params object[] args)
        {
            Log(LogLevel.Error, e, message, args);
        }


        public void LogWarning(string message)
        {
            Log(LogLevel.Warning, message);
        }

        public void LogWarning(string message, params object[] args)
        {
            Log(LogLevel.Warning, message, args);
        }

        public void LogWarning(Exception e)
        {
            Log(LogLevel.Warning, e);
        }

        public void LogWarning(Exception e, string message)
        {
            Log(LogLevel.Warning, e, message);
        }

        public void LogWarning(Exception e, string message, params object[] args)
        {
            Log(LogLevel.Warning, e, message, args);
        }

        /// <summary>
        /// Uses LogLevel.Information, which FileLogger prints as Info.
        /// </summary>
        public void LogInformation(string message)
        {
            Log(LogLevel.Information, message);
        }

        public void LogInformation(string message, params object[] args)
        {
            Log(LogLevel.Information, message, args);
        }

        public void LogInformation(Exception e)
        {
            Log(LogLevel.Information, e);
        }

        public void LogInformation(Exception e, string message)
        {
            Log(LogLevel.Information, e, message);
        }

        public void LogInformation(Exception e, string message, params object[] args)
        {
            Log(LogLevel.Information, e, message, args);
        }

        public void LogDebug(string message)
        {
            Log(LogLevel.Debug, message);
        }

        public void LogDebug(string message, params object[] args)
        {
            Log(LogLevel.Debug, message, args);
        }

        public void LogDebug(Exception e)
        {
            Log(LogLevel.Debug, e);
        }

        public void LogDebug(Exception e, string message)
        {
            Log(LogLevel.Debug, e, message);
        }

        public void LogDebug(Exception e, string message, params object[] args)
        {
            Log(LogLevel.Debug, e, message, args);
        }

        public void LogTrace(string message)
        {
            Log(LogLevel.Trace, message);
        }

        public void LogTrace(string message, params object[] args)
        {
            Log(LogLevel.Trace, message, args);
        }

        public void LogTrace(Exception e)
        {
            Log(LogLevel.Trace, e);
        }

        public void LogTrace(Exception e, string message)
        {
            Log(LogLevel.Trace, e, message);
        }

        public void LogTrace(Exception e, string message, params object[] args)
        {
            Log(LogLevel.Trace, e, message, args);
        }

        /// <summary>
        /// Every helper forwards synchronously and has no catch, so any exception thrown by
        /// Logger.Log reaches the caller.
        /// </summary>
        public void LogVerbose(string message)
        {
            Log(LogLevel.Verbose, message);
        }

        public void LogVerbose(string message, params object[] args)
        {
            Log(LogLevel.Verbose, message, args);
        }

        public void LogVerbose(Exception e)
        {
            Log(LogLevel.Verbose, e);
        }

        public void LogVerbose(Exception e, string message)
        {
            Log(LogLevel.Verbose, e, message);
        }

        public void LogVerbose(Exception e, string message, params object[] args)
        {
            Log(LogLevel.Verbose, e, message, args);
        }
    }
}
