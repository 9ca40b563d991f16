/*
 * Holds what is known about a product offered for installation: identity, text, version, paths,
 * size, upgrade data, dependencies, requirements, icon, licensing, uninstall callback and
 * separate-installer links. All values are fixed at construction. Optional arguments get defaults
 * there, and null collections or a null post-install action are replaced. Equality compares
 * identity and descriptive data but not what only affects how the install runs. The hash uses the
 * identifier alone, so equal products always hash alike.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Product;

// ReSharper disable RedundantNameQualifier

namespace ZalriLio.Installer.Model.Product
{
    /// <summary>
    /// This class represents a product is is available to install - it has path information
    /// needed for the installation. An Available Product must know how it needs to be installed.
    /// </summary>
    public class AvailableProduct : BaseProduct, Interfaces.Product.IAvailableProduct
    {
        public AvailableProduct(IProductIdentifier identifier, string name, Version version, string description,
            Uri productPageUri, IInstallationProvider installationProvider, Icon programIcon, bool offeredToUser = true,
            bool wantToInstall = true, string defaultRootInstallation = "", long installSize = 0, UpgradeProperties upgradeProperties = null,
            IEnumerable<IDependency> dependsOn = null, IEnumerable<IRequirement> requires = null, bool requiresLicensing = true, PostInstallAction postInstallAction = null, Action executeUninstall = null,
            bool advertisesSeparateInstallerOnly = false, Uri downloadSeparateInstallerUri = null)
            : base(identifier)
        {
            Name = name;
            Version = version;
            Description = description;
            ProductPage = productPageUri;
            OfferedToUser = offeredToUser;
            WantToInstall = wantToInstall;
            DefaultInstallationPath = defaultRootInstallation;
            InstallSize = installSize;
            UpgradeProperties = upgradeProperties;
            // Null dependency or requirement lists become empty sequences, so Equals can call
            // SequenceEqual on them without a null check.
            Dependencies = dependsOn ?? Enumerable.Empty<IDependency>();
            Requirements = requires ?? Enumerable.Empty<IRequirement>();
            ProgramIcon = programIcon;
			ExecuteUninstall = executeUninstall;
			AdvertisesSeparateInstallerOnly = advertisesSeparateInstallerOnly;
			DownloadSeparateInstallerUri = downloadSeparateInstallerUri;
            InstallationProvider = installationProvider;
			RequiresLicensing = requiresLicensing;
			// A new PostInstallAction has no file to execute, so its RequestLaunch is false.
			PostInstallAction = postInstallAction ?? new PostInstallAction();
        }

		public override string Name { get; }
        public override string Description { get; }
        public Version Version { get; }
        public Uri ProductPage { get; }
        public UpgradeProperties UpgradeProperties { get; }
        public IEnumerable<IDependency> Dependencies { get; }
        public IEnumerable<IRequirement> Requirements { get; }
        public bool OfferedToUser { get; }
        public bool WantToInstall { get; }
        public string DefaultInstallationPath { get; }
        public long InstallSize { get; }
        public IInstallationProvider InstallationProvider { get; }
        public string DisplayName => Name;
        /// <summary>
        /// Every available product is displayed, unlike a Prerequisite, whose flag comes from its
        /// constructor.
        /// </summary>
        public bool ShouldBeDisplayed => true;
        public PostInstallAction PostInstallAction { get; }
        public Icon ProgramIcon { get; }
		public bool RequiresLicensing { get; }
		public Action ExecuteUninstall { get; }

		public bool AdvertisesSeparateInstallerOnly { get; }
	    public Uri DownloadSeparateInstallerUri { get; }

	    public override int GetHashCode()
        {
            // Only the identifier is hashed. Equals requires equal identifiers, so equal products
            // share a hash, and products that differ only in other fields collide.
            return ProductIdentifier.GetHashCode();
        }

        /// <summary>
        /// WantToInstall, InstallSize, InstallationProvider, ProgramIcon, RequiresLicensing,
        /// PostInstallAction, ExecuteUninstall and the separate-installer fields are not compared,
        /// so products that differ only in these count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var availableProduct = obj as AvailableProduct;
            // Any other object, including an AvailableProductWithInstallInto wrapper, falls back
            // to BaseProduct, which does not override Equals and so compares references.
            if (availableProduct == null)
                return base.Equals(obj);
            // Name, Description, Version and DefaultInstallationPath must be
            // non-null, as their Equals is called directly. Dependencies and Requirements must
            // match item by item and in the same order.
            return ProductIdentifier.Equals(availableProduct.ProductIdentifier) &&
                Name.Equals(availableProduct.Name) &&
                Description.Equals(availableProduct.Description) &&
                Version.Equals(availableProduct.Version) &&
                Equals(ProductPage, availableProduct.ProductPage) &&
                DefaultInstallationPath.Equals(availableProduct.DefaultInstallationPath) &&
                Equals(UpgradeProperties, availableProduct.UpgradeProperties) &&
                Dependencies.SequenceEqual(availableProduct.Dependencies) &&
                Requirements.SequenceEqual(availableProduct.Requirements) &&
                OfferedToUser == availableProduct.OfferedToUser;
        }

        public override string ToString()
        {
            // Replaces BaseProduct's name-and-identifier text with name and version, e.g.
            // "AvailableProduct: App 1.2".
            return $"AvailableProduct: {Name} {Version}";
        }

    }
}
