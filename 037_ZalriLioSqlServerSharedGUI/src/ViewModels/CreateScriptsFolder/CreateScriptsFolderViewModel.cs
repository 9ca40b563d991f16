/*
 * Backs a dialog that writes a new scripts folder from a source the user picks. The source can be
 * a live database, another scripts folder, a backup, a snapshot, source control or an ScaProject.
 * The static Create builds the instance and then hooks DataSourceDetailsUpdated to all six source
 * view models; Initialize must be called after that. SelectedDataSourceType decides which source
 * ScriptsFolderDataSource returns. Edits to that source refill the default folder name and
 * re-query the CreateScriptsFolder command. Running the command confirms any overwrite, runs
 * creation inside a progress dialog, then saves the parent folder setting, records the path as
 * recently used and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.Services.ScriptsFolders;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings;
using ZalriLio.SqlServer.SharedGUI.Services.CaseSensitivityDetection;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Services.Filesystem;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.Progress;
using ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Message;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.CreateScriptsFolder
{
	public class CreateScriptsFolderViewModel : INotifyPropertyChanged
	{
		private readonly BackupDataSourceViewModel m_BackupDataSource;
		private readonly ICaseSensitivityDetectionService m_CaseSensitivityDetectionService;
		private readonly Action m_CloseDialog;
		private readonly ICloseOnCompletionSettingsService m_CloseOnCompletionSettingsService;
		private readonly IFileExistenceService m_FileExistenceService;
		private readonly IFileNameSanitizer m_FileNameSanitizer;
		private readonly Func<IntPtr> m_GetParentWindowHandle;

		private readonly LiveDataSourceViewModel m_LiveDatabaseDataSource;
		private readonly IMessageBoxService m_MessageBoxService;
		private readonly IOpenFolderDialogService m_OpenFolderDialogService;

		private readonly IProgressDialogRunner m_ProgressDialogRunner;

		private readonly ScaDataSourceViewModel m_ScaDataSource;
		private readonly IScriptFolderMRUListerService m_ScriptFolderMRUListerService;
		private readonly IScriptsFolderCreationService m_ScriptsFolderCreationService;
		private readonly ScriptsFolderDataSourceViewModel m_ScriptsFolderDataSource;
		private readonly IScriptsFolderSettingService m_ScriptsFolderSettingService;
		private readonly SnapshotDataSourceViewModel m_SnapshotDataSource;
		private readonly SourceControlDataSourceViewModel m_SourceControlDataSource;
		private bool m_AutoDetectCaseSensitivity;
		private bool m_DecryptEncryptedObjects;

		private string m_ScriptsFolderDestinationFileName;
		private string m_ScriptsFolderDestinationFolder;

		private DataSourceType m_SelectedDataSourceType;

		private bool m_TreatItemsAsCaseSensitive;

		/// <summary>
		/// Private, so callers go through Create, which subscribes to the source view models only
		/// after all of them have been built here.
		/// </summary>
		private CreateScriptsFolderViewModel(
			ISupportedDatatypes supportedDataSourceTypes,
			IOpenFolderDialogService openFolderDialogService,
			IScriptsFolderCreationService scriptsFolderCreationService,
			IScriptsFolderSettingService scriptsFolderSettingService,
			ICaseSensitivityDetectionService caseSensitivityDetectionService,
			IScriptFolderMRUListerService scriptFolderMRUListerService,
			DataSourceViewModelFactory dataSourceViewModelFactory,
			IProgressDialogRunner progressDialogRunner,
			IMessageBoxService messageBoxService,
			IFileNameSanitizer fileNameSanitizer,
			ICloseOnCompletionSettingsService closeOnCompletionSettingsService,
			IFileExistenceService fileExistenceService,
			Func<IntPtr> getParentWindowHandle,
			Action closeDialog,
			IDialogService dialogService,
			ILicensingEditionViewModel licensingEdition)
		{
			m_OpenFolderDialogService = openFolderDialogService;
			m_ScriptsFolderCreationService = scriptsFolderCreationService;
			m_ScriptsFolderSettingService = scriptsFolderSettingService;
			m_CaseSensitivityDetectionService = caseSensitivityDetectionService;
			m_ScriptFolderMRUListerService = scriptFolderMRUListerService;
			m_ProgressDialogRunner = progressDialogRunner;
			m_MessageBoxService = messageBoxService;
			m_FileNameSanitizer = fileNameSanitizer;
			m_CloseOnCompletionSettingsService = closeOnCompletionSettingsService;
			m_FileExistenceService = fileExistenceService;
			m_GetParentWindowHandle = getParentWindowHandle;
			m_CloseDialog = closeDialog;
			LicensingEdition = licensingEdition;
			SupportedDataSourceTypes = supportedDataSourceTypes.Datatypes;

			// Both options start on. TreatItemsAsCaseSensitive stays false and only matters when
			// auto-detection is turned off.
			AutoDetectCaseSensitivity = true;
			DecryptEncryptedObjects = true;
			Browse = new DelegateCommand(ExecBrowse);

			// The command is enabled only when the destination folder and name are both non-empty,
			// the selected source reports valid, and the licensing edition enables pro features.
			CreateScriptsFolder = new DelegateCommand(ExecCreateScriptsFolder, x =>
							ScriptsFolderDestinationIsValid
							&& DataSourceIsValid
							&& LicensingEdition.EnableProFeatures
			);

			// Preloads the folder last saved after a successful run. The name starts empty, so the
			// command stays disabled until a name is typed or derived from the source.
			m_ScriptsFolderDestinationFolder = m_ScriptsFolderSettingService.ScriptsFolder;

			m_ScriptsFolderDestinationFileName = string.Empty;
			// Takes the first supported type. If the list is empty, FirstOrDefault yields the
			// enum's default value. This runs before the source fields below are assigned, but it
			// only raises events and does not read them.
			SelectedDataSourceType = SupportedDataSourceTypes.FirstOrDefault();

			// The live source is placed on the Right side and built with options that forbid
			// saving the password or creating a database.
			m_LiveDatabaseDataSource = dataSourceViewModelFactory.Live(dialogService, DataSourceSide.Right, LiveDataSourceViewModelOptions.CannotSavePasswordOrCreateDatabase);
			m_ScriptsFolderDataSource = dataSourceViewModelFactory.ScriptsFolder(ScriptsFolderDataSourceViewModelOptions.NoCreateLink);
			m_SnapshotDataSource = dataSourceViewModelFactory.Snapshot(SnapshotDataSourceViewModelOptions.NoCreateLink);
			m_BackupDataSource = dataSourceViewModelFactory.Backup(dialogService);
			m_SourceControlDataSource = dataSourceViewModelFactory.SourceControl();
			m_ScaDataSource = dataSourceViewModelFactory.ScaProject();
		}

		public IEnumerable<DataSourceType> SupportedDataSourceTypes { get; }
		public ICommand Browse { get; }
		public DelegateCommand CreateScriptsFolder { get; }
		public bool EnableProFeatures => LicensingEdition.EnableProFeatures;

		public DataSourceType SelectedDataSourceType
		{
			get => m_SelectedDataSourceType;
			set
			{
				// Equal values return early. Otherwise the selection-derived properties are
				// announced and the command is re-queried, because ScriptsFolderDataSource,
				// DataSourceIsValid and DataSourceSupportsDecryption all depend on the selection.
				if (m_SelectedDataSourceType == value)
				{
					return;
				}
				m_SelectedDataSourceType = value;
				OnPropertyChanged("DataSourceSupportsDecryption");
				OnPropertyChanged("ScriptsFolderDataSource");
				OnPropertyChanged("DataSourceIsValid");
				CreateScriptsFolder.RaiseCanExecuteChanged();
			}
		}

		public string ScriptsFolderDestinationFolder
		{
			get => m_ScriptsFolderDestinationFolder;
			set
			{
				// Unlike SelectedDataSourceType, there is no equality check, so every assignment
				// raises events and re-queries the command.
				m_ScriptsFolderDestinationFolder = value;
				OnPropertyChanged();
				OnPropertyChanged("ScriptsFolderDestinationIsValid");
				CreateScriptsFolder.RaiseCanExecuteChanged();
			}
		}

		public string ScriptsFolderDestinationFileName
		{
			get => m_ScriptsFolderDestinationFileName;
			set
			{
				m_ScriptsFolderDestinationFileName = value;
				OnPropertyChanged();
				OnPropertyChanged("ScriptsFolderDestinationIsValid");
				CreateScriptsFolder.RaiseCanExecuteChanged();
			}
		}

		public bool AutoDetectCaseSensitivity
		{
			get => m_AutoDetectCaseSensitivity;
			set
			{
				m_AutoDetectCaseSensitivity = value;
				OnPropertyChanged();
			}
		}

		public bool TreatItemsAsCaseSensitive
		{
			get => m_TreatItemsAsCaseSensitive;
			set
			{
				m_TreatItemsAsCaseSensitive = value;
				OnPropertyChanged();
			}
		}

		public bool DecryptEncryptedObjects
		{
			get => m_DecryptEncryptedObjects;
			set
			{
				m_DecryptEncryptedObjects = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// False for SingleScriptsFolder, SourceControl and ScaProject, and true for every other
		/// type, such as Datasource, Backup and Snapshot. CreateScriptsFolderAsync passes
		/// DecryptEncryptedObjects to the engine whatever this returns.
		/// </summary>
		public bool DataSourceSupportsDecryption => SelectedDataSourceType != DataSourceType.SingleScriptsFolder &&
						SelectedDataSourceType != DataSourceType.SourceControl &&
						SelectedDataSourceType != DataSourceType.ScaProject;

		public bool DataSourceIsValid => ScriptsFolderDataSource.IsValid();

		/// <summary>
		/// Compares against string.Empty only. For example, folder "C:\Scripts" with name "" gives
		/// false.
		/// </summary>
		public bool ScriptsFolderDestinationIsValid => m_ScriptsFolderDestinationFileName != string.Empty && m_ScriptsFolderDestinationFolder != string.Empty;

		/// <summary>
		/// Maps the selected type onto one of the six source view models. Any other enum value
		/// throws, and so does DataSourceIsValid, which reads this property.
		/// </summary>
		public DataSourceViewModel ScriptsFolderDataSource
		{
			get
			{
				switch (SelectedDataSourceType)
				{
					case DataSourceType.Datasource:
						return m_LiveDatabaseDataSource;
					case DataSourceType.SingleScriptsFolder:
						return m_ScriptsFolderDataSource;
					case DataSourceType.Backup:
						return m_BackupDataSource;
					case DataSourceType.Snapshot:
						return m_SnapshotDataSource;
					case DataSourceType.SourceControl:
						return m_SourceControlDataSource;
					case DataSourceType.ScaProject:
						return m_ScaDataSource;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		public ILicensingEditionViewModel LicensingEdition { get; }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every source's PropertyChanged is wired to the same handler. An edit to a source that is
		/// not selected still fires it, but the handler only inspects the selected one.
		/// </summary>
		public static CreateScriptsFolderViewModel Create(
			ISupportedDatatypes supportedDataSourceTypes,
			IOpenFolderDialogService openFolderDialogService,
			IScriptsFolderCreationService scriptsFolderCreationService,
			IScriptsFolderSettingService scriptsFolderSettingService,
			ICaseSensitivityDetectionService caseSensitivityDetectionService,
			IScriptFolderMRUListerService scriptFolderMRUListerService,
			DataSourceViewModelFactory dataSourceViewModelFactory,
			IProgressDialogRunner progressDialogRunner,
			IMessageBoxService messageBoxService,
			ICloseOnCompletionSettingsService closeOnCompletionSettingsService,
			IFileNameSanitizer fileNameSanitizer,
			IFileExistenceService fileExistenceService,
			Func<IntPtr> getParentWindowHandle,
			Action closeDialog,
			IDialogService dialogService,
			ILicensingEditionViewModel licensingEdition)
		{
			var viewModel = new CreateScriptsFolderViewModel(
				supportedDataSourceTypes,
				openFolderDialogService,
				scriptsFolderCreationService,
				scriptsFolderSettingService,
				caseSensitivityDetectionService,
				scriptFolderMRUListerService,
				dataSourceViewModelFactory,
				progressDialogRunner,
				messageBoxService,
				fileNameSanitizer,
				closeOnCompletionSettingsService,
				fileExistenceService,
				getParentWindowHandle,
				closeDialog,
				dialogService,
				licensingEdition);

			viewModel.m_ScriptsFolderDataSource.PropertyChanged += viewModel.DataSourceDetailsUpdated;
			viewModel.m_LiveDatabaseDataSource.PropertyChanged += viewModel.DataSourceDetailsUpdated;
			viewModel.m_SnapshotDataSource.PropertyChanged += viewModel.DataSourceDetailsUpdated;
			viewModel.m_BackupDataSource.PropertyChanged += viewModel.DataSourceDetailsUpdated;
			viewModel.m_SourceControlDataSource.PropertyChanged += viewModel.DataSourceDetailsUpdated;
			viewModel.m_ScaDataSource.PropertyChanged += viewModel.DataSourceDetailsUpdated;

			return viewModel;
		}

		/// <summary>
		/// Only the live source's task is returned to the caller. The other four sources are
		/// started here without their results being handed back.
		/// </summary>
		public Task Initialize()
		{
			var result = m_LiveDatabaseDataSource.Initialize();

			m_SnapshotDataSource.Initialise();
			m_ScriptsFolderDataSource.Initialise();
			m_SourceControlDataSource.Initialize();
			m_ScaDataSource.Initialize();

			return result;
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The visitor dispatches on the concrete type of the selected source to build a folder
		/// name, using the sanitizer.
		/// </summary>
		private string DefaultScriptsFolderNameFromDataSourceDetails()
		{
			var visitor = new DefaultFileNameVisitor(m_FileNameSanitizer);

			return ScriptsFolderDataSource.Accept(visitor);
		}

		private void ExecCreateScriptsFolder(object obj)
		{
			// The name is sanitized again because the user may have typed it directly. If the
			// sanitizer leaves "Db1" unchanged and the folder is "C:\Scripts", destinationPath
			// becomes "C:\Scripts\Db1".
			var subFolder = m_FileNameSanitizer.SanitizeForFileName(ScriptsFolderDestinationFileName);
			var destinationPath = Path.Combine(ScriptsFolderDestinationFolder, subFolder);

			// A missing directory goes straight to creation. An existing one needs a Yes, and
			// declining returns without running anything.
			if (m_FileExistenceService.DirectoryExists(destinationPath) && !UserConfirmsOverwrite(destinationPath))
			{
				return;
			}

			try
			{
				// The lines after this call assume creation has finished. Any exception from it
				// ends the method before the setting is saved or the dialog closes.
				m_ProgressDialogRunner.RunProgressDialog(
					(p, c) => CreateScriptsFolderAsync(p, c, destinationPath),
					m_GetParentWindowHandle(),
					m_CloseOnCompletionSettingsService.AutoCloseProgressDialogOnCompletion);
			}
			catch (Exception)
			{
				// Catch because user has chosen to cancel the operation.
				return;
			}

			// Saves the parent folder, so the next dialog opens there, while the recently-used
			// list receives the full combined path.
			m_ScriptsFolderSettingService.ScriptsFolder = ScriptsFolderDestinationFolder;
			m_ScriptFolderMRUListerService.AddRecentlyReadScriptsFolder(destinationPath);
			m_CloseDialog();
		}

		private async Task CreateScriptsFolderAsync(
			IProgress<ProgressDialogProgressInfo> progress,
			CancellationToken token,
			string destinationPath)
		{
			// The creation stage is added first. Case detection, when enabled, is inserted at
			// index 0 so it is listed ahead of creation.
			var progressBuilder = new StagedProgressBuilder(progress, "Creating scripts folder");

			var creationProgress = progressBuilder.AddTask("Creating scripts folder from source database");

			// Converted once, so case detection and creation work against the same engine data
			// source.
			IDataSource dataSource = ScriptsFolderDataSource.ToEngineDataSource();

			// Keeps the manual choice unless auto-detection replaces it with the detected value.
			var caseSensitive = TreatItemsAsCaseSensitive;

			if (AutoDetectCaseSensitivity)
			{
				var caseDetectionProgress = progressBuilder.InsertTaskAt(0, "Detecting case sensitivity");

				caseDetectionProgress.Report(1, string.Empty);

				caseSensitive = await m_CaseSensitivityDetectionService.IsDataSourceCaseSensitive(dataSource);

				caseDetectionProgress.ReportComplete();
			}

			// Starts from the engine defaults and sets only the case-sensitivity and decryption
			// flags from the dialog.
			var options = ZalriLio.DalbeBex.Engine.Options.Default
				.SetOptions(ZalriLio.DalbeBex.Engine.Options.CaseSensitiveObjectDefinition, caseSensitive)
				.SetOptions(ZalriLio.DalbeBex.Engine.Options.DecryptPost2kEncryptedObjects, DecryptEncryptedObjects);

			// The same creationProgress stage is handed to the creation service and used to wrap
			// its task.
			await creationProgress.HandleErrorsIn(
				m_ScriptsFolderCreationService.CreateScriptsFolder(dataSource, destinationPath, options, creationProgress));
		}

		/// <summary>
		/// Shows a Yes/No warning naming the path. It returns true only when the chosen button's
		/// text is exactly "Yes", and a null result counts as No.
		/// </summary>
		private bool UserConfirmsOverwrite(string path)
		{
			var content = new MessageBoxViewModel(() => { })
			{
				FriendlyMessage = "The directory\n" + path + "\nalready exists. Do you want to use it anyway?",
				ErrorType = ConnectionControl.Models.ErrorType.Warning
			};

			var result = m_MessageBoxService.ShowMessageBox(CommonUtils.AssemblyTitle,
				content,
				ButtonDescription.YesNo, m_GetParentWindowHandle());

			return result?.Text == "Yes";
		}

		private void ExecBrowse(object obj)
		{
			// A null result means no folder was chosen, so the current destination folder is kept.
			var selectedFolder = m_OpenFolderDialogService.AskForFolder(string.Empty, "Open scripts folder");

			if (selectedFolder != null)
			{
				// Assigned through the property so the validity event fires and the command is
				// re-queried.
				ScriptsFolderDestinationFolder = selectedFolder;
			}
		}

		/// <summary>
		/// Recomputes validity from the selected source, whichever source raised the event.
		/// </summary>
		private void DataSourceDetailsUpdated(object sender, PropertyChangedEventArgs e)
		{
			// When the source becomes or stays valid, its default name overwrites whatever name
			// the user had typed. When it is invalid, the name is left alone.
			if (ScriptsFolderDataSource.IsValid())
			{
				ScriptsFolderDestinationFileName = DefaultScriptsFolderNameFromDataSourceDetails();
				OnPropertyChanged("ScriptsFolderDestinationFileName");
			}

			// Raised in both branches so the view and the command reflect the source's current
			// validity.
			OnPropertyChanged("DataSourceIsValid");
			CreateScriptsFolder.RaiseCanExecuteChanged();
		}
	}
}
