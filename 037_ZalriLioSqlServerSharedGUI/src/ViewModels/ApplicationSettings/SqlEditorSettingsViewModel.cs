/*
 * Backs the SQL editor settings page. Load fetches every possible external editor and fills the
 * combo box items, marking an item available if its editor is user-defined or reported available.
 * It then selects the item whose name matches the current editor. Selecting an item copies that
 * editor's arguments, path and user-defined flag into the editable properties. Save finds the
 * selection again by name and stores it, replacing a user-defined editor with a custom one built
 * from the edited executable and arguments.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.ApplicationSettings
{
	/// <summary>
	/// View Model that represent a list of avaiible SQL editor that the application will couple with to create and edit scripts. 
	/// </summary>
	public class SqlEditorSettingsViewModel : INotifyPropertyChanged
	{
		private readonly IExternalEditorService m_ExternalEditorService;
		private readonly IOpenFileDialogService m_OpenFileService;
		private readonly ObservableCollection<SqlEditorComboBoxItem> m_SqlEditors;
		/// <summary>
		/// Kept from Load so that selection and Save can find the full editor by name. Lookups use
		/// Single, so each name must occur exactly once.
		/// </summary>
		private IEnumerable<IExternalEditor> m_AllExternalEditors;
		private string m_Arguments;
		private string m_Executable;
		private bool m_IsCustomEditor;
		private SqlEditorComboBoxItem m_SelectedSqlEditor;

		public SqlEditorSettingsViewModel(IOpenFileDialogService openFileService, IExternalEditorService externalEditorService)
		{
			m_OpenFileService = openFileService;
			m_ExternalEditorService = externalEditorService;
			m_SqlEditors = new ObservableCollection<SqlEditorComboBoxItem>();
			ExecutableBrowse = new DelegateCommand(ExecExecutableBrowse);
		}

		public IEnumerable<SqlEditorComboBoxItem> SqlEditors => m_SqlEditors;

		public SqlEditorComboBoxItem SelectedSqlEditor
		{
			get => m_SelectedSqlEditor;
			set
			{
				if (value == m_SelectedSqlEditor)
				{
					return;
				}

				m_SelectedSqlEditor = value;
				// Runs before this property's own notification, so the dependent properties are
				// already updated when listeners see the new selection.
				OnSqlEditorChanged(); // We are updating the other properties depending on what editor is selected.
				OnPropertyChanged();
			}
		}

		public string Executable
		{
			get => m_Executable;
			set
			{
				if (value == m_Executable)
				{
					return;
				}

				m_Executable = value;
				OnPropertyChanged();
			}
		}

		public ICommand ExecutableBrowse { get; }

		public string Arguments
		{
			get => m_Arguments;
			set
			{
				if (value == m_Arguments)
				{
					return;
				}

				m_Arguments = value;
				OnPropertyChanged();
			}
		}

		public bool IsCustomEditor
		{
			get => m_IsCustomEditor;
			set
			{
				if (value == m_IsCustomEditor)
				{
					return;
				}

				m_IsCustomEditor = value;
				OnPropertyChanged();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void Load()
		{
			m_AllExternalEditors = m_ExternalEditorService.GetPossibleExternalEditors();

			// Items hold only the name and availability; the full editor objects stay in
			// m_AllExternalEditors.
			m_SqlEditors.AddRange(m_AllExternalEditors.Select(x => new SqlEditorComboBoxItem(x.Name, x.UserDefined || x.Available)));

			// If no item matches, the selection stays null. The setter then returns early, since
			// the field starts null, and OnSqlEditorChanged does not run.
			SelectedSqlEditor = m_SqlEditors.SingleOrDefault(x => x.Name == m_ExternalEditorService.GetExternalEditor().Name);
		}

		public void Save()
		{
			// With nothing selected, Save leaves the stored editor unchanged.
			if (SelectedSqlEditor == null)
			{
				return;
			}

			var selectedEditor = m_AllExternalEditors.Single(x => x.Name == SelectedSqlEditor.Name);

			// Only user-defined editors take the edited Executable and Arguments. A listed editor
			// is saved as the service returned it, so edits to those fields are not kept.
			if (selectedEditor.UserDefined)
			{
				//Build a new external editor object
				selectedEditor = ExternalEditor.CustomEditor(selectedEditor.Name, Executable, Arguments);
			}

			m_ExternalEditorService.SetExternalEditor(selectedEditor);
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void ExecExecutableBrowse(object obj)
		{
			// A null result from the file dialog service keeps the current executable.
			Executable = m_OpenFileService.AskForFile(Executable,
				"Executables (*.exe)|*.exe", "Select SQL editor") ?? Executable;
		}

		/// <summary>
		/// Updates the Arguments, Executable, and IsCustomEditor to match what values the selected editors has.
		/// </summary>
		private void OnSqlEditorChanged()
		{
			var editor = m_AllExternalEditors.Single(x => x.Name == SelectedSqlEditor.Name);
			Arguments = editor.Arguments;
			Executable = editor.Path;
			IsCustomEditor = editor.UserDefined;
		}
  }
}
