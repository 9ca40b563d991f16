/*
 * Runs the installer's startup and exit around an Autofac container. The constructor adds the
 * engine and log copier as singletons, builds the container and resolves each collaborator once
 * into fields. OnStartup starts the engine, preselects products named on the command line, then
 * builds and shows the window and hooks the engine's Finished and Reboot events to close it. In
 * quiet mode it clicks through the picker, EULA and options screens itself and waits for the
 * summary. OnExit stops the engine, cancels decompression, shuts logging down, copies the log and
 * reports m_ExitCode.
 */
using Autofac;
using IContainer = Autofac.IContainer;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.Model;
using ZalriLio.Installer.UI.Resources;
using ZalriLio.Installer.UI.Support;
using ZalriLio.Installer.UI.View;
using ZalriLio.Installer.UI.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace ZalriLio.Installer.UI.Logic
{
    public class ApplicationManager
    {
        private static readonly ILog s_Log = LogManager.GetLogger("ApplicationManager");
        private const int EXIT_SUCCESS = 0;
        private const int EXIT_FAILURE = 1;
        /// <summary>
        /// Starts at 0 and is set only in OnStartup, to EXIT_FAILURE, when a command-line product
        /// fails a requirement that is not a warning; OnExit hands it to WPF.
        /// </summary>
        private int m_ExitCode;
        private readonly ICommandLineParameters m_CommandLineParameters;
        private readonly IContentProvider m_ContentProvider;
        private readonly CopyLogToFile m_CopyToLogFile;
        private readonly Engine m_Engine;
        private readonly IInstaller m_Installer;
        private readonly IShutdownProvider m_ShutdownProvider;
        private readonly IVerboseLogModeProvider m_VerboseLogModeProvider;
        private readonly ILogFileNameProvider m_LogFileNameProvider;
        readonly IRemoveDownloadedInstallersProvider m_RemoveDownloadedInstallersProvider;

        public ApplicationManager(ContainerBuilder containerBuilder)
        {
            // Registrations must be added before Build; every interface resolved below must
            // already be registered in the builder passed in, or Resolve throws.
            containerBuilder.RegisterType<Engine>().AsSelf().SingleInstance();
            containerBuilder.RegisterType<CopyLogToFile>().AsSelf().SingleInstance();

            Container = containerBuilder.Build();

            m_CommandLineParameters = Container.Resolve<ICommandLineParameters>();
            m_ShutdownProvider = Container.Resolve<IShutdownProvider>();
            m_ContentProvider = Container.Resolve<IContentProvider>();

            m_Installer = Container.Resolve<IInstaller>();
            m_Engine = Container.Resolve<Engine>();
            m_CopyToLogFile = Container.Resolve<CopyLogToFile>();
            m_VerboseLogModeProvider = Container.Resolve<IVerboseLogModeProvider>();
            m_LogFileNameProvider = Container.Resolve<ILogFileNameProvider>();
            m_RemoveDownloadedInstallersProvider = Container.Resolve<IRemoveDownloadedInstallersProvider>();
        }

        /// <summary>
        /// Static, so every ApplicationManager instance shares the last container built.
        /// </summary>
        static IContainer Container { get; set; }

        /// <summary>
        /// Runs on every property change, not just SummaryVisible. Once the summary shows, Finish
        /// runs on the UI thread. A sender of another type makes the cast throw,
        /// which is only logged.
        /// </summary>
        public void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            try
            {
                var viewModel = (InstallerMainViewModel)sender;

                if (viewModel.SummaryVisible == Visibility.Visible)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        viewModel.SummaryViewModel.FinishCommand.Execute(null);
                    });
                }
            }
            catch (Exception e)
            {
                s_Log.Error(e.Message, e);
            }
        }

        public void OnStartup(Window mainWindow)
        {
            // Start returns the main view model that the window binds to and that quiet mode
            // drives.
            var viewModel = m_Engine.Start();

            // The `is { }` pattern is a null check; products are preselected only when at least
            // one was named.
            if (m_CommandLineParameters.ProductsToInstall is { } && m_CommandLineParameters.ProductsToInstall.Any())
            {
                // Each returned status says whether the name matched a product and which
                // requirements it fails; a name with no match is only logged and leaves the exit
                // code alone.
                var products = viewModel.ProductPickerViewModel.SelectProductsForInstall(m_CommandLineParameters.ProductsToInstall);

                foreach (var productStatus in products)
                {
                    if (!productStatus.ProductLocated)
                    {
                        s_Log.Error($"Could not find matching product for argument '{productStatus.Product}'.");
                    }
                    else if (productStatus.RequirementsNotMet.Any())
                    {
                        s_Log.Error($"Product '{productStatus.Product}' will not be installed because its requirements are unmet");
                        foreach (var unmetRequirement in productStatus.RequirementsNotMet)
                        {
                            // Warnings are logged without touching the exit code, and any other
                            // type marks the run failed; for example one warning plus one blocking
                            // requirement gives exit code 1.
                            if (unmetRequirement.Type == RequirementType.Warning)
                            {
                                s_Log.Warn($"Unmet requirement for '{productStatus.Product}' - '{unmetRequirement.Description}'");
                            }
                            else
                            {
                                s_Log.Error($"Unmet requirement for '{productStatus.Product}' - '{unmetRequirement.Description}'");
                                m_ExitCode = EXIT_FAILURE;
                            }
                        }
                    }
                }
            }
            // The EULA bytes are fetched on each Print click, not once at startup.
            viewModel.EulaViewModel.PrintClicked += (o, a) => RtfHelper.PrintRtf(m_Installer.GetEulaAsBytes(), "Zalrilio EULA");

            // The handlers below capture this window instance, so their Close calls act on it.
            mainWindow = new InstallerWindow(m_VerboseLogModeProvider, m_LogFileNameProvider, m_RemoveDownloadedInstallersProvider) { DataContext = viewModel, Title = m_Installer.GetTitle() };

            m_Engine.SetWindow(mainWindow);

            // Failed post-install steps are listed comma-separated in one message box, and the
            // window closes whether or not any failed.
            m_Engine.Finished += (o, a) =>
            {
                if (a.PostInstallExecutionsFailedForFollowingProducts.Any())
                {
                    MessageBox.Show(
                        string.Format(UserFacingStrings.Summary_PostInstallExecution_FailedMessage, string.Join(", ", a.PostInstallExecutionsFailedForFollowingProducts.ToArray()))
                        );
                }

                mainWindow.Close();
            };
            // The reboot is requested before the window is closed.
            m_Engine.Reboot += (o, a) =>
            {
                m_ShutdownProvider.Reboot();
                mainWindow.Close();
            };

            mainWindow.Show();

            if (m_CommandLineParameters.QuietMode)
            {
                // Quiet mode with nothing selected closes the window at once and leaves the exit
                // code unchanged.
                if (!viewModel.ProductPickerViewModel.GetSelectedForInstall().Any())
                {
                    mainWindow.Close();
                    return;
                }

                // The commands run in the order a user would click through: leave the picker,
                // accept the EULA, then start the install.
                viewModel.ProductPickerViewModel.ContinueCommand.Execute(null);
                viewModel.EulaViewModel.AcceptCommand.Execute(null);
                viewModel.OptionsViewModel.InstallCommand.Execute(null);
                // From here every property change is checked for the summary screen, which then
                // triggers Finish.
                viewModel.PropertyChanged += ViewModelPropertyChanged;
            }
        }

        public void OnExit(ExitEventArgs exitEventArgs)
        {
            // The engine and decompression are shut down before logging is disposed, and the log
            // is copied only after disposal.
            m_Engine.Stop();

            m_ContentProvider.CancelDecompression();

            s_Log.Info("++End Logging Internal");

            //Closes and clears up the logging system.
            LogManager.DisposeLoggers();
            // Appends the contents of ZalriLio.Logfile.txt to the chosen log path; a null or empty
            // path copies nothing.
            m_CopyToLogFile.GenerateLogOutput(m_LogFileNameProvider.LogFileName);

            // 1 only if OnStartup saw a non-warning unmet requirement, otherwise 0.
            exitEventArgs.ApplicationExitCode = m_ExitCode;
        }
    }
}
