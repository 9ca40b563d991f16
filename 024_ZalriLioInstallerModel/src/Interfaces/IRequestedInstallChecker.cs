/*
 * Checks the requested installs, given how install locations were picked, and returns any warnings
 * found.
 */
using System.Collections.Generic;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IRequestedInstallChecker
    {
        IEnumerable<IPreInstallationWarning> Check(IEnumerable<IRequestedInstall> requestedInstalls,
            InstallLocationPickingMethod locationPickingMethod);
    }
}
