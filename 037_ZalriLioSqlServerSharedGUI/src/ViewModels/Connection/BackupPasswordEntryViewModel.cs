/*
 * Backs a dialog where the user types one candidate password and tries it against every file still
 * locked. Decrypt asks the backup reader whether the password opens each locked file. It stores
 * the password on the files that match, reports how many matched, and clears the input. The
 * candidate is kept wrapped in RedactedString and unwrapped only when read through PasswordToTry
 * or stored on a file. ContinueIsEnabled is recomputed on each of this view model's own property
 * changes and becomes true once any file has a password.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class BackupPasswordEntryViewModel : INotifyPropertyChanged
	{
		private readonly IBackupReaderService m_BackupReaderService;
		private readonly ICursorAnimationService m_CursorAnimationService;
		private static readonly string s_DefaultStatusText = "The password is attempted for all files in the list";
		private bool m_ContinueIsEnabled;
		/// <summary>
		/// Null until the first assignment, so the getter returns null before then.
		/// </summary>
		private RedactedString m_PasswordToTry;
		private string m_StatusText;
		public ObservableCollection<BackupPasswordEntryFileViewModel> BackupFileList { get; } = new ObservableCollection<BackupPasswordEntryFileViewModel>();

		public string PasswordToTry
		{
			[DoNotCaptureVariables]
			get => m_PasswordToTry?.UnredactedString();
			[DoNotCaptureVariables]
			set
			{
				var newPasswordToTry = new RedactedString(value);

				if (newPasswordToTry == m_PasswordToTry)
				{
					return;
				}

				m_PasswordToTry = newPasswordToTry;
				OnPropertyChanged();
			}
		}

		public ICommand DecryptCommand { get; }

		public string StatusText
		{
			get => m_StatusText;
			set
			{
				if (value == m_StatusText)
				{
					return;
				}

				m_StatusText = value;
				OnPropertyChanged();
			}
		}

		public bool ContinueIsEnabled
		{
			get => m_ContinueIsEnabled;
			set
			{
				if (value == m_ContinueIsEnabled)
				{
					return;
				}

				m_ContinueIsEnabled = value;
				OnPropertyChanged();
			}
		}

		public BackupPasswordEntryViewModel(IBackupReaderService backupReaderService, ICursorAnimationService cursorAnimationService)
		{
			m_BackupReaderService = backupReaderService;
			m_CursorAnimationService = cursorAnimationService;
			// The command takes no CanExecute predicate, so Decrypt can run even when the
			// candidate is empty.
			DecryptCommand = new AsyncDelegateCommand(async o => await Decrypt(o));
			m_StatusText = s_DefaultStatusText;

			// Changes to a file's Password do not reach this handler; it runs when StatusText and
			// PasswordToTry are set at the end of Decrypt.
			PropertyChanged += UpdateButtons;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void UpdateButtons(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			// Enabled as soon as one file is unlocked; an empty list gives false.
			ContinueIsEnabled = BackupFileList.Any(x => !x.NeedsPassword());
		}

		private async Task Decrypt(object obj)
		{
			using (m_CursorAnimationService.SpinAnimation())
			{
				var filesDecrypted = 0;
				foreach (var file in BackupFileList)
				{
					// Files already unlocked are skipped, so an earlier password is never
					// overwritten.
					if (file.NeedsPassword())
					{
						// The wrapped value goes to the reader service, and the plain text is
						// assigned only on a match.
						if (await m_BackupReaderService.PasswordIsValidFor(file.Filepath, m_PasswordToTry))
						{
							file.Password = PasswordToTry;
							filesDecrypted++;
						}
					}
				}

				// For example, a password that opens two of five locked files reports "2 file(s)
				// decrypted with this password".
				StatusText = $"{filesDecrypted} file(s) decrypted with this password";
				// Clears the input so the next attempt starts empty.
				PasswordToTry = "";
			}
		}
	}
}
