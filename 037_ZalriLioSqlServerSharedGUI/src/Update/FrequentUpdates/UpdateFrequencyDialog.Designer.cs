namespace ZalriLio.SqlServer.SharedGUI.Update.FrequentUpdates
{
	partial class UpdateFrequencyDialog
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_FrequentUpdatesExplanationLabel = new System.Windows.Forms.Label();
			this.m_LearnMoreLinkLabel = new System.Windows.Forms.LinkLabel();
			this.m_ShowFrequentUpdatesCheckBox = new System.Windows.Forms.CheckBox();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_OkButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_FrequentUpdatesExplanationLabel
			// 
			this.m_FrequentUpdatesExplanationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_FrequentUpdatesExplanationLabel.Location = new System.Drawing.Point(12, 9);
			this.m_FrequentUpdatesExplanationLabel.Name = "m_FrequentUpdatesExplanationLabel";
			this.m_FrequentUpdatesExplanationLabel.Size = new System.Drawing.Size(504, 112);
			this.m_FrequentUpdatesExplanationLabel.TabIndex = 1;
			this.m_FrequentUpdatesExplanationLabel.Text = m_FrequentUpdatesExplanation;
			// 
			// m_LearnMoreLinkLabel
			// 
			this.m_LearnMoreLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_LearnMoreLinkLabel.AutoSize = true;
			this.m_LearnMoreLinkLabel.Location = new System.Drawing.Point(12, 150);
			this.m_LearnMoreLinkLabel.Name = "m_LearnMoreLinkLabel";
			this.m_LearnMoreLinkLabel.Size = new System.Drawing.Size(60, 13);
			this.m_LearnMoreLinkLabel.TabIndex = 2;
			this.m_LearnMoreLinkLabel.TabStop = true;
			this.m_LearnMoreLinkLabel.Text = "Learn more";
			this.m_LearnMoreLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LearnMoreLinkLabelLinkClicked);
			// 
			// m_ShowFrequentUpdatesCheckBox
			// 
			this.m_ShowFrequentUpdatesCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_ShowFrequentUpdatesCheckBox.AutoSize = true;
			this.m_ShowFrequentUpdatesCheckBox.Checked = m_UserSeesFrequentUpdates;
			this.m_ShowFrequentUpdatesCheckBox.Location = new System.Drawing.Point(15, 124);
			this.m_ShowFrequentUpdatesCheckBox.Name = "m_ShowFrequentUpdatesCheckBox";
			this.m_ShowFrequentUpdatesCheckBox.Size = new System.Drawing.Size(281, 17);
			this.m_ShowFrequentUpdatesCheckBox.TabIndex = 4;
			this.m_ShowFrequentUpdatesCheckBox.Text = "Show Frequent Update releases in Check for Updates";
			this.m_ShowFrequentUpdatesCheckBox.UseVisualStyleBackColor = true;
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.Location = new System.Drawing.Point(441, 166);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
			this.m_CancelButton.TabIndex = 5;
			this.m_CancelButton.Text = "Cancel";
			this.m_CancelButton.UseVisualStyleBackColor = true;
			// 
			// m_OkButton
			// 
			this.m_OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OkButton.Location = new System.Drawing.Point(360, 166);
			this.m_OkButton.Name = "m_OkButton";
			this.m_OkButton.Size = new System.Drawing.Size(75, 23);
			this.m_OkButton.TabIndex = 6;
			this.m_OkButton.Text = "OK";
			this.m_OkButton.UseVisualStyleBackColor = true;
			// 
			// UpdateFrequencyDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(519, 192);
			this.Controls.Add(this.m_OkButton);
			this.Controls.Add(this.m_CancelButton);
			this.Controls.Add(this.m_ShowFrequentUpdatesCheckBox);
			this.Controls.Add(this.m_LearnMoreLinkLabel);
			this.Controls.Add(this.m_FrequentUpdatesExplanationLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "UpdateFrequencyDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = m_DialogTitle;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label m_FrequentUpdatesExplanationLabel;
		private System.Windows.Forms.LinkLabel m_LearnMoreLinkLabel;
		private System.Windows.Forms.CheckBox m_ShowFrequentUpdatesCheckBox;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Button m_OkButton;
	}
}
