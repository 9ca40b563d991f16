using System;
using System.Net;

namespace ZalriLio.Usage.Client
{
    /// <summary>
    /// Provides methods to log usage tracking events.
    /// </summary>
    public interface IUsageLogger
    {
        /// <summary>
        /// Logs that a usage event of the specified <paramref name="eventType"/>
        /// was reported with the contents of the specified <paramref name="payload"/>.
        /// </summary>
        void LogProductUsageReported(string eventType, object payload);

        /// <summary>
        /// Logs that a usage event of the specified <paramref name="eventType"/>
        /// was reported with the contents of the specified <paramref name="payload"/>.
        /// </summary>
        void LogFeatureUsageReported(string eventType, object payload);

        /// <summary>
        /// Logs the results of an http request to transmit usage events.
        /// </summary>
        /// <param name="eventCount">The number of events sent.</param>
        /// <param name="endpoint">The endpoint to which the events were being sent.</param>
        /// <param name="statusCode">The returned http status code, null if no code was returned.</param>
        /// <param name="responseBody">The http response content, null if no content was returned.</param>
        /// <param name="exception">A detected exception during the submission process.</param>
        void LogHttpRequest(int eventCount, Uri endpoint, HttpStatusCode? statusCode, string responseBody, Exception exception);

        /// <summary>
        /// Logs that a usage event was rejected because it was of the wrong format.
        /// </summary>
        /// <param name="eventType">The type of usage event that was submitted</param>
        /// <param name="fullJson">The full JSON payload that was rejected</param>
        /// <param name="reason">The detected reason for the payload to be rejected</param>
        void LogUsageEventRejected(string eventType, string fullJson, string reason);

        /// <summary>
        /// Logs that an unexpected exception was thrown during environment
        /// data collection.
        /// </summary>
        void LogEnvironmentDataCollectionError(Exception exception);

        /// <summary>
        /// Logs that an error occurred accessing a registry key.
        /// </summary>
        void LogRegistryAccessError(string keyName, Exception exception);

        /// <summary>
        /// Logs that an error occurred accessing an environment variable.
        /// </summary>
        void LogEnvironmentVariableReadError(string variableName, System.Security.SecurityException exception);

        /// <summary>
        /// Logs that a usage event of an unrecognized event type was submitted.
        /// </summary>
        void LogInvalidEventType(string eventType, Exception exception);

        /// <summary>
        /// Logs that an unexpected exception was thrown.
        /// </summary>
        void LogUnexpectedException(Exception exception);

        /// <summary>
        /// Logs that the specified <paramref name="eventCount"/> events
        /// are about to be sent in the following serialized JSON <paramref name="eventsJson"/>.
        /// </summary>
        void LogUsageEventsToBeSent(int eventCount, string eventsJson);

        /// <summary>
        /// Logs that disposal timed out before the submission of events completed.
        /// </summary>
        void LogDisposalTimedOutBeforeEventSubmissionCompleted();

        /// <summary>
        /// Logs the specified <paramref name="streamName"/>'s usage tracking
        /// configuration, indicating whether usage tracking will be enabled
        /// for that stream.
        /// </summary>
        void LogUsageEnabledForStream(string streamName, bool enabled);
    }
}
