/*
 * Drives a dialog that turns one of six data-source view models into a snapshot file. The static
 * Create factory builds the instance, initialises the sources and subscribes to their property
 * changes. Those changes reset the destination file name and refresh the validity flags and the
 * CreateSnapshot command. SelectedDataSourceType picks which source SnapshotDataSource returns.
 * Executing CreateSnapshot builds a path, may ask before overwriting, then runs the creation (with
 * optional case-sensitivity detection) inside a progress dialog. On success it saves the folder,
 * records the file as recent and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.Services.Snapshots;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings;
using ZalriLio.SqlServer.SharedGUI.Services.CaseSensitivityDetection;
using ZalriLio.SqlServer.SharedGUI.Services.Filesystem;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.Progress;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Message;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.CreateSnapshot
{
    public class CreateSnapshotViewModel : INotifyPropertyChanged
    {
        public IEnumerable<DataSourceType> SupportedDataSourceTypes { get; }
        public ICommand Browse { get; }
        public DelegateCommand CreateSnapshot { get; }

        public DataSourceType SelectedDataSourceType
        {
            get => m_SelectedDataSourceType;
            set
            {
                // The guard means re-selecting the current type raises no notifications. A real
                // change raises the three properties that depend on the selection, then lets the
                // command recheck whether it can run.
                if (m_SelectedDataSourceType != value)
                {
                    m_SelectedDataSourceType = value;
                    OnPropertyChanged(nameof(DataSourceSupportsDecryption));
                    OnPropertyChanged(nameof(SnapshotDataSource));
                    OnPropertyChanged(nameof(DataSourceIsValid));
                    CreateSnapshot.RaiseCanExecuteChanged();
                }
            }
        }

        public string SnapshotDestinationFolder
        {
            get => m_SnapshotDestinationFolder;
            set
            {
                // There is no equality check, so every assignment raises both notifications and
                // rechecks the command, even when the value is unchanged.
                m_SnapshotDestinationFolder = value;
                OnPropertyChanged(nameof(SnapshotDestinationFolder));
                OnPropertyChanged(nameof(SnapshotDestinationIsValid));
                CreateSnapshot.RaiseCanExecuteChanged();
            }
        }

        public string SnapshotDestinationFileName
        {
            get => m_SnapshotDestinationFileName;
            set
            {
                // This is also assigned from DataSourceDetailsUpdated, so a typed name is replaced
                // whenever a valid source's details change.
                m_SnapshotDestinationFileName = value;
                OnPropertyChanged(nameof(SnapshotDestinationFileName));
                OnPropertyChanged(nameof(SnapshotDestinationIsValid));
                CreateSnapshot.RaiseCanExecuteChanged();
            }
        }

        public bool AutoDetectCaseSensitivity
        {
            get => m_AutoDetectCaseSensitivity;
            set
            {
                m_AutoDetectCaseSensitivity = value;
                OnPropertyChanged(nameof(AutoDetectCaseSensitivity));
            }
        }

        public bool TreatItemsAsCaseSensitive
        {
            get => m_TreatItemsAsCaseSensitive;
            set
            {
                m_TreatItemsAsCaseSensitive = value;
                OnPropertyChanged(nameof(TreatItemsAsCaseSensitive));
            }
        }

        public bool DecryptEncryptedObjects
        {
            get => m_DecryptEncryptedObjects;
            set
            {
                m_DecryptEncryptedObjects = value;
                OnPropertyChanged(nameof(DecryptEncryptedObjects));
            }
        }

        /// <summary>
        /// LiveDatabase, Backup and Snapshot give true, and so does any type not listed here.
        /// Scripts, SourceControl and ScaSource give false.
        /// </summary>
        public bool DataSourceSupportsDecryption
        {
            get => SelectedDataSourceType != DataSourceType.Scripts
                   && SelectedDataSourceType != DataSourceType.SourceControl
                   && SelectedDataSourceType != DataSourceType.ScaSource;
        }

        public bool DataSourceIsValid => SnapshotDataSource.IsValid();

        /// <summary>
        /// Both backing fields are compared against the empty string only. A name made of spaces
        /// counts as filled in, and the sanitizer only runs later, in ExecCreateSnapshot.
        /// </summary>
        public bool SnapshotDestinationIsValid => m_SnapshotDestinationFileName != string.Empty && m_SnapshotDestinationFolder != string.Empty;

        /// <summary>
        /// Each DataSourceType maps to one held view model. An unmapped value throws
        /// ArgumentOutOfRangeException, and so does DataSourceIsValid, which reads this property.
        /// </summary>
        public DataSourceViewModel SnapshotDataSource
        {
            get
            {
                switch (SelectedDataSourceType)
                {
                    case DataSourceType.LiveDatabase:
                        return m_LiveDatabaseDataSource;
                    case DataSourceType.Scripts:
                        return m_ScriptsFolderDataSource;
                    case DataSourceType.Backup:
                        return m_BackupDataSource;
                    case DataSourceType.Snapshot:
                        return m_SnapshotDataSource;
                    case DataSourceType.SourceControl:
                        return m_SourceControlDataSource;
                    case DataSourceType.ScaSource:
                        return m_ScaDataSource;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// This is the only way to build the view model, because the constructor is private. It
        /// finishes the asynchronous setup that a constructor cannot await.
        /// </summary>
        public static async Task<CreateSnapshotViewModel> Create(
            LiveDataSourceViewModel liveDataSourceViewModel,
            ScriptsFolderDataSourceViewModel scriptsFolderDataSourceViewModel,
            SnapshotDataSourceViewModel snapshotDataSourceViewModel,
            BackupDataSourceViewModel backupDataSourceViewModel,
            SourceControlDataSourceViewModel sourceControlDataSourceViewModel,
            ScaDataSourceViewModel scaDataSourceViewModel,
            DataSourceType initialDataSourceType,
            ISupportedDatatypes supportedDataSourceTypes,
            IOpenFolderDialogService openFolderDialogService,
            ISnapshotCreationService snapshotCreationService,
            ISnapshotSettingsService snapshotSettingsService,
            ISnapshotMRUListerService snapshotMRUListerService,
            IProgressDialogRunner progressDialogRunner,
            IMessageBoxService messageBoxService,
            IFileNameSanitizer fileNameSanitizer,
            ICaseSensitivityDetectionService caseSensitivityDetectionService,
            ICloseOnCompletionSettingsService closeOnCompletionSettingsService,
            IFileExistenceService fileExistenceService,
            Action closeDialog,
            Func<IntPtr> parentWindowHandle)
        {
            CreateSnapshotViewModel createSnapshotViewModel =
                new CreateSnapshotViewModel(liveDataSourceViewModel, scriptsFolderDataSourceViewModel, snapshotDataSourceViewModel, backupDataSourceViewModel, sourceControlDataSourceViewModel, scaDataSourceViewModel,
                    initialDataSourceType, supportedDataSourceTypes, openFolderDialogService, snapshotCreationService, snapshotSettingsService, snapshotMRUListerService,
                    progressDialogRunner, messageBoxService, fileNameSanitizer, caseSensitivityDetectionService, closeOnCompletionSettingsService, fileExistenceService, closeDialog, parentWindowHandle);

            // Only the live-database source has an awaited initialiser. The other
            // Initialise/Initialize calls here return before the next line runs, and the backup
            // source gets no initialise call here.
            await createSnapshotViewModel.m_LiveDatabaseDataSource.Initialize();
            createSnapshotViewModel.m_SnapshotDataSource.Initialise();
            createSnapshotViewModel.m_ScriptsFolderDataSource.Initialise();
            createSnapshotViewModel.m_SourceControlDataSource.Initialize();
            createSnapshotViewModel.m_ScaDataSource.Initialize();
            // The handlers are attached after initialisation, so property changes raised while the
            // sources initialise do not reach DataSourceDetailsUpdated. Every source is
            // subscribed, not just the selected one.
            createSnapshotViewModel.m_ScriptsFolderDataSource.PropertyChanged += createSnapshotViewModel.DataSourceDetailsUpdated;
            createSnapshotViewModel.m_LiveDatabaseDataSource.PropertyChanged += createSnapshotViewModel.DataSourceDetailsUpdated;
            createSnapshotViewModel.m_SnapshotDataSource.PropertyChanged += createSnapshotViewModel.DataSourceDetailsUpdated;
            createSnapshotViewModel.m_BackupDataSource.PropertyChanged += createSnapshotViewModel.DataSourceDetailsUpdated;
            createSnapshotViewModel.m_SourceControlDataSource.PropertyChanged += createSnapshotViewModel.DataSourceDetailsUpdated;
            createSnapshotViewModel.m_ScaDataSource.PropertyChanged += createSnapshotViewModel.DataSourceDetailsUpdated;

            return createSnapshotViewModel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name when none is passed, but every call in this
        /// class passes nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// There is one held view model per DataSourceType. They are all kept for the dialog's
        /// lifetime, so switching type keeps each source's entered details.
        /// </summary>
        readonly LiveDataSourceViewModel m_LiveDatabaseDataSource;
        readonly ScriptsFolderDataSourceViewModel m_ScriptsFolderDataSource;
        readonly SnapshotDataSourceViewModel m_SnapshotDataSource;
        readonly SourceControlDataSourceViewModel m_SourceControlDataSource;
        readonly ScaDataSourceViewModel m_ScaDataSource;
        readonly BackupDataSourceViewModel m_BackupDataSource;
        readonly IOpenFolderDialogService m_OpenFolderDialogService;
        readonly ISnapshotCreationService m_SnapshotCreationService;
        readonly ISnapshotSettingsService m_SnapshotSettingsService;
        readonly ISnapshotMRUListerService m_SnapshotMRUListerService;
        readonly IProgressDialogRunner m_ProgressDialogRunner;
        readonly IMessageBoxService m_MessageBoxService;
        readonly IFileNameSanitizer m_FileNameSanitizer;
        readonly ICaseSensitivityDetectionService m_CaseSensitivityDetectionService;
        readonly ICloseOnCompletionSettingsService m_CloseOnCompletionSettingsService;
        readonly IFileExistenceService m_FileExistenceService;
        /// <summary>
        /// This is invoked only after a successful creation, to close the hosting dialog.
        /// </summary>
        readonly Action m_CloseDialog;
        /// <summary>
        /// It is called each time a message box or progress dialog is shown, so those dialogs are
        /// parented to the handle current at that moment.
        /// </summary>
        readonly Func<IntPtr> m_ParentWindowHandle;

        /// <summary>
        /// These are the mutable backing fields for the bindable properties. Every write that
        /// affects validity goes through a setter, so the command is rechecked.
        /// </summary>
        DataSourceType m_SelectedDataSourceType;
        string m_SnapshotDestinationFolder;
        string m_SnapshotDestinationFileName;
        bool m_AutoDetectCaseSensitivity;
        bool m_TreatItemsAsCaseSensitive;
        bool m_DecryptEncryptedObjects;

        CreateSnapshotViewModel(LiveDataSourceViewModel liveDataSourceViewModel,
            ScriptsFolderDataSourceViewModel scriptsFolderDataSourceViewModel,
            SnapshotDataSourceViewModel snapshotDataSourceViewModel,
            BackupDataSourceViewModel backupDataSourceViewModel,
            SourceControlDataSourceViewModel sourceControlDataSourceViewModel,
            ScaDataSourceViewModel scaDataSourceViewModel,
            DataSourceType initialDataSourceType,
            ISupportedDatatypes supportedDataSourceTypes,
            IOpenFolderDialogService openFolderDialogService,
            ISnapshotCreationService snapshotCreationService,
            ISnapshotSettingsService snapshotSettingsService,
            ISnapshotMRUListerService snapshotMRUListerService,
            IProgressDialogRunner progressDialogRunner,
            IMessageBoxService messageBoxService,
            IFileNameSanitizer fileNameSanitizer,
            ICaseSensitivityDetectionService caseSensitivityDetectionService,
            ICloseOnCompletionSettingsService closeOnCompletionSettingsService,
            IFileExistenceService fileExistenceService,
            Action closeDialog,
            Func<IntPtr> parentWindowHandle)
        {
            m_LiveDatabaseDataSource = liveDataSourceViewModel;
            m_ScriptsFolderDataSource = scriptsFolderDataSourceViewModel;
            m_SnapshotDataSource = snapshotDataSourceViewModel;
            m_SourceControlDataSource = sourceControlDataSourceViewModel;
            m_ScaDataSource = scaDataSourceViewModel;
            m_BackupDataSource = backupDataSourceViewModel;

            m_OpenFolderDialogService = openFolderDialogService;
            m_SnapshotCreationService = snapshotCreationService;
            m_SnapshotSettingsService = snapshotSettingsService;
            m_SnapshotMRUListerService = snapshotMRUListerService;
            m_ProgressDialogRunner = progressDialogRunner;
            m_MessageBoxService = messageBoxService;
            m_FileNameSanitizer = fileNameSanitizer;
            m_CaseSensitivityDetectionService = caseSensitivityDetectionService;
            m_CloseOnCompletionSettingsService = closeOnCompletionSettingsService;
            m_FileExistenceService = fileExistenceService;
            m_CloseDialog = closeDialog;
            m_ParentWindowHandle = parentWindowHandle;

            SupportedDataSourceTypes = supportedDataSourceTypes.Datatypes;
            
            Browse = new DelegateCommand(ExecBrowse);
            // The can-execute predicate ignores its parameter and reads both validity properties.
            // It is re-evaluated only when a setter or DataSourceDetailsUpdated calls
            // RaiseCanExecuteChanged.
            CreateSnapshot = new DelegateCommand(ExecCreateSnapshot, x => SnapshotDestinationIsValid && DataSourceIsValid);

            // The folder starts as the directory last saved in the settings service, which
            // ExecCreateSnapshot writes back after a successful creation. The file name starts
            // empty, so the command stays disabled until a valid source supplies a default name or
            // the user types one.
            m_SnapshotDestinationFolder = m_SnapshotSettingsService.SnapshotDirectory;
            m_SnapshotDestinationFileName = string.Empty;
            // This must come after CreateSnapshot is assigned, because the setter calls
            // CreateSnapshot.RaiseCanExecuteChanged when the value differs from the field's
            // default.
            SelectedDataSourceType = initialDataSourceType;
            // Auto-detection and decryption start switched on, while TreatItemsAsCaseSensitive
            // keeps its false default.
            AutoDetectCaseSensitivity = true;
            DecryptEncryptedObjects = true;
        }

        string DefaultSnapshotNameFromDataSourceDetails()
        {
            // The visitor dispatches on the concrete source type and builds a name from its
            // details, passing it through the same sanitizer used when creating.
            return SnapshotDataSource.Accept(new DefaultFileNameVisitor(m_FileNameSanitizer));
        }

        void ExecCreateSnapshot(object obj)
        {
            // The name is sanitised and then given the .snp extension. For example, folder
            // C:\Snaps with a name the sanitizer returns as Db1 gives C:\Snaps\Db1.snp.
            string safeFileName = m_FileNameSanitizer.SanitizeForFileName(SnapshotDestinationFileName);
            string destinationPath = Path.Combine(SnapshotDestinationFolder, safeFileName) + ".snp";

            // The short-circuit means the user is asked only when the file already exists.
            // Answering no returns before anything runs or any setting changes.
            if (m_FileExistenceService.FileExists(destinationPath) && !UserConfirmsOverwrite(destinationPath))
                return;

            // Any exception thrown out of the progress runner leaves the dialog open. It also
            // skips the settings and recent-file updates below.
            try
            {
                m_ProgressDialogRunner.RunProgressDialog(
                    (p, c) => GetCreationTask(p, c, destinationPath),
                    m_ParentWindowHandle(),
                    m_CloseOnCompletionSettingsService.AutoCloseProgressDialogOnCompletion);
            }
            catch (Exception)
            {
                return;
            }
            
            // These steps run only after the runner returns normally: remember the folder for next
            // time, list the new file as recent, then close.
            m_SnapshotSettingsService.SnapshotDirectory = SnapshotDestinationFolder;
            m_SnapshotMRUListerService.AddRecentlyReadSnapshot(destinationPath);
            m_CloseDialog();
        }

        async Task GetCreationTask(IProgress<ProgressDialogProgressInfo> progress, CancellationToken token, string destinationPath)
        {
            // The creation stage is added first. Detection, when enabled, is inserted at index 0
            // so it is shown and run before creation.
            var task = new StagedProgressBuilder(progress, "Creating snapshot");
            IProgress<PercentDone> creationProgress = task.AddTask("Creating snapshot from source database", 1);
            // The engine data source is built once and used both for detection and for the
            // creation itself.
            var dataSource = SnapshotDataSource.ToEngineDataSource();

            // The user's manual choice is used only when auto-detection is off. Otherwise the
            // detected value overrides it.
            var detectedTreatItemsAsCaseSensitive = TreatItemsAsCaseSensitive;

            if (AutoDetectCaseSensitivity)
            {
                IProgress<PercentDone> caseDetectionProgress = task.InsertTaskAt(0, "Detecting case sensitivity", 1);
                // The detection stage is marked as started before the awaited call and completed
                // after it, with nothing reported in between.
                caseDetectionProgress.Report(1, string.Empty);
                detectedTreatItemsAsCaseSensitive = await m_CaseSensitivityDetectionService.IsDataSourceCaseSensitive(dataSource);
                caseDetectionProgress.ReportComplete();
            }
            
            // The two user-facing flags are layered onto the engine's default options. Every other
            // option keeps its default.
            var options = SetOptions(
                ZalriLio.DalbeBex.Engine.Options.Default, 
                detectedTreatItemsAsCaseSensitive, 
                DecryptEncryptedObjects);

            // The creation task runs with the creation stage's reporter for its progress. It is
            // awaited through HandleErrorsIn on that same reporter.
            await creationProgress.HandleErrorsIn(
                m_SnapshotCreationService.CreateSnapshotFrom(dataSource, destinationPath, options, creationProgress));
        }

        ZalriLio.DalbeBex.Engine.Options SetOptions(ZalriLio.DalbeBex.Engine.Options options, bool caseSensitive, bool decryptObjects)
        {
            // Each SetOptions call's return value is reassigned, so both flags are carried into
            // the returned options.
            options = options.SetOptions(ZalriLio.DalbeBex.Engine.Options.CaseSensitiveObjectDefinition, caseSensitive);
            options = options.SetOptions(ZalriLio.DalbeBex.Engine.Options.DecryptPost2kEncryptedObjects, decryptObjects);
            return options;
        }

        void ExecBrowse(object obj)
        {
            // A null result leaves the current folder unchanged. A chosen folder goes through the
            // property setter, so validity and the command are refreshed.
            var folder = m_OpenFolderDialogService.AskForFolder(string.Empty, "Open snapshot folder");
            if (folder != null)
                SnapshotDestinationFolder = folder;
        }

        bool UserConfirmsOverwrite(string file)
        {
            // The message view model gets an empty callback and shows the path on its own line
            // inside a warning.
            var message = new MessageBoxViewModel(() => { return; })
                { FriendlyMessage = $"The file\n{file}\nalready exists. Do you want to overwrite it?", ErrorType = ErrorType.Warning };
            // Only a returned button whose Text is "Yes" confirms. A null result, for instance
            // when the box closes without a choice, counts as declining.
            return m_MessageBoxService.ShowMessageBox(
                    CommonUtils.AssemblyTitle, 
                    message, 
                    ButtonDescription.YesNo, 
                    m_ParentWindowHandle())
                ?.Text == "Yes";
        }

        /// <summary>
        /// This runs for any property change on any of the six sources, including sources that are
        /// not selected. It checks only the currently selected one.
        /// </summary>
        void DataSourceDetailsUpdated(object sender, PropertyChangedEventArgs e)
        {
            // A valid selected source overwrites the destination name with its default. An invalid
            // one leaves the name alone.
            if (SnapshotDataSource.IsValid())
            {
                SnapshotDestinationFileName = DefaultSnapshotNameFromDataSourceDetails();
                OnPropertyChanged(nameof(SnapshotDestinationFileName));
            }
            // Validity and command state are refreshed on every change, whether or not the name
            // was replaced.
            OnPropertyChanged(nameof(DataSourceIsValid));
            CreateSnapshot.RaiseCanExecuteChanged();
        }
    }
}
