using System;
using System.Collections.Generic;
using ZalriLio.Usage.Client.Licensing;

namespace ZalriLio.Usage.Client
{
    /// <summary>
    /// A usage session that ends when disposed, waiting at most the factory's DisposalTimeOut for
    /// pending events.
    /// </summary>
    public interface IDisposableUsageSession : IWaitableUsageSession, IDisposable
    {
        /// <summary>
        /// Reports the licence state the product found: the identifying information as product
        /// usage, the non-identifying information as feature usage.
        /// </summary>
        void ReportLicenceInfomation(IDictionary<string, object> identifiableInformation, IDictionary<string, object> nonIdentifiableInformation);

        /// <summary>
        /// Reports the serial number and state of a licence of the older licensing system as
        /// product usage.
        /// </summary>
        void ReportLegacyLicenseInfo(string serialNumber, LegacyLicenseState licenseState);
    }
}
