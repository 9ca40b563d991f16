using System;
using System.Collections.Generic;
using ZalriLio.Usage.Client.Licensing;
using ZalriLio.Usage.Client.UsageApiClient;

namespace ZalriLio.Usage.Client.Session
{
    /// <summary>
    /// The session a factory starts: reports go through the error-safe session to the product and
    /// feature clients; disposing waits for pending events at most the disposal timeout, then
    /// disposes the clients.
    /// </summary>
    internal sealed class UsageSession : ErrorSafeUsageSession, IDisposableUsageSession
    {
        private readonly IUsageApiClient m_ProductUsageApiClient;
        private readonly IUsageApiClient m_FeatureUsageApiClient;
        private readonly TimeSpan m_DisposalTimeOut;

        public UsageSession(IUsageApiClient productUsageApiClient, IUsageApiClient featureUsageApiClient,
                            IDictionary<string, string> additionalProductUsageHeaders,
                            IDictionary<string, string> additionalFeatureUsageHeaders,
                            TimeSpan disposalTimeOut, IUsageLogger logger)
            : base(new UsageSubSession(productUsageApiClient, featureUsageApiClient, additionalProductUsageHeaders, additionalFeatureUsageHeaders, logger), logger)
        {
            m_ProductUsageApiClient = productUsageApiClient;
            m_FeatureUsageApiClient = featureUsageApiClient;
            m_DisposalTimeOut = disposalTimeOut;
        }

        public bool WaitForAllEventsToBeSent(TimeSpan timeout)
        {
            try
            {
                // Both clients are waited for, each within the timeout.
                bool productSent = m_ProductUsageApiClient.WaitForAllEventsToBeSent(timeout);
                bool featureSent = m_FeatureUsageApiClient.WaitForAllEventsToBeSent(timeout);
                return productSent && featureSent;
            }
            catch (Exception e)
            {
                OnError(e);
                return false;
            }
        }

        public void ReportLicenceInfomation(IDictionary<string, object> identifiableInformation, IDictionary<string, object> nonIdentifiableInformation)
        {
            ReportProductUsage("licence.state-checked", identifiableInformation);
            ReportFeatureUsage("licence.state-checked", nonIdentifiableInformation);
        }

        public void ReportLegacyLicenseInfo(string serialNumber, LegacyLicenseState licenseState)
        {
            ReportProductUsage("legacy-licence.state-checked", new { serialNumber = serialNumber, licenseState = licenseState.ToString() });
        }

        public void Dispose()
        {
            if (!WaitForAllEventsToBeSent(m_DisposalTimeOut))
            {
                Logger.LogDisposalTimedOutBeforeEventSubmissionCompleted();
            }

            try
            {
                m_ProductUsageApiClient.Dispose();
                m_FeatureUsageApiClient.Dispose();
            }
            catch (Exception e)
            {
                OnError(e);
            }
        }
    }
}
