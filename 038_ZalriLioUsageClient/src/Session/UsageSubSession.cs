/*
 * Turns each report call into a single UsageEvent and sends it straight to one of two API clients.
 * Product reports go to the product client with the product headers, and feature reports go to the
 * feature client with the feature headers. Each call logs the report first, stamps the event with
 * the current UTC time and posts a one-element array, so there is no batching or queueing here.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Usage.Client.UsageApiClient;

namespace ZalriLio.Usage.Client.Session
{
    internal sealed class UsageSubSession : IUsageSession
    {
        private readonly IUsageApiClient           m_ProductUsageApiClient;
        private readonly IUsageApiClient           m_FeatureUsageApiClient;
        /// <summary>
        /// Copied in the constructor, so later changes to the caller's dictionaries do not affect
        /// the headers sent.
        /// </summary>
        private readonly IDictionary<string, string> m_AdditionalProductUsageHeaders;
        private readonly IDictionary<string, string> m_AdditionalFeatureUsageHeaders;
        private readonly IUsageLogger              m_Logger;
        public UsageSubSession(IUsageApiClient productUsageApiClient, IUsageApiClient featureUsageApiClient,
                               IDictionary<string, string> additionalProductUsageHeaders,
                               IDictionary<string, string> additionalFeatureUsageHeaders, IUsageLogger logger)
        {
            if (productUsageApiClient == null)
            {
                throw new ArgumentNullException(nameof(productUsageApiClient));
            }

            if (featureUsageApiClient == null)
            {
                throw new ArgumentNullException(nameof(featureUsageApiClient));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            m_ProductUsageApiClient = productUsageApiClient;
            m_FeatureUsageApiClient = featureUsageApiClient;
            m_Logger = logger;
            // The client and logger fields are assigned before the header checks, but a null
            // header dictionary still throws, so no instance is returned half-built.
            if (additionalProductUsageHeaders == null)
            {
                throw new ArgumentNullException(nameof(additionalProductUsageHeaders));
            }
            m_AdditionalProductUsageHeaders = new Dictionary<string, string>(additionalProductUsageHeaders);
            if (additionalFeatureUsageHeaders == null)
            {
                throw new ArgumentNullException(nameof(additionalFeatureUsageHeaders));
            }
            m_AdditionalFeatureUsageHeaders = new Dictionary<string, string>(additionalFeatureUsageHeaders);
        }

        public void ReportProductUsage(string eventType, object payload)
        {
            if (eventType == null)
            {
                // A null event type throws here, before anything is logged or posted; the payload
                // may be null and is passed on unchanged.
                throw new ArgumentNullException("eventType");
            }

            m_Logger.LogProductUsageReported(eventType, payload);
            var usageEvent =
                new UsageEvent(eventType, DateTime.UtcNow, new Dictionary<string, string>(m_AdditionalProductUsageHeaders), payload);
            m_ProductUsageApiClient.PostEvents(new[]
            {
                usageEvent
            });
        }

        public void ReportFeatureUsage(string eventType, object payload)
        {
            if (eventType == null)
            {
                throw new ArgumentNullException("eventType");
            }

            m_Logger.LogFeatureUsageReported(eventType, payload);
            var usageEvent =
                new UsageEvent(eventType, DateTime.UtcNow, new Dictionary<string, string>(m_AdditionalFeatureUsageHeaders), payload);
            m_FeatureUsageApiClient.PostEvents(new[]
            {
                usageEvent
            });
        }
    }
}
