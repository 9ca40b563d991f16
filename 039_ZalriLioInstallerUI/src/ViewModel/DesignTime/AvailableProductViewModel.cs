/*
 * Supplies fixed sample data for the designer's view of one available product. It passes a name,
 * version, install details, Visual Studio and SSMS targets, an icon and the upgrade flag to the
 * real view model.
 */
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.Resources;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    public class AvailableProductViewModel : global::ZalriLio.Installer.UI.ViewModel.AvailableProductViewModel
    {
        /// <summary>
        /// The designer can call this parameterless constructor, and it shows the upgrade layout.
        /// </summary>
        public AvailableProductViewModel()
        : this (upgrade : true){

        }

        /// <summary>
        /// The flag picks either long upgrade text with notes or long install text with empty
        /// notes, so wrapping can be checked in both layouts. The button commands do nothing.
        /// </summary>
        public AvailableProductViewModel(bool upgrade) : base(
            "Zalrilio Product",
            "1.2.3",
            upgrade ?
            (IInstallDetails)
                    new InstallDetailsViewModel(
                        "Upgrade to a new things wooo let's wrap and wrap and wrap and wrap and wrap",
                         new RelayCommand(_ => { }),
                         "this is an awesome upgrade") :
            (IInstallDetails)
                    new InstallDetailsViewModel(
                        "Does things to your database over and over and over and over and over and over is this string long enough to wrap yet",
                        new RelayCommand(_ => { }),
                        ""),
            new InstallIntoViewModel(new global::ZalriLio.Installer.Model.InstallIntoVisualStudioAndSsms(true, true, "VS_All", "SSMS_All")),
            System.Drawing.SystemIcons.Error,
            upgrade) { }

        /// <summary>
        /// Each flag below is a constant true, so every optional section is shown, including
        /// dependencies, downloads, skipped downloads and the trial warning.
        /// </summary>
        public bool HasDependencies => true;
        public string Dependencies { get; } = "LocalDB";
        public bool ShowDependenciesAndSkippedDownloads => true;

        public bool ShowDependencies => true;

        public string Downloads { get; } = "Downloadable Thing";
        public bool HasDownloads => true;
        public bool ShowTrialWarning => true;
        public string TrialMessage => UserFacingStrings.InstallDetails_NewTrial;

        public bool ShowSkippedDownloads => true;

        public bool ShowInUi => true;

        public bool Enabled => true;
    }
}
