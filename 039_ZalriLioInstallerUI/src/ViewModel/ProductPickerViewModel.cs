#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Product;
using ZalriLio.Installer.ProductParsing;
using ZalriLio.Installer.UI.Logic;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Resources;
using UserFacingStrings = ZalriLio.Installer.UI.Resources.UserFacingStrings;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  /// <summary>
  /// The first wizard page: products sorted by category, the ticked ones handed on as requested
  /// installs. In extract mode each requested install goes to the extract folder; otherwise the
  /// folder is picked on the options page. Continue needs at least one ticked product.
  /// </summary>
  public class ProductPickerViewModel : IProductPickerViewModel {
    private readonly IAvailableProductViewModelCollection m_Products;
    private readonly bool m_ExtractMode;
    private readonly string m_ExtractDir;

    public ProductPickerViewModel(IAvailableProductViewModelCollection availableProducts, bool extractMode, string extractDir = null, string applicationCloseBlockedMessage = null) {
      m_Products = availableProducts;
      m_ExtractMode = extractMode;
      m_ExtractDir = extractDir;
      foreach (var product in m_Products) {
        product.PropertyChanged += (o, a) => {
          if (a.PropertyName == "Checked") {
            DispatcherInvoker.InvalidateRequerySuggested();
            OnPropertyChanged("NothingSelected");
            OnPropertyChanged("Summary");
          }
        };
      }

      AllUpdatesAction = new RelayCommand(o => ToggleAll(AvailableUpdates));
      AllProductsAction = new RelayCommand(o => ToggleAll(AvailableProducts));
      ContinueCommand = new RelayCommand(o => ContinueClicked?.Invoke(this, EventArgs.Empty), o => !NothingSelected);
    }

    public bool NothingSelected => !Selected.Any();

    public IEnumerable<IAvailableProductViewModel> AvailableProducts => InCategory(ProductCategory.NewInstall);

    public string ToolsToInstallDescriptiveText => string.Format(
      m_ExtractMode ? UserFacingStrings.ProductPickerl_ToolsToExtractNumber : UserFacingStrings.ProductPicker_ToolsToInstallNumber,
      AvailableProducts.Count());

    public IEnumerable<IAvailableProductViewModel> AvailableUpdates => InCategory(ProductCategory.UpgradeInstall);

    public string ToolsToUpdateDescriptiveText => string.Format(UserFacingStrings.ProductPicker_ToolsToUpdateNumber, AvailableUpdates.Count());

    public IEnumerable<IAvailableProductViewModel> UnavailableProducts => InCategory(ProductCategory.CannotInstall);

    public IEnumerable<IAvailableProductViewModel> AlreadyInstalledProducts => InCategory(ProductCategory.AlreadyInstalled);

    public string UnavailableToolsDescriptiveText => m_ExtractMode ? UserFacingStrings.ProductPicker_UnavailableTools : UserFacingStrings.AvailableProducts_RequirementsError;

    public string Summary => NothingSelected
      ? UserFacingStrings.ProductPicker_NothingSelected
      : string.Format(m_ExtractMode ? UserFacingStrings.ProductPicker_ExtractSelectedCount : UserFacingStrings.ProductPicker_InstallOrUpgradeSelectedCount, Selected.Count());

    public RelayCommand AllUpdatesAction { get; }
    public RelayCommand AllProductsAction { get; }
    public RelayCommand ContinueCommand { get; }

    public event EventHandler<EventArgs> ContinueClicked;
    public event PropertyChangedEventHandler PropertyChanged;

    public IEnumerable<IRequestedInstall> GetSelectedForInstall() {
      return Selected.Select(x => (IRequestedInstall) new RequestedInstall(x.AvailableProduct,
        new InstallOptions(m_ExtractMode ? new DirectInstallPath(m_ExtractDir) : null, x.InstallIntoViewModel?.InstallIntoChoice))).ToList();
    }

    /// <summary>
    /// Ticks exactly the products the command line names (a name may carry a version and "*"
    /// wildcards). A name that matches no product is reported as not located; a matching product
    /// that cannot be installed stays unticked and is reported with its unmet requirements.
    /// </summary>
    public IEnumerable<ProductStatus> SelectProductsForInstall(IEnumerable<string> productsToInstall) {
      foreach (var product in m_Products) {
        product.Checked = false;
      }

      var statuses = new List<ProductStatus>();
      foreach (var name in productsToInstall) {
        var matches = m_Products.Where(x => x.Category != ProductCategory.HiddenFromUser && ProductParser.IsInputAMatchForProduct(name, x.Name)).ToList();
        if (!matches.Any()) {
          statuses.Add(new ProductStatus(name, false));
          continue;
        }

        foreach (var match in matches) {
          var unmet = match.AvailableProduct?.Requirements.Where(x => !x.IsMet).ToList();
          if (match.Enabled) {
            // An installable product can still carry unmet warnings; they are reported too.
            match.Checked = true;
            statuses.Add(new ProductStatus(match.Name, true, unmet?.Where(x => x.Type == RequirementType.Warning).ToList()));
          } else {
            statuses.Add(new ProductStatus(match.Name, true, unmet));
          }
        }
      }

      return statuses;
    }

    private IEnumerable<IAvailableProductViewModel> Selected => m_Products.Where(x => x.Checked && x.Enabled);

    private IEnumerable<IAvailableProductViewModel> InCategory(ProductCategory category) {
      return m_Products.Where(x => x.Category == category).ToList();
    }

    private static void ToggleAll(IEnumerable<IAvailableProductViewModel> products) {
      var list = products.ToList();
      var check = !list.All(x => x.Checked);
      foreach (var product in list) {
        product.Checked = check;
      }
    }

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
