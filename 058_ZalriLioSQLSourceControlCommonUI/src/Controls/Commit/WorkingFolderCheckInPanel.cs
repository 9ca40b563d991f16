/*
 * Save panel variant of the check-in panel, with one save button and no message text, so
 * ClearCommitText and ParentVisibilityChanged do nothing. Initialize must supply the save callback
 * before the button is clicked. A click or Enter on the button invokes that callback, and
 * EnableControls turns the button on only when changes are selected.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;


namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
	partial class WorkingFolderCheckInPanel : UserControl, ICheckinPanel
	{
		public WorkingFolderCheckInPanel()
		{
			InitializeComponent();

			m_SaveChangesButton.Image = UiArtwork.SaveChangesButtonIcon;
		}

		public void Initialize(Action onSaveAction)
		{
			if (onSaveAction == null)
				throw new ArgumentNullException("onSaveAction");

			m_OnSaveAction = onSaveAction;
		}

		public void OnCommitListBoundValueChanged()
		{
			SuspendLayout();
			try
			{
				m_SaveChangesButton.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Secondary;
			}
			finally
			{
				ResumeLayout();
			}
		}

		public void ClearCommitText()
		{
		}

		bool ICheckinPanel.Visible
		{
			get { return Visible; }
			set { Visible = value; }
		}

		bool ICheckinPanel.Enabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		public void EnableControls(bool hasSelectedChanges)
		{
			m_SaveChangesButton.Enabled = hasSelectedChanges;
		}

		public void ParentVisibilityChanged(bool parentIsVisible)
		{
		}

		void OnCommitButtonClick(object sender, EventArgs e)
		{
			m_OnSaveAction();
		}

		/// <summary>
		/// Enter goes through PerformClick, so it follows the same path as a mouse click.
		/// </summary>
		void OnCommitButtonKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				m_SaveChangesButton.PerformClick();
		}

		Action m_OnSaveAction;
	}
}
