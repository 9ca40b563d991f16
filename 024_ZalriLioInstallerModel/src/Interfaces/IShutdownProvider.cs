/*
 * Exposes one operation, Reboot, which restarts the machine.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IShutdownProvider
    {
        void Reboot();
    }
}
