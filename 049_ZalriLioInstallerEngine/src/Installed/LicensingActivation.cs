using System;
using System.Linq;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.InstallerEngine.Installed
{
    /// <summary>
    /// The licence an installed product was activated with, as its package's licensing custom
    /// action recorded it: the product name, the licence's major version and the serial number,
    /// separated by spaces (the name may itself hold spaces). Nothing recorded, or a record that
    /// does not end in a version and a serial, gives no activation.
    /// </summary>
    public sealed class LicensingActivation : ILicensingActivation
    {
        private LicensingActivation(string licenseProductName, int licenseMajorVersion, string licenseSerialNumber)
        {
            LicenseProductName = licenseProductName;
            LicenseMajorVersion = licenseMajorVersion;
            LicenseSerialNumber = licenseSerialNumber;
        }

        public string LicenseProductName { get; }

        public int LicenseMajorVersion { get; }

        public string LicenseSerialNumber { get; }

        public static LicensingActivation ParseActivation(string activation)
        {
            if (string.IsNullOrWhiteSpace(activation))
            {
                return null;
            }

            var parts = activation.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int majorVersion;
            if (parts.Length < 3 || !int.TryParse(parts[parts.Length - 2], out majorVersion))
            {
                return null;
            }

            return new LicensingActivation(string.Join(" ", parts.Take(parts.Length - 2)), majorVersion, parts[parts.Length - 1]);
        }
    }
}
