#region

using System.ComponentModel;
using System.Drawing;
using System.Linq;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Product;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Resources;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  /// <summary>
  /// One product in the picker. Its category decides the list it shows in: products not offered
  /// are hidden; an unmet "already installed" requirement puts it with the installed ones; an unmet
  /// essential requirement, or a product that only advertises a separate installer, cannot be
  /// installed; an upgrade goes with the updates; the rest are new installs. Extracting only copies
  /// the packages, so in extract mode requirements do not count. Only installable products can be
  /// ticked; they start ticked when the bundle wants them installed. Downloaded dependencies are
  /// listed only with an internet connection, since only then are they fetched.
  /// </summary>
  public class AvailableProductViewModel : IAvailableProductViewModel {
    private readonly ProductCategory m_Category;
    private readonly string m_Version;
    private bool m_Checked;

    public AvailableProductViewModel(IAvailableProduct availableProduct, bool extractMode, bool hasInternetConnection) {
      AvailableProduct = availableProduct;
      Name = availableProduct.Name;
      m_Version = availableProduct.Version?.ToString();
      IsUpgrade = availableProduct.UpgradeProperties != null;
      Icon = availableProduct.ProgramIcon;
      var unmet = extractMode ? new IRequirement[0] : availableProduct.Requirements.Where(x => !x.IsMet).ToArray();
      RequirementsMet = unmet.All(x => x.Type == RequirementType.Warning);
      if (!availableProduct.OfferedToUser) {
        m_Category = ProductCategory.HiddenFromUser;
      } else if (unmet.Any(x => x.Type == RequirementType.SameVersionAlreadyInstalled || x.Type == RequirementType.LaterVersionAlreadyInstalled)) {
        m_Category = ProductCategory.AlreadyInstalled;
      } else if (!RequirementsMet || availableProduct.AdvertisesSeparateInstallerOnly) {
        m_Category = ProductCategory.CannotInstall;
      } else {
        m_Category = IsUpgrade ? ProductCategory.UpgradeInstall : ProductCategory.NewInstall;
      }

      Dependencies = string.Join(", ", availableProduct.Dependencies.Where(x => !x.IsDownload).Select(x => x.Name));
      Downloads = hasInternetConnection ? string.Join(", ", availableProduct.Dependencies.Where(x => x.IsDownload).Select(x => x.Name)) : "";

      string updateDetails = "";
      if (availableProduct.UpgradeProperties?.Type == UpgradeType.Major_SideBySide) {
        updateDetails = string.Format(UserFacingStrings.InstallDetails_SideBySide, Name, m_Version);
      } else if (availableProduct.RequiresLicensing && IsUpgrade) {
        updateDetails = string.Format(UserFacingStrings.InstallDetails_NewTrial, Name, m_Version);
      }
      InstallDetails = new InstallDetailsViewModel(availableProduct.Description,
        availableProduct.ProductPage != null ? new OpenUriCommand(availableProduct.ProductPage) : null,
        updateDetails,
        availableProduct.AdvertisesSeparateInstallerOnly ? availableProduct.DownloadSeparateInstallerUri : null);

      var installInto = availableProduct as IInstallInto;
      if (installInto != null) {
        InstallIntoViewModel = new InstallIntoViewModel(installInto);
      }

      m_Checked = Enabled && availableProduct.WantToInstall;
    }

    /// <summary>
    /// A product made from its texts alone, always installable, for the designer.
    /// </summary>
    public AvailableProductViewModel(string name, string version, IInstallDetails installDetails, IInstallIntoViewModel installIntoViewModel, Icon icon, bool upgrade) {
      Name = name;
      m_Version = version;
      InstallDetails = installDetails;
      InstallIntoViewModel = installIntoViewModel;
      Icon = icon;
      IsUpgrade = upgrade;
      RequirementsMet = true;
      Dependencies = "";
      Downloads = "";
      m_Category = upgrade ? ProductCategory.UpgradeInstall : ProductCategory.NewInstall;
    }

    public IAvailableProduct AvailableProduct { get; }
    public string Name { get; }
    public Icon Icon { get; }

    public string VersionOrUpgrade => IsUpgrade && AvailableProduct?.UpgradeProperties?.InstalledVersion != null
      ? AvailableProduct.UpgradeProperties.InstalledVersion + " \u2192 " + m_Version
      : m_Version;

    public bool Checked {
      get => m_Checked;
      set {
        m_Checked = value && Enabled;
        OnPropertyChanged("Checked");
        OnPropertyChanged("ShowDependencies");
        OnPropertyChanged("ShowInstallInto");
      }
    }

    public bool Enabled => m_Category == ProductCategory.NewInstall || m_Category == ProductCategory.UpgradeInstall;
    public bool RequirementsMet { get; }
    public bool HasDependencies => Dependencies.Length > 0;
    public bool ShowDependencies => HasDependencies && Checked;
    public string Dependencies { get; }
    public bool IsUpgrade { get; }
    public string Downloads { get; }
    public IInstallDetails InstallDetails { get; set; }
    public bool ShowInstallInto => InstallIntoViewModel != null && Checked;
    public IInstallIntoViewModel InstallIntoViewModel { get; }
    public ProductCategory Category => m_Category;

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
