/*
 * Licence tracker for the disabled mode that always reports the product as unlicensed.
 */
using ZalriLio.SQLSourceControl.CommonUI.Licensing;

namespace ZalriLio.SQLSourceControl.CommonUI.Disabled
{
    internal class DisabledLicenseStateTracker : ILicenseStateTracker
    {
        public bool IsCurrentlyLicensed => false;
    }
}
