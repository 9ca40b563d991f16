// Stand-in for the activation client's licensing client (a host service: the client of an
// outside activation/sign-in server, not served here). It asks no server and keeps no key: every
// licence it gives is neither licensed nor a trial, and the management window activates nothing.
using System;
using System.Collections.Generic;

namespace ZalriLio.Client.ActivationPluginShim
{
    /// <summary>The licence the client reports for a product.</summary>
    public sealed class Licence
    {
        public bool IsLicensed => false;

        public bool IsTrial => false;

        public string LegacySerial => string.Empty;

        public string LicenceStateDescription => "Not licensed";

        public bool HasFeature(string feature) => false;
    }

    public interface ILicensingClientGui
    {
        event Action<Licence> LicenceUpdated;

        Licence GetLicence();

        void AddLicenseStateCheckedCallback(Action<IDictionary<string, object>, IDictionary<string, object>> callback);

        void ShowManagementUi(bool modal);
    }

    /// <summary>
    /// The refusing client. The real one takes the client library's product information and logger
    /// (046's ProductInformation and DefaultZalriLioClientLogger, which this project cannot
    /// reference); this one reads neither.
    /// </summary>
    public sealed class LicensingClient : ILicensingClientGui
    {
        public LicensingClient(object productInformation, object logger)
        {
        }

        // Never raised: the licence never changes.
        public event Action<Licence> LicenceUpdated { add { } remove { } }

        public Licence GetLicence() => new Licence();

        public void AddLicenseStateCheckedCallback(Action<IDictionary<string, object>, IDictionary<string, object>> callback)
        {
        }

        public void ShowManagementUi(bool modal)
        {
        }
    }
}
