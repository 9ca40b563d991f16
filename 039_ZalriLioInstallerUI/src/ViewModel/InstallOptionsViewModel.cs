#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Product;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  /// <summary>
  /// The options page: one install folder per requested product. Every change of a folder checks
  /// that folder with the path validator and runs all checkers (path validity, disk space) over the
  /// whole request; a blocking warning disables Install. The version-number flag is the view's
  /// (the Engine passes extract mode in its place).
  /// </summary>
  public class InstallOptionsViewModel : IInstallOptionsViewModel {
    private readonly IPathValidator m_PathValidator;
    private readonly IEnumerable<IRequestedInstallChecker> m_Checkers;
    private IRequestedInstallViewModelCollection m_RequestedInstallViewModels;
    private IList<IPreInstallationWarning> m_PreInstallationWarnings = new List<IPreInstallationWarning>();

    public InstallOptionsViewModel(IPathValidator pathValidator, IEnumerable<IRequestedInstallChecker> checkers, bool hideVersionNumberOption) {
      m_PathValidator = pathValidator;
      m_Checkers = checkers;
      BackCommand = new RelayCommand(o => BackClicked?.Invoke(this, EventArgs.Empty));
      InstallCommand = new RelayCommand(o => InstallClicked?.Invoke(this, EventArgs.Empty), o => CanInstall);
      OpenUriCommand = new RelayCommand(o => Support.OpenUriCommand.OpenUri(new Uri(o.ToString())));
    }

    public bool CanInstall => RequestedInstalls.Any() && !m_PreInstallationWarnings.Any(x => x.BlocksInstall);

    public RelayCommand BackCommand { get; }
    public RelayCommand InstallCommand { get; }
    public RelayCommand OpenUriCommand { get; }

    public IRequestedInstallViewModelCollection RequestedInstallViewModels {
      get => m_RequestedInstallViewModels;
      set {
        m_RequestedInstallViewModels = value;
        foreach (var viewModel in value) {
          viewModel.InstallPathValidity = m_PathValidator.Validate(new DirectInstallPath(viewModel.InstallPath));
          viewModel.PropertyChanged += (sender, args) => {
            if (args.PropertyName == "InstallPath") {
              var changed = (IRequestedInstallViewModel) sender;
              changed.InstallPathValidity = m_PathValidator.Validate(new DirectInstallPath(changed.InstallPath));
              Check();
            }
          };
        }
        OnPropertyChanged("RequestedInstallViewModels");
        Check();
      }
    }

    /// <summary>
    /// Each requested product with the folder now shown for it and the features picked for it.
    /// </summary>
    public IEnumerable<IRequestedInstall> RequestedInstalls =>
      (m_RequestedInstallViewModels ?? Enumerable.Empty<IRequestedInstallViewModel>())
      .Select(x => new RequestedInstall(x.RequestedInstall.Product,
        new InstallOptions(new DirectInstallPath(x.InstallPath), x.RequestedInstall.InstallOptions?.Features)))
      .ToList();

    public InstallLocationPickingMethod LocationPickingMethod => InstallLocationPickingMethod.SpecifiedForEachProduct;

    public IEnumerable<IPreInstallationWarning> PreInstallationWarnings => m_PreInstallationWarnings;

    public event EventHandler<EventArgs> BackClicked;
    public event EventHandler<EventArgs> InstallClicked;
    public event PropertyChangedEventHandler PropertyChanged;

    private void Check() {
      var requestedInstalls = RequestedInstalls.ToList();
      m_PreInstallationWarnings = m_Checkers.SelectMany(x => x.Check(requestedInstalls, LocationPickingMethod)).ToList();
      DispatcherInvoker.InvalidateRequerySuggested();
      OnPropertyChanged("PreInstallationWarnings");
      OnPropertyChanged("CanInstall");
    }

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
