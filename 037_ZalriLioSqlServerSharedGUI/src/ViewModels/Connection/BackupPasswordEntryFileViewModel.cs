/*
 * Is one row of the password-entry list: a file's path, name, formatted date and entered password.
 * Its icon is derived from whether a password is present: Lock while empty, OK once filled.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class BackupPasswordEntryFileViewModel : INotifyPropertyChanged
	{
		private readonly DateTime m_Date;
		[DoNotCapture]
		private string m_Password;
		public string Filename { get; }

		public string Date => m_Date.ToString("d MMM yyyy HH:mm:ss");

		public string Filepath { get; }

		public string Password
		{
			get => m_Password;
			set
			{
				m_Password = value;
				// Only Icon is announced because it is computed from Password; no notification
				// names Password itself.
				OnPropertyChanged(nameof(Icon));
			}
		}

		public BackupSetIcon Icon =>
			NeedsPassword()
				? BackupSetIcon.Lock
				: BackupSetIcon.OK;

		public event PropertyChangedEventHandler PropertyChanged;

		public bool NeedsPassword()
		{
			// Null and empty both count as still needing a password.
			return string.IsNullOrEmpty(Password);
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
		
		public BackupPasswordEntryFileViewModel(string filePath, string filename, DateTime date)
		{
			Filepath = filePath;
			Filename = filename;
			m_Date = date;
			// Starts with no password, so a new row shows the Lock icon.
			Password = null;
		}
	}
}
