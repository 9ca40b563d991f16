using System;
using System.Net;
using System.Security;

namespace ZalriLio.Usage.Client
{
    /// <summary>
    /// Writes each usage log message through the host's info and error delegates.
    /// </summary>
    public sealed class DefaultUsageLogger : IUsageLogger
    {
        private readonly Action<string> m_LogInfo;
        private readonly Action<string, Exception> m_LogError;

        public DefaultUsageLogger(Action<string> logInfo, Action<string, Exception> logError)
        {
            m_LogInfo = logInfo ?? throw new ArgumentNullException(nameof(logInfo));
            m_LogError = logError ?? throw new ArgumentNullException(nameof(logError));
        }

        public void LogProductUsageReported(string eventType, object payload)
        {
            m_LogInfo($"Product usage reported: {eventType}");
        }

        public void LogFeatureUsageReported(string eventType, object payload)
        {
            m_LogInfo($"Feature usage reported: {eventType}");
        }

        /// <summary>
        /// A request that failed, or was answered with other than a success status, is an error.
        /// </summary>
        public void LogHttpRequest(int eventCount, Uri endpoint, HttpStatusCode? statusCode, string responseBody, Exception exception)
        {
            var message = $"Sent {eventCount} usage event(s) to {endpoint}: status {(statusCode.HasValue ? statusCode.Value.ToString() : "none")}, response '{responseBody}'";
            if (exception != null || statusCode == null || (int)statusCode.Value < 200 || (int)statusCode.Value > 299)
            {
                m_LogError(message, exception);
            }
            else
            {
                m_LogInfo(message);
            }
        }

        public void LogUsageEventRejected(string eventType, string fullJson, string reason)
        {
            m_LogError($"Usage event {eventType} was rejected: {reason}{Environment.NewLine}{fullJson}", null);
        }

        public void LogEnvironmentDataCollectionError(Exception exception)
        {
            m_LogError("Error while collecting environment data", exception);
        }

        public void LogRegistryAccessError(string keyName, Exception exception)
        {
            m_LogError($"Error while accessing registry value {keyName}", exception);
        }

        public void LogEnvironmentVariableReadError(string variableName, SecurityException exception)
        {
            m_LogError($"Error while reading environment variable {variableName}", exception);
        }

        public void LogInvalidEventType(string eventType, Exception exception)
        {
            m_LogError($"Invalid usage event type: {eventType}", exception);
        }

        public void LogUnexpectedException(Exception exception)
        {
            m_LogError("Unexpected error in usage reporting", exception);
        }

        public void LogUsageEventsToBeSent(int eventCount, string eventsJson)
        {
            m_LogInfo($"Sending {eventCount} usage event(s):{Environment.NewLine}{eventsJson}");
        }

        public void LogDisposalTimedOutBeforeEventSubmissionCompleted()
        {
            m_LogError("The usage session was disposed before all events were sent", null);
        }

        public void LogUsageEnabledForStream(string streamName, bool enabled)
        {
            m_LogInfo($"Usage reporting for {streamName} is {(enabled ? "enabled" : "disabled")}");
        }
    }
}
