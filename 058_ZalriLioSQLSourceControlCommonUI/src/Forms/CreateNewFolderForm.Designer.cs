using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	partial class CreateNewFolderForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_CreateButton = new System.Windows.Forms.Button();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_RepositoryLabel = new System.Windows.Forms.Label();
			this.m_FolderNameTextBox = new System.Windows.Forms.TextBox();
			this.m_FormExplanationLabel = new System.Windows.Forms.Label();
			this.m_ButtonPanel.SuspendLayout();
			this.SuspendLayout();
			this.m_ButtonPanel.Controls.Add(this.m_CreateButton);
			this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
			this.m_ButtonPanel.Location = new System.Drawing.Point(0, 88);
			this.m_ButtonPanel.Size = new System.Drawing.Size(449, 37);
			this.m_CreateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CreateButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_CreateButton.Enabled = false;
			this.m_CreateButton.Location = new System.Drawing.Point(293, 7);
			this.m_CreateButton.Name = "m_CreateButton";
			this.m_CreateButton.Size = new System.Drawing.Size(68, 23);
			this.m_CreateButton.TabIndex = 1;
			this.m_CreateButton.Text = "Create";
			this.m_CreateButton.UseVisualStyleBackColor = true;
			this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.Location = new System.Drawing.Point(371, 7);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(68, 23);
			this.m_CancelButton.TabIndex = 2;
			this.m_CancelButton.Text = "Cancel";
			this.m_CancelButton.UseVisualStyleBackColor = true;
			this.m_RepositoryLabel.AutoSize = true;
			this.m_RepositoryLabel.Location = new System.Drawing.Point(12, 46);
			this.m_RepositoryLabel.Name = "m_RepositoryLabel";
			this.m_RepositoryLabel.Size = new System.Drawing.Size(67, 13);
			this.m_RepositoryLabel.TabIndex = 19;
			this.m_RepositoryLabel.Text = "Folder Name";
			this.m_FolderNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_FolderNameTextBox.Location = new System.Drawing.Point(95, 43);
			this.m_FolderNameTextBox.Name = "m_FolderNameTextBox";
			this.m_FolderNameTextBox.Size = new System.Drawing.Size(342, 21);
			this.m_FolderNameTextBox.TabIndex = 0;
			this.m_FolderNameTextBox.TextChanged += new System.EventHandler(this.m_RepositoryNameTextBox_TextChanged);
			this.m_FormExplanationLabel.AutoSize = true;
			this.m_FormExplanationLabel.Location = new System.Drawing.Point(12, 14);
			this.m_FormExplanationLabel.Name = "m_FormExplanationLabel";
			this.m_FormExplanationLabel.Size = new System.Drawing.Size(205, 13);
			this.m_FormExplanationLabel.TabIndex = 21;
			this.m_FormExplanationLabel.Text = "Please enter the name for the new folder";
			this.AcceptButton = this.m_CreateButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(449, 125);
			this.Controls.Add(this.m_FolderNameTextBox);
			this.Controls.Add(this.m_FormExplanationLabel);
			this.Controls.Add(this.m_RepositoryLabel);
			this.Name = "CreateNewFolderForm";
			this.Text = "Create Folder...";
			this.Controls.SetChildIndex(this.m_RepositoryLabel, 0);
			this.Controls.SetChildIndex(this.m_FormExplanationLabel, 0);
			this.Controls.SetChildIndex(this.m_FolderNameTextBox, 0);
			this.Controls.SetChildIndex(this.m_ButtonPanel, 0);
			this.m_ButtonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button m_CreateButton;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Label m_RepositoryLabel;
		private System.Windows.Forms.Label m_FormExplanationLabel;
		private System.Windows.Forms.TextBox m_FolderNameTextBox;
	}
}
