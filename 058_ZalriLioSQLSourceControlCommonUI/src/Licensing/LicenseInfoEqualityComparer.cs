using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.SQLSourceControl.UI.Services.Models;
#pragma warning disable 1574

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    /// <summary>
    /// A class that compares two instances of the <see cref="LicenseInfo" /> class for equality. 
    /// We want to do a deep comparison of each member of the type (so can't use the default 
    /// Equality comparer).
    /// </summary>
    internal sealed class LicenseInfoEqualityComparer : IEqualityComparer<LicenseInfo>
    {
        public bool Equals(LicenseInfo x, LicenseInfo y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            // The trial message is compared by string value, so two separate instances with equal
            // text are equal.
            return x.IsLoggedIn == y.IsLoggedIn
                && x.IsLicensed == y.IsLicensed
                && x.IsInTrial == y.IsInTrial
                && x.TrialMessage == y.TrialMessage;
        }

        [SuppressMessage("Microsoft.Style", "CA1307:SpecifyStringComparison", Justification = "Custom hashcode function")]
        public int GetHashCode(LicenseInfo licence)
        {
            // Overflow must wrap rather than throw, because the multiply-and-add chain can exceed
            // int range.
            unchecked
            {
                var result = 17;
                result = (result * 19) + licence.IsLoggedIn.GetHashCode();
                result = (result * 19) + licence.IsLicensed.GetHashCode();
                result = (result * 19) + licence.IsInTrial.GetHashCode();
                // This throws if TrialMessage is null, while Equals accepts null messages.
                result = (result * 19) + licence.TrialMessage.GetHashCode();
                return result;
            }
        }
    }
}
