/*
 * Check returns a bool for the internet connection status.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInternetStatusChecker
    {
        bool Check();
    }
}
