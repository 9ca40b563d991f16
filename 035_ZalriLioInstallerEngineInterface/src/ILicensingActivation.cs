/*
 * Licensing details used for activation: product name, major version number and serial number.
 */
namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface ILicensingActivation
    {
        string LicenseProductName { get; }
        int LicenseMajorVersion { get; }
        string LicenseSerialNumber { get; }
    }
}
