/*
 * Commit panel that collects a commit message and passes it to a callback supplied by its host.
 * The constructor sets the static text and images, then Initialize supplies the view controller,
 * the watermark provider and the commit callback that the event handlers use, so it must run
 * before the user can interact. The host drives the panel through EnableControls,
 * OnCommitListBoundValueChanged and ParentVisibilityChanged. Ctrl+Enter in the text box, a click,
 * and Enter on the commit button all end in the same callback.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.Shared.Controls.Utils;


namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
	partial class VersionControlSystemCheckInPanel : UserControl, ICheckinPanel
	{
		public VersionControlSystemCheckInPanel()
		{
			InitializeComponent();

			m_ToolTipController.SetToolTip(m_RecentlyUsedMessagesButton, UiStrings.RecentMessagesArrowTooltip);
			m_CommitCommentTextBox.CueText = UiStrings.ToCommitTabHeaderLabelText;
			m_CommitButton.Image = UiArtwork.CommitButtonIcon;
			m_RecentlyUsedMessagesButton.Image = UiArtwork.RecentlyUsedMessagesIcon;

			// Runs after InitializeComponent, so the commit button's designer location exists to
			// be scaled.
			ScaleForDpi();
		}

		public void Initialize(IViewController viewController, CommitMessageWatermarkProvider watermarkProvider, Action<string> onCommitAction)
		{
			if (viewController == null)
				throw new ArgumentNullException("viewController");
			if (watermarkProvider == null)
				throw new ArgumentNullException("watermarkProvider");
			if (onCommitAction == null)
				throw new ArgumentNullException("onCommitAction");

			m_ViewController = viewController;
			m_WatermarkProvider = watermarkProvider;
			m_OnCommitAction = onCommitAction;
		}

		public void OnCommitListBoundValueChanged()
		{
			// The try/finally keeps layout resumed even if the watermark provider throws.
			SuspendLayout();
			try
			{
				m_CommitButton.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Secondary;
				m_CommitCommentTextBox.CueText = m_WatermarkProvider.GetWatermark();
			}
			finally
			{
				ResumeLayout();
			}
		}

		public void ClearCommitText()
		{
			m_CommitCommentTextBox.ResetText();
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
			m_CommitButton.Enabled = hasSelectedChanges;
		}

		public void ParentVisibilityChanged(bool parentIsVisible)
		{
			if (parentIsVisible)
				m_CommitCommentTextBox.Select();
		}

		void OnRecentlyUsedMessagesButtonClick(object sender, EventArgs e)
		{
			if (m_ViewController.TryGetCurrentLinkedDatabase(out var engineConfigInfo))
			{
				var recentMessages = m_ViewController.GetCommitMessagesForLocation(engineConfigInfo.ScriptFolderProjectRoot).Select(m => new CommitMessage(m));
				// Clearing the selection before the items are replaced raises the index change
				// with -1, which its handler ignores, so the text box keeps what the user typed.
				// If no linked database is found, the button does nothing.
				m_RecentlyUsedMessagesComboBox.SelectedIndex = -1;
				m_RecentlyUsedMessagesComboBox.Items.Clear();
				m_RecentlyUsedMessagesComboBox.Items.AddRange(recentMessages.ToArray());
				m_RecentlyUsedMessagesComboBox.DroppedDown = true;
			}
		}

		void OnRecentlyUsedMessagesComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_RecentlyUsedMessagesComboBox.SelectedIndex != -1)
			{
				var commitMessage = (CommitMessage)m_RecentlyUsedMessagesComboBox.SelectedItem;
				m_CommitCommentTextBox.Text = commitMessage.Message;
			}
		}

		void OnCommitButtonClick(object sender, EventArgs e)
		{
			m_OnCommitAction(m_CommitCommentTextBox.Text);
		}

		void OnCommitCommentTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Modifiers must equal Control alone, so Ctrl+Shift+Enter does not commit, and the
			// Enabled check keeps the shortcut in step with EnableControls. SuppressKeyPress stops
			// the multiline text box from inserting a newline.
			if (e.Modifiers == Keys.Control && e.KeyCode == Keys.Enter && m_CommitButton.Enabled)
			{
				m_OnCommitAction(m_CommitCommentTextBox.Text);
				e.SuppressKeyPress = true;
			}
		}

		void OnCommitButtonKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				m_CommitButton.PerformClick();
		}

		void ScaleForDpi()
		{
			m_CommitButton.Location = new Point(DrawingUtils.ScaleForDpi(m_CommitButton.Location.X), DrawingUtils.ScaleForDpi(m_CommitButton.Location.Y));
		}

		IViewController m_ViewController;
		CommitMessageWatermarkProvider m_WatermarkProvider;
		Action<string> m_OnCommitAction;
	}
}
