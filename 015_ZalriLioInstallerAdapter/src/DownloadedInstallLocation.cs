using System;
using System.IO;

namespace ZalriLio.Installer.Adapter
{
    /// <summary>
    /// Where a product's installer is kept on this machine (under ProgramData) while it installs,
    /// one folder per installer, named by the installer's hash.
    /// </summary>
    public class DownloadedInstallLocation
    {
        public DownloadedInstallLocation(Guid msiHash)
        {
            DestinationPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "ZalriLio", "Installers", msiHash.ToString("N"));
        }

        public string DestinationPath { get; }
    }
}
