/*
 * Wraps an available product and adds a choice of install targets. Every IAvailableProduct member
 * reads through to the wrapped product on each access, and CanInstallInto comes from the
 * IInstallInto passed alongside, such as InstallIntoVisualStudioAndSsms. Only references are
 * stored, so each read reflects the wrapped objects at that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.Model.Product
{
	/// <summary>
	/// This class is similar to the VisualStudio CheckBox: this product is satisfiable in multiple different ways.
	/// </summary>
	public class AvailableProductWithInstallInto : IAvailableProduct, IInstallInto
	{
		private readonly IAvailableProduct m_AvailableProduct;
		private readonly IInstallInto m_InstallsInto;

		public AvailableProductWithInstallInto(IAvailableProduct availableProduct, IInstallInto installsInto)
		{
			// Neither argument is checked, so a null one fails only when a member that uses it is
			// first read.
			m_AvailableProduct = availableProduct;
			m_InstallsInto = installsInto;
		}

		public IProductIdentifier ProductIdentifier => m_AvailableProduct.ProductIdentifier;
		public string Name => m_AvailableProduct.Name;
		public string Description => m_AvailableProduct.Description;
		public Version Version => m_AvailableProduct.Version;
		public IInstallationProvider InstallationProvider => m_AvailableProduct.InstallationProvider;
		public string DisplayName => m_AvailableProduct.DisplayName;
		public bool ShouldBeDisplayed => m_AvailableProduct.ShouldBeDisplayed;
		public PostInstallAction PostInstallAction => m_AvailableProduct.PostInstallAction;

		public Uri ProductPage => m_AvailableProduct.ProductPage;
		public UpgradeProperties UpgradeProperties => m_AvailableProduct.UpgradeProperties;
		public IEnumerable<IDependency> Dependencies => m_AvailableProduct.Dependencies;
		public IEnumerable<IRequirement> Requirements => m_AvailableProduct.Requirements;
		public bool OfferedToUser => m_AvailableProduct.OfferedToUser;
		public bool WantToInstall => m_AvailableProduct.WantToInstall;
		public string DefaultInstallationPath => m_AvailableProduct.DefaultInstallationPath;
		public long InstallSize => m_AvailableProduct.InstallSize;
		public Icon ProgramIcon => m_AvailableProduct.ProgramIcon;
		public bool RequiresLicensing => m_AvailableProduct.RequiresLicensing;
		public Action ExecuteUninstall => m_AvailableProduct.ExecuteUninstall;

		public bool AdvertisesSeparateInstallerOnly => m_AvailableProduct.AdvertisesSeparateInstallerOnly;
	    public Uri DownloadSeparateInstallerUri => m_AvailableProduct.DownloadSeparateInstallerUri;

		/// <summary>
		/// This is read from the second argument on each access, so with
		/// InstallIntoVisualStudioAndSsms the options are rebuilt every time.
		/// </summary>
		public IEnumerable<IInstallIntoOption> CanInstallInto => m_InstallsInto.CanInstallInto;

		/// <summary>
		/// Equals and GetHashCode are not forwarded. A wrapper is therefore equal only to itself
		/// and never to the product it wraps, even though ToString prints the same text.
		/// </summary>
		public override string ToString()
		{
			return m_AvailableProduct.ToString();
		}
	}
}
