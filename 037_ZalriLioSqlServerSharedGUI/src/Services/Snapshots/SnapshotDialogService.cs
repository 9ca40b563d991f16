using System;
using System.Linq;
using System.Threading.Tasks;
using ICommand = System.Windows.Input.ICommand;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.SnapshotService;
using ZalriLio.Compare.CommonUI.Shared.Services.Snapshots;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.SqlServer.SharedGUI.Dialogs.CreateSnapshot.View;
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
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options;
using ZalriLio.SqlServer.SharedGUI.ViewModels.CreateSnapshot;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;

namespace ZalriLio.SqlServer.SharedGUI.Services.Snapshots
{
    /// <summary>
    /// Opens the create snapshot window over the main form, from the main window's create
    /// snapshot command or a snapshot source's create link, and raises CreateSnapshotDialogClosed
    /// when it closes. Each opening builds a fresh window and view model, as the scripts folder
    /// dialog does.
    /// </summary>
    public class SnapshotDialogService : ISnapshotDialogService
    {
        private readonly ICaseSensitivityDetectionService m_CaseSensitivityDetectionService;
        private readonly ICloseOnCompletionSettingsService m_CloseOnCompletionSettingsService;
        private readonly DataSourceViewModelFactory m_DataSourceViewModelFactory;
        private readonly IFileExistenceService m_FileExistenceService;
        private readonly IFileNameSanitizer m_FileNameSanitizer;
        private readonly IMainFormHandleService m_MainFormHandleService;
        private readonly IMessageBoxService m_MessageBoxService;
        private readonly IOpenFolderDialogService m_OpenFolderDialogService;
        private readonly IProgressDialogRunner m_ProgressDialogRunner;
        private readonly ISnapshotCreationService m_SnapshotCreationService;
        private readonly ISnapshotMRUListerService m_SnapshotMRUListerService;
        private readonly ISnapshotSettingsService m_SnapshotSettingsService;
        private readonly ISupportedDatatypes m_SupportedDatatypes;
        private readonly IWindowLauncherService m_WindowLauncherService;

        public SnapshotDialogService(ISupportedDatatypes supportedDatatypes, IOpenFolderDialogService openFolderDialogService,
            ISnapshotCreationService snapshotCreationService, ISnapshotSettingsService snapshotSettingsService,
            ISnapshotMRUListerService snapshotMRUListerService, ICaseSensitivityDetectionService caseSensitivityDetectionService,
            DataSourceViewModelFactory dataSourceViewModelFactory, IWindowLauncherService windowLauncherService,
            IProgressDialogRunner progressDialogRunner, IMessageBoxService messageBoxService, IFileNameSanitizer fileNameSanitizer,
            IFileExistenceService fileExistenceService, ICloseOnCompletionSettingsService closeOnCompletionSettingsService,
            IMainFormHandleService mainFormHandleService, ICommandService commandService)
        {
            m_SupportedDatatypes = supportedDatatypes;
            m_OpenFolderDialogService = openFolderDialogService;
            m_SnapshotCreationService = snapshotCreationService;
            m_SnapshotSettingsService = snapshotSettingsService;
            m_SnapshotMRUListerService = snapshotMRUListerService;
            m_CaseSensitivityDetectionService = caseSensitivityDetectionService;
            m_DataSourceViewModelFactory = dataSourceViewModelFactory;
            m_WindowLauncherService = windowLauncherService;
            m_ProgressDialogRunner = progressDialogRunner;
            m_MessageBoxService = messageBoxService;
            m_FileNameSanitizer = fileNameSanitizer;
            m_FileExistenceService = fileExistenceService;
            m_CloseOnCompletionSettingsService = closeOnCompletionSettingsService;
            m_MainFormHandleService = mainFormHandleService;

            commandService[Command.CustomSnapshotCreate].Executer += () => ShowCustomCreateSnapshotDialog.Execute(null);
            commandService[Command.CustomSnapshotCreate].Enabled = true;
        }

        public ICommand ShowCustomCreateSnapshotDialog => new AsyncDelegateCommand(_ => ExecShowCustomCreateSnapshotDialog());

        public event EventHandler CreateSnapshotDialogClosed;

        private async Task ExecShowCustomCreateSnapshotDialog()
        {
            var window = new CreateSnapshotWindow();
            var dialogService = new DialogService(m_WindowLauncherService, window);
            var viewModel = await CreateSnapshotViewModel.Create(
                m_DataSourceViewModelFactory.Live(dialogService, DataSourceSide.Right, LiveDataSourceViewModelOptions.CannotSavePasswordOrCreateDatabase),
                m_DataSourceViewModelFactory.ScriptsFolder(ScriptsFolderDataSourceViewModelOptions.NoCreateLink),
                m_DataSourceViewModelFactory.Snapshot(SnapshotDataSourceViewModelOptions.NoCreateLink),
                m_DataSourceViewModelFactory.Backup(dialogService),
                m_DataSourceViewModelFactory.SourceControl(),
                m_DataSourceViewModelFactory.ScaProject(),
                m_SupportedDatatypes.Datatypes.FirstOrDefault(),
                m_SupportedDatatypes, m_OpenFolderDialogService, m_SnapshotCreationService, m_SnapshotSettingsService,
                m_SnapshotMRUListerService, m_ProgressDialogRunner, m_MessageBoxService, m_FileNameSanitizer,
                m_CaseSensitivityDetectionService, m_CloseOnCompletionSettingsService, m_FileExistenceService,
                window.Close, window.GetHwnd);

            window.DataContext = viewModel;
            window.Closed += (sender, args) => CreateSnapshotDialogClosed?.Invoke(sender, args);
            m_WindowLauncherService.ShowDialog(window, m_MainFormHandleService.Handle);
        }
    }
}
