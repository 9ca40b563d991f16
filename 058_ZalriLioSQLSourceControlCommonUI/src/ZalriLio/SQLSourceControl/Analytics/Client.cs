// Stands in for the add-in's analytics client, which sends usage events to the maker's analytics
// service (a host, not here): it writes what it would send to the log and sends nothing.
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.Analytics
{
    public sealed class Client : IUsageReporter
    {
        static readonly ILogger s_Logger = LogManager.GetLogger<Client>();

        public void InitializeAsDefaultAnalytics() => s_Logger.Info("Usage analytics started for this instance");

        public void Send(AnEvent @event) => s_Logger.Debug("Usage event {0}", @event.Name);

        public void SendLicenseInformation(IDictionary<string, object> identifiableInformation, IDictionary<string, object> nonIdentifiableInformation) =>
            s_Logger.Debug("Licence information with {0} properties", identifiableInformation.Count + nonIdentifiableInformation.Count);
    }
}
