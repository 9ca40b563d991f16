/*
 * Bundles one design-time view model per installer page behind the main window interface. Fixed
 * visibilities make the designer render a single page.
 */
using System.ComponentModel;
using System.Windows;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    /// <summary>
    /// An example data view model used for design-time data binding.
    /// This design-time view model shows only the EULA page.
    /// </summary>
    public class InstallerWindowViewModel : IInstallerMainViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Each page view model is created once with the instance and never replaced.
        /// </summary>
        public IProductPickerViewModel ProductPickerViewModel { get; } = new ProductPickerViewModel();
        public IEulaViewModel EulaViewModel { get; } = new EulaViewModel();
        public IInstallOptionsViewModel OptionsViewModel { get; } = new InstallOptionsViewModel();
        public IRunningProgramsViewModel RunningProgramsViewModel { get; } = new RunningProgramsViewModel();
        public IInstallProgressViewModel ProgressViewModel { get; } = new InstallProgressViewModel();
        public ISummaryViewModel SummaryViewModel { get; } = new SummaryViewModel();

        /// <summary>
        /// Never raised, since none of these properties change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing at design time.
        /// </summary>
        public void LaunchHelp()
        {
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the other pages take no layout space beside the visible
        /// one.
        /// </summary>
        public Visibility PickerVisible => Visibility.Collapsed;
        public Visibility EulaVisible => Visibility.Visible;
        public Visibility OptionsVisible => Visibility.Collapsed;
        public Visibility RunningProgramsVisible => Visibility.Collapsed;
        public Visibility ProgressVisible => Visibility.Collapsed;
        public Visibility SummaryVisible => Visibility.Collapsed;
    }
}
