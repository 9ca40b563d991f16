/*
 * Asks for a new folder name. Create starts disabled and is enabled whenever the text box is
 * non-empty. Callers read the typed text through FolderName.
 */
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using System;
using System.Windows.Forms;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	internal partial class
	CreateNewFolderForm
	:
		BaseFormWithButtons
	{
		internal String
		FolderName
		{
			get
			{
				return m_FolderNameTextBox.Text;
			}
		}

		internal
		CreateNewFolderForm()
		:
			base(
				NinjectExtensions.ServiceLocator.Get<UIOptions>()
			)
		{
			InitializeComponent();
		}

		private void 
		m_RepositoryNameTextBox_TextChanged(
			object? sender,
			EventArgs e
		)
		{
			// Any non-empty text counts, including text made only of spaces.
			m_CreateButton.Enabled = ( m_FolderNameTextBox.Text.Length > 0 );
		}
	}
}
