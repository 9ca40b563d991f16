using System.Windows;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.UI.View
{
    /// <summary>
    /// The installer's main window. Its DataContext is the main view model; the steps show in it
    /// as the step manager makes them visible. The providers tell it whether logging is verbose,
    /// where the log goes and whether downloaded installers are removed.
    /// </summary>
    public class InstallerWindow : Window
    {
        public InstallerWindow(IVerboseLogModeProvider verboseLogModeProvider, ILogFileNameProvider logFileNameProvider,
            IRemoveDownloadedInstallersProvider removeDownloadedInstallersProvider)
        {
            VerboseLogModeProvider = verboseLogModeProvider;
            LogFileNameProvider = logFileNameProvider;
            RemoveDownloadedInstallersProvider = removeDownloadedInstallersProvider;
            Width = 800;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public IVerboseLogModeProvider VerboseLogModeProvider { get; }

        public ILogFileNameProvider LogFileNameProvider { get; }

        public IRemoveDownloadedInstallersProvider RemoveDownloadedInstallersProvider { get; }
    }

    /// <summary>
    /// Asks whether to restart now; its DataContext is a RestartDialogViewModel.
    /// </summary>
    public class RestartDialog : Window
    {
        public RestartDialog()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public bool? ShowDialog(Window owner)
        {
            Owner = owner;
            return ShowDialog();
        }
    }
}
