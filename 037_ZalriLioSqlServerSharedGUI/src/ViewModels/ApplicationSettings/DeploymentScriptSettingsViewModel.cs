/*
 * Backs the deployment script settings page. Load copies the folder path and encoding from the
 * settings service into bindable properties, the view edits them, and Save writes them back.
 * Encodings reach the view as display strings, and EncodingSettingsUiService maps between those
 * strings and EncodingType in both directions. The browse command asks a folder dialog service for
 * a folder. Load must run before the view reads DeploymentScriptEncodings, because that list is
 * set only there.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.ApplicationSettings
{
	public class DeploymentScriptSettingsViewModel : INotifyPropertyChanged
	{
		private readonly IDeploymentScriptSettingsService m_DeploymentScriptSettingsService;
		private readonly EncodingSettingsUiService m_EncodingSettingsService;
		private readonly IOpenFolderDialogService m_OpenFolderDialogService;
		private string m_DeploymentScriptFolder;
		private string m_SelectedEncoding;


		public DeploymentScriptSettingsViewModel(IOpenFolderDialogService openFolderDialogService,
			IDeploymentScriptSettingsService deploymentScriptSettingsService)
		{
			m_OpenFolderDialogService = openFolderDialogService;
			m_DeploymentScriptSettingsService = deploymentScriptSettingsService;
			m_EncodingSettingsService = new EncodingSettingsUiService();
			DeploymentScriptFolderBrowse = new DelegateCommand(ExecDeploymentScriptFolderBrowse);
		}

		public ICommand DeploymentScriptFolderBrowse { get; }

		public string DeploymentScriptFolder
		{
			get => m_DeploymentScriptFolder;
			set
			{
				// An equal value returns early, so no PropertyChanged is raised for it.
				if (value == m_DeploymentScriptFolder)
				{
					return;
				}

				m_DeploymentScriptFolder = value;
				OnPropertyChanged();
			}
		}

		public IEnumerable<string> DeploymentScriptEncodings { get; private set; }

		public string SelectedDeploymentScriptEncoding
		{
			get => m_SelectedEncoding;
			set
			{
				if (value == m_SelectedEncoding)
				{
					return;
				}

				m_SelectedEncoding = value;
				OnPropertyChanged();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void Load()
		{
			// This property raises no change notification, so it has to be set before the view
			// reads it.
			DeploymentScriptEncodings = m_EncodingSettingsService.GetPossibleEncodingStrings();

			DeploymentScriptFolder = m_DeploymentScriptSettingsService.DeploymentScriptFolderPath;
			// An EncodingType the mapper does not list is shown as UTF-8.
			SelectedDeploymentScriptEncoding =
				m_EncodingSettingsService.GetStringFromEncodingType(m_DeploymentScriptSettingsService.DeploymentScriptEncoding);
		}

		public void Save()
		{
			m_DeploymentScriptSettingsService.DeploymentScriptFolderPath = DeploymentScriptFolder;
			// A null or unknown string is saved as Utf8.
			m_DeploymentScriptSettingsService.DeploymentScriptEncoding =
				m_EncodingSettingsService.GetEncodingTypeFromString(SelectedDeploymentScriptEncoding);
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void ExecDeploymentScriptFolderBrowse(object obj)
		{
			// A null result from the dialog service leaves the folder as it was, through the ??
			// fallback.
			DeploymentScriptFolder = m_OpenFolderDialogService.AskForFolder(DeploymentScriptFolder,
				"Select Folder for deployment scripts") ?? DeploymentScriptFolder;
		}
	}

	/// <summary>
	/// Keeps the four display strings in one place, so the list and both mappings agree. Utf8 is
	/// the fallback in each direction.
	/// </summary>
	public class EncodingSettingsUiService
	{
		private const string Utf8 = "UTF-8";
		private const string Utf8WithPreamble = "UTF-8 with preamble";
		private const string Unicode = "Unicode (UTF-16)";
		private const string Ascii = "ASCII";

		public List<string> GetPossibleEncodingStrings()
		{
			return new List<string> { Utf8, Utf8WithPreamble, Unicode, Ascii };
		}

		public string GetStringFromEncodingType(EncodingType deploymentScriptEncoding)
		{
			switch (deploymentScriptEncoding)
			{
				case EncodingType.Utf8:
					return Utf8;
				case EncodingType.Utf8WithPreamble:
					return Utf8WithPreamble;
				case EncodingType.Unicode:
					return Unicode;
				case EncodingType.Ascii:
					return Ascii;
				default:
					return Utf8;
			}
		}

		public EncodingType GetEncodingTypeFromString(string deploymentScriptEncoding)
		{
			switch (deploymentScriptEncoding)
			{
				case Utf8:
					return EncodingType.Utf8;
				case Utf8WithPreamble:
					return EncodingType.Utf8WithPreamble;
				case Unicode:
					return EncodingType.Unicode;
				case Ascii:
					return EncodingType.Ascii;
				default:
					return EncodingType.Utf8;
			}
		}
	}
}
