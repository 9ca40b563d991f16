using System;
using Zalrilio.Client.Common.Domain;

namespace ZalriLio.Client.ActivationPlugin.Shared
{
	/// <summary>
	/// Constraints are compared through IEquatable, so two instances with equal values count as the
	/// same limit.
	/// </summary>
	public interface IUsageConstraint : IEquatable<IUsageConstraint>
	{
		/// <summary>
		/// Returns whether the given host and user details are within the licence constraints.
		/// </summary>
		/// <param name="registrationInformation">The registration details to check against the constraints.</param>
		/// <returns>Whether the given details are OK for use with the licence.</returns>
		bool IsValidFor(RegistrationInformation registrationInformation);
	}
}
