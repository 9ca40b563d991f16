using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	/// <summary>
	/// The rest of the backup page that no file held (written from its callers): where the file
	/// scan stands, the password prompt, and what the empty grid says.
	/// </summary>
	public partial class DataSourceBackup
	{
		private enum BackupDetailState
		{
			WaitingForFiles,
			ScanningFiles,
			BadScanFiles
		}

		private BackupDetailState m_State;

		/// <summary>
		/// Asks for the passwords of the given files; a password that opened its file goes into the
		/// same slot of passwords, the others are left as they were.
		/// </summary>
		private void FillPasswords( IList<string> files, IList<string> passwords )
		{
			using ( BackupPasswordForm form = new BackupPasswordForm() )
			{
				form.BackupFiles = files;
				if ( form.ShowDialog( this ) != DialogResult.OK )
				{
					return;
				}
				for ( int counter = 0; counter < files.Count; counter++ )
				{
					if ( !string.IsNullOrEmpty( form.Passwords[ counter ] ) )
					{
						passwords[ counter ] = form.Passwords[ counter ];
					}
				}
			}
		}

		/// <summary>
		/// An empty grid tells the user to add files, or why the files could not be read; while
		/// they are scanned the spinner covers it.
		/// </summary>
		private void OnCustomDrawEmptyForeground( object sender, CustomDrawEventArgs e )
		{
			string text;
			if ( m_State == BackupDetailState.WaitingForFiles )
			{
				text = ProjectStrings.BackupDatasourceNoFiles;
			}
			else if ( m_State == BackupDetailState.BadScanFiles && m_Exception != null )
			{
				text = ProjectStrings.BackupDatasourceError + ": " + m_Exception.Message;
			}
			else
			{
				return;
			}
			TextRenderer.DrawText( e.Graphics, text, Font, Rectangle.Inflate( e.Bounds, -10, -10 ), SystemColors.GrayText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak );
			e.Handled = true;
		}
	}
}
