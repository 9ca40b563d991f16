/*
 * View model for choosing a SQL Change Automation project file as a data source. Setting
 * ProjectFilePath validates the file through the project reader and stores the result, which
 * drives IsProjectWithError and IsValid. IsValid also requires pro features to be enabled. Browse
 * opens a file dialog in the remembered directory and saves the chosen file's folder back.
 * Initialize fills the recent-projects list from the MRU service.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.Sca;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class ScaDataSourceViewModel : DataSourceViewModel
	{
		private readonly IOpenFileDialogService m_OpenFileService;
		private readonly IScaProjectMRUListerService m_ScaProjectMruListerService;
		private readonly IScaProjectReader m_ScaProjectReader;
		private readonly IScaSettingsService m_ScaSettingsService;

		private string m_ProjectFilePath = string.Empty;
		/// <summary>
		/// Starts as a FileDoesNotExist error, so IsValid is false before any path is set.
		/// IsProjectWithError stays false meanwhile, because the path is empty.
		/// </summary>
		private ScaProjectValidationResult m_ValidationResult = ScaProjectValidationResult.WithError(ScaProjectValidationResult.ProjectError.FileDoesNotExist);
		
		public ScaDataSourceViewModel(IOpenFileDialogService openFileService, 
									  IScaProjectReader scaProjectReader, 
									  IScaProjectMRUListerService scaProjectMruListerService,
									  ILicensingEditionViewModel mLicensingEditionViewModel,
		                              IScaSettingsService scaSettingsService)
		{
			m_OpenFileService = openFileService;
			m_ScaProjectReader = scaProjectReader;
			m_ScaProjectMruListerService = scaProjectMruListerService;
			LicensingEdition = mLicensingEditionViewModel;
			m_ScaSettingsService = scaSettingsService;
		}

		public ObservableCollection<string> PreviousProjectFilePaths { get; } = new ObservableCollection<string>();

		public ILicensingEditionViewModel LicensingEdition { get; }

		/// <summary>
		/// A new command object is created on every read of Browse.
		/// </summary>
		public ICommand Browse => new DelegateCommand(ExecBrowse); 

		public string ProjectFilePath
		{
			get => m_ProjectFilePath;

			set
			{
				if (value == m_ProjectFilePath) return;
				m_ProjectFilePath = value;
				// Validation runs before the notifications so listeners read the new result. The
				// ValidationResult setter already raises IsProjectWithError, which is raised again
				// two lines below.
				ValidationResult = m_ScaProjectReader.ValidateScaProject(m_ProjectFilePath);
				OnPropertyChanged(nameof(ProjectFilePath));
				OnPropertyChanged(nameof(IsProjectWithError));
			}
		}

		public ScaProjectValidationResult ValidationResult
		{
			get => m_ValidationResult;

			set
			{
				m_ValidationResult = value;
				OnPropertyChanged(nameof(ValidationResult));
				OnPropertyChanged(nameof(IsProjectWithError));
			}
		}

		/// <summary>
		/// Example: a non-empty path with an error result gives true, while the empty initial path
		/// with its FileDoesNotExist error gives false.
		/// </summary>
		public bool IsProjectWithError => ValidationResult.Error != null && !string.IsNullOrEmpty(m_ProjectFilePath);

		public override T Accept<T>(IDataSourceViewModelVisitor<T> dataSourceViewModelVisitor) => dataSourceViewModelVisitor.Visit(this);

		public override bool IsValid() => (ValidationResult.IsValidProject && LicensingEdition.EnableProFeatures);

		public void Initialize()
		{
			PreviousProjectFilePaths.ReplaceWith(m_ScaProjectMruListerService.GetRecentProjects());
		}

		private void ExecBrowse(object obj)
		{
			var initialDirectory = m_ScaSettingsService.ScaDirectory;
			var filename = m_OpenFileService.AskForFile(initialDirectory, "SQL Change Automation projects (*.sqlproj)|*.sqlproj|All Files (*.*)|*.*", "Open SQL Change Automation project");
			// A cancelled dialog (null or empty) or reselecting the current file changes nothing,
			// including the saved directory.
			if (String.IsNullOrEmpty(filename) || ProjectFilePath == filename)
				return;

			ProjectFilePath = filename;
			// Runs after the assignment, so the remembered folder is the directory of the file
			// just validated.
			m_ScaSettingsService.ScaDirectory = Path.GetDirectoryName(ProjectFilePath);
		}
	}
}
