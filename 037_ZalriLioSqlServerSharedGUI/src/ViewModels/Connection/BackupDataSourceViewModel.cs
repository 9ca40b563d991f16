/*
 * Keeps the list of backup files the user has picked, with each file's password state, and turns
 * them into the backup sets shown for selection as a data source. Adding files opens a file
 * dialog, asks the backup reader which files need a password, and prompts only for those. The
 * results are merged into Files without duplicates. RefreshBackupSetsFromFiles then rereads the
 * sets and keeps the selection where it can. IsPending is a counter raised around each reader
 * call. Its changes, and changes to BackupSets, re-evaluate both commands and the empty-list
 * label. Choosing a set fills the summary lines.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class BackupDataSourceViewModel : DataSourceViewModel
	{
		private readonly DelegateCommand m_AddFilesCommand;
		private readonly IBackupAskForPasswordDialogLauncherService m_AskForPasswordDialogLauncherService;
		private readonly IBackupReaderService m_BackupReaderService;
		private readonly DelegateCommand m_ClearListCommand;
		private readonly ICursorAnimationService m_CursorAnimationService;
		private readonly IDialogService m_DialogService;
		private readonly IOpenFileDialogService m_OpenFileService;
		private readonly ISqlSharedSettingsService m_SqlSharedSettingsService;
		public ObservableCollection<BackupSetViewModel> BackupSets { get; } = new ObservableCollection<BackupSetViewModel>();
		/// <summary>
		/// Counter rather than flag, so overlapping pending operations each add and remove one;
		/// with two running it is 2, after one ends it is 1 and IsPending stays true.
		/// </summary>
		private int m_IsPending;
		private bool m_NoFilesSelectedLabelVisible;
		private BackupSetViewModel m_SelectedBackupSet;
		/// <summary>
		/// Files is the input from which BackupSets is rebuilt; the setter is private because
		/// Deduplicate hands back a new list.
		/// </summary>
		public List<FileWithPassword> Files { get; private set; } = new List<FileWithPassword>();

		public BackupDataSourceViewModel(IOpenFileDialogService openFileService,
		                                 IBackupReaderService backupReaderService,
		                                 IBackupAskForPasswordDialogLauncherService askForPasswordDialogLauncherService,
		                                 ICursorAnimationService cursorAnimationService,
		                                 ISqlSharedSettingsService sqlSharedSettingsService,
		                                 IDialogService dialogService,
		                                ILicensingEditionViewModel licensingEdition)
		{
			m_OpenFileService = openFileService;
			m_BackupReaderService = backupReaderService;
			m_AskForPasswordDialogLauncherService = askForPasswordDialogLauncherService;
			m_CursorAnimationService = cursorAnimationService;
			m_SqlSharedSettingsService = sqlSharedSettingsService;
			m_DialogService = dialogService;
			LicensingEdition = licensingEdition;

			// Adding files is blocked while a reader call is pending; CanExecute is re-queried
			// through UpdateButtons.
			m_AddFilesCommand = new AsyncDelegateCommand(ExecAddFiles, x => !IsPending);
			// Clearing needs at least one backup set and no pending work.
			m_ClearListCommand = new DelegateCommand(ExecClearList, x => BackupSets.Count > 0 && !IsPending);

			// Starts visible because BackupSets starts empty.
			m_NoFilesSelectedLabelVisible = true;
			ShowFallbackSummary();
			
			// Every collection change and every property change on this view model, IsPending
			// included, refreshes the commands and the label; the label setter's equality check
			// stops the resulting PropertyChanged from looping.
			BackupSets.CollectionChanged += UpdateButtons;
			BackupSets.CollectionChanged += UpdateNoFilesSelectedLabel;
			PropertyChanged += UpdateNoFilesSelectedLabel;
			PropertyChanged += UpdateButtons;
		}

		public bool IsPending
		{
			get => m_IsPending > 0;
			set
			{
				if (value)
				{
					Interlocked.Increment(ref m_IsPending);
				}
				else
				{
					Interlocked.Decrement(ref m_IsPending);
				}

				// Raised on every increment and decrement, even when IsPending stays true, so the
				// handlers run again each time.
				OnPropertyChanged();
			}
		}

		public BackupSetViewModel SelectedBackupSet
		{
			get => m_SelectedBackupSet;
			set
			{
				// Skips the summary update and notification when the same set is chosen again.
				if (value == m_SelectedBackupSet)
					return;
				m_SelectedBackupSet = value;
				BackupSetSelectionChanged();
				OnPropertyChanged();
			}
		}

		public ICommand AddFiles => m_AddFilesCommand;
		public ICommand ClearList => m_ClearListCommand;

		public bool NoFilesSelectedLabelVisible
		{
			get => m_NoFilesSelectedLabelVisible;
			set
			{
				if (value == m_NoFilesSelectedLabelVisible)
					return;
				m_NoFilesSelectedLabelVisible = value;
				OnPropertyChanged();
			}
		}
		
		public ILicensingEditionViewModel LicensingEdition { get; }

		public override bool IsValid()
		{
			// A null selection is invalid, and a valid set still needs pro features enabled.
			return SelectedBackupSet != null && SelectedBackupSet.IsValid() && LicensingEdition.EnableProFeatures;
		}

		public override T Accept<T>(IDataSourceViewModelVisitor<T> dataSourceViewModelVisitor)
		{
			return dataSourceViewModelVisitor.Visit(this);
		}

		/// <summary>
		/// Only a set that needs a password prompts; the dialog then runs over the whole Files
		/// list, replaces it, and rereads every set.
		/// </summary>
		public async Task AskForPasswords(BackupSetViewModel backupSetViewmodel)
		{
			if (backupSetViewmodel.BackupSet.NeedsPassword == false)
				return;
			var updatedFilesList = await LaunchAskForPasswordsDialog(Files);
			Files.Clear();
			Files.AddRange(updatedFilesList);
			await RefreshBackupSetsFromFiles();
		}

		internal void ShowFallbackSummary()
		{
			// Blank summary used at start-up and after the list is cleared.
			SummaryLineOne = "";
			SummaryLineTwo = "";
		}

		internal async Task AddBackupFiles()
		{
			var initialFileBrowserDirectory = m_SqlSharedSettingsService.BackupFilesDirectory;
			var filesToAdd = m_OpenFileService.AskForFiles(initialFileBrowserDirectory, "Backup file (*.bak, *.sqb)|*.bak;*.sqb|All Files (*.*)|*.*", "Add backup set files");
			// Cancelling or choosing nothing leaves Files and the saved directory unchanged.
			if (!filesToAdd.Any())
				return;

			// Snapshot of Files so a failed read can be rolled back.
			var originalFiles = new List<FileWithPassword>();
			originalFiles.AddRange(Files);

			var newFiles = (await LaunchAskForPasswordsDialog(filesToAdd.Select(FileWithPassword.MightNeedPassword))).ToList();
			Files.AddRange(newFiles);
			// New files are appended after existing ones before deduplicating, so an existing
			// entry keeps its place unless it needs a password and a new one for the same path has
			// it.
			Files = Deduplicate(Files);
			try
			{
				await RefreshBackupSetsFromFiles();
			}
			catch (ArgumentException)
			{
				// If SqbReader doesn't support a particular passphrase, wrong passphrase may throw an ArgumentException
				// revert Files
				Files.Clear();
				Files.AddRange(originalFiles);
				// Files is restored before rethrowing, and the remembered directory is not updated
				// because this line is never reached.
				throw;
			}

			// Remembers the folder of the last chosen file as the next dialog's starting folder.
			m_SqlSharedSettingsService.BackupFilesDirectory = System.IO.Path.GetDirectoryName(filesToAdd.Last());
		}

		internal async Task RefreshBackupSetsFromFiles()
		{
			// Keeps IsPending raised for the whole read, and the dispose lowers it even when the
			// read throws.
			using (SpinSpinny())
			{
				var backupSets = await m_BackupReaderService.ReadBackupSets(Files);

				// The selected set is captured before ReplaceWith creates new view models, since
				// the old view model will not be in the new list.
				var selection = SelectedBackupSet?.BackupSet;

				BackupSets.ReplaceWith(backupSets.Select(newBackupSet => new BackupSetViewModel(newBackupSet)));

				// Matches the old selection by database, server and date. If nothing matches, the
				// first set is selected, or null when the list is empty.
				var equivalentNewBackupSetViewModel = selection != null ? GetEquivalentBackupSetViewModel(selection) : null;

				SelectedBackupSet = equivalentNewBackupSetViewModel ?? BackupSets.FirstOrDefault();
			}
		}

		/// <summary>
		/// Rechecks password state for the current files without opening any dialog.
		/// </summary>
		internal async Task UpdateFilesWhichMightNeedPasswords()
		{
			var updatedFilesList = await CheckIfFilesNeedPasswords(Files);
			Files.Clear();
			Files.AddRange(updatedFilesList);
		}

		private void UpdateButtons(object sender, EventArgs eventArgs)
		{
			m_AddFilesCommand.RaiseCanExecuteChanged();
			m_ClearListCommand.RaiseCanExecuteChanged();
		}
		
		private void UpdateNoFilesSelectedLabel(object sender, EventArgs args)
		{
			// Hidden while work is pending, so it does not flash during a load. Shown only when
			// idle with no sets.
			NoFilesSelectedLabelVisible = !IsPending && BackupSets.Count == 0;
		}

		private void ExecClearList(object obj)
		{
			// Empties both the sets and the file list, then blanks the summary.
			BackupSets.Clear();
			Files.Clear();
			ShowFallbackSummary();
		}

		private async Task ExecAddFiles(object obj)
		{
			await AddBackupFiles();
		}

		private void BackupSetSelectionChanged()
		{
			// A null selection leaves the previous summary text in place.
			if (SelectedBackupSet == null)
				return;
			SummaryLineOne = SelectedBackupSet.ServerAndDatabaseName;
			SummaryLineTwo = SelectedBackupSet.Date;
		}

		/// <summary>
		/// Keyed by exact FilePath string; for example A(NeedsPassword), A(HasPassword), B becomes
		/// A(HasPassword), B. A(HasPassword) followed by A(NeedsPassword) keeps the first.
		/// </summary>
		private List<FileWithPassword> Deduplicate(List<FileWithPassword> files)
		{
			// one file was probably added more than once, recreate a list that only has one entry per file
			// the ones with passwords win over the ones which we don't know the password for
			var mapping = new Dictionary<string, FileWithPassword>();
			foreach (var file in files)
			{
				var filePath = file.FilePath;
				if (mapping.ContainsKey(filePath))
				{
					// file already included
					// see if we should overwrite depending on NeedsPassword state
					if (mapping[filePath].State == FileWithPassword.PasswordState.NeedsPassword && file.State == FileWithPassword.PasswordState.HasPassword)
					{
						mapping[filePath] = file;
					}
				}
				else
				{
					mapping[filePath] = file;
				}
			}
			return mapping.Values.ToList();
		}

		private IDisposable SpinSpinny()
		{
			IsPending = true;

			// Disposing the returned object lowers the pending count taken above.
			return new Disposable(() => { IsPending = false; });
		}

		private BackupSetViewModel GetEquivalentBackupSetViewModel(BackupSet backupSet)
		{
			// Name comparisons are ordinal and case-sensitive; the date must be equal as well.
			return BackupSets.FirstOrDefault(backupSetViewModel => string.Equals(backupSetViewModel.BackupSet.DatabaseName, backupSet.DatabaseName) &&
			                                                       string.Equals(backupSetViewModel.BackupSet.ServerName, backupSet.ServerName) &&
			                                                       backupSetViewModel.BackupSet.Date.Equals(backupSet.Date)
			);
		}

		/// <summary>
		/// Returns the reader's checked list unchanged when no file needs a password. Otherwise it
		/// returns the DoesntNeedPassword and HasPassword entries, followed by what the dialog
		/// returns for the NeedsPassword entries.
		/// </summary>
		private async Task<IEnumerable<FileWithPassword>> LaunchAskForPasswordsDialog(IEnumerable<FileWithPassword> files)
		{
			var filesList = files.ToList();
			var returnList = new List<FileWithPassword>();

			var checkFilesPasswordState = await CheckIfFilesNeedPasswords(filesList);
			if (checkFilesPasswordState.Any(x => x.State == FileWithPassword.PasswordState.NeedsPassword) == false)
			{
				return checkFilesPasswordState;
			}

			var alreadyKnowGoodFiles = checkFilesPasswordState.Where(x => x.State == FileWithPassword.PasswordState.DoesntNeedPassword || x.State == FileWithPassword.PasswordState.HasPassword);
			returnList.AddRange(alreadyKnowGoodFiles);

			var backupFileViewModels = checkFilesPasswordState.Where(x => x.State == FileWithPassword.PasswordState.NeedsPassword);

			// The dialog call is synchronous and blocks until the user finishes with it.
			returnList.AddRange(m_AskForPasswordDialogLauncherService.AskForPasswords(backupFileViewModels, m_DialogService));

			return returnList;
		}

		private async Task<List<FileWithPassword>> CheckIfFilesNeedPasswords(List<FileWithPassword> filesList)
		{
			// Counts as pending while the reader checks the files.
			using (SpinSpinny())
			{
				return (await m_BackupReaderService.GetFilesThatNeedPassword(filesList)).ToList();
			}
		}
	}
}
