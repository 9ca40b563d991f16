using System;
using System.Collections.Generic;
using System.Linq;
using Zalrilio.Client.Common.Domain;

namespace ZalriLio.Client.ActivationPlugin.Shared
{
    /// <summary>
    /// A licence as read: its state, a description of it, the products it covers, the limits on
    /// where it may be used and when it ends (null for no end).
    /// </summary>
    public class LicenceInformation
    {
        public LicenceInformation(LicenceState licenceState, string description, IEnumerable<LicensedProduct> licencedProducts, IEnumerable<IUsageConstraint> usageConstraints, DateTime? expiry)
        {
            LicenceState = licenceState;
            Description = description;
            LicencedProducts = (licencedProducts ?? Enumerable.Empty<LicensedProduct>()).ToList();
            UsageConstraints = (usageConstraints ?? Enumerable.Empty<IUsageConstraint>()).ToList();
            Expiry = expiry;
        }

        public LicenceState LicenceState { get; }

        public string Description { get; }

        public IEnumerable<LicensedProduct> LicencedProducts { get; }

        public IEnumerable<IUsageConstraint> UsageConstraints { get; }

        public DateTime? Expiry { get; }
    }
}
