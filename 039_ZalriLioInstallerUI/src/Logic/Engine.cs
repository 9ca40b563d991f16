/*
 * Builds the installer wizard. Start creates one view model per page, a StepManager holding the
 * page order and a shared InstallRunner, wires them together with event handlers, and returns the
 * main view model. Moving between steps drives the work: entering Options rebuilds the requested
 * installs from the picker, entering RunningPrograms starts a polling thread, and entering
 * Progress turns the requested installs into actions and starts the runner. The runner's Finished
 * or Cancelled event fills the summary. The summary's finish click then either raises Reboot or
 * runs post-install programs and raises Finished. SetWindow supplies the owner for the restart
 * dialog, and Stop ends the usage helper and any polling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Interfaces.Product;
using ZalriLio.Installer.UI.Support;
using ZalriLio.Installer.UI.Support.Pfur;
using ZalriLio.Installer.UI.View;
using ZalriLio.Installer.UI.ViewModel;
using ZalriLio.Installer.ThreadHelper;

namespace ZalriLio.Installer.UI.Logic
{
    public class Engine
    {
        /// <summary>
        /// These providers and finders are injected once and only read afterwards; Start and the
        /// handlers it registers reach all outside work through them.
        /// </summary>
        private readonly IAvailableInstallsProvider m_AvailableInstallsProvider;
        private readonly IDiskSpaceFinder m_DiskSpaceFinder;
        private readonly IExtractModeProvider m_ExtractModeProvider;
        private readonly IInstallActionsProvider m_InstallActionsProvider;
        private readonly IInstalledApplicationRunner m_InstalledApplicationRunner;
        private readonly IInstaller m_Installer;
        private readonly IInstallerUsageHelper m_InstallerUsageHelper;
        private readonly IInternetStatusChecker m_InternetStatusChecker;
        private readonly IPathValidator m_PathValidator;
        private readonly IQuietModeProvider m_QuietModeProvider;
        private readonly IRunningProgramsFinder m_RunningProgramsFinder;
        private readonly IVerboseLogModeProvider m_VerboseLogModeProvider;
        private readonly IRemoveDownloadedInstallersProvider m_RemoveDownloadedInstallersProvider;

        /// <summary>
        /// Owner passed to the restart dialog; it stays null unless SetWindow is called before the
        /// summary's finish click.
        /// </summary>
        private Window m_Window;
        private bool m_ExtractMode => m_ExtractModeProvider.Extract;
        /// <summary>
        /// Calls Check on every read, so Start's view models and the Progress step can see
        /// different answers if the connection changes in between.
        /// </summary>
        private bool m_HasInternetConnection => m_InternetStatusChecker.Check();

        public Engine(
            IAvailableInstallsProvider availableInstallsProvider,
            IInstallActionsProvider installActionsProvider,
            IInstaller installer,
            IPathValidator pathValidator,
            IDiskSpaceFinder diskSpaceFinder,
            IRunningProgramsFinder runningProgramsFinder,
            IInstalledApplicationRunner installedApplicationRunner,
            IExtractModeProvider extractModeProvider,
            IInternetStatusChecker internetStatusChecker,
            IInstallerUsageHelper installerUsageHelper,
            IQuietModeProvider quietModeProvider,
            IVerboseLogModeProvider verboseLogModeProvider,
            IRemoveDownloadedInstallersProvider mRemoveDownloadedInstallersProvider)
        {
            m_AvailableInstallsProvider = availableInstallsProvider;
            m_InstallActionsProvider = installActionsProvider;
            m_Installer = installer;
            m_PathValidator = pathValidator;
            m_DiskSpaceFinder = diskSpaceFinder;
            m_RunningProgramsFinder = runningProgramsFinder;
            m_InstalledApplicationRunner = installedApplicationRunner;
            m_ExtractModeProvider = extractModeProvider;
            m_InternetStatusChecker = internetStatusChecker;
            m_InstallerUsageHelper = installerUsageHelper;
            m_QuietModeProvider = quietModeProvider;
            m_VerboseLogModeProvider = verboseLogModeProvider;
            m_RemoveDownloadedInstallersProvider = mRemoveDownloadedInstallersProvider;
        }

        /// <summary>
        /// Shared by all Engine instances; it records the extract-mode note and FUR payload errors.
        /// </summary>
        private static readonly ILog s_Log = LogManager.GetLogger("Engine");

        public class FinishedEventArgs : EventArgs
        {
            /// <summary>
            /// DoFinish adds the product name of each post-install run that reports failure. The
            /// list starts empty so handlers can iterate it without a null check, and it stays
            /// empty when every run succeeds.
            /// </summary>
            public List<string> PostInstallExecutionsFailedForFollowingProducts;
            public FinishedEventArgs()
            {
                PostInstallExecutionsFailedForFollowingProducts = new List<string>();
            }
        }

        /// <summary>
        /// Raised only by DoFinish, either directly or on the "restart later" path; it is not
        /// raised when Reboot is.
        /// </summary>
        public event EventHandler<FinishedEventArgs> Finished;
        public event EventHandler<EventArgs> Reboot;
        /// <summary>
        /// Builds and wires the whole wizard and returns its root view model; nothing is installed
        /// until the StepManager reaches Progress. Each call makes new view models, a new runner
        /// and new handlers.
        /// </summary>
        public IInstallerMainViewModel Start()
        {
            s_Log.Info("extract in Engine: " + m_ExtractModeProvider.Extract.ToString());
            // Kept for the runner's Finished handler, which passes it to the FUR payload factory
            // together with the selected products.
            var nowAvailableInstallers = m_AvailableInstallsProvider.GetAvailableInstalls();
            // One runner serves the whole wizard. The progress view model receives it, the
            // Progress step starts it, and its Finished and Cancelled events are handled below.
            var runner = new InstallRunner(m_InstallerUsageHelper);

            // Extract mode and the current connection state are fixed into the product list at
            // this point.
            var availableProductViewModels = new AvailableProductViewModelCollection(nowAvailableInstallers, m_ExtractMode, m_HasInternetConnection);
            var productPickerViewModel = new ProductPickerViewModel(
                availableProductViewModels,
                m_ExtractMode,
                m_ExtractModeProvider.ExtractDir);

            var eulaViewModel = new EulaViewModel();
            eulaViewModel.EulaDocument = RtfHelper.AsFlowDocument(m_Installer.GetEulaAsBytes());

            // Both checkers go to the options page, with disk space listed before path validity.
            var checkers = new IRequestedInstallChecker[]
            {
                new DiskSpaceChecker(m_DiskSpaceFinder, m_PathValidator),
                new PathValidityChecker(m_PathValidator)
            };

            var optionsViewModel = new InstallOptionsViewModel(m_PathValidator, checkers, m_ExtractMode);
            var progressViewModel = new InstallProgressViewModel(runner, m_ExtractMode);
            var summaryViewModel = new SummaryViewModel(m_ExtractMode, m_Installer.GetTitle());
            var runningProgramsViewModel = new RunningProgramsViewModel();
            RunningProgramsChecker runningProgramsChecker = null;

            // Page order is the order of the AddStep calls below.
            var stepManager = new StepManager();
            stepManager.AddStep(new StepManager.Step(StepManager.StepEnum.ProductPicker));
            stepManager.AddStep(new StepManager.Step(StepManager.StepEnum.Eula));
            stepManager.AddStep(new StepManager.Step(StepManager.StepEnum.Options));
            // The running-programs page is added only when the installer is neither extracting nor
            // in quiet mode, so in those modes Options leads straight to Progress.
            if (!m_ExtractMode && !m_QuietModeProvider.QuietMode)
            {
                stepManager.AddStep(new StepManager.Step(StepManager.StepEnum.RunningPrograms));
            }
            stepManager.AddStep(new StepManager.Step(StepManager.StepEnum.Progress));
            stepManager.AddStep(new StepManager.Step(StepManager.StepEnum.Summary));
 
            // Navigation side effects. Leaving RunningPrograms, whichever step comes next, stops
            // its polling loop before the new step's case runs.
            stepManager.StepChanged += (sender, args) =>
                                                         {
                                                             if (args.DeactivatedStep == StepManager.StepEnum.RunningPrograms)
                                                             {
                                                                 runningProgramsChecker?.Stop();
                                                             }
                                                             switch (args.ActivatedStep)
                                                             {
                                                                 case StepManager.StepEnum.Options:
                                                                     {
                                                                         // Read again on every entry to Options, so going
                                                                         // back and changing the picker selection replaces
                                                                         // the requested-install collection with a new one.
                                                                         var selectedForInstall = productPickerViewModel.GetSelectedForInstall();
                                                                         optionsViewModel.RequestedInstallViewModels = new RequestedInstallViewModelCollection(selectedForInstall);
                                                                         break;
                                                                     }
                                                                 case StepManager.StepEnum.RunningPrograms:
                                                                     {
                                                                         // A fresh checker is made on each entry; it polls
                                                                         // every two seconds on its own thread and pushes its
                                                                         // results into the view model.
                                                                         runningProgramsViewModel.Reset();
                                                                         runningProgramsChecker = new RunningProgramsChecker(installs => m_RunningProgramsFinder.FindPrograms(installs), programs => runningProgramsViewModel.RunningPrograms = programs, optionsViewModel.RequestedInstalls);
                                                                         var thread = ThreadCreator.Create(runningProgramsChecker.Start);
                                                                         // Each entry adds another handler. They read the
                                                                         // captured variable when Stop runs, so all of them
                                                                         // stop the checker created most recently.
                                                                         Stopped += (s, a) => { runningProgramsChecker.Stop(); };
                                                                         thread.Start();
                                                                         break;
                                                                     }
                                                                 case StepManager.StepEnum.Progress:
                                                                     {
                                                                         // Snapshot of the requested installs taken when
                                                                         // Progress is entered; its count becomes the view
                                                                         // model's InstallCount. The internet check runs
                                                                         // again here, when the actions are built.
                                                                         var requestedInstalls = optionsViewModel.RequestedInstalls.ToList();
                                                                         progressViewModel.InstallCount = requestedInstalls.Count;
                                                                         var installerActions = m_InstallActionsProvider.GetInstallActions(requestedInstalls, m_HasInternetConnection, m_VerboseLogModeProvider.VerboseLog, m_RemoveDownloadedInstallersProvider.RemoveDownloadedInstallers);
                                                                         // Returns at once; the actions run on the runner's
                                                                         // thread and report back through its events.
                                                                         runner.Start(installerActions);
                                                                         break;
                                                                     }
                                                             }
                                                         };

            var installerViewModel = new InstallerMainViewModel(
                productPickerViewModel,
                eulaViewModel,
                optionsViewModel,
                runningProgramsViewModel,
                progressViewModel,
                summaryViewModel,
                stepManager
                );

            // Runs on the runner's worker thread after the runner's own usage report, because that
            // handler was subscribed first. The selection is read again from the picker. Errors
            // from the FUR payload are only logged, so the summary is still shown.
            runner.Finished += (o, a) =>
                                   {
                                       var selectedProducts = productPickerViewModel.GetSelectedForInstall().Select(p => p.Product);
                                       try
                                       {
                                           var furPayloadFactory = new ProductsInstalledPayloadFactory();
                                           furPayloadFactory.Create(nowAvailableInstallers.ToList(), selectedProducts.ToList());
                                       }
                                       catch (Exception e)
                                       {
                                           s_Log.Error("Error creating FUR payload", e);
                                       }

                                       summaryViewModel.Installs = a.Actions;
                                       installerViewModel.ShowSummary();
                                   };

            // Works like Finished but swaps in the cancel title; the action list still includes
            // actions that never started.
            runner.Cancelled += (o, a) =>
                                    {
                                        summaryViewModel.Title = Resources.UserFacingStrings.Title_InstallCancel;
                                        summaryViewModel.Installs = a.Actions;
                                        installerViewModel.ShowSummary();
                                    };


            // The reboot prompt appears only when the summary reports a needed reboot and quiet
            // mode is off. In quiet mode DoFinish runs even if a reboot is needed, and no Reboot
            // event is raised.
            summaryViewModel.FinishClicked += (o, a) =>
            {
                if (summaryViewModel.NeedsToReboot && !m_QuietModeProvider.QuietMode)
                {
                    // Lists only successful installs that asked for a reboot.
                    var restartViewModel = new RestartDialogViewModel
                    {
                        Items = summaryViewModel.SuccessfulInstalls.Where(x => x.NeedsToReboot).Select(x => x.ProductName).ToList()
                    };

                    // "Restart now" raises Reboot without running post-install programs, while
                    // "restart later" runs them through DoFinish. Both pass on the summary's
                    // sender and args.
                    restartViewModel.RestartNowClicked += () => { DoReboot(o, a); };
                    restartViewModel.RestartLaterClicked += () => { DoFinish(o, a); };

                    var restartDialog = new RestartDialog {DataContext = restartViewModel};
                    restartDialog.ShowDialog(m_Window);
                }
                else
                {
                    DoFinish(o, a);
                }
            };

            return installerViewModel;
        }

        public void SetWindow(Window window)
        {
            m_Window = window;
        }

        /// <summary>
        /// Disposes the usage helper and raises Stopped, which halts any running-programs polling;
        /// it does not cancel the InstallRunner.
        /// </summary>
        public void Stop()
        {
            m_InstallerUsageHelper?.Dispose();
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        private event EventHandler<EventArgs> Stopped;

        /// <summary>
        /// Runs each post-install program in order. A false return only records the product name,
        /// so later programs still run. Finished is raised once, after all of them, with the
        /// original sender.
        /// </summary>
        private void DoFinish(object sender, SummaryPageFinishedEventArgs args)
        {
            var finishArgs = new FinishedEventArgs();
            foreach (var postInstallArg in args.PostInstallActions)
            {
                var success = m_InstalledApplicationRunner.RunInstalledApplication(postInstallArg.InstallLocation, postInstallArg.FileToBeExecuted);
                if (!success)
                {
                    finishArgs.PostInstallExecutionsFailedForFollowingProducts.Add(postInstallArg.ProductName);
                }
            }
            Finished?.Invoke(sender, finishArgs);
        }

        /// <summary>
        /// Forwards the summary's sender and args unchanged.
        /// </summary>
        private void DoReboot(object sender, EventArgs args)
        {
            Reboot?.Invoke(sender, args);
        }
    }
}
