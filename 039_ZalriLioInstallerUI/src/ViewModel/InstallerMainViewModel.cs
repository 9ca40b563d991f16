#region

using System;
using System.ComponentModel;
using System.Windows;
using ZalriLio.Installer.UI.Logic;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  /// <summary>
  /// The installer window's view model. The pages' buttons move the step manager forwards and
  /// back; every step change is announced once, as a change of the pages' visibility. The wizard opens
  /// on its first step.
  /// </summary>
  public class InstallerMainViewModel : IInstallerMainViewModel {
    private readonly StepManager m_StepManager;

    public InstallerMainViewModel(
      IProductPickerViewModel productPickerViewModel,
      IEulaViewModel eulaViewModel,
      IInstallOptionsViewModel optionsViewModel,
      IRunningProgramsViewModel runningProgramsViewModel,
      IInstallProgressViewModel progressViewModel,
      ISummaryViewModel summaryViewModel,
      StepManager stepManager) {
      ProductPickerViewModel = productPickerViewModel;
      EulaViewModel = eulaViewModel;
      OptionsViewModel = optionsViewModel;
      RunningProgramsViewModel = runningProgramsViewModel;
      ProgressViewModel = progressViewModel;
      SummaryViewModel = summaryViewModel;
      m_StepManager = stepManager;

      productPickerViewModel.ContinueClicked += (o, a) => m_StepManager.GoToNextStepOf(StepManager.StepEnum.ProductPicker);
      eulaViewModel.BackClicked += (o, a) => m_StepManager.GoToPreviousStepOf(StepManager.StepEnum.Eula);
      eulaViewModel.AcceptClicked += (o, a) => m_StepManager.GoToNextStepOf(StepManager.StepEnum.Eula);
      optionsViewModel.BackClicked += (o, a) => m_StepManager.GoToPreviousStepOf(StepManager.StepEnum.Options);
      optionsViewModel.InstallClicked += (o, a) => m_StepManager.GoToNextStepOf(StepManager.StepEnum.Options);
      runningProgramsViewModel.BackClicked += (o, a) => m_StepManager.GoToPreviousStepOf(StepManager.StepEnum.RunningPrograms);
      runningProgramsViewModel.ContinueClicked += (o, a) => m_StepManager.GoToNextStepOf(StepManager.StepEnum.RunningPrograms);

      // One change notice for all pages' visibility (a null name means every property), so a
      // listener hears each step change once.
      m_StepManager.StepChanged += (o, a) => OnPropertyChanged(null);
      m_StepManager.GoToFirstStep();
    }

    public IProductPickerViewModel ProductPickerViewModel { get; }
    public IEulaViewModel EulaViewModel { get; }
    public IInstallOptionsViewModel OptionsViewModel { get; }
    public IRunningProgramsViewModel RunningProgramsViewModel { get; }
    public IInstallProgressViewModel ProgressViewModel { get; }
    public ISummaryViewModel SummaryViewModel { get; }

    public Visibility PickerVisible => m_StepManager.GetStepVisibility(StepManager.StepEnum.ProductPicker);
    public Visibility EulaVisible => m_StepManager.GetStepVisibility(StepManager.StepEnum.Eula);
    public Visibility OptionsVisible => m_StepManager.GetStepVisibility(StepManager.StepEnum.Options);
    public Visibility RunningProgramsVisible => m_StepManager.GetStepVisibility(StepManager.StepEnum.RunningPrograms);
    public Visibility ProgressVisible => m_StepManager.GetStepVisibility(StepManager.StepEnum.Progress);
    public Visibility SummaryVisible => m_StepManager.GetStepVisibility(StepManager.StepEnum.Summary);

    /// <summary>
    /// The summary is the last step; the run's end (finished or cancelled) jumps to it.
    /// </summary>
    public void ShowSummary() {
      m_StepManager.GoToLastStep();
    }

    /// <summary>
    /// The tree names no help page; the window that shows the help button handles the request.
    /// </summary>
    public void LaunchHelp() {
      HelpRequested?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler HelpRequested;
    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
