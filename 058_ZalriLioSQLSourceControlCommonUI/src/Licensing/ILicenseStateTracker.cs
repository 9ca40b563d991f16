/*
 * Read-only flag for whether the product is currently licensed.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Licensing;

public interface ILicenseStateTracker
{
    bool IsCurrentlyLicensed { get; }
}
