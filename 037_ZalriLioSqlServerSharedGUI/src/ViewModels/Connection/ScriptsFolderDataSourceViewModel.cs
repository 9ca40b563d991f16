using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.ScriptsFolderDialogService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	/// <summary>
	///     ViewModel for a source or target pointed at a scripts folder
	/// </summary>
	public class ScriptsFolderDataSourceViewModel : DataSourceViewModel
	{
		private readonly IScriptsFolderSourceLoaderService m_FolderLoader;
		private readonly IOpenFolderDialogService m_OpenFolderDialogService;
		private readonly IScriptsFolderSettingService m_ScriptsFolderSettingService;
		private readonly IScriptFolderMRUListerService m_ScriptsMRU;
		private readonly ISupportedSqlVersionList m_SqlVersions;
		private readonly ScriptsFolderDataSourceViewModelOptions m_ViewModelOptions;

		private string m_DefaultCollation;
		private string m_ScriptsFolder;
		private SqlVersionViewModel m_SqlVersion;
		private bool m_StatusBoxVisible;
		private string m_StatusMessage;
		private ErrorType m_StatusType;

		/// <summary>Initialize a <see cref="ScriptsFolderDataSourceViewModel"/>.</summary>
		/// <param name="viewModelOptions">Options controlling the view model behaviour.</param>
		/// <param name="openFolderDialogService">Which service to use to open the folder dialog box.</param>
		/// <param name="scriptsMRU">Which service to use to list scripts folders which have recently been read.</param>
		/// <param name="folderLoader">Which service to use to load the scripts folder.</param>
		/// <param name="sqlVersions">Which service to use to get the supported SQL versions.</param>
		/// <param name="collations">Which service to use to get the supported collations.</param>
		/// <param name="licensingEditionViewModel">The licensing view model which specifies if pro features are enabled.</param>
		/// <param name="scriptsFolderSettingService">Which service to use to get and set the current scripts folder.</param>
		public ScriptsFolderDataSourceViewModel(ScriptsFolderDataSourceViewModelOptions viewModelOptions, IOpenFolderDialogService openFolderDialogService, IScriptFolderMRUListerService scriptsMRU, IScriptsFolderSourceLoaderService folderLoader, ISupportedSqlVersionList sqlVersions, ISupportedCollationList collations, ILicensingEditionViewModel licensingEditionViewModel, IScriptsFolderSettingService scriptsFolderSettingService)
		{
			m_ViewModelOptions = viewModelOptions;
			m_OpenFolderDialogService = openFolderDialogService;
			m_ScriptsMRU = scriptsMRU;
			m_FolderLoader = folderLoader;
			m_SqlVersions = sqlVersions;
			LicensingEdition = licensingEditionViewModel;
			m_ScriptsFolderSettingService = scriptsFolderSettingService;

			// Both lists are filled once, here, and are not refreshed later.
			SupportedSqlServerVersions.ReplaceWith(sqlVersions.GetSupportedSqlVersions());
			CollationsList.ReplaceWith(collations.GetKnownCollations());

			Browse = new DelegateCommand(ExecBrowse);
			CreateScriptsFolder = new DelegateCommand(ExecCreateScriptsFolder);
		}

		public ObservableCollection<string> PreviousScriptsFolders { get; } = new ObservableCollection<string>();

		public ObservableCollection<string> CollationsList { get; } = new ObservableCollection<string>();

		public ObservableCollection<SqlVersionViewModel> SupportedSqlServerVersions { get; } = new ObservableCollection<SqlVersionViewModel>();

		/// <summary>
		///     Whether or not to show the link to create a new scripts folder.
		/// </summary>
		public bool ShowCreateLink => m_ViewModelOptions.ShowCreateLink;

		public string ScriptsFolder
		{
			get => m_ScriptsFolder;
			set
			{
				// The same folder does not trigger a reload, so its status is not re-read.
				if (value == m_ScriptsFolder) return;
				m_ScriptsFolder = value;
				// The reload runs before the change notification, so listeners see the status,
				// version and collation for the new folder.
				ReloadFolder();
				OnPropertyChanged();
				OnPropertyChanged(nameof(CollationVersionDropdownsEnabled));
			}
		}

		public ICommand Browse { get; }
		public ICommand CreateScriptsFolder { get; }

		public ErrorType StatusType
		{
			get => m_StatusType;
			set
			{
				m_StatusType = value;
				OnPropertyChanged();
			}
		}

		public string StatusMessage
		{
			get => m_StatusMessage;
			set
			{
				m_StatusMessage = value;
				OnPropertyChanged();
			}
		}

		public bool StatusBoxVisible
		{
			get => m_StatusBoxVisible;
			set
			{
				m_StatusBoxVisible = value;
				OnPropertyChanged();
			}
		}

		public SqlVersionViewModel SqlVersion
		{
			get => m_SqlVersion;
			set
			{
				m_SqlVersion = value;
				OnPropertyChanged();
			}
		}

		public string DefaultCollation
		{
			get => m_DefaultCollation;
			set
			{
				m_DefaultCollation = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Mirrors IsValid, so the version and collation drop-downs are enabled only for a loaded
		/// folder without an error and with pro features.
		/// </summary>
		public bool CollationVersionDropdownsEnabled => IsValid();

		public ILicensingEditionViewModel LicensingEdition { get; }

		/// <summary>
		///     Parent directory of the scripts folder, stored as the last folder so that it is scanned next time.
		/// </summary>
		private string ParentDirectoryOfScriptsFolder => Path.GetDirectoryName(ScriptsFolder) ?? ScriptsFolder;

		/// <summary>
		/// Requires a non-empty folder, a load status that is not Error, and pro features, which
		/// also covers a trial.
		/// </summary>
		public override bool IsValid() => !string.IsNullOrEmpty(ScriptsFolder) && StatusType != ErrorType.Error && LicensingEdition.EnableProFeatures;

		public override T Accept<T>(IDataSourceViewModelVisitor<T> dataSourceViewModelVisitor) => dataSourceViewModelVisitor.Visit(this);
	

		public void Initialise()
		{
			PreviousScriptsFolders.ReplaceWith(m_ScriptsMRU.GetRecentlyReadScriptsFolders());
		}

		/// <summary>
		/// SqlVersion must be set first; a null SqlVersion throws here.
		/// </summary>
		internal void CanonicalizeSqlVersion()
		{
			SqlVersion = m_SqlVersions.CanonicalizeSqlVersion(SqlVersion.Version);
		}

		private void ExecBrowse(object obj)
		{
			// The dialog opens in the stored parent directory of the last loaded folder.
			var folder = m_OpenFolderDialogService.AskForFolder(m_ScriptsFolderSettingService.ScriptsFolder, "Open scripts folder");

			// A cancelled dialog leaves the current folder unchanged.
			if (!String.IsNullOrEmpty(folder))
			{
				ScriptsFolder = folder;
			}
		}

		private void ExecCreateScriptsFolder(object obj)
		{
			var service = ObjectFactory.Get<IScriptsFolderDialogService>();
			service.CreateScriptsFolderDialogClosed += HandleCreateScriptsFolderDialogClosed;
			service.ShowCreateScriptsFolderDialog.Execute(null);
		}

		/// <summary>
		/// Reloads the recent-folder list so a folder created in the dialog can show up.
		/// </summary>
		private void HandleCreateScriptsFolderDialogClosed(object sender, EventArgs e)
		{
			Initialise();
		}

		private void ReloadFolder()
		{
			// With no folder, nothing is loaded and the status from the previous folder stays as
			// it is.
			if (string.IsNullOrEmpty(ScriptsFolder)) return;

			//The LastFolder will be set to the parent of the scripts folder because when loading the ScriptsFolders, they will be scanned from the LastFolder
			m_ScriptsFolderSettingService.ScriptsFolder = ParentDirectoryOfScriptsFolder;

			var result = m_FolderLoader.Load(ScriptsFolder);

			SummaryLineOne = ScriptsFolder;
			StatusType = result.StatusType;
			StatusMessage = result.StatusMessage;
			// Wraps the loaded version in a placeholder and swaps it at once for the matching
			// entry from the supported list.
			SqlVersion = new SqlVersionViewModel(result.SqlServerVersion, "temporary sql server version");
			CanonicalizeSqlVersion();
			DefaultCollation = result.DefaultCollation;

			// Shown after any load, including a failed one; nothing here hides it again.
			StatusBoxVisible = true;
		}
	}
}
