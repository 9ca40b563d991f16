/*
 * Opens the create scripts folder dialog. Each run of the command builds a new
 * CreateScriptsFolderWindow and a new view model wired with the injected services. It shows the
 * window through the window launcher, passing the main form's handle, and raises
 * CreateScriptsFolderDialogClosed when that window closes. The constructor also hooks the
 * application's ScriptsFolderCreate command to the same path and enables it. Only the window
 * launcher and the main form handle service are used directly; every other stored service is only
 * passed on to each new view model.
 */
using System;
using System.Threading.Tasks;
using ICommand = System.Windows.Input.ICommand;
using ZalriLio.Compare.CommonUI.Interfaces.ScriptsFolderDialogService;
using ZalriLio.Compare.CommonUI.Shared.Services.ScriptsFolders;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.SqlServer.SharedGUI.Dialogs.CreateScriptsFolder.View;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings;
using ZalriLio.SqlServer.SharedGUI.Services.CaseSensitivityDetection;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Services.Filesystem;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.Progress;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.SharedGUI.ViewModels.CreateScriptsFolder;

namespace ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders
{
    public class ScriptsFolderDialogService : IScriptsFolderDialogService
    {
        private readonly ICaseSensitivityDetectionService m_CaseSensitivityDetectionService;
        private readonly ICloseOnCompletionSettingsService m_CloseOnCompletionSettingsService;
        private readonly DataSourceViewModelFactory m_DataSourceViewModelFactory;
        private readonly IFileExistenceService m_FileExistenceService;
        private readonly IFileNameSanitizer m_FileNameSanitizer;
        private readonly ILicensingEditionViewModel m_LicensingEdition;
        private readonly IMainFormHandleService m_MainFormHandleService;
        private readonly IMessageBoxService m_MessageBoxService;
        private readonly IOpenFolderDialogService m_OpenFolderDialogService;
        private readonly IProgressDialogRunner m_ProgressDialogRunner;
        private readonly IScriptFolderMRUListerService m_ScriptFolderMRUListerService;
        private readonly IScriptsFolderCreationService m_ScriptsFolderCreationService;
        private readonly IScriptsFolderSettingService m_ScriptsFolderSettingService;
        private readonly ISupportedDatatypes m_SupportedDatatypes;
        private readonly IWindowLauncherService m_WindowLauncherService;

        /// <summary>
        /// commandService is not stored. The handler added to its Executer captures this instance,
        /// so the command keeps reaching this service for as long as that handler stays attached.
        /// </summary>
        public ScriptsFolderDialogService(
            ISupportedDatatypes supportedDatatypes,
            IOpenFolderDialogService openFolderDialogService,
            IScriptsFolderCreationService scriptsFolderCreationService,
            IScriptsFolderSettingService scriptsFolderSettingService,
            ICaseSensitivityDetectionService caseSensitivityDetectionService,
            IScriptFolderMRUListerService scriptFolderMRUListerService,
            DataSourceViewModelFactory dataSourceViewModelFactory,
            IWindowLauncherService windowLauncherService,
            IProgressDialogRunner progressDialogRunner,
            IMessageBoxService messageBoxService,
            IFileNameSanitizer fileNameSanitizer,
            IFileExistenceService fileExistenceService,
            ICloseOnCompletionSettingsService closeOnCompletionSettingsService,
            IMainFormHandleService mainFormHandleService,
            ILicensingEditionViewModel licensingEdition,
            ICommandService commandService)
        {
            m_SupportedDatatypes = supportedDatatypes;
            m_OpenFolderDialogService = openFolderDialogService;
            m_ScriptsFolderCreationService = scriptsFolderCreationService;
            m_ScriptsFolderSettingService = scriptsFolderSettingService;
            m_CaseSensitivityDetectionService = caseSensitivityDetectionService;
            m_ScriptFolderMRUListerService = scriptFolderMRUListerService;
            m_DataSourceViewModelFactory = dataSourceViewModelFactory;
            m_WindowLauncherService = windowLauncherService;
            m_ProgressDialogRunner = progressDialogRunner;
            m_MessageBoxService = messageBoxService;
            m_FileNameSanitizer = fileNameSanitizer;
            m_FileExistenceService = fileExistenceService;
            m_CloseOnCompletionSettingsService = closeOnCompletionSettingsService;
            m_MainFormHandleService = mainFormHandleService;
            m_LicensingEdition = licensingEdition;

            // The main window's create scripts folder command opens the same dialog.
            commandService[Command.ScriptsFolderCreate].Executer += () => ShowCreateScriptsFolderDialog.Execute(null);
            // The command is enabled unconditionally as soon as this service is constructed.
            commandService[Command.ScriptsFolderCreate].Enabled = true;
        }

        /// <summary>
        /// Each read returns a new AsyncDelegateCommand, so the command handler above and any
        /// binding each get their own instance. All of them ignore the parameter and run
        /// ExecShowCreateScriptsFolderDialog.
        /// </summary>
        public ICommand ShowCreateScriptsFolderDialog
        {
            get { return new AsyncDelegateCommand(_ => ExecShowCreateScriptsFolderDialog()); }
        }

        /// <summary>
        /// Forwards the window's own sender and arguments from its Closed event, once for each
        /// dialog shown.
        /// </summary>
        public event EventHandler CreateScriptsFolderDialogClosed;

        private async Task ExecShowCreateScriptsFolderDialog()
        {
            // The window and view model are new on every call, so no window or view model state
            // carries over between dialog runs.
            var window = new CreateScriptsFolderWindow();

            // The view model gets the window's GetHwnd and Close as delegates, plus a
            // DialogService bound to this window. This lets it find the window's handle and close
            // the window itself.
            var viewModel = CreateScriptsFolderViewModel.Create(
                m_SupportedDatatypes,
                m_OpenFolderDialogService,
                m_ScriptsFolderCreationService,
                m_ScriptsFolderSettingService,
                m_CaseSensitivityDetectionService,
                m_ScriptFolderMRUListerService,
                m_DataSourceViewModelFactory,
                m_ProgressDialogRunner,
                m_MessageBoxService,
                m_CloseOnCompletionSettingsService,
                m_FileNameSanitizer,
                m_FileExistenceService,
                window.GetHwnd,
                window.Close,
                new DialogService(m_WindowLauncherService, window),
                m_LicensingEdition
            );

            // DataContext is set before the window is shown, so its bindings see the view model
            // from the start.
            window.DataContext = viewModel;
            // The null-conditional invoke means a close with no subscribers does nothing.
            window.Closed += (sender, args) => { CreateScriptsFolderDialogClosed?.Invoke(sender, args); };

            // Initialize is started but not awaited before ShowDialog, so it can run while the
            // dialog is up. Awaiting it only after ShowDialog returns means a fault in it is
            // rethrown at that point, and this task completes only when both have finished.
            Task initialisationTask = viewModel.Initialize();
            m_WindowLauncherService.ShowDialog(window, m_MainFormHandleService.Handle);
            await initialisationTask;
        }
    }
}
