/*
 * Exposes the engine's restart routine through the model's shutdown interface by forwarding
 * directly.
 */
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.InstallerEngine;

namespace ZalriLio.Installer.Adapter
{
    public class ShutdownProvider : IShutdownProvider
    {
        public void Reboot()
        {
            Shutdown.Restart();
        }
    }
}
