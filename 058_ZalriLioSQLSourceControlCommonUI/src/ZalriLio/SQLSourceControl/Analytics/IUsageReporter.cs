using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Analytics
{
    /// <summary>
    /// Reports the add-in's usage events, and the licence details the licensing client read.
    /// </summary>
    public interface IUsageReporter
    {
        void Send(AnEvent @event);

        void SendLicenseInformation(IDictionary<string, object> identifiableInformation, IDictionary<string, object> nonIdentifiableInformation);
    }
}
