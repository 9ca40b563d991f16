/*
 * Implements the client logger interface by forwarding each call to one of five delegates supplied
 * at construction, one per method: info, warn, error, and the warn and error overloads that also
 * carry an exception. No formatting or filtering happens here, so the host decides where each
 * message goes.
 */
using System;
using Zalrilio.Client.Common;

namespace ZalriLio.Client.Shims.Common
{
    public class DefaultZalriLioClientLogger : IZalriLioClientLogger
    {
        private readonly Action<string> m_LogInfo;
        private readonly Action<string> m_LogWarn;
        private readonly Action<string> m_LogError;
        private readonly Action<string, Exception> m_LogWarnWithException;
        private readonly Action<string, Exception> m_LogErrorWithException;

        public DefaultZalriLioClientLogger(Action<string> logInfo, Action<string> logWarn, Action<string> logError, Action<string, Exception> logWarnWithException, Action<string, Exception> logErrorWithException)
        {
            // All five delegates are checked up front so each logging method can call its delegate
            // without a null check; a caller that wants to drop a level must pass a do-nothing
            // lambda.
            if(logInfo == null) { throw new ArgumentNullException("logInfo"); }
            if(logWarn == null) { throw new ArgumentNullException("logWarn"); }
            if(logError == null) { throw new ArgumentNullException("logError"); }
            if(logWarnWithException == null) { throw new ArgumentNullException("logWarnWithException"); }
            if(logErrorWithException == null) { throw new ArgumentNullException("logErrorWithException"); }
            
            m_LogInfo = logInfo;
            m_LogWarn = logWarn;
            m_LogError = logError;
            m_LogWarnWithException = logWarnWithException;
            m_LogErrorWithException = logErrorWithException;
        }

        public void Info(string message)
        {
            m_LogInfo(message);
        }

        public void Warn(string message)
        {
            m_LogWarn(message);
        }

        /// <summary>
        /// The exception goes to its own delegate rather than being folded into the message text.
        /// </summary>
        public void Warn(string message, Exception exception)
        {
            m_LogWarnWithException(message, exception);
        }

        public void Error(string message)
        {
            m_LogError(message);
        }
        
        public void Error(string message, Exception exception)
        {
            m_LogErrorWithException(message, exception);
        }
    }
}
