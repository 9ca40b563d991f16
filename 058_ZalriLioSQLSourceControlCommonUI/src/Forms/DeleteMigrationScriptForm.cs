/*
 * Confirmation dialog for deleting a migration script. It shows the warning and the given
 * description beside an icon, with OK and Cancel relabelled from resource strings.
 */
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	public partial class
	DeleteMigrationScriptForm
	:
		BaseFormWithOkCancelButtons
	{
		public
		DeleteMigrationScriptForm(
			string descriptionOfMigrationToDelete
		)
		:
			base(
				false
			)
		{
			InitializeComponent();

			Text = UiStrings.DeleteMigrationScriptConfirmationTitle;

			OkButtonText = UiStrings.DeleteMigrationScriptYes;
			CancelButtonText = UiStrings.DeleteMigrationScriptNo;

			// The description goes on its own line under the fixed confirmation text.
			m_Text.Text =
				UiStrings.DeleteMigrationScriptConfirmation
				+
				Environment.NewLine
				+
				descriptionOfMigrationToDelete;

			SetOkEnabled( true );
		}

		protected override void
		OnOkButtonClick(
			object sender,
			EventArgs e
		)
		{
			// Setting DialogResult closes the modal dialog with OK.
			DialogResult = DialogResult.OK;
		}
	}
}
