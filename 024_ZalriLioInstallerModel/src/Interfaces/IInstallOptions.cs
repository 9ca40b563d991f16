/*
 * Mutable settings for one install: target path, verbose logging, feature names and the flag for
 * removing downloaded installers.
 */
using System.Collections.Generic;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInstallOptions
    {
        IInstallPath InstallPath { get; set; }
        bool VerboseLogEnabled { get; set; }
        IEnumerable<string> Features { get; set; }
        bool RemoveDownloadedInstallers { get; set; }
    }
}
