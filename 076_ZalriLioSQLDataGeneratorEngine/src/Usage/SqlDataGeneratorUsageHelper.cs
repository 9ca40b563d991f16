/*
 * Starts one usage session when it is constructed and forwards product, feature and licence
 * reports to that session. The session is tagged with the hosting application name. The factory
 * sets a two-second disposal timeout, and WaitForEventsToBeSent disposes the session, so reports
 * belong before that call.
 */
using System;
using System.Collections.Generic;
using log4net;
using ZalriLio.Usage.Client;
using ZalriLio.Usage.Client.Licensing;

namespace ZalriLio.SQLDataGenerator.Engine.Usage
{
    public sealed class SqlDataGeneratorUsageHelper : ISqlDataGeneratorUsage
    {
        private readonly IDisposableUsageSession m_UsageSession;

        public SqlDataGeneratorUsageHelper(string productId, Version version, string hostingAppName)
        {
            var logger = LogManager.GetLogger("SqlDataGeneratorUsageHelper");
            // The usage client's info and error output goes to the log4net logger named
            // SqlDataGeneratorUsageHelper.
            var usageLogger = new DefaultUsageLogger(logger.Info, logger.Error);
            var sessionFactory = new UsageSessionFactory(productId, version, usageLogger);
            sessionFactory.DisposalTimeOut = TimeSpan.FromMilliseconds(2000);
            var sessionfeatureset = new Dictionary<string, string> { { "hostingAppName", hostingAppName } };
            m_UsageSession = sessionFactory.StartUsageSession(sessionfeatureset);
        }

        public void ReportProductUsage(SqlDataGeneratorProductUsageEventType usageEventType)
        {
            m_UsageSession.ReportProductUsage(usageEventType.EventType);
        }

        public Action<string, object> ReportFeatureUsageFunction
        {
            // Each read returns a new delegate that calls this helper's session, so callers can
            // report feature events through a plain Action.
            get { return (string eventType, object payload) => m_UsageSession.ReportFeatureUsage(eventType, payload); }
        }

        public void LicenceStateCheckedCallback(IDictionary<string, object> identifiableinformation, IDictionary<string, object> nonidentifiableinformation)
        {
            m_UsageSession.ReportLicenceInfomation(identifiableinformation, nonidentifiableinformation);
        }

        public void ReportLegacyLicenceInfo(string serialNumber, LegacyLicenseState licenseState)
        {
            m_UsageSession.ReportLegacyLicenseInfo(serialNumber, licenseState);
        }

        public void WaitForEventsToBeSent()
        {
            if (m_UsageSession != null) m_UsageSession.Dispose();
        }
    }
}
