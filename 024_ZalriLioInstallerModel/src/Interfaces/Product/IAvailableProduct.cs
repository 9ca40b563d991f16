using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZalriLio.Installer.Model.Interfaces.Product
{
    /// <summary>
    ///     Typical information that the installer library may have access to about a product We may not have all this
    ///     information about every single product, descriptions, dependencies etc
    /// </summary>
    public interface IAvailableProduct : IVersionedProduct, IInstallable
    {
        /// <summary>
        /// May be null where no product page is known.
        /// </summary>
        Uri ProductPage { get; }
        UpgradeProperties UpgradeProperties { get; }
        IEnumerable<IDependency> Dependencies { get; }
        IEnumerable<IRequirement> Requirements { get; }
        /// <summary>
        /// Offered and wanted are separate, so a product can be offered but not selected by
        /// default.
        /// </summary>
        bool OfferedToUser { get; }
        bool WantToInstall { get; }
        /// <summary>
        /// Path used when the user picks no other location.
        /// </summary>
        string DefaultInstallationPath { get; }
        /// <summary>
        /// Size needed on disk, compared with the volume's free bytes.
        /// </summary>
        long InstallSize { get; }
        Icon ProgramIcon { get; }
        bool RequiresLicensing { get; }
        /// <summary>
        /// Delegate that removes the product when invoked.
        /// </summary>
        Action ExecuteUninstall { get; }
        /// <summary>
        /// When true, the product points to a separate installer at DownloadSeparateInstallerUri
        /// instead of installing here.
        /// </summary>
        bool AdvertisesSeparateInstallerOnly { get; }
        Uri DownloadSeparateInstallerUri { get; }
    }
}
