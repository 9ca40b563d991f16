/*
 * Settings for one install: a path, the selected features and two flags. A null feature list
 * becomes empty, and both flags start false until their setters are used.
 */
using System.Collections.Generic;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Model.Product
{
    public class InstallOptions : IInstallOptions
    {
        public IInstallPath InstallPath { get; set; }
        public bool VerboseLogEnabled { get; set; }
        public bool RemoveDownloadedInstallers { get; set; }
        public IEnumerable<string> Features { get; set; }

        public InstallOptions(IInstallPath installPath, IEnumerable<string> features)
        {
            InstallPath = installPath;
            Features = features ?? new List<string>();
        }
    }
}
