using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using System.Drawing;
using BackupReader = ZalriLio.BackupReader.SqbReader;
using System.IO;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	/// <summary>
	/// A form displaying filenames with a text box to enter the password to test against them
	/// </summary>
	public partial class BackupPasswordForm : Form
	{
		#region Fields

		private IList<string> m_BackupFileNames = new List<string>();
		private readonly Image m_GreyLockImage;
		private readonly Image m_GreenTickImage;
		private readonly IList<string> m_AttemptedToDecryptWith;
		private int m_NumberDecrypted;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public BackupPasswordForm()
		{
			InitializeComponent();
			SetText();

			m_BackupFileNames = new List<string>();
			m_AttemptedToDecryptWith = new List<string>();

			m_GreyLockImage = ApplicationConfiguration.ImageRepository.LockImage;
			m_GreenTickImage = ApplicationConfiguration.ImageRepository.OKImage;

			// Continue stays disabled until at least one file opens.
			m_ContinueButton.Enabled = false;

			m_ContinueButton.Click += ContinueButtonClick;
			m_CancelButton.Click += CancelButtonClick;
			m_DecryptButton.Click += DecryptButtonClick;
			m_DataGridBackupFiles.SelectionChanged += DataGridBackupFilesSelectionChanged;
			HelpRequested += HelpRequestedRaised;
			m_PasswordBox.KeyPress += PasswordBoxKeyPress;

			m_BackupPasswordHelpAnchor.HelpText = ApplicationConfiguration.Help.HelpText_BackupPasswordForm;
			ActiveControl = m_PasswordBox;
		}

		#endregion

		#region Special Events

		/// <summary>
		/// Process the special case of the enter key in this form, just picks the right button to press
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// is the enter key being pressed?
			if((keyData & Keys.KeyCode) == Keys.Return)
			{
				// Enter on a focused button presses that button. Otherwise Enter means Decrypt,
				// not the form's AcceptButton (Continue), so typing a password and pressing Enter
				// tests it.
				Control activeControl = NativeUtils.ActiveControlIsButton(Controls);
				// if the active control is a button, use it
				if(activeControl != null)
				{
					NativeUtils.InvokeButton(activeControl, AcceptButton);
					return true;
				}
				// otherwise, act as if the decrypt button was pressed
				m_DecryptButton.PerformClick();
				return true;
			}
			// otherwise, handle it as normal
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Close the window without specifying any passwords
		/// </summary>
		private void CancelButtonClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			// Each entry is nulled on cancel, so Passwords returns null for every file, even ones
			// that opened.
			for(int i = 0; i < m_AttemptedToDecryptWith.Count; i++)
			{
				m_AttemptedToDecryptWith[i] = null;
			}
			Close();
		}

		#endregion

		
		#region Refresh Methods

		/// <summary>
		/// Set the text on controls
		/// </summary>
		private void SetText()
		{
			m_OKColumn.HeaderText = ProjectStrings.BackupPasswordFormOKColumnCaption;
			m_FilenameColumn.HeaderText = ProjectStrings.BackupPasswordFormFilenameColumnCaption;
			m_DateColumn.HeaderText = ProjectStrings.BackupPasswordFormDateColumnCaption;
			m_ContinueButton.Text = ProjectStrings.BackupPasswordFormContinueButtonText;
			m_CancelButton.Text = ProjectStrings.BackupPasswordFormCancelButtonText;
			m_PasswordLabel.Text = ProjectStrings.BackupPasswordFormPasswordTextBoxLabel;
			m_DecryptButton.Text = ProjectStrings.BackupPasswordFormDecryptButtonText;
			m_DescLabel.Text = ProjectStrings.BackupPasswordFormDescriptionText;
			m_TitleLabel.Text = ProjectStrings.BackupPasswordFormTitleText;
			Text = ProjectStrings.BackupPasswordFormFormTitle;
		}

		/// <summary>
		/// Text in the password box has changed, reset the decrypted count
		/// </summary>
		private void PasswordBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			// Any keystroke replaces the last result message with the default description.
			m_DescLabel.Text = ProjectStrings.BackupPasswordFormDescriptionText;
		}

		/// <summary>
		/// The help button was pressed, show the help topic
		/// </summary>
		private void HelpRequestedRaised(object sender, HelpEventArgs hlpevent)
		{
			HelpSystem.ShowHelp(this, ApplicationConfiguration.Help.SQLBackupPassword);
			hlpevent.Handled = true;
		}

		/// <summary>
		/// A row has been selected, remove the selection so as not to confuse the user
		/// </summary>
		private void DataGridBackupFilesSelectionChanged(object sender, EventArgs e)
		{
			// Selection is cleared on every change so no row ever appears highlighted.
			m_DataGridBackupFiles.ClearSelection();
		}

		#endregion
	
		#region Button Event Handlers

		/// <summary>
		/// The continue button has been pressed
		/// </summary>
		private void ContinueButtonClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The decrypt button has been pressed, decrypt all files with this password
		/// </summary>
		private void DecryptButtonClick(object sender, EventArgs e)
		{	
			string password = m_PasswordBox.Text;

			int attemptedDecryptionCount = 0;
			int successfulDecryptionCount = 0;
			// Each file is tested only while its entry in m_AttemptedToDecryptWith is still empty.
			// That list must stay the same length and order as m_BackupFileNames and the grid
			// rows, because index i addresses all three.
			for(int i = 0; i < m_BackupFileNames.Count; i++)
			{
				//Failed on decrypting file, try with decrypt box password
				if(String.IsNullOrEmpty(m_AttemptedToDecryptWith[i]))
				{
					attemptedDecryptionCount++;
					if(BackupReader.SqbReader.SqbFile.CheckPassword(m_BackupFileNames[i], password))
					{	
						m_DataGridBackupFiles.Rows[i].Cells[0].Value = m_GreenTickImage;
						// Storing the password marks this file as done, so later clicks skip it.
						// It also becomes the value the caller reads back for this file.
						m_AttemptedToDecryptWith[i] = password;
						// The cell is repainted so the tick replaces the lock immediately.
						m_DataGridBackupFiles.InvalidateCell(0, i);
						m_ContinueButton.Enabled = true;
						successfulDecryptionCount++;
					}
				}
				// This file was previously decrypted successfully
				else
				{
					attemptedDecryptionCount++;
					successfulDecryptionCount++;
				}
			}

			// The count of files opened so far, minus the count after the last click. For example,
			// 3 of 5 opened before and 4 now gives 1 newly opened.
			int newlyDecryptedFiles = successfulDecryptionCount - m_NumberDecrypted;

			m_NumberDecrypted = successfulDecryptionCount;
			// The box is cleared after every attempt, whether or not any file opened.
			m_PasswordBox.Text = "";

			m_DescLabel.Text = newlyDecryptedFiles == 1 ?
				ProjectStrings.BackupPasswordFormDecryptedBackupsSingular :
				string.Format(ProjectStrings.BackupPasswordFormDecryptedBackupsPlural, newlyDecryptedFiles);

			// If all of the files were decrypted successfully, disable the password box and decrypt button and set continue as the
			// default button (also give a visual hint game is done)
			if(attemptedDecryptionCount == successfulDecryptionCount)
			{
				m_PasswordBox.Enabled = false;
				m_PasswordLabel.Enabled = false;
				m_DecryptButton.Enabled = false;

				ActiveControl = m_ContinueButton;
				return;
			}
			
			//Focus back to the end of the passwords textbox
			ActiveControl = m_PasswordBox;

		}

		#endregion

		#region Methods to Help Outside Callers

		/// <summary>
		/// Custom drawing to put a line at the top of the footer panel to improve aesthetics
		/// </summary>
		private void FooterPanelPaint(object sender, PaintEventArgs e)
		{
			e.Graphics.SetClip(e.ClipRectangle);
			e.Graphics.DrawLine(SystemPens.ControlDark, ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Right, ClientRectangle.Top);
			e.Graphics.ResetClip();
		}

		/// <summary>
		/// Gets or sets the file names of all backups to attempt to test the password against
		/// </summary>
		[Browsable(false)]
		internal IList<string> BackupFiles
		{
			get
			{
				return m_BackupFileNames;
			}
			set
			{
				if(value != null)
				{
					m_BackupFileNames = value;
					// The list is refilled with one empty string per file, the marker for "not yet
					// opened", to keep the indexes aligned with the new file list.
					m_AttemptedToDecryptWith.Clear();

					for(int i = 0; i < m_BackupFileNames.Count; i++)
					{
						m_AttemptedToDecryptWith.Add(string.Empty);
					}
				}
				else
				{
					// With a null file list, both lists are emptied, so the grid is rebuilt with no rows.
					m_BackupFileNames = new List<string>();
					m_AttemptedToDecryptWith.Clear();
				}

				RefreshFileDataGridWithFilenames();
			}
		}

		/// <summary>
		/// Fills the grid with a row for each backup file name
		/// </summary>
		private void RefreshFileDataGridWithFilenames()
		{
			m_DataGridBackupFiles.Rows.Clear();

			// The grid is rebuilt from scratch, so every row shows the grey lock again regardless
			// of earlier successes.
			foreach(string filename in BackupFiles)
			{
				FileInfo fileInfo = new FileInfo(filename);

				// Rows.Add(1) returns the index of the new row, which is used to fetch it.
				DataGridViewRow row = m_DataGridBackupFiles.Rows[m_DataGridBackupFiles.Rows.Add(1)];		

				VistaCompatiableTransparentDataGridViewImageCell encryptedColumnCell = new VistaCompatiableTransparentDataGridViewImageCell();
				encryptedColumnCell.Value = m_GreyLockImage;
				encryptedColumnCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
				encryptedColumnCell.Style.SelectionBackColor = SystemColors.Window;
				// The designer's plain image cell is replaced with the custom cell. Columns 0, 1
				// and 2 match the order of the designer's OK, filename and date columns.
				row.Cells[0] = encryptedColumnCell;

				row.Cells[1].Value = Path.GetFileName(filename);
				// The Tag keeps the full path, while the visible text is the file name only.
				row.Cells[1].Tag = filename;

				// The date uses a fixed format. MMM still follows the current culture.
				row.Cells[2].Value = fileInfo.LastWriteTime.ToString("dd MMM yyyy HH:mm:ss");

				row.Selected = false;
			}
		}


		/// <summary>
		/// Gets the passwords which worked for any file names passed in
		/// (and will be null for any file names that failed)
		/// </summary>
		[Browsable(false)]
		internal IList<string> Passwords
		{
			get
			{
				return m_AttemptedToDecryptWith;
			}
		}
		#endregion
	}

}

/// <remarks>A PictureBox that draws its image centred horizontally, 10 pixels from the top.</remarks>
class CenteredImageBox : PictureBox
{
	/// <summary>Raises the Paint Control event.</summary>
	protected override void OnPaint(PaintEventArgs pe)
	{
		if (Image == null)
		{
			return;
		}
		// The image is centred across the client rectangle. For example, a client width of 100 and an
		// image width of 16 give (100-16)/2 = 42, plus the client's X.
		pe.Graphics.DrawImageUnscaled(
			Image,
			(ClientRectangle.Width - Image.Width) / 2 + ClientRectangle.X,
			10,
			Image.Width,
			Image.Height
			);
	}
}
