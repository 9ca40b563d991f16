/*
 * Top-level window contract with one view model per wizard page and a Visibility for each, listed
 * in the same order as StepManager.StepEnum, plus LaunchHelp.
 */
using System.ComponentModel;
using System.Windows;

namespace ZalriLio.Installer.UI.ViewModel
{
    public interface IInstallerMainViewModel : INotifyPropertyChanged
    {
        IProductPickerViewModel ProductPickerViewModel { get; }
        IEulaViewModel EulaViewModel { get; }
        IInstallOptionsViewModel OptionsViewModel { get; }
        IRunningProgramsViewModel RunningProgramsViewModel { get; }
        IInstallProgressViewModel ProgressViewModel { get; }
        ISummaryViewModel SummaryViewModel { get; }
        Visibility PickerVisible { get; }
        Visibility EulaVisible { get; }
        Visibility OptionsVisible { get; }
        Visibility RunningProgramsVisible { get; }
        Visibility ProgressVisible { get; }
        Visibility SummaryVisible { get; }
        void LaunchHelp();
    }
}
