/*
 * Read-only view of the installer's command-line settings: quiet, extract and logging modes, MSI
 * parameters as string pairs, the Cfu product, check suppression, installer removal and the
 * products to install.
 */
using System.Collections.Generic;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface ICommandLineParameters
    {
        bool QuietMode { get; }
        bool Extract { get; }
        string ExtractDir { get; }
        string LogFileName { get; }
        bool VerboseLog { get; }
        IDictionary<string, string> MsiParameters { get; }
        string CfuProduct { get; }
        bool IsCfuInstall { get; }
        bool SuppressChecks { get; }
        bool RemoveDownloadedInstallers { get; }
        IEnumerable<string> ProductsToInstall { get; }
    }
}
