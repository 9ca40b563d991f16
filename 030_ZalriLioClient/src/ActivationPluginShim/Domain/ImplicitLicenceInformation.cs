/*
 * Defines a LicenceInformation subtype that adds no state or behaviour; its constructor forwards
 * all five arguments unchanged to the base, so only its type differs.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Client.ActivationPlugin.Shared;

namespace ZalriLio.Client.ActivationPluginShim.Domain
{
	public class ImplicitLicenceInformation : LicenceInformation
	{
		public ImplicitLicenceInformation(LicenceState licenceState, string description, IEnumerable<LicensedProduct> licencedProducts, IEnumerable<IUsageConstraint> usageConstraints, DateTime? expiry) : base(licenceState, description, licencedProducts, usageConstraints, expiry)
		{
		}
	}
}
