using System;
using System.Collections.Generic;
using Zalrilio.Client.Common.Domain;

namespace ZalriLio.Client.ActivationPlugin.Shared
{
    /// <summary>
    /// A licence of the version 3 format, which also carries the serial number it was made from.
    /// </summary>
    public class V3LicenceInformation : LicenceInformation
    {
        public V3LicenceInformation(LicenceState licenceState, string description, IEnumerable<LicensedProduct> licencedProducts, IEnumerable<IUsageConstraint> usageConstraints, DateTime? expiry, string serialNumber)
            : base(licenceState, description, licencedProducts, usageConstraints, expiry)
        {
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; }
    }
}
